/*
 * Turns mission XML into Mission objects. The document overload walks each "mission" element under
 * the root and hands it to the element overload, which reads scalar fields first and then builds
 * nested lists: speech lines, completion speech lines, a deck of ID-only cards, and rewards with
 * their stars and star requirements. Both overloads are virtual, and the document overload reaches
 * the element overload through virtual dispatch, so a subclass can change which elements are
 * selected or how each one is read, independently.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
	public class MissionMapper : IDataMapper
	{			
		public MissionMapper() : base() { }
		
		public virtual List<XmlObject> Map(XmlDocument doc)
        {
			var xmlObjects = new List<XmlObject>();
			
			// SelectNodes returns matches in document order, so the result keeps the XML order of
			// missions.
			foreach(XmlNode node in doc.DocumentElement.SelectNodes("mission"))
			{
                xmlObjects.Add(Map(node as XmlElement) as Mission);
			}
			
			return xmlObjects;
        }

		public virtual XmlObject Map(XmlElement element)
        {
			var mission = new Mission();
			var xmlNode = element as XmlNode;
			
            mission.ID = xmlNode.NodeToInt("id");
			mission.Name = xmlNode.NodeToString("name");
			mission.Picture = xmlNode.NodeToString("picture");
			mission.LocationID = xmlNode.NodeToInt("location_id");
			
            mission.NumToComplete = xmlNode.NodeToInt("num_to_complete");			

            mission.X = xmlNode.NodeToInt("x");
            mission.Y = xmlNode.NodeToInt("y");

            mission.DestinationID = xmlNode.NodeToInt("destination_id");
			mission.MissionType = xmlNode.NodeToInt("mission_type");
			
            // Times are text parsed by Convert.ToInt64, so they may exceed the int range, and
            // non-numeric text throws FormatException.
            mission.StartTime = Convert.ToInt64(xmlNode.NodeToString("start_time", "0"));
            mission.EndTime = Convert.ToInt64(xmlNode.NodeToString("end_time", "0"));

            mission.ReqEventID = xmlNode.NodeToInt("event_req");
            mission.ReqEventPhase = xmlNode.NodeToInt("phase_id");

			mission.CombatBG = xmlNode.NodeToString("combatBG");
			mission.CombatBundle = xmlNode.AttributeToInt("combatBG", "asset_bundle");
            mission.Monster = xmlNode.NodeToString("monster");
            mission.MonsterBundle = xmlNode.AttributeToInt("monster", "asset_bundle");
            // Only an attribute value of exactly 1 flips the monster; 0, 2 or any other number
            // leaves it false.
            mission.FlipMonsterX = xmlNode.AttributeToInt("monster", "flip_x") == 1;
			
			mission.XP = xmlNode.NodeToInt("xp");
            mission.Energy = xmlNode.NodeToInt("energy");
            mission.Money = xmlNode.NodeToInt("money");
			
            mission.CommanderID = xmlNode.NodeToInt("commander");
            mission.Desc = xmlNode.NodeToString("desc");
            mission.SplashImage = xmlNode.AttributeToString("splash", "image");
            mission.SplashText = xmlNode.AttributeToString("splash", "text");

            mission.Speech = new List<MissionSpeechLine>();
			// Lines from every speech block go into one flat list, in block order and then line
			// order.
			foreach (XmlNode speechNode in element.SelectAllNodes("speech"))
			{
				foreach (XmlNode lineNode in speechNode.SelectAllNodes("line"))
				{
                    var line = new MissionSpeechLine
                    {
                        CommanderID = lineNode.OwnAttributeToInt("commander", 0),
						Speech = lineNode.OwnNodeToString(string.Empty)
                    };
					
					mission.Speech.Add(line);
				}
			}

            mission.SpeechComplete = new List<MissionSpeechLine>();
			foreach (XmlNode speechNode in element.SelectAllNodes("speechComplete"))
			{
				foreach (XmlNode lineNode in speechNode.SelectAllNodes("line"))
				{
                    var line = new MissionSpeechLine
                    {
                        CommanderID = lineNode.OwnAttributeToInt("commander", 0),
						Speech = lineNode.OwnNodeToString(string.Empty)
                    };

                    mission.SpeechComplete.Add(line);
				}
			}

		    mission.Banter = xmlNode.NodeToString("banter");

		    mission.Deck = new List<Card>();
			// One Card per deck node, carrying only its ID; every other field keeps Card's
			// constructor defaults, such as an empty name and an empty skill list.
			foreach (XmlNode cardNode in element.SelectAllNodes("deck"))
			{
				var card = new Card
                {
					ID = cardNode.NodeToInt("card")
				};

				mission.Deck.Add(card);
			}
	
            mission.Rewards = new List<MissionReward>();
			foreach (XmlNode rewardNode in element.SelectAllNodes("rewards"))
			{
                MissionReward reward = new MissionReward();
				
				reward.Gold = rewardNode.NodeToInt("gold");

                reward.Cards = new List<int>();
				
				// The item is stored on the mission, not on this reward, so when several reward
				// nodes name an item the last one read wins.
				if (rewardNode.NodeToInt("item") > 0) // 0 indicates no item
				{
                	mission.ItemID = rewardNode.NodeToInt("item");
				}
				
                // 0 indicates no card
                if (rewardNode.NodeToInt("card") > 0)
                {
                    // At most one card is added per reward node, and Cards stays empty when the
                    // card value is 0 or negative.
                    reward.Cards.Add(rewardNode.NodeToInt("card"));
                }
				
                reward.Stars = new List<MissionStar>();
                foreach (XmlNode starNode in rewardNode.SelectAllNodes("star"))
                {
					var star = new MissionStar();
					
					star.ID = starNode.NodeToInt("id");
					star.Reqs = new List<MissionStarReq>();
					
					foreach (XmlNode reqNode in starNode.SelectAllNodes("req"))
					{
						var req = new MissionStarReq();
						
						// Requirement type and amount come from attributes on the req node itself
						// rather than from child elements.
						req.StarTypeID = reqNode.OwnAttributeToInt("type");
						req.Amount = reqNode.OwnAttributeToInt("amount");
						
						star.Reqs.Add(req);
					}
					
                    reward.Stars.Add(star);
                }
				
				mission.Rewards.Add(reward);
			}
			
            mission.ReqMissionID = xmlNode.NodeToInt("req");

            return mission;
        }
    }
}
