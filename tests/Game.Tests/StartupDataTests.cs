/*
 * Checks what the managers take from the init reply when they start. The loopback server's init
 * reply holds two news items and two reports. The test checks that the news is new on the first
 * start, that one report is kept and announced once over two checks, and that a second start on
 * the same data path no longer sees the news as new.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// What the managers take from the init reply when they start: the news and the battle reports,
/// each announced once.
/// </summary>
public class StartupDataTests
{
	static void Start(Loopback server, string dataPath)
	{
		// Boot's coroutines are stopped so that each manager starts here by hand, in this order.
		GameBoot.Boot(server.Url, dataPath).StopAllCoroutines();
		Managers.Initialization.Startup();
		// Initialization must reach Started, with its reply in place, before News and Stats start.
		Assert.True(Engine.RunUntil(() => Managers.Initialization.Status == TManagerStatus.Started, 10f));
		Managers.News.Startup();
		Managers.Stats.Startup();
	}

	[Fact]
	public void NewsAndReportsAreAnnouncedOnce()
	{
		using (Loopback server = new Loopback())
		{
			server.Replies["init"] = Loopback.Reply("init", "\"arena_battle_info\":{},\"client_version\":1," +
				"\"news\":[{\"id\":4,\"title\":\"Old\"},{\"id\":5,\"title\":\"New\"}],\"latest_reports\":[{\"data\":{\"won\":1}},{\"id\":9}]");
			string dataPath = GameBoot.NewDataPath();
			Start(server, dataPath);
			Assert.True(Managers.News.isNew);

			int reports = 0;
			Messenger.AddListener("NEW_REPORTS_AVAILABLE", () => reports++);
			// Of the two reports, the first carries data and the second only an id; one is kept.
			Assert.Single(Managers.Initialization.LastResponse.reports);
			Messenger.Broadcast("ANNOUNCEMENT_CHECK");
			Messenger.Broadcast("ANNOUNCEMENT_CHECK");
			Assert.Equal(1, reports);

			// The same dataPath is reused, so what News stored on the first start is read again
			// and the same news is no longer new.
			Start(server, dataPath);
			Assert.False(Managers.News.isNew);
		}
	}
}
