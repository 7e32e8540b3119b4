/*
 * Reads one guild activity record from JSON and turns it into a single color-coded line of display
 * text. Map fills the type code, the timestamp and the activity id, and parses the nested "data"
 * payload into its own JSONObject; getMessage then switches on the type code and pulls payload
 * values through getMessageField. Map must run before getMessage, because getMessage reads only
 * what Map stored. A type code with no matching case yields an empty string.
 */
using System;
using DorvaDex;
using DorvaDex.Data;

/**
  * Tracks built in guild messages such as joining or kicking members
  */
public class ServiceGuildMessageData : ServiceData
{
	// --- message type enumeration

	private const int MESSAGE_TYPE_JOINED = 1;
	private const int MESSAGE_TYPE_KICKED = 2;
	private const int MESSAGE_TYPE_LEFT = 3;
	private const int MESSAGE_TYPE_NEW_LEADER = 4;
	private const int MESSAGE_TYPE_CHAT = 5;
	private const int MESSAGE_TYPE_NEWSFEED_ANNOUNCEMENT = 6;

	/// <summary>
	/// Codes are grouped in blocks of ten by topic. getMessage switches on these exact values, so
	/// any other code the server sends renders as an empty string.
	/// </summary>
	private const int MESSAGE_TYPE_WAR_START = 11;
	private const int MESSAGE_TYPE_WAR_WON = 12;
	private const int MESSAGE_TYPE_WAR_LOST = 13;

	private const int MESSAGE_TYPE_FORTRESS_CARD_BUY = 21;
	private const int MESSAGE_TYPE_FORTRESS_CARD_UPGRADE = 22;
	private const int MESSAGE_TYPE_FORTRESS_CARD_REMOVE = 23;
	private const int MESSAGE_TYPE_BATTLEGROUND_BUY = 24;

	private const int MESSAGE_TYPE_RAID_STARTED = 31;
	private const int MESSAGE_TYPE_RAID_WON = 32;
	private const int MESSAGE_TYPE_RAID_LOST = 33;

	private const int MESSAGE_TYPE_DONATED_GOLD = 41;

	private const int MESSAGE_TYPE_QUEST_COMPLETE = 51;

	private const int MESSAGE_TYPE_ALERT = 101;


	// --- color coding

	private const string COLOR_PLAYERNAME = "^C00d8ffFF";
	/// <summary>
	/// Each color token is ^C followed by eight hex digits. The format strings put a token before
	/// every span, and after a highlighted name they put a basic token so the rest of the line
	/// switches back.
	/// </summary>
	private const string COLOR_PLAYERNAME_DIM = "^C009ab6FF";
	private const string COLOR_CARDNAME = "^Cc3ffb7FF";
	private const string COLOR_GUILDNAME = "^Cff7027FF";
	private const string COLOR_ANNOUNCEMENT = "^C6767aaFF";

	private const string COLOR_BASIC_MESSAGE = "^CffffffFF";
	private const string COLOR_BASIC_TEXT = "^C707070FF";
	private const string COLOR_BASIC_GUILD = "^Cffe5b2FF";

	private const string COLOR_ALERT = "^Cfff568FF";


	/// <summary>
	/// The setters for type, messageData and time are private, so only Map can change them.
	/// </summary>
	private int typeField;
	public int type
	{
		get { return this.typeField; }
		private set { this.typeField = value; }
	}

	private JSONObject messageDataField;
	public JSONObject messageData
	{
		get { return this.messageDataField; }
		private set { this.messageDataField = value; }
	}

	private long timeField;
	public long time
	{
		get { return this.timeField; }
		private set { this.timeField = value;}
	}

	private long activityIdField;
	/// <summary>
	/// This is the only property with a public setter, so other code can overwrite it after Map has
	/// set it.
	/// </summary>
	public long activity_id
	{
		get { return this.activityIdField; }
		set {this.activityIdField = value;}
	}

	public override void Map(JSONObject json)
	{
		// The base mapping runs first, so the shared fields are filled before this class adds its
		// own.
		base.Map(json);
		// A missing "type" defaults to 0. No case matches 0, so getMessage returns an empty string
		// for it.
		type = JSONUtils.ToJSONInt(json, "type", 0);

		string dataString = JSONUtils.ToJSONString(json, "data", string.Empty);
		// The payload arrives as a string, and every backslash is removed before parsing, so
		// escaped quotes become plain ones. For example, {\"name\":\"a\"} becomes {"name":"a"}.
		// This also drops any backslash that is part of the content itself.
		dataString = dataString.Replace("\\", string.Empty);
		messageData = new JSONObject( dataString );

		// Missing time and activity_id both default to 0.
		time = JSONUtils.ToJSONLong(json, "time", 0);
		activity_id = JSONUtils.ToJSONLong(json, "activity_id", 0);
	}

	public string getMessageField( string field )	{
		// A missing key returns null rather than a default. string.Format prints a null argument
		// as empty text, and the WAR_START case tests for null explicitly.
		return JSONUtils.ToJSONString(messageData, field, null);
	}

	// format: playername joined the guild.
	public string getMessage()	{
		string retValue = string.Empty;

		// Each case builds retValue with one format string. If no case matches, retValue stays
		// empty.
		switch ( this.type )	{

			case MESSAGE_TYPE_ALERT:
				retValue = string.Format( "{0}ALERT {1}",
				                         COLOR_ALERT, getMessageField("message") );
				break;

			case MESSAGE_TYPE_CHAT:
				// Chat and alerts use bright colors, while membership events use a dimmed player
				// name followed by gray text.
				retValue = string.Format( "{0}{1}{2}: {3}", 
				                         COLOR_PLAYERNAME, getMessageField("name"), COLOR_BASIC_MESSAGE, getMessageField("message") );
				break;
			
			case MESSAGE_TYPE_JOINED:
				retValue = string.Format( "{0}{1}{2} has joined the guild.", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_TEXT );
				break;
			
			case MESSAGE_TYPE_KICKED:
				retValue = string.Format( "{0}{1}{2} has kicked {3}{4}{5} out of the guild.", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("kicker_name"), COLOR_BASIC_TEXT,
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_TEXT );
				break;

			case MESSAGE_TYPE_LEFT:
				retValue = string.Format( "{0}{1}{2} has left the guild.", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_TEXT );
				break;

			case MESSAGE_TYPE_NEW_LEADER:
				retValue = string.Format( "{0}{1}{2} is now the Guild Leader.", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_TEXT );
				break;
		
			case MESSAGE_TYPE_WAR_START:
				string goodName = getMessageField("name");
				string badName = getMessageField("target_faction_name");

				// This case picks one of three sentences. With no starter name it reads "You are
				// now at war with X!". With no target it reads "N started a war!". When both are
				// present it names both sides. If both are null, the first branch is taken and
				// prints an empty guild name.
				if ( goodName == null ) {
					retValue = string.Format( "{0}You are now at war with {1}{2}{3}!", 
					                         COLOR_BASIC_GUILD, COLOR_GUILDNAME, badName, COLOR_BASIC_GUILD );
				}
				else if ( badName == null ) {
					retValue = string.Format( "{0}{1}{2} started a war!", 
					                         COLOR_PLAYERNAME_DIM, goodName, COLOR_BASIC_GUILD );
				}

				else {
					retValue = string.Format( "{0}{1}{2} started a war with {3}{4}{5}!", 
					                         COLOR_PLAYERNAME_DIM, goodName, COLOR_BASIC_GUILD, COLOR_GUILDNAME, badName, COLOR_BASIC_GUILD );
				}

				break;

			case MESSAGE_TYPE_WAR_WON:
				// For a win, the winner's points come first. Given winner 30 and loser 20, the
				// line ends "30 to 20".
				retValue = string.Format( "{0}You won the war with {1}{2}{3}! {4} to {5}", 
				                         COLOR_BASIC_GUILD, COLOR_GUILDNAME,
				                         getMessageField("target_faction_name"), 
				                         COLOR_BASIC_GUILD, getMessageField("winner_faction_points"), getMessageField("loser_faction_points"));
				break;

			case MESSAGE_TYPE_WAR_LOST:
				// The lost case swaps the order so that the guild's own score still comes first.
				// With the same numbers, the line ends "20 to 30".
				retValue = string.Format( "{0}You lost the war with {1}{2}{3}, {4} to {5}", 
				                         COLOR_BASIC_GUILD, COLOR_GUILDNAME,
				                         getMessageField("target_faction_name"), 
				                         COLOR_BASIC_GUILD, getMessageField("loser_faction_points"), getMessageField("winner_faction_points"));
				break;
		
			case MESSAGE_TYPE_FORTRESS_CARD_BUY:
				retValue = string.Format( "{0}{1}{2} has purchased {3}{4}", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_TEXT, 
				                         COLOR_CARDNAME,
				                         getMessageField("card_name"));
				break;

			case MESSAGE_TYPE_FORTRESS_CARD_UPGRADE:
				retValue = string.Format( "{0}{1}{2} has upgraded {3}{4}", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_TEXT, 
				                         COLOR_CARDNAME,
				                         getMessageField("card_name"));
				break;

			case MESSAGE_TYPE_FORTRESS_CARD_REMOVE:
				retValue = string.Format( "{0}{1}{2} has removed {3}{4}", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_TEXT, 
				                         COLOR_CARDNAME,
				                         getMessageField("card_name"));
				break;
		
			case MESSAGE_TYPE_BATTLEGROUND_BUY:
				// The line ends with a basic color token because plain text follows the
				// battleground name.
				retValue = string.Format( "{0}{1}{2} has equipped the {3}{4}{5} Battleground Effect.", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_TEXT, 
				                         COLOR_CARDNAME,
				                         getMessageField("battleground_name"), COLOR_BASIC_TEXT);
				break;

			case MESSAGE_TYPE_RAID_STARTED:
				retValue = string.Format( "{0}{1}{2} launched a level {3} raid on {4}{5}{6}!", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_GUILD, 
				                         getMessageField("raid_level"), COLOR_GUILDNAME, getMessageField("raid_name"), COLOR_BASIC_GUILD);
				break;

			case MESSAGE_TYPE_RAID_WON:
				// The "name" field here is the player who landed the final blow, not the player
				// who launched the raid.
				retValue = string.Format( "{0}You've won the level {1} raid against {2}{3}{4}! {5}{6}{7} landed the final blow.", 
				                         COLOR_BASIC_GUILD, getMessageField("raid_level"), COLOR_GUILDNAME, getMessageField("raid_name"), 
				                         COLOR_BASIC_GUILD, COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_GUILD);
				break;

			case MESSAGE_TYPE_RAID_LOST:
				retValue = string.Format( "{0}You've lost the level {1} raid against {2}{3}{4}.", 
				                         COLOR_BASIC_GUILD, getMessageField("raid_level"), COLOR_GUILDNAME, getMessageField("raid_name"), COLOR_BASIC_GUILD);
				break;
		
			case MESSAGE_TYPE_DONATED_GOLD:
				// Points are inserted as they are stored in the payload, with no formatting.
				retValue = string.Format( "{0}{1}{2} donated gold to the guild, for {3} points.", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_GUILD, getMessageField("points") );
				break;

			case MESSAGE_TYPE_QUEST_COMPLETE:
				retValue = string.Format( "{0}{1}{2} completed {3}{4}{5}!", 
				                         COLOR_PLAYERNAME_DIM, getMessageField("name"), COLOR_BASIC_GUILD,
				                         COLOR_GUILDNAME, getMessageField("quest_name"), COLOR_BASIC_GUILD );
				break;
		
			case MESSAGE_TYPE_NEWSFEED_ANNOUNCEMENT:
				// Announcements color the name and the message with the same single color.
				retValue = string.Format( "{0}{1}: {2}", 
				                         COLOR_ANNOUNCEMENT, getMessageField("name"), getMessageField("message") );
				break;
		}
		// The caller always gets a non-null string, which is empty for unmatched types.
		return retValue;
	}
}
