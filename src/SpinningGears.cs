/*
 * On Awake, starts two endless iTween rotations about z that turn the large and small loading
 * gears in opposite directions at one shared speed.
 */
using UnityEngine;

public class SpinningGears : MonoBehaviour
{
    public tk2dSprite LoadingGearLarge;
    public tk2dSprite LoadingGearSmall;
    public float GearSpinSpeed = 100f;

    private void Awake()
    {
        Spin();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void Spin()
    {
        var tweenHashTable = new System.Collections.Hashtable();
        tweenHashTable.Add("x", 0);
        tweenHashTable.Add("y", 0);
        // RotateBy treats amounts as full turns, so z = 10 means ten revolutions per cycle, and
        // looptype loop restarts the cycle without end.
        tweenHashTable.Add("z", 10);
        tweenHashTable.Add("speed", this.GearSpinSpeed);
        tweenHashTable.Add("looptype", "loop");
        tweenHashTable.Add("easetype", "linear");
        var tweenHashTable2 = new System.Collections.Hashtable();
        tweenHashTable2.Add("x", 0);
        tweenHashTable2.Add("y", 0);
        // The negative z makes the small gear turn against the large one.
        tweenHashTable2.Add("z", -10);
        tweenHashTable2.Add("speed", this.GearSpinSpeed);
        tweenHashTable2.Add("looptype", "loop");
        tweenHashTable2.Add("easetype", "linear");
        iTween.RotateBy(LoadingGearLarge.gameObject, tweenHashTable);
        iTween.RotateBy(LoadingGearSmall.gameObject, tweenHashTable2);
    }
}
