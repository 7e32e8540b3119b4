// Stand-in for the FingerGestures plug-in (its static-event API): the events fire only when the host
// or a test raises them through the Fire* methods. Not the plug-in's code; written from what the game
// calls.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);

    public static event FingerTapEventHandler OnFingerTap;
    public static event FingerDragBeginEventHandler OnFingerDragBegin;
    public static event FingerDragMoveEventHandler OnFingerDragMove;
    public static event FingerDragEndEventHandler OnFingerDragEnd;

    // Test/host hooks: raise an event as the touch input would.
    public static void FireFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        var handler = OnFingerTap;
        if (handler != null) handler(fingerIndex, fingerPos);
    }

    public static void FireFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        var handler = OnFingerDragBegin;
        if (handler != null) handler(fingerIndex, fingerPos, startPos);
    }

    public static void FireFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        var handler = OnFingerDragMove;
        if (handler != null) handler(fingerIndex, fingerPos, delta);
    }

    public static void FireFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        var handler = OnFingerDragEnd;
        if (handler != null) handler(fingerIndex, fingerPos);
    }
}
