using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The local game through the example's scene and commands, frames of exactly 1/60 s,
// PlayerPrefs in a temp folder. The dice is random: where a rule needs a given roll, the test sends
// it to the pawn's doMovePlayer, the call LudoGame makes after a roll.
public class LocalGameTests : SceneTest
{
	LudoGame game;

	public LocalGameTests() : base(0.5f) { Launch(); }

	// A start of the app in the test's folder, on to the main menu; commands are each followed by half a second.
	void Launch()
	{
		LaunchToMenu();
		game = ludo.GetComponent<LudoGame>();
	}

	// A first start: the tutorial skipped, the seats set to the types given, the game started and
	// the pawns down on their home fields.
	void StartGame(params string[] types)
	{
		Do("LudoGame mmStartGame", "Tutorial skipTutorial");
		for (int i = 0; i < 4; i++)
			Do("LudoGame playerTypeSelectButton Player" + i, "LudoGame selectPlayerTypeButton " + types[i]);
		Do("LudoGame playerSettingsStartButton");
		EngineHost.Run(1f);
	}

	characterController Pawn(int n) { return game.allCharacters[n].GetComponent<characterController>(); }

	string Text(string path) { return Scene.Find(path).GetComponent<UILabel>().text; }

	// Sets pawn n on its path as a saved game does.
	void Place(int n, int index) { game.allCharacters[n].SendMessage("setCharacterPosition", index); }

	// Pawn n of the seat whose turn it is moves by roll; runs until the next seat's turn.
	void Move(int n, int roll)
	{
		int seat = game.curPlayer;
		game.allCharacters[n].SendMessage("doMovePlayer", roll);
		Assert.True(EngineHost.RunUntil(() => game.curPlayer != seat || !LudoGame.gameActive, 30));
	}

	// Human turns as a player taps them (the dice, then the first pawn that may move), each checked
	// to land where its roll leads; seats in the order their turns began.
	List<int> Play(Func<bool> done, float seconds)
	{
		List<int> turns = new List<int> { game.curPlayer };
		int moved = -1, expected = 0;
		Assert.True(EngineHost.RunUntil(() => {
			if (turns[turns.Count - 1] != game.curPlayer) {
				turns.Add(game.curPlayer);
				if (moved >= 0)
					Assert.Equal(expected, Pawn(moved).currentIndex);
				moved = -1;
			}
			if (LudoGame.gameActive && !game.computerPlayer[game.curPlayer] && game.diceRoll == 0)
				Program.Run("DiceControl OnMouseDown");
			else if (LudoGame.gameActive && game.diceRoll > 0 && moved < 0 && !game.computerPlayer[game.curPlayer])
				for (int n = game.curPlayer * 4; n < game.curPlayer * 4 + 4 && moved < 0; n++)
					if (game.canMove(n, game.diceRoll)) {
						moved = n;
						expected = Pawn(n).currentIndex == -1 ? 0 : Pawn(n).currentIndex + game.diceRoll;
						Program.Run(game.allCharacters[n].name + " OnMouseDown");
					}
			return done();
		}, seconds));
		return turns;
	}

	[Fact]
	public void Tutorial_on_the_first_start_then_two_humans_and_a_computer()
	{
		Do("LudoGame mmStartGame");
		Assert.Equal("TUTORIAL (1/7)", Text("RequesterInfoOK/Header"));
		Do("Panel-RequesterInfoOK okPressed");
		Assert.True(Scene.Find("Tutorial/Arrow-01").activeSelf);
		Do("LudoGame playerTypeSelectButton Player0", "LudoGame selectPlayerTypeButton Human", "Panel-RequesterInfoOK okPressed",
			"LudoGame playerCharacterSelectButton Player0", "ScrollView-CMS characterPressed Owl", "Panel-RequesterInfoOK okPressed",
			"LudoGame playerTypeSelectButton Player2", "LudoGame selectPlayerTypeButton Computer",
			"LudoGame playerCharacterSelectButton Player2", "ScrollView-CMS characterPressed Rhino");
		Assert.Equal("TUTORIAL (4/7)", Text("RequesterInfoOK/Header"));
		Do("Panel-RequesterInfoOK okPressed", "type Player0/Offset/PlayerName Anna", "LudoGame playerSettingsStartButton");
		Assert.True(LudoGame.gameActive);
		Assert.Equal(new[] { "Owl", "", "Rhino", "" }, game.playerCharacterName);
		Assert.Equal(new[] { false, false, true, false }, game.computerPlayer);
		// In the game: the first roll explains itself in two messages, the end of the first turn closes the tutorial.
		Do("DiceControl OnMouseDown", "Panel-RequesterInfoOK okPressed");
		EngineHost.Run(0.5f);
		Assert.Equal("TUTORIAL (6/7)", Text("RequesterInfoOK/Header"));
		Do("Panel-RequesterInfoOK okPressed");
		Assert.Equal(13, Tutorial.tutor);
		Do("Pawn-Red-0 OnMouseDown");
		Assert.True(EngineHost.RunUntil(() => Tutorial.tutor == 99, 20));
		Assert.Equal("TUTORIAL (7/7)", Text("RequesterInfoOK/Header"));

		// Back to the main menu, the next start and into the settings again: no tutorial, the seats and the name kept; a second human joins.
		Do("LudoGame showPauseMenu", "LudoGame pauseMenuAction MainMenu");
		if (Scene.Find("RequesterYesNo").activeInHierarchy)
			Do("Panel-RequesterYesNo noPressed");
		Do("quit");
		Launch();
		Do("LudoGame mmStartGame");
		Assert.Equal("Anna", Text("Player0/Offset/PlayerName"));
		Do("LudoGame playerTypeSelectButton Player1", "LudoGame selectPlayerTypeButton Human",
			"LudoGame playerCharacterSelectButton Player1", "ScrollView-CMS characterPressed Bunny",
			"type Player1/Offset/PlayerName Ben", "LudoGame playerSettingsStartButton");
		Assert.True(LudoGame.gameActive);
		Assert.Equal(new[] { "Owl", "Bunny", "Rhino", "" }, game.playerCharacterName);
		Assert.Equal(new[] { "Anna", "Ben", "", "" }, game.GetComponent<guiController>().playerNames);
		Assert.Equal(0, game.curPlayer);
		EngineHost.Run(1.5f);
		for (int n = 0; n < 16; n++)
			Assert.Equal(n < 12 ? 0.12f : 100f, game.allCharacters[n].transform.position.y - Pawn(n).homeField[Pawn(n).myHomeID].position.y, 2);
	}

	[Fact]
	public void A_game_to_the_results_and_a_restart()
	{
		StartGame("Human", "Human", "Computer", "None");
		// Near the end, as a saved game comes back: three pawns of each seat in the goal.
		for (int n = 0; n < 12; n++)
			Place(n, n % 4 < 3 ? 56 : 50 + n / 4);
		List<int> turns = Play(() => Scene.Find("Panel-ResultButtons").activeInHierarchy, 900);
		// In turn: the next seat, or the one after when the next has finished.
		for (int i = 1; i < turns.Count; i++)
			Assert.True((turns[i] - turns[i - 1] + 3) % 3 == 1 || game.winPosition[(turns[i - 1] + 1) % 3] > 0);
		Assert.False(LudoGame.gameActive);
		Assert.Equal(new[] { 1, 2, 3 }, new SortedSet<int>(game.winPosition[..3]));
		for (int seat = 0; seat < 3; seat++)
			Assert.Equal(game.winPosition[seat] + ".", Text("Panel-Results/" + seat + "/Label-Place"));
		Assert.Equal("CHARNAME_GORILLA", Text("Panel-Results/2/Label-Name"));
		// A human's win pays 10 and 5 a computer seat, a computer's win 4 and 1 a computer seat.
		Assert.Equal(game.winPosition[2] == 1 ? 5 : 15, SIS.DBManager.GetFunds("Coins"));

		Do("LudoGame resultButtonPressed Restart");
		Assert.True(LudoGame.gameActive);
		Assert.Equal(new[] { "Leo", "Leo", "Gorilla", "" }, game.playerCharacterName);
		Assert.Equal(new[] { 0, 0, 0, 0 }, game.winPosition);
		for (int n = 0; n < 12; n++)
			Assert.Equal(-1, Pawn(n).currentIndex);
	}

	[Fact]
	public void Save_and_load_restart_camera_and_Christmas_settings()
	{
		StartGame("Human", "Human", "None", "None");
		Place(0, 5);
		Place(4, 20);
		Move(0, 6);
		Do("LudoGame showPauseMenu", "LudoGame pauseMenuAction MainMenu");
		Assert.Equal("SAVEGAME", Text("RequesterYesNo/Info"));
		Do("Panel-RequesterYesNo yesPressed");
		Assert.True(Scene.Find("Panel-MainMenu").activeInHierarchy);
		Assert.True(game.allCharacters[0].transform.position.y > 50);

		Launch();
		Do("LudoGame mmStartGame");
		Assert.Equal("LOADGAME", Text("RequesterYesNo/Info"));
		Do("Panel-RequesterYesNo yesPressed");
		Assert.True(LudoGame.gameActive);
		Assert.Equal(1, game.curPlayer);
		Assert.Equal(new[] { 11, -1, 20 }, new[] { Pawn(0).currentIndex, Pawn(1).currentIndex, Pawn(4).currentIndex });
		Assert.Equal(game.allCharacters[0], Pawn(0).playerPath[11].GetComponent<FieldStatus>().objectOnField);

		// Camera modes: Top looks down from the side of the seat whose turn it is; the mode is kept.
		Transform cam = Scene.Find("Main Camera").transform;
		Do("LudoGame showCameraSettings", "LudoGame cameraSettingsAction Top");
		Assert.Equal(26f, cam.position.magnitude, 2);
		Assert.Equal(26f, cam.position.y, 2);
		Do("LudoGame showCameraSettings", "LudoGame cameraSettingsAction Side");
		Vector3 side = cam.position;
		Do("LudoGame showCameraSettings", "LudoGame cameraSettingsAction Corner");
		Assert.Equal(20f, cam.position.magnitude, 2);
		Assert.NotEqual(side, cam.position);
		Assert.Equal("Corner", PlayerPrefs.GetString("orbitCamMode"));

		// Restart from the pause menu: everything home again.
		Do("LudoGame showPauseMenu", "LudoGame pauseMenuAction Restart", "Panel-RequesterYesNo yesPressed");
		Assert.Equal(new[] { -1, -1 }, new[] { Pawn(0).currentIndex, Pawn(4).currentIndex });
		Assert.Equal(0, game.curPlayer);

		// Christmas settings: snow off, kept at the next start.
		Do("ChristmasSettings showSettings");
		Assert.True(game.gamePaused);
		Do("CheckBox-Snow OnClick", "ChristmasSettings hideSettings");
		Assert.False(game.gamePaused);
		Assert.False(Scene.Find("Snow").activeSelf);
		// The Santa hats off, on the pawns and at the next start, then on again.
		Do("CheckBox-SantaHat OnClick");
		Assert.False(Scene.Find("Pawn-Red-0/Model/SantaHat").activeSelf);
		Launch();
		Assert.False(Scene.Find("Snow").activeSelf);
		Assert.True(Scene.Find("SnowGround").activeSelf);
		Assert.False(Scene.Find("CheckBox-SantaHat").GetComponent<UIToggle>().value);
		Assert.False(Scene.Find("Pawn-Red-0/Model/SantaHat").activeSelf);
		Do("CheckBox-SantaHat OnClick");
		Assert.True(Scene.Find("Pawn-Red-0/Model/SantaHat").activeSelf);
	}

	// Rules the game rests on.

	[Fact]
	public void Rules_paths_and_the_pawns_that_may_move()
	{
		StartGame("Human", "Human", "Human", "Human");
		string[] colours = { "Red", "Blue", "Yellow", "Green" };
		for (int seat = 0; seat < 4; seat++) {
			Transform[] path = Pawn(seat * 4).playerPath;
			Assert.Equal(57, path.Length);
			for (int k = 0; k < 51; k++)
				Assert.Equal("Field-" + ((13 * seat + k) % 52).ToString("00"), path[k].name);
			for (int k = 1; k <= 5; k++)
				Assert.Equal("Lane-" + colours[seat] + "-" + k, path[50 + k].name);
			Assert.Equal("Lane-" + colours[seat] + "-Goal", path[56].name);
		}
		// From home only a 6, on the path what fits into what is left of it, from the goal nothing.
		Place(1, 40);
		Place(2, 51);
		Place(3, 56);
		for (int roll = 1; roll <= 6; roll++)
			Assert.Equal(new[] { roll == 6, true, roll <= 5, false }, new[] { game.canMove(0, roll), game.canMove(1, roll), game.canMove(2, roll), game.canMove(3, roll) });
		// Taps on a pawn that may not move or on another seat's do nothing; on one that may, it moves by the roll.
		Do("DiceControl OnMouseDown", "Pawn-Red-3 OnMouseDown", "Pawn-Blue-1 OnMouseDown");
		int rolled = game.diceRoll;
		Assert.InRange(rolled, 1, 6);
		Assert.Equal(new[] { 0, 56, -1 }, new[] { game.curPlayer, Pawn(3).currentIndex, Pawn(5).currentIndex });
		Program.Run("Pawn-Red-1 OnMouseDown");
		Assert.True(EngineHost.RunUntil(() => game.curPlayer == 1, 20));
		Assert.Equal(40 + rolled, Pawn(1).currentIndex);
		// Not onto a field its own colour holds (the goal takes several, above): Blue's start field, two fields on.
		Place(4, 0);
		Place(5, 2);
		Assert.Equal(new[] { false, false, true }, new[] { game.canMove(6, 6), game.canMove(4, 2), game.canMove(4, 1) });
	}

	[Fact]
	public void Rules_captures_send_pawns_home_the_goal_takes_no_one()
	{
		StartGame("Human", "Human", "None", "None");
		Place(0, 12);
		Place(4, 0);
		Place(1, 55);
		Place(2, 56);
		// A step onto Blue's pawn: Red attacks, Blue's pawn flies home.
		Move(0, 1);
		EngineHost.Run(2f);
		Assert.Equal(new[] { 13, -1 }, new[] { Pawn(0).currentIndex, Pawn(4).currentIndex });
		Assert.Equal(Pawn(4).homeField[0].position.x, game.allCharacters[4].transform.position.x, 3);
		Assert.Equal(Pawn(4).homeField[0].position.y + 0.12f, game.allCharacters[4].transform.position.y, 3);
		// Blue leaves home onto its start field, where Red's pawn stands: that one goes home.
		Move(5, 6);
		Assert.Equal(new[] { 0, -1 }, new[] { Pawn(5).currentIndex, Pawn(0).currentIndex });
		Assert.Equal(game.allCharacters[5], Pawn(5).playerPath[0].GetComponent<FieldStatus>().objectOnField);
		// Into the goal beside another pawn: both stay.
		Move(1, 1);
		Assert.Equal(new[] { 56, 56, 2 }, new[] { Pawn(1).currentIndex, Pawn(2).currentIndex, game.charsInGoal[0] });
	}

	[Fact]
	public void Rules_places_in_the_order_seats_finish_and_the_end_with_one_seat_left()
	{
		StartGame("Human", "Human", "Human", "None");
		for (int n = 0; n < 12; n++)
			Place(n, n % 4 < 3 ? 56 : new[] { 40, 55, 54 }[n / 4]);
		Move(3, 1);
		Move(7, 1);
		Assert.Equal(new[] { 0, 1, 0, 0 }, game.winPosition);
		Move(11, 1);
		Move(3, 1);
		Assert.Equal(2, game.curPlayer);
		Move(11, 1);
		Assert.False(LudoGame.gameActive);
		Assert.Equal(new[] { 3, 1, 2, 0 }, game.winPosition);
		Assert.True(EngineHost.RunUntil(() => Scene.Find("Panel-ResultButtons").activeInHierarchy, 10));
		Assert.Equal(new[] { "3.", "1.", "2." }, new[] { Text("Panel-Results/0/Label-Place"), Text("Panel-Results/1/Label-Place"), Text("Panel-Results/2/Label-Place") });
	}

	[Fact]
	public void Rules_pause_holds_the_turn()
	{
		StartGame("Human", "Computer", "None", "None");
		Place(0, 10);
		Do("LudoGame showPauseMenu", "DiceControl OnMouseDown");
		Assert.Equal(0, game.diceRoll);
		Do("LudoGame pauseMenuAction Exit", "DiceControl OnMouseDown");
		Assert.NotEqual(0, game.diceRoll);
		// The move ends while paused: the turn ends when the game goes on.
		Program.Run("Pawn-Red-0 OnMouseDown");
		Do("LudoGame showPauseMenu");
		EngineHost.Run(5f);
		Assert.Equal(new[] { 0, 10 + game.diceRoll }, new[] { game.curPlayer, Pawn(0).currentIndex });
		Do("LudoGame pauseMenuAction Exit");
		Assert.Equal(1, game.curPlayer);
		// A computer seat waits while the Christmas settings pause the game.
		Do("ChristmasSettings showSettings");
		EngineHost.Run(5f);
		Assert.Equal(0, game.diceRoll);
		Do("ChristmasSettings hideSettings");
		Assert.True(EngineHost.RunUntil(() => game.curPlayer == 0, 20));
	}

	[Fact]
	public void Rules_the_tutorial_skipped_stays_skipped()
	{
		Do("LudoGame mmStartGame", "Tutorial skipTutorial");
		Assert.Equal(99, Tutorial.tutor);
		Launch();
		Do("LudoGame mmStartGame");
		Assert.Equal(99, Tutorial.tutor);
		Assert.False(Scene.Find("RequesterInfoOK").activeSelf);
		Assert.Equal(new[] { "Leo", "", "Gorilla", "" }, game.playerCharacterName);
	}
}
