using UnityEngine;

/// <summary>
/// A grid element that can be updated by the grid component.
/// </summary>
[AddComponentMenu("Tyrant/UI/GridElement")]
public class GridElement : MonoBehaviour
{
    protected int _index;

	/// <summary>
	/// Empty virtual so subclasses can override Start and call the base safely.
	/// </summary>
	protected virtual void Start() {}

    /// <summary>
    /// Subclasses that override this must still record the index themselves.
    /// </summary>
    public virtual void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        _index = index;
    }

    public virtual void CleanupElement() { }
}
