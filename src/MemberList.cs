/*
 * A swipe grid of guild members that sorts incoming data before displaying it. The SortBy methods
 * only store a sort type, and the next setData sorts the given list in place with the matching
 * comparer, then converts it and refreshes the grid. With the default type 0 the data is shown in
 * the order received.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

public class MemberList : SwipeGrid
{
    private int _sortType;
    private bool notifyTutorial = false;

    void Awake()
    {
    }
    
    void OnDestroy() {
    }
    
    protected override void CreateGridSlots()
    {
        base.CreateGridSlots();
        TutorialElement slot = _elements[0].gameObject.GetComponent<TutorialElement>();
    }

    public void setData(List<ServiceGuildMemberData> data)
    {
        switch (_sortType)
        {
            case 1:
                // List.Sort reorders the caller's list itself, so the list held by Managers.Guild
                // ends up sorted as well.
                data.Sort(CompareRanks);
                break;
            case 2:
                data.Sort(CompareRating);
                break;
            case 3:
                data.Sort(ComparePoints);
                break;
            case 4:
                data.Sort(CompareLastTime);
                break;
        }
        
        RefreshData(DataObject.convertDataList(data));
    }
    
    protected override void Update() {
        base.Update();
    }

    public void SortByRank()
    {
        _sortType = 1;
    }

    public void SortByRating()
    {
        _sortType = 2;
    }

    public void SortByPoints()
    {
        _sortType = 3;
    }

    public void SortByActivity()
    {
        _sortType = 4;
    }

    private static int CompareRanks(ServiceGuildMemberData a, ServiceGuildMemberData b)
    {
        // Higher rank first; equal ranks are ordered by name.
        if (a.rank != b.rank)
            return b.rank.CompareTo(a.rank);
        return string.Compare(a.name, b.name);
    }

    /// <summary>
    /// Orders by level, highest first, even though the method and button are named for rating.
    /// </summary>
    private static int CompareRating(ServiceGuildMemberData a, ServiceGuildMemberData b)
    {
        return b.level.CompareTo(a.level);
    }
    
    private static int ComparePoints(ServiceGuildMemberData a, ServiceGuildMemberData b)
    {
        return b.gpEarned.CompareTo(a.gpEarned);
    }
    
    private static int CompareLastTime(ServiceGuildMemberData a, ServiceGuildMemberData b)
    {
        // The most recently active members come first.
        return b.lastTime.CompareTo(a.lastTime);
    }
	
}
