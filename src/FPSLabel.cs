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
        // 0.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
    }
   
    // Update the FPS label
    IEnumerator FPS() {
        while (true) {
            // With no frames since the last reset this divides by zero, which can happen on the
            // first pass from Start.
            float fps = accum / (float)frames;
            fpsLabel.text = "FPS: " + Mathf.RoundToInt(fps);
            fpsLabel.Commit();
            accum = 0.0f;
            frames = 0;
            // Averages are reported and reset every half second.
            yield return new WaitForSeconds(0.5f);
        }
    }
 
}
