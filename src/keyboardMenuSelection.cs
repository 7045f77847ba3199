/*
 * Drives a four-entry menu from the keyboard. The selected TextMesh is drawn red at size 140, and
 * each entry is reset to white at 120 as the selection leaves it. Each change asks the moveCamera
 * on this object to glide to that entry's camera point. Return on the first entry turns it green
 * and sends the camera to a fifth point instead.
 */
using UnityEngine;


public class keyboardMenuSelection : MonoBehaviour
{
    private void Start()
    {
        // Start rebuilds both arrays from the named fields, replacing whatever the Inspector held,
        // and the order here fixes which index means which entry.
        this.textContainer = new TextMesh[4];
        this.pointContainer = new Transform[5];
        this.indexCounter = 0;
        this.pointContainer[0] = this.cameraStart;
        this.pointContainer[1] = this.cameraOptions;
        this.pointContainer[2] = this.cameraCredits;
        this.pointContainer[3] = this.cameraExit;
        this.pointContainer[4] = this.moscow;
        this.textContainer[0] = this.start;
        this.textContainer[1] = this.options;
        this.textContainer[2] = this.credits;
        this.textContainer[3] = this.exit;
    }

    private void Update()
    {
        // S or Down moves to the next entry, wrapping 3 to 0. W or Up moves back, wrapping 0 to 3.
        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            // Leaving an entry resets it to white even if it was green, so it highlights red again
            // when selected later.
            this.textContainer[this.indexCounter].renderer.material.color = Color.white;
            this.textContainer[this.indexCounter].fontSize = 120;
            this.indexCounter++;
            if (this.indexCounter > 3)
            {
                this.indexCounter = 0;
            }
            base.transform.GetComponent<moveCamera>().SetCamera(this.pointContainer[this.indexCounter]);
        }
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            this.textContainer[this.indexCounter].renderer.material.color = Color.white;
            this.textContainer[this.indexCounter].fontSize = 120;
            this.indexCounter--;
            if (this.indexCounter < 0)
            {
                this.indexCounter = 3;
            }
            base.transform.GetComponent<moveCamera>().SetCamera(this.pointContainer[this.indexCounter]);
        }
        // Only entry 0 reacts to Return, and pointContainer[4] is reached nowhere else.
        if (Input.GetKeyDown(KeyCode.Return) && this.indexCounter == 0)
        {
            this.textContainer[this.indexCounter].renderer.material.color = Color.green;
            base.transform.GetComponent<moveCamera>().SetCamera(this.pointContainer[4]);
        }
        // The current entry is re-highlighted every frame, unless it was confirmed green.
        if (this.textContainer[this.indexCounter].renderer.material.color != Color.green)
            this.textContainer[this.indexCounter].renderer.material.color = Color.red;
        this.textContainer[this.indexCounter].fontSize = 140;
    }

    public void SetIndexCounter(int newIndex)
    {
        // There is no range check, so newIndex must be 0 to 3 or the next Update indexes past
        // textContainer.
        this.textContainer[this.indexCounter].renderer.material.color = Color.white;
        this.textContainer[this.indexCounter].fontSize = 120;
        this.indexCounter = newIndex;
        base.transform.GetComponent<moveCamera>().SetCamera(this.pointContainer[this.indexCounter]);
    }

    public TextMesh start;

    public TextMesh options;

    public TextMesh credits;

    public TextMesh exit;

    public Transform cameraStart;

    public Transform cameraOptions;

    public Transform cameraCredits;

    public Transform cameraExit;

    public Transform moscow;

    public TextMesh[] textContainer;

    public Transform[] pointContainer;

    private int indexCounter;
}
