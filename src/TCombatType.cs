//Combat Enums
public enum TCombatType {
	/// <summary>
	/// Resume comes first, so it has value 0, the default value.
	/// </summary>
	Resume,
	Mission, 
	Hunting,
	Arena,
	Practice,
	Raid,
	GuildWar,
	GuildQuest,
	PvpBrawl,
	Campaign,
	Conquest
}
