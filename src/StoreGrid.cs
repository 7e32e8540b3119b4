/*
 * A SwipeGrid for store tiles: it announces STORE_GRID_READY once started, marks itself dirty when
 * IAP items update, and takes its tiles from StoreController through SetData.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class StoreGrid : SwipeGrid {

	protected override void Start() {
        base.Start();
        Messenger.Broadcast("STORE_GRID_READY");
        Messenger.AddListener("IAP_ITEMS_UPDATED", onIAPUpdated);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("IAP_ITEMS_UPDATED", onIAPUpdated);
    }

    void onIAPUpdated()
    {
        _dirty = true;
    }

    public void SetData(List<DataObject> items) {
        RefreshData(items);
    }
}
