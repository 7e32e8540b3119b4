// Stand-in for the 2D Toolkit (tk2d) plug-in: the widgets keep their state (text, colour, scale,
// sprite name and id, dimensions) and draw nothing; sizes are plausible estimates. A sprite without a
// collection gets stable ids for the names asked of it, so setting an id from a name round-trips.
// Not the plug-in's code; written from what the game calls.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
    public string sourceTextureGUID;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
    public bool loadable;
    public string dataGuid;

    /// <summary>The index of the definition with that name; 0 (the default sprite) when there is none.</summary>
    public int GetSpriteIdByName(string name)
    {
        for (int i = 0; i < spriteDefinitions.Length; i++)
        {
            if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
            {
                return i;
            }
        }
        return 0;
    }
}

/// <summary>Font data, only read for its widest glyph.</summary>
public class tk2dFontData
{
    public float largestWidth = 16f;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { UpperCenter, MiddleCenter, LowerCenter }

    /// <summary>Width and height of a plain sprite at scale 1, for GetBounds.</summary>
    protected const float NominalSize = 32f;

    // Names of sprites set without a collection; id 0 means "none".
    private static readonly List<string> s_looseNames = new List<string> { null };

    [SerializeField] private tk2dSpriteCollectionData _collection;
    [SerializeField] private int _spriteId;

    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    public tk2dSpriteCollectionData Collection
    {
        get { return _collection; }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set { _spriteId = value; }
    }

    /// <summary>The definition shown now, or null (test read; the game does not read it).</summary>
    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            if (_collection != null)
            {
                var defs = _collection.spriteDefinitions;
                return _spriteId >= 0 && _spriteId < defs.Length ? defs[_spriteId] : null;
            }
            lock (s_looseNames)
            {
                return _spriteId > 0 && _spriteId < s_looseNames.Count
                    ? new tk2dSpriteDefinition { name = s_looseNames[_spriteId] }
                    : null;
            }
        }
    }

    public int GetSpriteIdByName(string name)
    {
        if (_collection != null)
        {
            return _collection.GetSpriteIdByName(name);
        }
        if (name == null)
        {
            return 0;
        }
        lock (s_looseNames)
        {
            int id = s_looseNames.IndexOf(name);
            if (id <= 0)
            {
                s_looseNames.Add(name);
                id = s_looseNames.Count - 1;
            }
            return id;
        }
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        _collection = newCollection;
        _spriteId = newSpriteId;
    }

    public void SetSprite(string spriteName)
    {
        _spriteId = GetSpriteIdByName(spriteName);
    }

    /// <summary>Local bounds, centred, scaled by <see cref="scale"/> (not by the transform).</summary>
    public virtual Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(NominalSize * scale.x, NominalSize * scale.y, 0f));
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(50f, 50f);

    public void Build()
    {
    }

    public override Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, new Vector3(dimensions.x * scale.x, dimensions.y * scale.y, 0f));
    }
}

public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    public AnimationCompleteDelegate animationCompleteDelegate;

    private bool _playing;

    /// <summary>Plays the clip; it ends on the next frame, calling animationCompleteDelegate.</summary>
    public void Play()
    {
        _playing = true;
    }

    private void Update()
    {
        if (_playing)
        {
            _playing = false;
            if (animationCompleteDelegate != null)
            {
                animationCompleteDelegate(this, 0);
            }
        }
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    private tk2dFontData _font = new tk2dFontData();

    public string text = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int maxChars = 16;

    public tk2dFontData font
    {
        get { return _font; }
    }

    /// <summary>Builds the mesh; nothing to draw here.</summary>
    public void Commit()
    {
    }

    /// <summary>Estimated from the glyph count at half the widest glyph each, one line high.</summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        float width = (str == null ? 0 : str.Length) * _font.largestWidth * 0.5f * scale.x;
        float height = _font.largestWidth * scale.y;
        return new Bounds(new Vector3(width / 2f, -height / 2f, 0f), new Vector3(width, height, 0f));
    }
}

public class tk2dButton : MonoBehaviour
{
    public GameObject targetObject;
    public string messageName = "";
}

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 960;
    public int nativeResolutionHeight = 640;

    public Vector2 ScaledResolution
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    public Rect ScreenExtents
    {
        get { return new Rect(0f, 0f, Screen.width, Screen.height); }
    }
}

/// <summary>Keeps its object at a point of the camera's view (x, y; z unchanged), in screen units.</summary>
public class tk2dCameraAnchor : MonoBehaviour
{
    public tk2dBaseSprite.Anchor AnchorPoint { get; set; }
    public Camera AnchorCamera { get; set; }

    public void ForceUpdateTransform()
    {
        if (AnchorCamera == null)
        {
            return;
        }
        tk2dCamera cam = AnchorCamera.GetComponent<tk2dCamera>();
        Rect view = cam != null ? cam.ScreenExtents : new Rect(0f, 0f, Screen.width, Screen.height);
        float y = AnchorPoint == tk2dBaseSprite.Anchor.UpperCenter ? view.yMax
            : AnchorPoint == tk2dBaseSprite.Anchor.LowerCenter ? view.yMin
            : view.center.y;
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(view.center.x, y, p.z);
    }

    private void Update()
    {
        ForceUpdateTransform();
    }
}
