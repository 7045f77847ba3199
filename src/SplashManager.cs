/*
 * Runs a splash scene: any key or click fades out at once, OnFadedIn waits waitTime seconds and
 * then fades out, and OnFadedOut loads nextScene. Start needs a FadeScene on the same object.
 */
using System.Collections;
using UnityEngine;


public class SplashManager : SingletonMonoBehaviour<SplashManager>
{
    private void Start()
    {
        this.fadeScene = base.GetComponent<FadeScene>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0) || Input.anyKeyDown)
        {
            this.fadeScene.FadeOut();
        }
    }

    private IEnumerator OnFadedIn()
    {
        yield return new WaitForSeconds(this.waitTime);
        this.fadeScene.FadeOut();
        yield break;
    }

    private void OnFadedOut()
    {
        Application.LoadLevel(this.nextScene);
    }

    public string nextScene;

    public float waitTime;

    private FadeScene fadeScene;
}
