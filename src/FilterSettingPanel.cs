/*
 * Binds one FilterSetting to a label and a paged icon grid. loadSetting shows the name and
 * rebuilds the grid from the options, and toggling or resetting changes the shared setting and
 * then forces a redraw.
 */
using UnityEngine;

public class FilterSettingPanel : MonoBehaviour
{
    public tk2dTextMesh settingName;
    public PagedGrid iconGrid;
    public string setting_id;

    protected FilterSetting setting;

    public void loadSetting(FilterSetting setting)
    {
        this.setting = setting;
        
        this.settingName.text = setting.getName();
        iconGrid.EmptyData();

        iconGrid.RefreshData(setting.getOptions());
    }

    public void toggleSelection(string optionID)
    {
        setting.toggleSelection(optionID);
        iconGrid.ForceUpdate();
    }

    public bool isOptionSelected(string optionID)
    {
        return setting.isOptionSelected(optionID);
    }

    public void resetSelection()
    {
        setting.resetSelection();
        iconGrid.ForceUpdate();
    }
}
