/*
 * Lets the player type a name search for the card filter. Tapping opens the on-screen keyboard,
 * each update echoes the text and cursor into the label, and completion stores the lower-cased
 * text in the FilterSearch given by loadSetting. Cancel shows the placeholder again and clears the
 * search.
 */
using UnityEngine;

public class FilterSearchPanel : MonoBehaviour {
    [SerializeField] tk2dTextMesh searchSlot;
    private const string NONE_MESSAGE = "Search by name...";
    public string setting_id;
    FilterSearch _searchSetting;

    public void loadSetting(FilterSearch setting)
    {
        _searchSetting = setting;
    }

    public void resetSearch(){
        onSearchTextCompleted(string.Empty);
    }

    public void onSearchTextTapped(){
        Managers.ScreenMgr.keyboard.openKeyboard("", onSearchTextUpdated, onSearchTextCompleted, onSearchTextCanceled, 0);
    }

    public void onSearchTextUpdated(string message, string cursor){
        searchSlot.text = message + cursor;
    }

    public void onSearchTextCompleted(string message){
        // An empty result shows the placeholder text and stores an empty search.
        if(string.IsNullOrEmpty(message)){
            searchSlot.text = NONE_MESSAGE;
        }else{
            searchSlot.text = message;
        }
        _searchSetting.SetSearchText(message.ToLower());
    }

    public void onSearchTextCanceled(){
        searchSlot.text = NONE_MESSAGE;
        _searchSetting.SetSearchText("");
    }

    public void onSearchForceComplete(){
        Managers.ScreenMgr.keyboard.completeKeyboard();
    }
}
