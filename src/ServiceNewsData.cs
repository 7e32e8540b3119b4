/*
 * Maps a news entry from JSON into id, date, title, picture, text and a web link, then unescapes
 * the link's slashes after reading it.
 */
using UnityEngine;
using DorvaDex.Data;

public class ServiceNewsData : ServiceData
{
	public ServiceNewsData()
	{
	}

	public ServiceNewsData(JSONObject json)
	{
		Map(json);
	}

	public int ID
	{
		get; set;
	}

	public string Date
	{
		get; set;
	}

	public string Title
	{
		get; set;
	}

	public string Picture
	{
		get; set;
	}

	public string Text
	{
		get; set;
	}

	public string webLink { get; private set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);
		ID = json.ToJSONInt("id");
		Date = json.ToJSONString("date");
		Title = json.ToJSONString("title");
		Picture = json.ToJSONString("picture");
		Text = json.ToJSONString("text");
		webLink = json.ToJSONString ("web_link");

		// Replaces each backslash-slash pair with a plain slash, so a link read as a\/b becomes
		// a/b.
		webLink = webLink.Replace ("\\/", "/");
	}

	/// <summary>
	/// The text form leaves out ID and the web link.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[NewsUpdate: Date={0}, Title={1}, Picture={2}, Text={3}]", Date, Title, Picture, Text);
	}
}
