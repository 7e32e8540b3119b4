using UnityEngine;

/// <summary>
/// Resize the slice of a tk2dSlicedSprite to fit screen.
/// </summary>
[AddComponentMenu("Tyrant/UI/Fit To Screen")]
public class FitToScreen : MonoBehaviour {
	/// <summary> The tk2dSlicedSprite to resize. </summary>
    public tk2dSlicedSprite ResizeTarget;
    /// <summary> Resize width to match screen. </summary>
    public bool FitWidth;
    /// <summary> Resize height to match screen. </summary>
    public bool FitHeight;

    /// <summary> Refresh before the first frame. </summary>
    private void Awake()
    {
        Refresh();
    }

    /// <summary> Resize target to fit within screen. </summary>
    public void Refresh() {
        // Before the screen manager exists nothing is resized; Refresh must be called again later.
        if (Managers.ScreenMgr == null) {
            return;
        }
        tk2dCamera camera = Managers.ScreenMgr.ActiveCamera;
        // An axis not being fitted keeps the sprite's current size, so only the chosen axes
        // change.
        float width = FitWidth ? camera.ScreenExtents.width : ResizeTarget.dimensions.x;
        float height = FitHeight ? camera.ScreenExtents.height : ResizeTarget.dimensions.y;
        ResizeTarget.dimensions = new Vector3(width, height);
    }
}
