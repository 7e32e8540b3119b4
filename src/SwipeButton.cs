/*
 * Turns the button off or on, parking its target object while it is disabled and restoring it when
 * it is enabled again, then resets the scale to one.
 */
using UnityEngine;

public class SwipeButton : tk2dButton
{
    protected GameObject storedTarget;

    public void setButtonEnabled(bool enabled)
    {
        if (!enabled && base.enabled)
        {
            base.enabled = false;
            if (targetObject != null)
            {
                storedTarget = targetObject;
                targetObject = null;
            }
        }
        else if (enabled && !base.enabled)
        {
            base.enabled = true;
            if (storedTarget != null)
            {
                targetObject = storedTarget;
                storedTarget = null;
            }
        }

        // This runs on every call, even when the enabled state is unchanged.
        gameObject.transform.localScale = Vector3.one;
    }
}
