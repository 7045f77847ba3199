/*
 * Hovering over this object's collider selects entry myIndexNumber in the keyboardMenuSelection on
 * the MainCamera-tagged object.
 */
using UnityEngine;


public class mouseMenuSelection : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnMouseEnter()
    {
        GameObject.FindWithTag("MainCamera").transform.GetComponent<keyboardMenuSelection>().SetIndexCounter(this.myIndexNumber);
    }

    public int myIndexNumber;
}
