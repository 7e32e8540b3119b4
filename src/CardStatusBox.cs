/*
 * Shows one combat status as a grid row. The status flag text picks the icon, an optional badge
 * marks enhance or evolve, and the number appears only when it is nonzero.
 */
using System;
using Tyrant.Data;
using UnityEngine;

public class CardStatusBox : GridElement {
    // UI
    [SerializeField] private tk2dSprite icon;
    [SerializeField] private tk2dSprite subIcon;
    [SerializeField] private tk2dTextMesh label;

    protected ServiceCombatStatusData _status;

    public override void UpdateElement (int index, DorvaDex.Data.DataObject data) {
        _index = index;
        _status = data as ServiceCombatStatusData;
        
        // "enhance" is tested before "evolved", so a flag that holds both takes this branch; the
        // picture name is the text after the first underscore plus "32", so "enhance_foo" gives
        // "foo32".
        if (_status.StatusFlag.IndexOf("enhance") != -1) {
            int i = _status.StatusFlag.IndexOf("_");
            string cardPic = _status.StatusFlag.Substring(i + 1) + "32";
            Managers.Sprite.SwapSprite(icon, TSprite.Card, cardPic);
            Managers.Sprite.SwapSprite(subIcon, TSprite.Card, "enhance32");
			subIcon.gameObject.SetActive(true);
        } else if (_status.StatusFlag.IndexOf("evolved") != -1) {
            int i = _status.StatusFlag.IndexOf("_");
            // Here the text before the first underscore is used, so "foo_evolved" gives "foo32".
            string cardPic = _status.StatusFlag.Substring(0, i) + "32";
            Managers.Sprite.SwapSprite(icon, TSprite.Card, cardPic);
            Managers.Sprite.SwapSprite(subIcon, TSprite.Card, "evolve32");
			subIcon.gameObject.SetActive(true);
        } else {
            // Other flags map to an icon through their skill type, and an unknown flag gets an
            // empty icon name.
            SkillType s = Managers.Card.GetSkillTypeByStatus(_status.StatusFlag);
            string statusIcon = String.Empty;
            if (s != null) {
                statusIcon = s.StatusIcon;
            }
            Managers.Sprite.SwapSprite(icon, TSprite.Card, statusIcon);
			subIcon.gameObject.SetActive(false);
        }

        // A zero value clears the label instead of showing "0".
        if (_status.StatusValue == 0) {
            label.text = String.Empty;
        } else {
            label.text = _status.StatusValue.ToString();
        }
    }
}
