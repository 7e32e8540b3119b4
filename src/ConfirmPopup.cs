using UnityEngine;

public class ConfirmPopup : Popup {
    protected Callback _confirmCallback;

    /**
     * Sets the callback that will be called when the user confirms. 
     */ 
	public void setConfirmCallback (Callback callback) {
        _confirmCallback = callback;
    }

	public void OKTapped () {
		// The popup is closed before the callback runs, so the callback may open another popup.
		Managers.ScreenMgr.Close(this);
		if (_confirmCallback != null) {
			_confirmCallback();
		}
    }
}
