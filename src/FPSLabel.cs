using UnityEngine;
using System.Collections;

public class FPSLabel : MonoBehaviour
{
 
    private tk2dTextMesh fpsLabel;
 
    private float accum   = 0; // FPS accumulated over the interval
    private int   frames  = 0; // Frames drawn over the interval
 
    // Use this for initialization
    void  Start()
    {
        fpsLabel = GetComponent<tk2dTextMesh>();
        StartCoroutine(FPS()); 
    }
 
    // Update is called once per frame
    void Update(){
        // Dividing by deltaTime gives instant FPS; scaling by timeScale makes a paused game read
        // 0, and a paused frame, whose deltaTime is 0 too, adds 0.
        accum += Time.deltaTime > 0f ? Time.timeScale/Time.deltaTime : 0f;
        ++frames;
    }
   
    // Update the FPS label
    IEnumerator FPS() {
        while (true) {
            // With no frames since the last reset, as on the first pass from Start, it reads 0.
            float fps = frames > 0 ? accum / (float)frames : 0f;
            fpsLabel.text = "FPS: " + Mathf.RoundToInt(fps);
            fpsLabel.Commit();
            accum = 0.0f;
            frames = 0;
            // Averages are reported and reset every half second.
            yield return new WaitForSeconds(0.5f);
        }
    }
 
}
