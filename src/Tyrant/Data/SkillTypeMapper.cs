/*
 * Maps "skillType" elements to SkillType objects. The element overload copies text fields for
 * names, descriptions, status, animations, sound and prefabs, reads a few attributes, turns
 * integer fields into flags, and finally collects enabled attribute names from an optional
 * attributes child.
 */
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class SkillTypeMapper : IDataMapper
	{			
		public SkillTypeMapper() : base() { }
		
		public List<XmlObject> Map(XmlDocument doc)
		{
			var xmlObjects = new List<XmlObject>();
			
			foreach(XmlNode node in doc.DocumentElement.SelectNodes("skillType"))
			{
                xmlObjects.Add(Map(node as XmlElement) as SkillType);
			}
			
			return xmlObjects;
		}
		
		public XmlObject Map(XmlElement element)
		{
			var skillType = new SkillType();
			var xmlNode = element as XmlNode;
			
            // Unlike most records mapped here, the skill type ID stays a string instead of an
            // integer.
            skillType.SkillTypeID = xmlNode.NodeToString("id");
			skillType.Name = xmlNode.NodeToString("name");
			skillType.Desc = xmlNode.NodeToString("desc");
			skillType.DescAll = xmlNode.NodeToString("desc_all");
			skillType.DescFaction = xmlNode.NodeToString("desc_faction");
			skillType.DescAllFaction = xmlNode.NodeToString("desc_all_faction");
			skillType.StatusFlag = xmlNode.NodeToString("status_flag");
			skillType.StatusIcon = xmlNode.NodeToString("status_icon");
			skillType.UnitOverride = xmlNode.NodeToString("unit_override");

            skillType.Anim = xmlNode.NodeToString("anim");
            skillType.AnimFlipY = xmlNode.AttributeToBool("anim", "flipY");

            skillType.TargetAnim = xmlNode.NodeToString("target_anim");
            skillType.LoopAnim = xmlNode.NodeToString("loop_anim");
            skillType.Sound = xmlNode.NodeToString("sound");
            skillType.Prefab = xmlNode.NodeToString("prefab");
			skillType.BlockPrefab = xmlNode.NodeToString("block_prefab");

			skillType.GenericVisualEffect = xmlNode.NodeToBool("generic_visual_effect", false);

            skillType.CardValueCost = xmlNode.AttributeToString("cardValue", "cost");
            skillType.CardValuePassive = xmlNode.AttributeToString("cardValue", "passive");

            // Any positive value sets these flags, so 1 and 5 both mean true while 0 or a negative
            // value means false.
            skillType.SabotageTarget =xmlNode.NodeToInt("sabotage_target", 0) > 0;
            skillType.Hidden = xmlNode.NodeToInt("hidden", 0) > 0;

            skillType.EnabledAttributes = new List<string>();
            // The attributes child is optional; without it EnabledAttributes stays an empty list.
            XmlNode attributes = element.OptimSelectSingleNode("attributes");
            if (attributes != null)
            {
                foreach (XmlAttribute attr in attributes.Attributes)
                {
                    // Only an attribute whose integer value is exactly 1 counts as enabled; for
                    // a="1" b="0" c="2", only a is added.
                    if (attributes.OwnAttributeToInt(attr.Name, 0) == 1)
                    {
                        skillType.EnabledAttributes.Add(attr.Name);
                    }
                }
            }
			
            return skillType;
        }
    }
}
