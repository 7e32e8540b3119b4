using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial runs from the tutorial data file: a step shows once its flags are sent, and the
/// finished tutorial is reported to the server.
/// </summary>
public class TutorialTests
{
	[Fact]
	public void StepsFollowTheEventsAndCompletionIsReported()
	{
		using (Loopback server = new Loopback())
		{
			server.Replies["assets/tutorial1.xml"] = "<root><tutorial><id>1</id><name>tutorial_home</name>" +
				"<completion><flagreq id=\"nav\" key=\"\" value=\"home\" popup=\"\"/></completion>" +
				"<step><step_id>1</step_id><message>Welcome</message><confirm>0</confirm><flagreq id=\"inCombat\" key=\"\" value=\"0\" popup=\"\"/><highlight id=\"home_deck\"/></step>" +
				"</tutorial></root>";
			server.Replies["setUserFlag"] = Loopback.Reply("setUserFlag", "");
			GameBoot.Boot(server.Url).StopAllCoroutines();
			Managers.Data.Startup();
			Assert.True(Engine.RunUntil(() => Managers.Data.Status == TManagerStatus.Started, 10f));

			string highlighted = null;
			Messenger<string>.AddListener("TUTORIAL_HIGHLIGHT_ELEMENT", id => highlighted = id);
			Managers.Tutorial.Startup();
			Assert.True(Managers.Tutorial.InTutorial);
			Assert.False(Managers.Tutorial.IsStepActive());

			Managers.Tutorial.SendEvent("inCombat", "0");
			Assert.True(Managers.Tutorial.IsStepActive());
			Assert.Equal("home_deck", highlighted);

			Managers.Tutorial.SendEvent("nav", "home");
			Assert.False(Managers.Tutorial.InTutorial);
			Assert.True(Engine.RunUntil(() => server.Received("setUserFlag"), 10f));
		}
	}
}
