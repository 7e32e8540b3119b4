using UnityEngine;
using Xunit;

/// <summary>
/// What the init reply announces on the next screen, the gift package and the special events, and
/// the news button, which shows the news and the special event again.
/// </summary>
public class AnnouncementTests
{
	internal static T Shown<T>() where T : Popup
	{
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType(typeof(T)) != null, 10f));
		return (T)Object.FindObjectOfType(typeof(T));
	}

	[Fact]
	public void GiftPackageAndSpecialEventOfTheInitReplyAreShownOnceOnTheNextScreen()
	{
		GameBoot.WithServer(server =>
		{
			GameServer.Player player = GameBoot.BootHome(server);
			// With no special event on the server yet, this broadcast opens no popup.
			Messenger.Broadcast("SPECIAL_EVENT_AVAILABLE");
			Assert.False(Managers.ScreenMgr.IsPopupOpen);
			Assert.True(Object.FindObjectOfType(typeof(EventPopup)) == null);

			server.SpecialEvents.Add("event_brawl");
			player.Gifts.Add(new GameServer.Gift { Gold = 50, CardId = 4 });
			int gold = player.Gold;
			Managers.Initialization.ForceRefresh();
			Assert.True(Engine.RunUntil(() => Managers.Initialization.LastResponse.GiftPackage != null, 10f));
			Assert.Equal(gold + 50, player.Gold);
			Managers.ScreenMgr.NavigateTo(TScreen.Mission);
			Assert.True(GameBoot.Reaches("MissionScreen"));

			// The special event popup comes first, and the gift popup only appears once it is
			// closed.
			EventPopup special = Shown<EventPopup>();
			Assert.Equal("event_brawl", special.Picture.CurrentSprite.name);
			special.CloseButtonTapped();
			GiftPackagePopup gift = Shown<GiftPackagePopup>();
			Assert.Equal("50", gift.GoldLabel.text);
			Assert.False(gift.WarBondLabel.gameObject.activeSelf);
			Assert.Equal(4, gift.Card.CardID);
			Assert.Equal(gold + 50, Managers.Player.Gold);
			gift.CloseButtonTapped();

			// A further check opens nothing, so each announcement is shown only once.
			Messenger.Broadcast("ANNOUNCEMENT_CHECK");
			Assert.False(Managers.ScreenMgr.IsPopupOpen);
		});
	}

	[Fact]
	public void NewsButtonShowsTheNewsAndTheSpecialEventAgain()
	{
		GameBoot.WithServer(server =>
		{
			server.SpecialEvents.Add("event_brawl");
			GameBoot.BootHome(server);
			// Booting with an event already on the server shows its popup, which is closed before
			// the home screen is built.
			Shown<EventPopup>().CloseButtonTapped();
			HomeUIController home = HomeTests.BuildHome();
			home.newsPopup.CloseButtonTapped();

			home.NewsTapped();
			Assert.Equal("event_brawl", Shown<EventPopup>().Picture.CurrentSprite.name);
			Shown<EventPopup>().CloseButtonTapped();
			Assert.True(home.newsPopup.gameObject.activeSelf);
		});
	}
}
