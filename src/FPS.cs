/*
 * Averages the frame rate over updateInterval seconds and shows it on the GUIText, colored red,
 * yellow or green. Every logToLumosInterval seconds it also logs the latest average as an FPS
 * event.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
    public float updateInterval = 0.5f;
    public float logToLumosInterval = 10f;
    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private float fps;
    private float nextLogToLumos;

    void Start() {
        if (!GetComponent<GUIText>()) {
            print("FramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
        timeleft = updateInterval;
        nextLogToLumos = Time.time + logToLumosInterval;
        // The text is hidden but is still updated, so it can be shown later.
        GetComponent<GUIText>().enabled = false;
    }

    void Update() {
        // While paused (timeScale 0) nothing is accumulated or logged.
        if (Time.timeScale > 0) {
            timeleft -= Time.deltaTime;
            // Adds each frame's instant rate scaled by timeScale. For example, 25 frames of 0.02 s
            // at scale 1 add 50 each, so accum is 1250 and fps is 50.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;

            // Interval ended - update GUI text and start new interval
            if (timeleft <= 0.0) {
                // display two fractional digits (f2 format)
                fps = (accum / frames);
                guiText.text = "FPS: " + fps.ToString("f2");
                // Below 25 is red, 25 to 29 is yellow, and above 29 is green, so a rate of 29.5
                // shows green.
                if (fps < 25) {
                    guiText.material.color = Color.red;
                }
                if (fps >= 25) {
                    guiText.material.color = Color.yellow;
                }
                if (fps > 29) {
                    guiText.material.color = Color.green;
                }
                timeleft = updateInterval;
                accum = 0.0f;
                frames = 0;
            }
            // Logs the last computed average, skipping values that are NaN or infinite.
            if (Time.time > nextLogToLumos && !float.IsNaN(fps) && !float.IsInfinity(fps)) {
                nextLogToLumos = Time.time + logToLumosInterval;
                Lumos.Event("FPS", fps);
            }
        }
    }
}
