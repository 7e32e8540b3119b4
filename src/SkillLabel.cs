/*
 * Fills a skill row by picking the skill's icon sprite and building its description from a text
 * template, putting a card type name, a count and other skill names into the space-padded
 * placeholders.
 */
using System;
using UnityEngine;
using Type = System.Type;

public class SkillLabel : MonoBehaviour
{
    public tk2dSprite skillIcon;
    public tk2dTextMesh skillLabel;

    public void setSkill(int card_id, Tyrant.Data.CardSkill skill, string altSkillID = null)
    {
        string skillID = skill.SkillID;

        // A non-empty alternate ID replaces the skill's own ID for the icon and template, but the
        // numbers and linked skills still come from skill.
        if (!string.IsNullOrEmpty(altSkillID))
        {
            skillID = altSkillID;
        }

        var skillKey = Managers.Card.getSkillIcon(skillID);
        Managers.Sprite.SwapSprite(skillIcon, TSprite.Card, skillKey, 0);

        var type = Managers.Card.GetSkillTypeByID(skillID);

        var desc = string.Empty;
        // Y names a card type; for example, Y=2 with All=0 takes DescFaction and swaps the word y
        // for type 2's name.
        if (skill.Y > 0 && skill.All == 0)
        {
            desc = type.DescFaction.Replace(" y ", " " + GetCardTypeDescription(skill.Y) + " ");
        }
        else if (skill.Y > 0)
        {
            desc = type.DescAllFaction.Replace(" y ", " " + GetCardTypeDescription(skill.Y) + " ");
        }
        else if (skill.All > 0)
        {
            desc = type.DescAll;
        }
        else
        {
            desc = type.Desc;
        }

        if (skill.C > 0)
        {
            // Placeholders match only as space-padded words, so a token at the very start or end
            // of the template stays as written.
            desc = desc.Replace(" c ", " " + skill.C + " ");
        }

        if (!string.IsNullOrEmpty(skill.S))
        {
            var skillID2 = Managers.Card.GetSkillTypeByID(skill.S);
            // An S that finds no skill type leaves the s placeholder in the text.
            if (skillID2)
            {
                desc = desc.Replace(" s ", " " + skillID2.Name + " ");
            }
        }

        if (!string.IsNullOrEmpty(skill.S2))
        {
            var skillID3 = Managers.Card.GetSkillTypeByID(skill.S2);
            if (skillID3)
            {
                desc = desc.Replace(" s2 ", " " + skillID3.Name + " ");
            }
        }

        skillLabel.text = desc;
    }

    protected string GetCardTypeDescription(int typeID)
    {
        return Managers.Card.GetCardTypeName(typeID);
    }
}
