using UnityEngine;

public class InitProgressBar : MonoBehaviour
{
    public ProgressBar progress;
    int lastVal = 0;
    void Awake()
    {
        progress.SetValue(0, 100);
        // Listens from Awake so updates arrive even while the bar is inactive; the listener is
        // dropped on destroy.
        Messenger<int>.AddListener("INIT_PROGRESS", onInitUpdate);
    }

    void OnDestroy()
    {
        Messenger<int>.RemoveListener("INIT_PROGRESS", onInitUpdate);
    }

    public void onInitUpdate(int val)
    {
        // A lower value than the last one is only logged, never rejected.
        if(val < lastVal)
        {
            Debug.Log("Init value = " + val);
        }

        lastVal = val;
        
        
        // Each update reactivates the bar, since it may have been hidden.
        this.gameObject.SetActive(true);
        progress.SetValue(val, 100);
    }
}
