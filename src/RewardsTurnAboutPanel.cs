using System.Collections.Generic;
using System.Linq;
using DorvaDex.Data;
using Tyrant.Utils;
using UnityEngine;

/// <summary>
/// A turning ring of reward tiles. Each of the numElements slots, made from Template under Anchor,
/// shows one reward through its GridElement (a card reward as its Card, other rewards as they
/// are), the front slot the reward at elementPosition. A sideways drag that starts on the panel
/// turns the ring, and letting go settles on the nearest reward.
/// </summary>
[AddComponentMenu("Tyrant/UI/Rewards Turn About Panel")]
public class RewardsTurnAboutPanel : TurnAboutPanel
{
	private List<ServiceEventRewardData> _rewards = new List<ServiceEventRewardData>();
	private bool _isDragging;

	/// <summary>
	/// Shows the rewards in order of level and turns the ring to the first one of at least that
	/// level, e.g. the next reward to earn; to the last one when none is that high.
	/// </summary>
	public void SetData(List<ServiceEventRewardData> rewards, int level)
	{
		_rewards = rewards;
		LoadData();
		int front = _rewards.FindIndex(r => r.level >= level);
		elementPosition = front >= 0 ? front : Mathf.Max(0, _rewards.Count - 1);
		Refresh();
	}

	public override void Refresh()
	{
		CreateDataSlots();
		RefreshData();
	}

	protected override void LoadData()
	{
		SortData();
		_elementData = _rewards.Select(r => r.card != 0 ? (DataObject)Managers.Card.GetCardByID(r.card) : r).ToList();
	}

	protected override void SortData()
	{
		_rewards = _rewards.OrderBy(r => r.level).ToList();
	}

	protected override void CreateDataSlots()
	{
		if (_areSlotsCreated)
		{
			return;
		}
		_elementSlots = new Transform[numElements];
		_elementVisuals = new GridElement[numElements];
		for (int i = 0; i < numElements; i++)
		{
			_elementSlots[i] = Instantiate(Template) as Transform;
			_elementSlots[i].parent = Anchor;
			_elementVisuals[i] = _elementSlots[i].GetComponent<GridElement>();
		}
		Template.gameObject.SetActive(false);
		_areSlotsCreated = true;
	}

	/// <summary>
	/// Places each slot at its distance from the front, smaller and further back the further round
	/// the ring it is, and hands it its reward.
	/// </summary>
	protected override void RefreshData()
	{
		float front = Mathf.Round(elementPosition);
		for (int i = 0; i < numElements; i++)
		{
			_elementSlots[i].gameObject.SetActive(_elementData.Count > 0);
			if (_elementData.Count == 0)
			{
				continue;
			}
			int dataIndex = VisualIndexToDataIndex(i);
			_elementVisuals[i].UpdateElement(dataIndex, _elementData[dataIndex]);

			float offset = SlotOffset(i) - (elementPosition - front);
			float nearness = (GetDragScaler(-Mathf.Abs(offset)) + 1f) / 2f;
			float scaler = Mathf.Lerp(elementScalerMinMax.x, elementScalerMinMax.y, nearness);
			_elementSlots[i].localPosition = new Vector3(offset * elementSize.x * scaler, 0f, (1f - nearness) * elementSize.z);
			_elementSlots[i].localScale = elementScale * scaler;
		}
	}

	/// <summary>
	/// Slot 0 is the front one; the others go round the ring on alternate sides, e.g. with 5 slots
	/// at -2, -1, 0, 1, 2.
	/// </summary>
	private int SlotOffset(int visualIndex)
	{
		return visualIndex <= numElements / 2 ? visualIndex : visualIndex - numElements;
	}

	protected override int VisualIndexToDataIndex(int visualIndex)
	{
		return Wrap(Mathf.RoundToInt(elementPosition) + SlotOffset(visualIndex), _elementData.Count);
	}

	protected override int DataIndexToVisualSpace(int index)
	{
		return Wrap(index - Mathf.RoundToInt(elementPosition), numElements);
	}

	private static int Wrap(int index, int count)
	{
		return ((index % count) + count) % count;
	}

	protected override void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		_isDragging = !DisableGestures && _elementData != null && _elementData.Count > 0 && gameObject.IsOverContainer(startPos);
	}

	protected override void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (!_isDragging)
		{
			return;
		}
		elementPosition -= delta.x / elementSize.x;
		RefreshData();
	}

	protected override void FingerGestures_OnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (!_isDragging)
		{
			return;
		}
		_isDragging = false;
		elementPosition = Wrap(Mathf.RoundToInt(elementPosition), _elementData.Count);
		RefreshData();
	}

	/// <summary>
	/// A tap leaves the ring where it is.
	/// </summary>
	protected override void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
	{
	}
}
