/*
 * Tests of JSONObject parsing and of its typed readers on parsed data. One reply object is parsed
 * once and shared by both reader tests. Fields are read the same way whether they are stored as
 * JSON numbers or as strings, and missing fields give the default. Object keys keep their source
 * order, JSON null becomes a node, and text that is not JSON parses to an empty node.
 */
using DorvaDex.Data;
using Xunit;

public class JSONUtilsTests
{
	/// <summary>
	/// gold is stored as a string and energy as a number, so the first test can check that both
	/// read as ints.
	/// </summary>
	private static readonly JSONObject Reply = new JSONObject(
		"{\"user_data\":{\"gold\":\"150\",\"energy\":12,\"name\":\"Ace\",\"flag\":2,\"time\":1700000000123,\"count\":3}}");

	[Fact]
	public void NumberAndStringFormsReadAlike()
	{
		JSONObject user = Reply.GetField("user_data");
		Assert.Equal(150, user.ToJSONInt("gold"));
		Assert.Equal(12, user.ToJSONInt("energy"));
		Assert.Equal("Ace", user.ToJSONString("name"));
		// count is stored as the number 3, and reading it as a string gives "3".
		Assert.Equal("3", user.ToJSONString("count"));
		Assert.Equal(1700000000123L, user.ToJSONLong("time"));
		// flag is stored as 2, and it reads as true.
		Assert.True(user.ToJSONBool("flag"));
	}

	[Fact]
	public void MissingFieldGivesTheDefault()
	{
		JSONObject user = Reply.GetField("user_data");
		Assert.Equal(0, user.ToJSONInt("missing"));
		Assert.Equal(7, user.ToJSONInt("missing", 7));
		Assert.Equal("", user.ToJSONString("missing"));
		Assert.False(user.ToJSONBool("missing"));
		Assert.Equal(-1L, user.ToJSONLong("missing", -1L));
	}
}

public class JSONObjectTests
{
	[Fact]
	public void ObjectsKeepKeysInOrderAndNullsAreNodes()
	{
		JSONObject json = new JSONObject("{\"user_cards\":{\"12\":{\"num_owned\":2},\"40\":null},\"list\":[1,\"2\"]}");
		JSONObject cards = json.GetField("user_cards");
		Assert.Equal(new[] { "12", "40" }, cards.keys);
		Assert.Equal("12", cards.list[0].Key);
		Assert.True(cards.list[0].IsNotNull());
		Assert.True(cards.HasField("40"));
		Assert.False(cards.GetField("40").IsNotNull());
		Assert.Null(json.GetField("missing"));
		// GetField on a missing key returns null, yet IsNotNull is called on that null without
		// throwing.
		Assert.False(json.GetField("missing").IsNotNull());
		Assert.Equal(JSONObject.Type.NUMBER, json.GetField("list")[0].type);
		Assert.Equal("2", json.GetField("list")[1].str);
	}

	[Fact]
	public void TextThatIsNotJsonGivesAnEmptyNode()
	{
		JSONObject json = new JSONObject("<html>error</html>");
		Assert.False(json.IsNotNull());
		Assert.False(json.HasField("result"));
		Assert.Empty(json.list);
	}
}
