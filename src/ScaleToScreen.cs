/*
 * Once, on Awake, scales the assigned sprite by the active camera's screen-extent width divided by
 * its native width.
 */
using System;
using UnityEngine;
using Type = System.Type;

[AddComponentMenu("Tyrant/UI/Scale To Screen")]
public class ScaleToScreen : MonoBehaviour
{
    public tk2dSprite ResizeTarget;

    private void Awake()
    {
        Resize();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void Resize()
    {
        var camera = Managers.ScreenMgr.ActiveCamera;
        var ratioX = camera.ScreenExtents.width / camera.nativeResolutionWidth;
        // Both axes use the width ratio, which keeps the aspect: a 1536 width over a native 1024
        // gives 1.5.
        var ratioY = ratioX;
        ResizeTarget.scale = new Vector3(ratioX, ratioY, 1.0f);
    }
}
