using DorvaDex.Data;

/// <summary>
/// A War Bond pack as the store shows it: the platform store's product and price (a display string)
/// with the server's amount and pictures.
/// </summary>
public class WarBondData : DataObject
{
	public string ProductID { get; set; }
	public string WarBondCost { get; set; }
	public int WarBondAmount { get; set; }
	public string WarBondIcon { get; set; }
	public string Discount { get; set; }
	public string SpecialIcon { get; set; }
	public bool Hidden { get; set; }
	public string WebPicture { get; set; }
}
