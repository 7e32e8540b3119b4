/*
 * Checkbox-style sort selector for a rankings board. Tapping an unselected button plays a sound
 * and broadcasts its board ID and sort field on RANKINGS_SORT_SELECTED. Each button listens from
 * Awake until OnDestroy, ignores other boards, and checks itself if the field matches or unchecks
 * otherwise.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Table Sort Button")]
public class TableSortButton : MonoBehaviour
{
	public tk2dSprite CheckMark;

	public tk2dSlicedSprite FrameSlot;

	public AudioClip TappedSound;

	public string BoardID;

	public string SortField;

	protected bool _selected;

	public float Width
	{
		get
		{
			return FrameSlot.dimensions.x;
		}
	}

	public float Height
	{
		get
		{
			return FrameSlot.dimensions.y;
		}
	}

	void Awake ()
	{
		Messenger<string, string>.AddListener("RANKINGS_SORT_SELECTED", OnRankingsSortSelected);
	}

	void Start ()
	{
	
	}

	void OnDestroy()
	{
		Messenger<string, string>.RemoveListener("RANKINGS_SORT_SELECTED", OnRankingsSortSelected);
	}

	void OnRankingsSortSelected(string boardID, string sortField)
	{
		if(boardID != BoardID)
			return;

		if(sortField == SortField)
		{
			Select();
		}
		else
		{
			Deselect();
		}
	}

	public void Select()
	{
		_selected = true;

		CheckMark.gameObject.SetActive(true);
	}

	public void Deselect()
	{
		_selected = false;
		
		CheckMark.gameObject.SetActive(false);
	}

	public void Tapped()
	{
		Debug.Log("sort field tapped: "+_selected);
		// Tapping the button that is already selected does nothing, so the current sort is not
		// broadcast again.
		if(_selected)
			return;

		Managers.Audio.PlaySound(TappedSound);

		Messenger<string, string>.Broadcast("RANKINGS_SORT_SELECTED", BoardID, SortField);
	}
}
