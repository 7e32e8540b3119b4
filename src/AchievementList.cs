/*
 * A paged grid whose rows are replaced each time an "ACHIEVEMENTS_UPDATED" message delivers a new
 * list. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class AchievementList : PagedGrid {

    public tk2dTextMesh none;
    

    void Awake() {
        Messenger<System.Collections.Generic.List<DorvaDex.Data.DataObject>>.AddListener("ACHIEVEMENTS_UPDATED",onDataUpdated);
    }

    void OnDestroy() {
		// Errors from removing the listener during teardown are ignored.
		try {
        	Messenger<System.Collections.Generic.List<DorvaDex.Data.DataObject>>.RemoveListener("ACHIEVEMENTS_UPDATED",onDataUpdated);
		} catch {}
    }

    /// <summary>
    /// Returns 0 before any data has arrived.
    /// </summary>
    public int getCount() {
        if(_dataSource != null)
            return _dataSource.Count;
        return 0;
    }

    
    public void Refresh() {
        // This call does not change the grid itself; rows change only through onDataUpdated.
        Managers.Stats.GetReportsData();
    }


    void onDataUpdated(System.Collections.Generic.List<DorvaDex.Data.DataObject> data) {
        RefreshData(data);
    }
	
}
