/*
 * Parses an XML list of skillType elements through StaticDataProvider with SkillTypeMapper and
 * checks that each element maps to a SkillType. Absent elements map to false or empty.
 */
using DorvaDex.Data;
using Tyrant.Data;
using Xunit;

public class MapperTests
{
	private const string SkillXml =
		"<root>" +
		"<skillType><id>strike</id><name>Strike</name><anim flipY=\"1\">hit</anim>" +
		"<attributes a=\"1\" b=\"0\" c=\"2\"/><hidden>2</hidden></skillType>" +
		"<skillType><id>heal</id><name>Heal</name><generic_visual_effect>1</generic_visual_effect></skillType>" +
		"</root>";

	[Fact]
	public void SkillTypesMapThroughTheProvider()
	{
		var provider = new StaticDataProvider<SkillType, SkillTypeMapper>(SkillXml);
		var all = provider.SelectAll();
		Assert.Equal(2, all.Count);

		SkillType strike = all[0];
		Assert.Equal("strike", strike.SkillTypeID);
		Assert.Equal("hit", strike.Anim);
		Assert.True(strike.AnimFlipY);
		// Of a="1", b="0" and c="2", only a counts as enabled. By contrast, hidden 2 and
		// generic_visual_effect 1 both read as true.
		Assert.Equal(new[] { "a" }, strike.EnabledAttributes);
		Assert.True(strike.Hidden);
		Assert.False(strike.GenericVisualEffect);

		SkillType heal = all[1];
		Assert.Empty(heal.EnabledAttributes);
		Assert.False(heal.Hidden);
		Assert.False(heal.AnimFlipY);
		Assert.True(heal.GenericVisualEffect);
	}
}
