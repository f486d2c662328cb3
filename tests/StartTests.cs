using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void IntroSkipMenusAndQuit()
	{
		Game.Start();
		Assert.Contains("Skip-Button/Label: SKIP", Game.Shown());
		Game.Do("LudoGame skipIntroButtonPressed");
		string menu = Game.Shown("Panel-MainMenu");
		foreach (string button in new[] { "StartGame", "OnlineGame", "Instructions", "More" })
			Assert.Contains(button + "-Button/Label", menu);
		Assert.Contains("Label-GameName", Game.Shown("Panel-GameName"));

		Game.Do("LudoGame mmInstructions");
		Assert.Contains("INSTRUCTIONS_HOWTOPLAY", Game.Shown("Panel-RequesterMenu"));
		Game.Do("Panel-RequesterMenu menuItemPressed 0");
		Assert.Contains("INSTRUCTIONS_GAMERULES", Game.Shown("Panel-RequesterInfoOK-Scroll"));
		Game.Do("Panel-RequesterInfoOK-Scroll okPressed", "Panel-RequesterMenu closePressed", "LudoGame mmMore");
		Assert.Contains("MOREGAMES", Game.Shown("Panel-RequesterMenu"));

		Game.Do("key Escape");
		Assert.Contains("QUIT_APPLICATION", Game.Shown("Panel-RequesterYesNo"));
		Game.Do("Panel-RequesterYesNo noPressed");
		Assert.False(EngineHost.QuitRequested);
		Game.Do("key Escape", "Panel-RequesterYesNo yesPressed");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void MusicAndSoundKeptAtNextStartWhereTheShortIntroLeadsToTheMenu()
	{
		Game.Start();
		Game.Do("LudoGame skipIntroButtonPressed");
		StartLocalGameAndPause();
		Game.Do("LudoGame setMusicButtonPressed", "LudoGame setSfxButton");
		Assert.Contains("MUSIC: OFF", Game.Shown("Panel-Pause"));
		Game.Start(false);
		Assert.DoesNotContain("SKIP", Game.Shown());
		EngineHost.Run(10f);
		Assert.Contains("StartGame-Button", Game.Shown("Panel-MainMenu"));
		StartLocalGameAndPause();
		string pause = Game.Shown("Panel-Pause");
		Assert.Contains("MUSIC: OFF", pause);
		Assert.Contains("SOUNDS: OFF", pause);
	}

	static void StartLocalGameAndPause()
	{
		Game.Do("LudoGame mmStartGame", "Tutorial skipTutorial", "LudoGame playerTypeSelectButton Player0", "LudoGame selectPlayerTypeButton Human",
			"LudoGame playerSettingsStartButton", "LudoGame showPauseMenu");
	}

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
		Game.Start();
		Caller caller = new GameObject("Caller").AddComponent<Caller>();
		Game.Do("LudoGame skipIntroButtonPressed");
		foreach (string button in new[] { "yesPressed", "noPressed" }) {
			Scene.Find("Panel-RequesterYesNo").SendMessage("open", new Hashtable { { "Info", "?" }, { "Go", caller.gameObject }, { "Func", "answerYesNo" } });
			Game.Do("Panel-RequesterYesNo " + button);
		}
		Scene.Find("Panel-RequesterInfoOK").SendMessage("open", new Hashtable { { "Info", "!" }, { "Go", caller.gameObject }, { "Func", "answerOK" } });
		Game.Do("Panel-RequesterInfoOK okPressed");
		Scene.Find("Panel-RequesterMenu").SendMessage("open", new Hashtable { { "Menu", "A,B,C" }, { "Go", caller.gameObject }, { "Func", "answerMenu" } });
		Assert.Contains("C", Game.Shown("Panel-RequesterMenu"));
		Game.Do("Panel-RequesterMenu menuItemPressed 2");
		Assert.Equal(new List<object> { true, false, "ok", 2 }, caller.answers);
	}
}
