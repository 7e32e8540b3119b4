/*
 * Abstract base for a spinning carousel of data elements that is driven by finger drags and taps.
 * While enabled it subscribes its four abstract gesture handlers to FingerGestures, and it
 * unsubscribes them when disabled. Subclasses supply data loading, sorting, slot creation and the
 * index mapping between data and visual slots. The base provides easing curves that turn a slot
 * index or a drag position into scale factors.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public abstract class TurnAboutPanel : MonoBehaviour
{
	protected virtual void OnEnable()
	{
		// Adding handlers here and removing them in OnDisable keeps them from piling up each time
		// the panel is re-enabled.
		FingerGestures.OnFingerDragBegin += FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd += FingerGestures_OnFingerDragEnd;
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
	}
	
	protected virtual void OnDisable()
	{
		FingerGestures.OnFingerDragBegin -= FingerGestures_OnFingerDragBegin;
		FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
		FingerGestures.OnFingerDragEnd -= FingerGestures_OnFingerDragEnd;
		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}

	[SerializeField]
	protected Vector2 elementScalerMinMax = Vector2.one;

	[SerializeField]
	protected float spinSpeed = 1f;

	[SerializeField]
	protected Transform Template;

	[SerializeField]
	protected Transform Anchor;

	[SerializeField]
	protected bool _disableGestures = true;

	[SerializeField]
	protected int numElements;

	[SerializeField]
	protected Vector3 elementSize;

	[SerializeField]
	protected Vector3 elementScale;

	[SerializeField]
	protected Vector3 panelSize;

	protected List<DataObject> _elementData;

	protected Transform[] _elementSlots;

	protected GridElement[] _elementVisuals;

	protected float elementPosition = 0f;

	protected bool _areSlotsCreated;
	
	public bool DisableGestures
	{
		get
		{
			return _disableGestures;
		}
		set
		{
			_disableGestures = value;
		}
	}
	
	protected abstract void FingerGestures_OnFingerDragBegin (int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	
	protected abstract void FingerGestures_OnFingerDragMove (int fingerIndex, Vector2 fingerPos, Vector2 delta);
	
	protected abstract void FingerGestures_OnFingerDragEnd (int fingerIndex, Vector2 fingerPos);
	
	protected abstract void FingerGestures_OnFingerTap (int fingerIndex, Vector2 fingerPos);
	
	/// <summary>
	/// Divides index by numElements to get t, then eases from -1 to 1. x keeps the sign, while y
	/// and z take magnitudes. For example, with numElements 4 and index 1, t is 0.25, quad gives
	/// -0.75 and linear gives -0.5, so the scale is (-0.75, 0.75, 0.5).
	/// </summary>
	protected virtual Vector3 GetSlotScale(int index)
	{
		Vector3 scale = Vector3.one;
		float i = (float)index/numElements;
		scale.x = EaseInOutQuad(i, -1f, 2f, 1f);
		scale.y = Mathf.Abs(EaseInOutQuad(i, -1f, 2f, 1f));
		scale.z = Mathf.Abs(EaseLinear(i, -1f, 2f, 1f));
		return scale;
	}
	
	protected virtual float GetSlotScaler(int index)
	{
		float i = (float)index/numElements;
		return EaseInOutQuart(i, -1f, 2f, 1f);
	}
	
	/// <summary>
	/// The drag position is divided by numElements, doubled and shifted by 1 before quartic easing.
	/// So pos 0 gives t = 1 and a result of 1, while pos -numElements/2 gives t = 0 and a result of
	/// -1.
	/// </summary>
	protected virtual float GetDragScaler(float pos)
	{
		float i = pos/numElements;
		i *= 2f;
		i += 1f;

		return EaseInOutQuart(i, -1f, 2f, 1f);
	}
	
	/// <summary>
	/// Easing arguments are t time, b start value, c change and d duration; the result is b at t =
	/// 0 and b + c at t = d.
	/// </summary>
	protected float EaseLinear (float t, float b, float c, float d)
	{
		return c*t/d + b;
	}
	
	/// <summary>
	/// In-out curves accelerate over the first half of d and decelerate over the second half,
	/// passing b + c/2 at the midpoint.
	/// </summary>
	protected float EaseInOutQuad (float t, float b, float c, float d)
	{
		t /= d / 2;
		if (t < 1) return c / 2 * t * t + b;
		t--;
		return -c / 2 * (t * (t - 2) - 1) + b;
	}
	
	/// <summary>
	/// Cubic variant of the same in-out shape.
	/// </summary>
	protected float EaseInOutCube (float t, float b, float c, float d)
	{
		t /= d / 2;
		if (t < 1) return c / 2 * t * t * t + b;
		t -= 2;
		return c / 2 * (t * t * t + 2) + b;
	}
	
	/// <summary>
	/// Quartic variant, which is flatter near the ends and steeper in the middle.
	/// </summary>
	protected float EaseInOutQuart (float t, float b, float c, float d)
	{
		t /= d / 2;
		if (t < 1) return c / 2 * t * t * t * t + b;
		t -= 2;
		return -c / 2 * (t * t * t * t - 2) + b;
	}
	
	public abstract void Refresh ();
	
	protected abstract void LoadData ();

	protected abstract void RefreshData ();

	protected abstract void SortData ();

	protected abstract void CreateDataSlots ();
	
	/// <summary>
	/// The two mapping methods convert between data-list indices and visual slot indices in
	/// opposite directions.
	/// </summary>
	protected abstract int DataIndexToVisualSpace(int index);

	protected abstract int VisualIndexToDataIndex(int visualIndex);
}
