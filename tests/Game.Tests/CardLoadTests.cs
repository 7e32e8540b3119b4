/*
 * A Loopback server answers the three data files and init with fixed replies. After GameBoot.Boot,
 * the coroutines of the object it returns are stopped, and each manager is then started by hand in
 * order and waited on until Started. The asserts read cards, upgrades, levels, skill and unit
 * types and blueprints back from the managers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The card, level and item data go the way the program loads them: DataManager downloads the
/// files, CardManager and ItemManager parse them and reach Started.
/// </summary>
public class CardLoadTests
{
	[Fact]
	public void CardsLevelsAndBlueprintsLoadThroughTheDataManager()
	{
		using (Loopback server = new Loopback())
		{
			// Card 2 is the level 2 form of card 1, linked to it by base_card and prev_card, with
			// more attack and health.
			server.Replies["assets/cards.xml"] = "<root>" +
				"<card><id>1</id><name>Recruit</name><attack>2</attack><health>3</health><rarity>1</rarity><type>1</type><set>1</set><level>1</level><skill id=\"armor\" x=\"1\"/></card>" +
				"<card><id>2</id><name>Recruit</name><attack>3</attack><health>4</health><rarity>1</rarity><type>1</type><set>1</set><level>2</level><base_card>1</base_card><prev_card>1</prev_card></card>" +
				"<card_set><id>1</id><name>Core</name><visible>1</visible></card_set>" +
				"<skillType><id>armor</id><name>Armor</name></skillType><unitType><id>1</id><name>Imperial</name></unitType></root>";
			// A single level entry for level 2 and rarity 1 gives salvage 8, and card 2 matches
			// it.
			server.Replies["assets/levels.xml"] = "<root><card_level><level>2</level><rarity>1</rarity><salvage>8</salvage>" +
				"<buyback_cost fusion_level=\"0\">30</buyback_cost></card_level></root>";
			// Blueprints listed 17, 1..16 load in the order of their IDs.
			int[] ids = new[] { 17 }.Concat(Enumerable.Range(1, 16)).ToArray();
			server.Replies["assets/items.xml"] = "<root>" + string.Concat(ids.Select(id => "<blueprint><id>" + id + "</id><card>6</card></blueprint>")) + "</root>";
			// The init reply carries an empty arena_battle_info and client version 1.
			server.Replies["init"] = Loopback.Reply("init", "\"arena_battle_info\":{},\"client_version\":1");
			GameBoot.Boot(server.Url).StopAllCoroutines();

			Managers.Initialization.Startup();
			Assert.True(Engine.RunUntil(() => Managers.Initialization.Status == TManagerStatus.Started, 10f));
			Managers.Data.Startup();
			Assert.True(Engine.RunUntil(() => Managers.Data.Status == TManagerStatus.Started, 10f));
			Managers.Card.Startup();
			Assert.True(Engine.RunUntil(() => Managers.Card.Status == TManagerStatus.Started, 10f));
			Managers.Item.Startup();
			Assert.True(Engine.RunUntil(() => Managers.Item.Status == TManagerStatus.Started, 10f));

			Tyrant.Data.Card upgraded = Managers.Card.GetCardByID(2);
			Assert.Equal(3, upgraded.Attack);
			Assert.Equal(2, Managers.Card.GetNextCardUpgrade(Managers.Card.GetCardByID(1)).ID);
			Assert.Equal(8, Managers.Card.GetCardLevel(upgraded).Salvage);
			Assert.Equal("Armor", Managers.Card.GetSkillTypeByID("armor").Name);
			Assert.Equal("Imperial", Managers.Card.GetUnitTypeByID(1).Name);
			// Blueprints come back sorted by ID, 1 to 17.
			Assert.Equal(Enumerable.Range(1, 17), Managers.Item.GetAllBlueprints().Select(b => b.ID));
		}
	}
}
