/*
 * Checks launch and menus through scene commands: the skippable intro, main menu, instructions,
 * extra menu and quit dialog. It also checks that music and sound settings survive a relaunch
 * taking the short intro, and that requester panels call back the object and method named when
 * they are opened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
	public StartTests() : base(1f) { }

	[Fact]
	public void IntroSkipMenusAndQuit()
	{
		Launch("wait 0.5");
		Assert.Contains("Skip-Button/Label: SKIP", Shown());
		Do("LudoGame skipIntroButtonPressed");
		string menu = Shown("Panel-MainMenu");
		foreach (string button in new[] { "StartGame", "OnlineGame", "Instructions", "More" })
			Assert.Contains(button + "-Button/Label", menu);
		Assert.Contains("Label-GameName", Shown("Panel-GameName"));

		Do("LudoGame mmInstructions");
		Assert.Contains("INSTRUCTIONS_HOWTOPLAY", Shown("Panel-RequesterMenu"));
		Do("Panel-RequesterMenu menuItemPressed 0");
		Assert.Contains("INSTRUCTIONS_GAMERULES", Shown("Panel-RequesterInfoOK-Scroll"));
		Do("Panel-RequesterInfoOK-Scroll okPressed", "Panel-RequesterMenu closePressed", "LudoGame mmMore");
		Assert.Contains("MOREGAMES", Shown("Panel-RequesterMenu"));

		// Escape asks before quitting. "No" leaves QuitRequested false and "yes" sets it.
		Do("key Escape");
		Assert.Contains("QUIT_APPLICATION", Shown("Panel-RequesterYesNo"));
		Do("Panel-RequesterYesNo noPressed");
		Assert.False(EngineHost.QuitRequested);
		Do("key Escape", "Panel-RequesterYesNo yesPressed");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void MusicAndSoundKeptAtNextStartWhereTheShortIntroLeadsToTheMenu()
	{
		Launch("wait 0.5");
		Do("LudoGame skipIntroButtonPressed");
		StartLocalGameAndPause();
		Do("LudoGame setMusicButtonPressed", "LudoGame setSfxButton");
		Assert.Contains("MUSIC: OFF", Shown("Panel-Pause"));
		// On the second launch no skip button is shown. Running ten seconds reaches the main menu,
		// and the pause panel still shows music and sounds off.
		Launch("wait 0.5");
		Assert.DoesNotContain("SKIP", Shown());
		EngineHost.Run(10f);
		Assert.Contains("StartGame-Button", Shown("Panel-MainMenu"));
		StartLocalGameAndPause();
		string pause = Shown("Panel-Pause");
		Assert.Contains("MUSIC: OFF", pause);
		Assert.Contains("SOUNDS: OFF", pause);
	}

	void StartLocalGameAndPause()
	{
		Do("LudoGame mmStartGame", "Tutorial skipTutorial", "LudoGame playerTypeSelectButton Player0", "LudoGame selectPlayerTypeButton Human",
			"LudoGame playerSettingsStartButton", "LudoGame showPauseMenu");
	}

	/// <summary>
	/// These private methods are reached only by name, through the "Func" given to each panel.
	/// </summary>
	class Caller : MonoBehaviour
	{
		public List<object> answers = new List<object>();
		void answerYesNo(bool yes) { answers.Add(yes); }
		void answerOK() { answers.Add("ok"); }
		void answerMenu(int index) { answers.Add(index); }
	}

	[Fact]
	public void PanelsAnswerTheCallersFunc()
	{
		Launch("wait 0.5");
		Caller caller = new GameObject("Caller").AddComponent<Caller>();
		Do("LudoGame skipIntroButtonPressed");
		foreach (string button in new[] { "yesPressed", "noPressed" }) {
			// Each open names the object ("Go") and the method ("Func") to call. Yes answers true
			// and no answers false.
			Scene.Find("Panel-RequesterYesNo").SendMessage("open", new Hashtable { { "Info", "?" }, { "Go", caller.gameObject }, { "Func", "answerYesNo" } });
			Do("Panel-RequesterYesNo " + button);
		}
		Scene.Find("Panel-RequesterInfoOK").SendMessage("open", new Hashtable { { "Info", "!" }, { "Go", caller.gameObject }, { "Func", "answerOK" } });
		Do("Panel-RequesterInfoOK okPressed");
		// Menu items are comma-separated, and pressing index 2 ("C") answers 2.
		Scene.Find("Panel-RequesterMenu").SendMessage("open", new Hashtable { { "Menu", "A,B,C" }, { "Go", caller.gameObject }, { "Func", "answerMenu" } });
		Assert.Contains("C", Shown("Panel-RequesterMenu"));
		Do("Panel-RequesterMenu menuItemPressed 2");
		Assert.Equal(new List<object> { true, false, "ok", 2 }, caller.answers);
	}
}
