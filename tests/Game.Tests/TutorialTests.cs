/*
 * Runs the tutorial manager on a tutorial file. One test serves the file from a loopback server,
 * and the other boots the shipped game. The first builds two tutorial elements and a drag prompt
 * by hand, sends the step's flag, and follows the prompt's hand between them. It then turns the
 * tutorial off and checks that nothing is reported. The second finishes the shipped home tutorial,
 * waits for the server to hold its flag, and boots again on the same data path to see that the
 * tutorial does not run again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial runs from the tutorial data file: a step shows once its flags are sent, and the
/// finished tutorial is reported to the server, which then names a file without it.
/// </summary>
public class TutorialTests
{
	/// <summary>Notes where the drag prompt's hand is when its move ends, before the prompt starts it over.</summary>
	class Landing : MonoBehaviour
	{
		public Vector3 At;

		void OnPromptComplete()
		{
			// The position is taken when the message arrives, before the prompt moves the hand
			// back to its start.
			At = transform.position;
		}
	}

	/// <summary>A screen's element with its glow, at a place on screen.</summary>
	static TutorialElement Element(string id, Vector3 position)
	{
		GameObject go = new GameObject(id);
		// The object stays inactive until its id and glow are set, so the element wakes with both
		// in place.
		go.SetActive(false);
		go.transform.position = position;
		TutorialElement element = go.AddComponent<TutorialElement>();
		element.ElementID = id;
		element.Highlight = BootScene.Add<TutorialHighlight>(go.transform, "Glow");
		go.SetActive(true);
		return element;
	}

	[Fact]
	public void DragPromptMovesFromTheArrowsElementToItsTargetUntilTheTutorialIsTurnedOff()
	{
		using (Loopback server = new Loopback())
		{
			// Step 1 shows once the flag nav is "edit". It highlights deck_slot and draws an arrow
			// from hand_card to deck_slot. The tutorial is complete once the flag deck is "saved".
			server.Replies["assets/tutorial1.xml"] = "<root><tutorial><id>1</id><name>tutorial_deck</name>" +
				"<completion><flagreq id=\"deck\" key=\"\" value=\"saved\" popup=\"\"/></completion>" +
				"<step><step_id>1</step_id><message>Drag a card</message><confirm>0</confirm><flagreq id=\"nav\" key=\"\" value=\"edit\" popup=\"\"/>" +
				"<highlight id=\"deck_slot\"/><arrow id=\"hand_card\" target_id=\"deck_slot\"/></step></tutorial></root>";
			GameBoot.Boot(server.Url).StopAllCoroutines();
			// The data manager is started and waited for so the tutorial file is loaded before the
			// tutorial manager starts.
			Managers.Data.Startup();
			Assert.True(Engine.RunUntil(() => Managers.Data.Status == TManagerStatus.Started, 10f));
			TutorialElement card = Element("hand_card", new Vector3(100f, 200f, 0f));
			TutorialElement slot = Element("deck_slot", new Vector3(300f, 400f, 0f));
			GameObject hand = new GameObject("DragPrompt");
			Landing landing = hand.AddComponent<Landing>();
			TutorialDragPrompt prompt = hand.AddComponent<TutorialDragPrompt>();
			prompt.TapAnimation = hand.AddComponent<Animation>();
			prompt.TapParticles = hand.AddComponent<ParticleSystem>();
			Managers.Tutorial.DragPrompt = prompt;
			Managers.Tutorial.Startup();

			// Sending the step's flag shows the step at once.
			Managers.Tutorial.SendEvent("nav", "edit");
			Assert.True(slot.Highlight.gameObject.activeSelf);
			// Only the highlight's element glows; the arrow's source does not.
			Assert.False(card.Highlight.gameObject.activeSelf);
			Assert.True(hand.activeSelf);
			Assert.True(prompt.TapAnimation.isPlaying);
			// The hand starts at the arrow's element, placed 20 in front of the tutorial layer.
			Assert.Equal(new Vector3(100f, 200f, Managers.ScreenMgr.TutorialLayer + 20f), hand.transform.position);
			Engine.Step(0.05f);
			// Within one short step the hand's move ended at the target element.
			Assert.Equal(new Vector3(300f, 400f, Managers.ScreenMgr.TutorialLayer + 20f), landing.At);
			// The prompt then starts over from the arrow's element.
			Assert.Equal(new Vector3(100f, 200f, Managers.ScreenMgr.TutorialLayer + 20f), hand.transform.position);

			TutorialConfirmDisable confirm = new GameObject("TutorialConfirmDisable").AddComponent<TutorialConfirmDisable>();
			confirm.OpenPopup();
			confirm.YesTapped();
			// The tutorial is turned off within one step after Yes.
			Engine.Step(0.05f);
			Assert.False(Managers.Tutorial.InTutorial);
			Assert.False(hand.activeSelf);
			Assert.False(slot.Highlight.gameObject.activeSelf);
			// The == is Unity's, which is true once the popup object has been destroyed.
			Assert.True(confirm == null);
			// Turning the tutorial off does not report it as finished: no user flag is sent.
			Assert.False(server.Received("setUserFlag"));
		}
	}

	[Fact]
	public void ShippedTutorialShowsItsStepOnTheFirstHomeScreenAndOnceFinishedDoesNotRunAgain()
	{
		GameBoot.WithServer(server =>
		{
			string dataPath = GameBoot.NewDataPath();
			GameServer.Player player = GameBoot.BootHome(server, dataPath);
			Assert.True(Managers.Tutorial.InTutorial);
			// The tutorial is running, but its step waits for the home screen.
			Assert.False(Managers.Tutorial.IsStepActive());

			List<string> highlighted = new List<string>();
			Messenger<string>.AddListener("TUTORIAL_HIGHLIGHT_ELEMENT", highlighted.Add);
			HomeUIController home = HomeTests.BuildHome();
			Assert.True(Managers.Tutorial.IsStepActive());
			// Building the home screen shows the step, which highlights home_deck.
			Assert.Equal(new[] { "home_deck" }, highlighted);

			home.EditDeckTapped();
			Assert.False(Managers.Tutorial.InTutorial);
			// Editing the deck finishes the tutorial. The server receives the flag tutorial_home
			// once its request arrives.
			Assert.True(Engine.RunUntil(() => player.Flags.ContainsKey("tutorial_home"), 10f));

			// Booting again on the same data path, the tutorial does not run.
			GameBoot.BootHome(server, dataPath);
			Assert.False(Managers.Tutorial.InTutorial);
		});
	}
}
