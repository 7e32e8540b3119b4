/// <summary>
/// All comes first, so it is value 0 and the default.
/// </summary>
public enum TFilterRarity {
	All,
	Common,
	Rare,
	Epic,
	Legendary,
	Vindicator,
	Mythic,
}
