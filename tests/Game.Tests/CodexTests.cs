using System.Linq;
using Xunit;

/// <summary>
/// The codex, loaded at boot from the codex data file the server stand-in serves.
/// </summary>
public class CodexTests
{
	[Fact]
	public void CodexHoldsTheCategoriesAndTheirEntries()
	{
		GameBoot.WithServer(server =>
		{
			GameBoot.BootHome(server);
			Assert.Equal(new[] { "Factions", "Places" }, Managers.Codex.GetAllCategories().Select(c => c.Name).ToArray());
			Assert.Equal("codex_places", Managers.Codex.GetCategoryByID(2).picture);
			Assert.Equal(new[] { "Imperial", "Raider" }, Managers.Codex.GetEntriesByCategory(1).Select(e => e.Name).ToArray());
			Assert.Equal(1, Managers.Codex.GetEntriesByCategory(2).Single().requireMission);
			Assert.Equal(3, Managers.Codex.GetAllEntries().Count);
		});
	}
}
