/*
 * A grid element that records whether it sits at the side and offers an empty tap hook to
 * override.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/SwipeElement")]
public class SwipeElement : GridElement
{
    protected bool _isSide;
    public bool buttonEnabled = true;

    public void SetSideElement(bool isSide = false)
    {
        _isSide = isSide;
    }

    public virtual void OnTapped()
    {
    }
}
