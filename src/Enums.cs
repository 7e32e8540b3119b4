// Enums that the scripts name; only the values they use, in the order of the data where it fixes one.

/// <summary>Sprite collections that SpriteManager swaps sprites from.</summary>
public enum TSprite {
	UI,
	Card,
}

public enum TTier {
	Default,
}

/// <summary>The log channels, named as SLog's.</summary>
public enum TChannel {
	Default,
	Assets,
	Build,
	Manager,
	Network,
	ServerData,
	Unity,
	Unknown,
}

public enum TVerbosity {
	Normal,
	Important,
	Error,
}

/// <summary>
/// All is 0; the factions follow the card data's faction numbers (Imperial 1 ... Progenitor 6).
/// </summary>
public enum TFilterFaction {
	All,
	Imperial,
	Raider,
	Bloodthirsty,
	Xeno,
	Righteous,
	Progenitor,
}

public enum TFilterUnitType {
	All,
	Assault,
	Commander,
	Structure,
}

public enum TDeckMode {
	Home,
	Edit,
}

public enum TPromptOrientation {
	PointingUp,
}

/// <summary>The card data's faction numbers.</summary>
public enum Faction {
	Imperial = 1,
	Raider = 2,
}

namespace Tyrant.Data {
	public enum RecipeType {
		Dominion,
		Upgrade,
	}
}

public enum ServerMode {
	UNINITIALIZED,
	LIVE,
}

/// <summary>
/// The client always talks to the server named in AppInfo, so the mode starts as LIVE; replies update
/// the card inventory unless ignoreUserCards is set.
/// </summary>
public static class ServerStatus {
	public static ServerMode staticMode = ServerMode.LIVE;
	public static bool ignoreUserCards = false;
}
