/*
 * Popup that edits a rarity, faction and unit-type filter for another panel. OpenPopup copies the
 * caller's three values into a FilterSettings struct and redraws. Each category button toggles its
 * value between that option and All, and RefreshState moves a highlight under the chosen button,
 * or hides it for All, and rewrites the labels. OKButtonTapped sends the struct to the stored
 * panel as a SetFilters message and closes, while the close button sends nothing, so edits made
 * before it are dropped.
 */
using UnityEngine;

public class FilterPopup : Popup
{
    /// <summary>
    /// The rarity buttons are serialized fields assigned in the inspector; RefreshState reparents
    /// the rarity highlight under one of them.
    /// </summary>
    [SerializeField]
    private tk2dButton RarityCommonButton;
    [SerializeField]
    private tk2dButton RarityRareButton;
    [SerializeField]
    private tk2dButton RarityEpicButton;
    [SerializeField]
    private tk2dButton RarityLegendaryButton;
    [SerializeField]
    private tk2dButton RarityVindicatorButton;
    [SerializeField]
    private tk2dButton RarityMythicButton;
    public tk2dSlicedSprite RarityHighlight;
    public tk2dTextMesh RarityTextSlot;

    public tk2dButton AlignmentBloodthirstyButton;
    public tk2dButton AlignmentImperialButton;
    public tk2dButton AlignmentRaiderButton;
    public tk2dButton AlignmentRighteousButton;
    public tk2dButton AlignmentXenoButton;
    public tk2dButton AlignmentProgenitorButton;
    public tk2dSlicedSprite AlignmentHighlight;
    public tk2dTextMesh AlignmentTextSlot;

    public tk2dButton UnitTypeAssaultButton;
    public tk2dButton UnitTypeCommanderButton;
    public tk2dButton UnitTypeStructureButton;
    public tk2dSlicedSprite UnitTypeHighlight;
    public tk2dTextMesh UnitTypeTextSlot;

    /// <summary>
    /// Working copy of the selection; as a struct it stays local to this popup until OK sends its
    /// value.
    /// </summary>
    protected FilterSettings _filters;

    /// <summary>
    /// Receives the SetFilters message on OK; it is set only by OpenPopup, so OpenPopup must run
    /// before OK is tapped.
    /// </summary>
    protected GameObject _filteredPanel;


    protected override void Start()
    {
        base.Start();
    }

    public void OpenPopup(GameObject filteredPanel, TFilterRarity rarity, TFilterFaction faction, TFilterUnitType type)
    {
        // A null target returns before any state changes, so the popup does not open.
        if (filteredPanel == null)
        {
            return;
        }
        _filteredPanel = filteredPanel;
        _filters = new FilterSettings(rarity, faction, type);
        // RefreshState runs before base.OpenPopup so the highlights and labels already match the
        // passed values when the popup appears.
        RefreshState();
        base.OpenPopup();
    }

    protected virtual void RefreshState()
    {
        // The highlight is switched on first and only the default branch switches it off, so All,
        // or any value without a button, leaves it hidden.
        RarityHighlight.gameObject.SetActive(true);

        switch (_filters.rarity)
        {
            case TFilterRarity.Common:
                RarityHighlight.transform.parent = RarityCommonButton.transform;
                break;
            case TFilterRarity.Rare:
                RarityHighlight.transform.parent = RarityRareButton.transform;
                break;
            case TFilterRarity.Epic:
                RarityHighlight.transform.parent = RarityEpicButton.transform;
                break;
            case TFilterRarity.Legendary:
                RarityHighlight.transform.parent = RarityLegendaryButton.transform;
                break;
            case TFilterRarity.Vindicator:
                RarityHighlight.transform.parent = RarityVindicatorButton.transform;
                break;
            case TFilterRarity.Mythic:
                RarityHighlight.transform.parent = RarityMythicButton.transform;
                break;
            default:
                RarityHighlight.gameObject.SetActive(false);
                break;
        }

        // Setting transform.parent keeps the world position, so the local position is zeroed to
        // center the highlight on its new button; a hidden highlight stays under its last parent.
        RarityHighlight.transform.localPosition = Vector3.zero;
        // The label uses the enum name, so a cleared filter reads "Rarity: All".
        RarityTextSlot.text = "Rarity: " + _filters.rarity.ToString();

        AlignmentHighlight.gameObject.SetActive(true);

        switch (_filters.faction)
        {
            case TFilterFaction.Bloodthirsty:
                AlignmentHighlight.transform.parent = AlignmentBloodthirstyButton.transform;
                break;
            case TFilterFaction.Imperial:
                AlignmentHighlight.transform.parent = AlignmentImperialButton.transform;
                break;
            case TFilterFaction.Raider:
                AlignmentHighlight.transform.parent = AlignmentRaiderButton.transform;
                break;
            case TFilterFaction.Righteous:
                AlignmentHighlight.transform.parent = AlignmentRighteousButton.transform;
                break;
            case TFilterFaction.Xeno:
                AlignmentHighlight.transform.parent = AlignmentXenoButton.transform;
                break;
            case TFilterFaction.Progenitor:
                AlignmentHighlight.transform.parent = AlignmentProgenitorButton.transform;
                break;
            default:
                AlignmentHighlight.gameObject.SetActive(false);
                break;
        }

        AlignmentHighlight.transform.localPosition = Vector3.zero;
        // Same pattern as rarity: show, reparent or hide in the default case, center, then label.
        AlignmentTextSlot.text = "Alignment: " + _filters.faction.ToString();

        UnitTypeHighlight.gameObject.SetActive(true);
        switch (_filters.type)
        {
            case TFilterUnitType.Assault:
                UnitTypeHighlight.transform.parent = UnitTypeAssaultButton.transform;
                break;
            case TFilterUnitType.Commander:
                UnitTypeHighlight.transform.parent = UnitTypeCommanderButton.transform;
                break;
            case TFilterUnitType.Structure:
                UnitTypeHighlight.transform.parent = UnitTypeStructureButton.transform;
                break;
            default:
                UnitTypeHighlight.gameObject.SetActive(false);
                break;
        }
        UnitTypeHighlight.transform.localPosition = Vector3.zero;
        UnitTypeTextSlot.text = "Type: " + _filters.type.ToString();
    }

    public override void CloseButtonTapped()
    {
        Managers.Audio.PlaySound(CloseTappedSound);
        base.CloseButtonTapped();
    }

    protected virtual void FilterRarityButtonTapped(TFilterRarity filter)
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        // Tapping the selected option again clears it: with Rare chosen, tapping Rare gives All,
        // while tapping Epic replaces Rare with Epic.
        _filters.rarity = _filters.rarity == filter ? TFilterRarity.All : filter;
        RefreshState();
    }

    protected virtual void FilterAlignmentButtonTapped(TFilterFaction filter)
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        _filters.faction = _filters.faction == filter ? TFilterFaction.All : filter;
        RefreshState();
    }

    protected virtual void FilterUnitTypeButtonTapped(TFilterUnitType filter)
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        _filters.type = _filters.type == filter ? TFilterUnitType.All : filter;
        RefreshState();
    }

    public void OKButtonTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        // SendMessage calls a method named SetFilters on the components of the target object and
        // passes a copy of the struct; by default Unity reports an error if no component has that
        // method.
        _filteredPanel.SendMessage("SetFilters", _filters);
        ClosePopup();
    }
    public void ResetButtonTapped()
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        // Reset clears all three categories and redraws but sends nothing; the target panel only
        // sees the change after OK.
        _filters = new FilterSettings(TFilterRarity.All, TFilterFaction.All, TFilterUnitType.All);
        RefreshState();
    }

    /// <summary>
    /// Parameterless entry points, one per button, each passing its fixed option to the shared
    /// toggle logic.
    /// </summary>
    public void RarityCommonTapped() { FilterRarityButtonTapped(TFilterRarity.Common); }
    public void RarityRareTapped() { FilterRarityButtonTapped(TFilterRarity.Rare); }
    public void RarityEpicTapped() { FilterRarityButtonTapped(TFilterRarity.Epic); }
    public void RarityLegendaryTapped() { FilterRarityButtonTapped(TFilterRarity.Legendary); }
    public void RarityVindicatorTapped() { FilterRarityButtonTapped(TFilterRarity.Vindicator); }
    public void RarityMythicTapped() { FilterRarityButtonTapped(TFilterRarity.Mythic); }
    public void AlignmentBloodthirstyTapped() { FilterAlignmentButtonTapped(TFilterFaction.Bloodthirsty); }
    public void AlignmentImperialTapped() { FilterAlignmentButtonTapped(TFilterFaction.Imperial); }
    public void AlignmentRaiderTapped() { FilterAlignmentButtonTapped(TFilterFaction.Raider); }
    public void AlignmentRighteousTapped() { FilterAlignmentButtonTapped(TFilterFaction.Righteous); }
    public void AlignmentXenoTapped() { FilterAlignmentButtonTapped(TFilterFaction.Xeno); }
    public void AlignmentProgenitorTapped() { FilterAlignmentButtonTapped(TFilterFaction.Progenitor); }
    public void UnitTypeAssaultTapped() { FilterUnitTypeButtonTapped(TFilterUnitType.Assault); }
    public void UnitTypeCommanderTapped() { FilterUnitTypeButtonTapped(TFilterUnitType.Commander); }

    public void UnitTypeStructureTapped() { FilterUnitTypeButtonTapped(TFilterUnitType.Structure); }

    /// <summary>
    /// Plain value type holding the three selections; the copy sent on OK does not change with
    /// later edits in the popup.
    /// </summary>
    public struct FilterSettings
    {
        public TFilterRarity rarity;
        public TFilterFaction faction;
        public TFilterUnitType type;

        /// <summary>
        /// Arguments are taken in rarity, faction, type order.
        /// </summary>
        public FilterSettings(TFilterRarity setting1, TFilterFaction setting2, TFilterUnitType setting3)
        {
            rarity = setting1;
            faction = setting2;
            type = setting3;
        }
    }
}
