/// <summary>
/// Holds one timestamped analytics event and builds its JSON text by hand, adding an item field
/// only when a nonzero item ID has been set.
/// </summary>
public class ClientAnalyticsEvent
{
	private long eventTime;

	private string eventType;

	private bool isOpen;

	private int itemID;

	public ClientAnalyticsEvent(long eventTime, string eventType, bool isOpen = true)
	{
		this.eventTime = eventTime;
		this.eventType = eventType;
		this.isOpen = isOpen;
		itemID = 0;
	}

	public void setItemID(int itemID)
	{
		this.itemID = itemID;
	}

	public string toJSON()
	{
		string text = "{";
		text = text + "\"t\":" + eventTime;
		text = text + ",\"type\":\"" + eventType + "\"";
		// Zero means no item, so setItemID(0) leaves the item field out.
		if (itemID != 0)
		{
			text = text + ",\"item\":" + itemID;
		}
		text += "}";
		return text;
	}
}
