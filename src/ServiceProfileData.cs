/*
 * Maps a player profile from JSON: identity, stars, war points, rating, level and last update
 * time, plus attack and defense decks read from the nested "deck" and "defense_deck" objects.
 * Every property has a private setter, and Map is the member that assigns them.
 */
using Tyrant;
using DorvaDex.Data;
using System.Collections.Generic;

public class ServiceProfileData : ServiceData
{
	public string user_id { get; private set; }

	public string name { get; private set; }

	public int starCount { get; private set; }

	public int warPoints { get; private set; }

	public int rating { get; private set; }

	public int level { get; private set; }

	public string level_name { get; private set; }

	public long lastTime { get; private set; }
	
	public int attackCommander { get; private set; }

	public List<int> attackCards { get; private set; }
	
	public int defenseCommander { get; private set; }

	public List<int> defenseCards { get; private set; }

	public ServiceProfileData()
	{
	}

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		JSONObject o = json;

		user_id = o.ToJSONString ("user_id");
		name = o.ToJSONString ("name");
		starCount = o.ToJSONInt ("stars_earned");
		// Unlike the other reads, war points pass -1 as the third argument.
		warPoints = o.ToJSONInt ("faction_war_points", -1);
		rating = o.ToJSONInt ("rating");
		level = o.ToJSONInt ("level");
		level_name =o.ToJSONString ("level_name");
		lastTime = o.ToJSONLong ("last_update_time");

		JSONObject deck = o.GetField ("deck");
		attackCommander			= deck.ToJSONInt ("commander_id");
		attackCards				= deck.ToJSONIntList ("cards");
		// The commander id is appended after the cards, so cards [3, 5] with commander 9 become
		// [3, 5, 9].
		attackCards.Add (attackCommander);

		// The same variable is reused for the defense deck, which is read the same way.
		deck = o.GetField ("defense_deck");
		defenseCommander		= deck.ToJSONInt ("commander_id");
		defenseCards			= deck.ToJSONIntList ("cards");
		defenseCards.Add (defenseCommander);
	}
}
