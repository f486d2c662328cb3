// The scene the game's scripts expect: the objects they find by name, their behaviours and inspector references.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the whole object tree in code, keeping its top objects in Roots. Find, All and Set serve
/// the build itself and callers afterwards.
/// </summary>
public static class Scene
{
	/// <summary>The root objects Build made; Find and All search their whole trees.</summary>
	public static readonly List<GameObject> Roots = new List<GameObject>();

	/// <summary>What an input field sends when typing is done: target object, message, argument.</summary>
	public static readonly Dictionary<GameObject, object[]> Submit = new Dictionary<GameObject, object[]>();

	/// <summary>
	/// Colour names in board order, matching the fieldColorEnum array in BuildBoard; they name
	/// lanes, homes and pawns, e.g. Lane-Blue-3 or Pawn-Green-0.
	/// </summary>
	static readonly string[] colours = { "Red", "Blue", "Yellow", "Green" };

	// The character product ids (CharacterIAPController: the free ones it unlocks, then the paid ones of
	// unlockAll); a space marks a word break of the shown name. The egg comes last.
	static readonly string[] characterIds = {
		"leo", "owl", "gorilla", "rhino", "bunny", "turtle",
		"badger", "bear", "beaver", "bull", "chicken", "croc", "fox", "tiger", "kitten",
		"penguin girl", "penguin boy", "platypus", "polar bear", "puppy", "snowman", "egg" };

	/// <summary>Builds the scene and returns the "LudoGame" object. Behaviours wake when all references are set.</summary>
	public static GameObject Build()
	{
		// Build can run again. Both lists are emptied first, but earlier roots are only forgotten,
		// not destroyed, so Find and All stop seeing them.
		Roots.Clear();
		Submit.Clear();
		// UI paths below start with this root name. Later Set calls give UI objects by their last
		// names only, because Find matches a path from its end.
		string ui = "UI Root";

		// Services and data
		Add("DBManager", typeof(SIS.DBManager));
		Add("IAPManager", typeof(SIS.IAPManager));
		Add("GameFunctions", typeof(GameFunctions));
		Add("CharacterIAPController", typeof(CharacterIAPController));
		Add("CharacterList", typeof(CharacterList));
		Add("CoinHandler", typeof(CoinHandler));
		Add("GameServices", typeof(SaveGameDataOnline));
		// Three behaviours share one object; Set and GetComponent later tell them apart by type.
		Add("VideoRewards", typeof(VideoRewardsController), typeof(VideoRewardsUnity), typeof(VideoRewardsChartboost));
		Add("tsFacebook", typeof(Social), typeof(SharingTS), typeof(SocialPlugin));
		Add("StansController", typeof(StansController));
		Add("GameNews-Persistent", typeof(GameNews));
		// LudoGame carries the four behaviours that the Set calls below fill; Build returns this
		// object, and the intros' end event sends afterIntroDone to it.
		Add("LudoGame", typeof(LudoGame), typeof(guiController), typeof(OnlinePlay), typeof(tsLanguage));
		Add("LudoOnlineMessages", typeof(LudoOnlineMessages));
		Add("ChristmasSettings", typeof(ChristmasSettings));
		// Label adds a UILabel holding the given text. These two roots become the snow and
		// snowGround references of ChristmasSettings below.
		Label("Snow", "SNOW");
		Label("SnowGround", "SNOWGROUND");
		Add("EffectController", typeof(EffectController));
		// The effect camera sits under EffectController and is in the list of objects hidden at
		// the end of Build.
		Add("EffectController/EffectCamera");
		for (int i = 0; i < 4; i++)
			Add("EffectController/Effect-" + i + "/Emitter", typeof(ParticleSystem)).transform.parent.gameObject.AddComponent<EffectParticlePlay>();

		// The 3D world: camera, intro paths, dice, board and pawns
		Add("Main Camera", typeof(Camera), typeof(OrbitCam)).tag = "MainCamera";
		// MMCamPos only carries a position: 12 units up and 16 back from the middle of the board.
		Add("MMCamPos").transform.position = new Vector3(0, 12, -16);
		Add("Intro", typeof(CameraPathAnimator));
		Add("IntroShort", typeof(CameraPathAnimator));
		// DiceControl gets a BoxCollider, like the board fields and pawns.
		Add("DiceControl", typeof(DiceControl), typeof(BoxCollider));

		// Prefabs: kept under an inactive root, instantiated by the game
		Add("Prefabs");
		// One prefab per id, named by ShownName, e.g. "polar bear" gives Prefabs/Polar Bear. Add
		// returns the SantaHat child, so the Animator goes on its parent, the character object.
		foreach (string id in characterIds)
			Add("Prefabs/" + ShownName(id) + "/SantaHat").transform.parent.gameObject.AddComponent<Animator>();
		// FriendRow is the prefab that guiController receives as friendPrefab.
		Add("Prefabs/FriendRow", typeof(onlineFriendData));
		Add("Prefabs/FriendRow/username", typeof(UILabel));
		Add("Prefabs/FriendRow/OnlineStatus", typeof(UISprite), typeof(UIButtonColor));
		Add("Prefabs/FriendRow/OnlineStatus/Label-OnlineStatus", typeof(UILabel));
		Add("Prefabs/DeadEffect");
		Add("Prefabs/CharacterRow/SelectCharacter");
		// CharacterRow is the chooser's rowPrefab; its name label starts empty and its Locked
		// label holds the LOCKED term.
		Label("Prefabs/CharacterRow/Label-Name", "");
		Label("Prefabs/CharacterRow/Locked", "LOCKED");
		// Must run before the LudoGame Set below, which joins the pawn paths that BuildBoard
		// collects.
		BuildBoard();

		// Main menu and intro
		Add(ui);
		Add(ui + "/Panel-BG");
		Label(ui + "/Panel-GameName/Label-GameName", "GAMENAME");
		Add(ui + "/Panel-Logo");
		string mm = ui + "/Panel-MainMenu/";
		Label(mm + "StartGame-Button/Label", "PLAY");
		Label(mm + "OnlineGame-Button/Label", "ONLINE");
		Label(mm + "Instructions-Button/Label", "INSTRUCTIONS");
		Label(mm + "More-Button/Label", "MORE");
		Label(ui + "/Skip-Button/Label", "SKIP");
		// One object serves as both of tsLanguage's references: flagButton gets the GameObject and
		// flagSprite its UISprite.
		Add(ui + "/Flag-Button", typeof(UISprite));

		// Local player settings
		string ps = ui + "/Panel-PlayerSettings/";
		// Four local player slots, Player0 to Player3. updateSantaHats reaches each one through
		// Player{i}/Offset/CharacterWidget/SelectCharacter.
		for (int i = 0; i < 4; i++) {
			string p = ps + "Player" + i + "/Offset/";
			Add(p + "PlayerType", typeof(UISprite));
			// When typing is done, the name field sends nameFieldDone to LudoGame with the slot's
			// name, e.g. "Player2"; the online name field below sends "Online".
			Input(p + "PlayerName", "LudoGame", "nameFieldDone", "Player" + i);
			Add(p + "CharacterWidget/SelectCharacter");
		}
		Label(ps + "Buttons/Start-Button/Label", "START");
		Label(ps + "Buttons/Back-Button/Label", "BACK");
		Add(ps + "Panel-SetPlayerType/BG", typeof(UISprite));
		foreach (string type in new[] { "Human", "Computer", "None" }) {
			// Each player type is a coloured sprite button whose label term is the type in
			// capitals, e.g. "Computer" gives "COMPUTER".
			Add(ps + "Panel-SetPlayerType/" + type, typeof(UISprite), typeof(UIButtonColor));
			Label(ps + "Panel-SetPlayerType/" + type + "/Label", type.ToUpper());
		}
		Add(ui + "/Panel-CharacterChooser/ScrollView-CMS", typeof(CharacterChooser));
		// Two HaveCoins behaviours: this one is inside the chooser, the other on a player settings
		// button. Both get Panel-CharacterChooser as chooserPanel below.
		Add(ui + "/Panel-CharacterChooser/Panel-HaveCoins", typeof(HaveCoins));
		Label(ui + "/Panel-CharacterChooser/Panel-HaveCoins/Label", "COINS");
		Add(ps + "HaveCoins-Button", typeof(HaveCoins));
		Label(ps + "HaveCoins-Button/Label", "COINS");

		// Online settings and lobby
		string os = ui + "/Panel-OnlineSettings/Offset/";
		// The online settings panel needs a UIPanel, because displayUsernameError dims it to 0.3
		// alpha.
		Add(ui + "/Panel-OnlineSettings", typeof(UIPanel));
		Input(os + "PlayerName", "LudoGame", "nameFieldDone", "Online");
		// displayUsernameError moves this SelectCharacter to y -5000 while the error panel shows.
		Add(os + "CharacterWidget/SelectCharacter");
		Add(os + "BG", typeof(UISprite));
		Add(os + "BG-Character", typeof(UISprite), typeof(UIButtonColor));
		Add(os + "BG-ChangeColor", typeof(UISprite), typeof(UIButtonColor));
		Label(os + "Label-ChangeColor", "CHANGECOLOR");
		Add(os + "Panel-ChangeColor");
		// The Buttons object holding OK and Back becomes onlineSettingButtons, which
		// displayUsernameError hides.
		Label(os + "Buttons/OK-Button/Label", "OK");
		Label(os + "Buttons/Back-Button/Label", "BACK");
		Label(os + "Label-UserInfo", "");
		// The error text starts empty; the game sets it before displayUsernameError brings the
		// panel to y 0.
		Label(ui + "/Panel-usernameError/Offset/Label", "");
		Label(ui + "/Panel-usernameError/Offset/OK-Button/Label", "OK");
		string lb = ui + "/Panel-OnlineLobby/";
		// The friends list lays out its rows through the UITable child, which guiController gets
		// as onlineFriendsTable.
		Add(lb + "friendsScrollView", typeof(onlineUserEdit));
		Add(lb + "friendsScrollView/Table", typeof(UITable));
		// With a null message nothing is recorded in Submit; the search field only gets its label,
		// input and collider.
		Input(lb + "AddFriends/Search/Search-Username", null, null, null);
		Label(lb + "AddFriends/Search/Error/Label-Error", "");
		Label(lb + "AddSearchFriend/username", "");
		Label(lb + "Reward-Button/Label", "REWARDS");
		Label(lb + "RandomPlay-Button/Label", "RANDOMPLAY");
		Label(lb + "AddFriends-Button/Label", "ADDFRIENDS");
		Label(lb + "AddFriends/Search/Search-Button/Label", "SEARCH");
		Label(lb + "AddSearchFriend/Add-Button/Label", "ADD");
		Label(lb + "Back-Button/Label", "BACK");
		// The add-friend arrow becomes guiController's arrowAddFriend.
		Add(lb + "Arrow-AddFriend");
		Label(ui + "/Panel-FindingOnlineGame/Exit-Button/Label", "EXIT");
		Label(ui + "/Panel-FindingOnlineGame/Label", "FINDINGGAME");
		// The spinner is among the objects hidden at the end of Build.
		Add(ui + "/Spinner");
		// Panel-Message gets a UIPanel of its own, as the online settings panel does.
		Add(ui + "/Panel-Message", typeof(UIPanel));
		Label(ui + "/Panel-Message/Label", "");

		// In-game menus, online game info, chat, results
		string ig = ui + "/Panel-InGame/";
		Label(ig + "InGameMenu/Pause-Button/Label", "PAUSE");
		Label(ig + "InGameMenu/Camera-Button/Label", "CAMERA");
		Label(ig + "InGameMenu/Chat-Button/Label", "CHAT");
		// This button becomes ChristmasSettings' inGameSantaHatButton.
		Label(ig + "InGameMenu/SantaHat-Button/Label", "SANTAHAT");
		foreach (string b in new[] { "Music", "Sfx" }) {
			// The Music and Sfx buttons each get a sprite, button colour and an empty label.
			Add(ig + "Panel-Pause/" + b, typeof(UISprite), typeof(UIButtonColor));
			Label(ig + "Panel-Pause/" + b + "/Label", "");
		}
		Label(ig + "Panel-Pause/MainMenu-Button/Label", "MAINMENU");
		Label(ig + "Panel-Pause/Restart-Button/Label", "RESTART");
		Label(ig + "Panel-Pause/Continue-Button/Label", "CONTINUE");
		// The free camera toggle becomes guiController's freeCamModeToggle.
		Add(ig + "Panel-CameraSettings/FreeCam", typeof(UIToggle));
		Label(ig + "OnlineGameInfo/OnlineDiceInfo/Label", "");
		Label(ig + "OnlineGameInfo/OnlineDiceInfo/Dice/Label-DiceNum", "");
		Add(ig + "OnlineGameInfo/OnlineDiceInfo/Dice/Dice-BG", typeof(UISprite));
		Label(ig + "Panel-Chat/Label", "");
		Input(ig + "Panel-ChatInput/Anchor-Top/Offset/Label-Input", null, null, null);
		string rs = ui + "/Panel-Results/";
		// Result rows are named by place index, 0 to 3, e.g. Panel-Results/2/Label-Place.
		for (int i = 0; i < 4; i++) {
			Label(rs + i + "/Label-Name", "");
			Label(rs + i + "/Label-Place", "");
		}
		Label(rs + "Panel-ResultButtons/Restart/Label", "RESTART");
		Label(rs + "Panel-ResultButtons/MainMenu/Label", "MAINMENU");
		Label(rs + "Panel-ResultButtons/Chat-Button/Label", "CHAT");
		Label(rs + "Rate-Button/Label", "RATE");
		// The rematch requester is moved to y -5000 at the end of Build rather than hidden.
		Label(ui + "/GameRematchRequester/Label", "REMATCH");

		// Tutorial
		Add(ui + "/Tutorial", typeof(Tutorial));
		// The 14 arrow paths are kept, so that Tutorial's arrows array and the hiding loop at the
		// end use the same objects. ToString("00") gives Arrow-00 to Arrow-13.
		string[] arrows = new string[14];
		for (int i = 0; i < 14; i++)
			Add(arrows[i] = ui + "/Tutorial/Arrow-" + i.ToString("00"), typeof(Arrow));
		Label(ui + "/Tutorial/Skip-Button/Label", "SKIPTUTORIAL");

		// Requesters of characters, shop and lobby
		string[] widgets = { "Panel-UnlockCharacter/UnlockCharacter", "Panel-PurchaseCharacter/PurchaseCharacter",
			"Panel-BuyAllCharacters/BuyAllCharacters", "Panel-BuyOrTryAgain/BuyOrTryAgain" };
		// Each character panel gets its behaviour here; the loop below gives each inner requester
		// a character widget, a header and a price label.
		Add(ui + "/Panel-UnlockCharacter", typeof(unlockedCharacter));
		Add(ui + "/Panel-PurchaseCharacter", typeof(purchaseCharacter));
		Add(ui + "/Panel-BuyAllCharacters", typeof(BuyAllCharacters));
		Add(ui + "/Panel-BuyOrTryAgain", typeof(BuyOrTryAgain));
		foreach (string w in widgets) {
			Add(ui + "/" + w + "/CharacterWidget/SelectCharacter");
			Label(ui + "/" + w + "/Label-Header", "");
			Label(ui + "/" + w + "/Label-Price", "");
		}
		Label(ui + "/Panel-PurchaseCharacter/PurchaseCharacter/Label-Try", "");
		Label(ui + "/Panel-BuyAllCharacters/BuyAllCharacters/Label-PriceAll", "");
		Label(ui + "/Panel-BuyOrTryAgain/BuyOrTryAgain/CoinSection/Label", "");
		Label(ui + "/Panel-BuyOrTryAgain/BuyOrTryAgain/VideoSection/Label", "");
		string iap = ui + "/Panel-IAP/";
		Add(ui + "/Panel-IAP", typeof(IAP));
		Add(iap + "Offset/ScrollBar", typeof(UIScrollBar));
		Label(iap + "Offset/Close-Button/Label", "CLOSE");
		// Three shop items, IAPItem 000 to IAPItem 002, because "00" + i is plain string joining.
		for (int i = 0; i < 3; i++)
			Label(iap + "Offset/IAP-Full/IAPItem 00" + i + "/Title", "");
		Add(iap + "Offset/IAP-Full/FreeOffers", typeof(IAPFreeOffers));
		// The FB, TW and Video labels become IAPFreeOffers' reward labels below.
		foreach (string b in new[] { "FB", "TW", "Video" })
			Label(iap + "Offset/IAP-Full/FreeOffers/" + b + "-Button/Label", "");
		Add(ui + "/Panel-OnlineRewards", typeof(Rewards));
		Add(ui + "/Panel-OnlineRewards/RequesterRewards/Sprite-BG", typeof(UISprite));
		// Only CheckMark-0 and Label-0 exist, so the Rewards arrays set below hold one element
		// each.
		Add(ui + "/Panel-OnlineRewards/RequesterRewards/CheckMark-0");
		Label(ui + "/Panel-OnlineRewards/RequesterRewards/Label-0", "");
		string mu = ui + "/Panel-MultipleUsers/";
		Add(ui + "/Panel-MultipleUsers", typeof(LobbyMultipleUsers));
		Add(mu + "MultipleUsers/BG", typeof(UISprite));
		// Labels for User0 to User2; User2 itself is also passed alone as user2GO.
		for (int i = 0; i < 3; i++)
			Label(mu + "MultipleUsers/User" + i + "/Label", "");
		string cs = ui + "/Panel-ChristmasSettings/";
		// The three Christmas check boxes; below, each is pointed at ChristmasSettings with its
		// own function name.
		foreach (string b in new[] { "CheckBox-Snow", "CheckBox-SnowGround", "CheckBox-SantaHat" })
			Add(cs + b, typeof(UIToggle));
		// A second GameNews behaviour, separate from the one on the GameNews-Persistent root.
		Add(ui + "/Panel-GameNews", typeof(GameNews));
		Requester("Panel-RequesterInfoOK", "RequesterInfoOK", "", "OK");
		Requester("Panel-RequesterInfoOK-Scroll", "RequesterInfoOK-Scroll", "", "OK", "ScrollArea");
		// A non-empty header also gets an info term with "_BODY" added, here
		// INSTRUCTIONS_HOWTOPLAY_BODY.
		Requester("Panel-RequesterInstructions-Scroll", "RequesterInstructions-Scroll", "INSTRUCTIONS_HOWTOPLAY", "OK", "ScrollArea");
		Requester("Panel-RequesterShare", "RequesterShare", "", "OK");
		Requester("Panel-RequesterYesNo", "RequesterYesNo", "", "Yes", "No");
		// Requester leaves labels of names starting with "Item-" empty, so these five menu items
		// start blank.
		Requester("Panel-RequesterMenu", "RequesterMenu", "", "Close", "Item-0", "Item-1", "Item-2", "Item-3", "Item-4");
		// QuickMessage has no buttons, only its header, info, background and backdrop.
		Requester("Panel-QuickMessage", "QuickMessage", "");
		Requester("Panel-Social", "Social", "SOCIAL", "Close", "Facebook", "Twitter");
		// Requester gives this panel the RequesterUpdateAvailable behaviour instead of the plain
		// Requester.
		Requester("Panel-UpdateAvailable", "UpdateAvailable", "", "OK");
		// Array fields resolved from comma-separated paths; Find matches each by its last names,
		// e.g. "Item-2/Label".
		Set("Panel-RequesterMenu", typeof(Requester), "menuButtons", "Item-0,Item-1,Item-2,Item-3,Item-4",
			"menuLabels", "Item-0/Label,Item-1/Label,Item-2/Label,Item-3/Label,Item-4/Label");
		// duration takes a float, which Set stores as it is instead of resolving it as a path.
		Set("Panel-QuickMessage", typeof(Requester), "duration", 2f);

		// Inspector references
		Set("GameFunctions", typeof(GameFunctions), "gameName", "Ludo 3D", "bundleIdentifier", "com.dormeza.ludo3d",
			"androidID", "com.dormeza.ludo3d");
		// allCharacters gets the 16 pawn paths BuildBoard collected, 4 per colour, joined by
		// commas; Set resolves each one to its GameObject.
		Set("LudoGame", typeof(LudoGame), "orbitCam", "Main Camera", "allCharacters", string.Join(",", pawns));
		// Both fields name the same object; Resolve picks by field type, giving flagButton the
		// GameObject and flagSprite the UISprite.
		Set("LudoGame", typeof(tsLanguage), "flagButton", "Flag-Button", "flagSprite", "Flag-Button");
		Set("ScrollView-CMS", typeof(CharacterChooser), "characterList", "CharacterList", "rowPrefab", "Prefabs/CharacterRow");
		// Shown names in characterIds order, e.g. "penguin girl" gives "Penguin Girl".
		string[] names = Array.ConvertAll(characterIds, ShownName);
		// characterNames takes the string array as it is. characterPrefabs is built from the same
		// names, so index i of both arrays is the same character.
		Set("CharacterList", typeof(CharacterList), "characterNames", names,
			"characterPrefabs", string.Join(",", Array.ConvertAll(names, n => "Prefabs/" + n)));
		Set("GameServices", typeof(SaveGameDataOnline), "dbManager", "DBManager");
		Set("CharacterIAPController", typeof(CharacterIAPController), "winCharacterSound", new AudioClip { name = "WinCharacter" });
		// One controller object shared by all four character requesters below.
		RuntimeAnimatorController animations = new RuntimeAnimatorController { name = "AnimalAnimations" };
		// uiRoot gets the "UI Root" object, found by its name.
		Set("tsFacebook", typeof(SharingTS), "uiRoot", ui);
		// effects names the four effect objects; sound gets an array of four null clips, stored as
		// it is because it is not a string.
		Set("EffectController", typeof(EffectController), "effectCamera", "EffectController/EffectCamera",
			"effects", "Effect-0,Effect-1,Effect-2,Effect-3", "sound", new AudioClip[4]);
		// Each effect's emitters array holds its one ParticleSystem, and numParticles holds the
		// single value 30.
		for (int i = 0; i < 4; i++)
			Set("EffectController/Effect-" + i, typeof(EffectParticlePlay), "emitters", "Effect-" + i + "/Emitter", "numParticles", new[] { 30 });
		Set("ChristmasSettings", typeof(ChristmasSettings), "settingsPanel", "Panel-ChristmasSettings", "snow", "Snow",
			"snowGround", "SnowGround", "inGameSantaHatButton", "InGameMenu/SantaHat-Button", "ludoGO", "LudoGame",
			"checkBoxSnow", "CheckBox-Snow", "checkBoxSnowGround", "CheckBox-SnowGround", "checkBoxSantaHat", "CheckBox-SantaHat");
		// Each check box names ChristmasSettings as receiver and the method it calls on a change.
		Set("CheckBox-Snow", typeof(UIToggle), "eventReceiver", "ChristmasSettings", "functionName", "snowOnOff");
		Set("CheckBox-SnowGround", typeof(UIToggle), "eventReceiver", "ChristmasSettings", "functionName", "snowGroundOnOff");
		Set("CheckBox-SantaHat", typeof(UIToggle), "eventReceiver", "ChristmasSettings", "functionName", "santaHatOnOff");
		// Most paths here are tails: "Offset/Buttons/OK-Button" is enough for the online settings
		// OK button. While every root is inactive, a tail that matches several objects gives the
		// first one in All's order.
		Set("LudoGame", typeof(guiController),
			"BG", "Panel-BG", "characterChooserPanel", "Panel-CharacterChooser", "messagePanel", "Panel-Message",
			"playerSettings", "Panel-PlayerSettings", "setPlayerTypePanel", "Panel-SetPlayerType",
			"playerSettingsButtons", "Panel-PlayerSettings/Buttons", "pSettingsBackBtn", "Panel-PlayerSettings/Buttons/Back-Button",
			"onlineSettings", "Panel-OnlineSettings", "onlineSettingsOKButton", "Offset/Buttons/OK-Button",
			"userInfoLabel", "Label-UserInfo", "onlineChangeColorLabel", "Label-ChangeColor",
			"onlineChangeColorPanel", "Panel-ChangeColor", "onlineSettingButtons", "Offset/Buttons",
			"onlineLobby", "Panel-OnlineLobby", "onlineFriendsTable", "friendsScrollView/Table", "friendPrefab", "Prefabs/FriendRow",
			"addSearchFriend", "AddSearchFriend", "chatMessage", "Panel-Chat", "chatMessageInput", "Panel-ChatInput",
			"inGameChatButton", "InGameMenu/Chat-Button", "onlineGameInfo", "OnlineGameInfo", "onlineGameDiceInfo", "OnlineDiceInfo",
			"rewardButton", "Reward-Button", "arrowAddFriend", "Arrow-AddFriend", "inGamePanels", "Panel-InGame",
			"inGameMenu", "InGameMenu", "inGamePauseMenu", "Panel-Pause", "InGameCameraSettings", "Panel-CameraSettings",
			"resultsScreen", "Panel-Results", "resultScreenButtons", "Panel-ResultButtons", "panelMainMenu", "Panel-MainMenu",
			"panelGameName", "Panel-GameName", "panelLogo", "Panel-Logo", "intro", "Intro", "introShort", "IntroShort",
			"findingOnlineGameScreen", "Panel-FindingOnlineGame", "spinner", "Spinner", "tutorial", "Tutorial",
			"characterList", "CharacterList", "freeCamModeToggle", "Panel-CameraSettings/FreeCam", "skipButton", "Skip-Button",
			"gameOverRateBtn", "Rate-Button");
		// tutorialChooseCharacters is a string array and is stored as given; arrows reuses the 14
		// paths kept above.
		Set("Tutorial", typeof(Tutorial), "arrows", string.Join(",", arrows),
			"tutorialChooseCharacters", new[] { "Gorilla", "Leo" }, "tutorSkipButton", "Tutorial/Skip-Button");
		Set("Panel-CharacterChooser/Panel-HaveCoins", typeof(HaveCoins), "chooserPanel", "Panel-CharacterChooser");
		Set("Panel-PlayerSettings/HaveCoins-Button", typeof(HaveCoins), "chooserPanel", "Panel-CharacterChooser");
		// The four character requesters all take the same inner-requester layout and share the
		// animations controller.
		Set("Panel-UnlockCharacter", typeof(unlockedCharacter), "requesterGO", "Panel-UnlockCharacter/UnlockCharacter",
			"characterName", "UnlockCharacter/Label-Header", "characterList", "CharacterList", "animalAnimations", animations);
		Set("Panel-PurchaseCharacter", typeof(purchaseCharacter), "requesterGO", "Panel-PurchaseCharacter/PurchaseCharacter",
			"headerText", "PurchaseCharacter/Label-Header", "priceText", "PurchaseCharacter/Label-Price",
			"testCharacter", "PurchaseCharacter/Label-Try", "characterList", "CharacterList", "animalAnimations", animations);
		Set("Panel-BuyAllCharacters", typeof(BuyAllCharacters), "requesterGO", "Panel-BuyAllCharacters/BuyAllCharacters",
			"headerText", "BuyAllCharacters/Label-Header", "priceText", "BuyAllCharacters/Label-Price",
			"priceUnlockAll", "BuyAllCharacters/Label-PriceAll", "characterList", "CharacterList", "chooserPanel", "Panel-CharacterChooser",
			"animalAnimations", animations);
		Set("Panel-BuyOrTryAgain", typeof(BuyOrTryAgain), "requesterGO", "Panel-BuyOrTryAgain/BuyOrTryAgain",
			"headerText", "BuyOrTryAgain/Label-Header", "priceText", "BuyOrTryAgain/Label-Price",
			"use100coins", "CoinSection/Label", "lookVideo", "VideoSection/Label", "characterList", "CharacterList",
			"coinSection", "CoinSection", "videoSection", "VideoSection", "chooserPanel", "Panel-CharacterChooser",
			"animalAnimations", animations);
		// offset gets the full path Panel-IAP/Offset, the object Build later moves to y -3000.
		Set("Panel-IAP", typeof(IAP), "offset", "Panel-IAP/Offset", "scrollBar", "Offset/ScrollBar", "freeOffersGO", "IAP-Full/FreeOffers");
		Set("IAP-Full/FreeOffers", typeof(IAPFreeOffers), "tsFacebookGo", "tsFacebook", "panelIAP", "Panel-IAP",
			"facebookRewardLabel", "FB-Button/Label", "twitterRewardLabel", "TW-Button/Label", "videoRewardLabel", "Video-Button/Label",
			"fbButtonGO", "FB-Button", "twButtonGO", "TW-Button", "videoButtonGO", "Video-Button");
		// Single paths for array fields give one-element arrays.
		Set("Panel-OnlineRewards", typeof(Rewards), "requesterGO", "RequesterRewards",
			"rewardCheckMarks", "RequesterRewards/CheckMark-0", "rewardLabels", "RequesterRewards/Label-0");
		// userLabels lists three paths, so that array has three labels.
		Set("Panel-MultipleUsers", typeof(LobbyMultipleUsers), "requesterGO", "Panel-MultipleUsers/MultipleUsers",
			"user2GO", "MultipleUsers/User2", "spriteBG", "MultipleUsers/BG",
			"userLabels", "MultipleUsers/User0/Label,MultipleUsers/User1/Label,MultipleUsers/User2/Label");

		// What is hidden at the start
		foreach (string path in new[] { "EffectController/EffectCamera", "Panel-BG", "Panel-GameName", "Panel-Logo",
			"Panel-MainMenu", "Skip-Button", "Flag-Button", "Panel-SetPlayerType", "Panel-CharacterChooser", "Panel-ChangeColor",
			"Panel-FindingOnlineGame", "Spinner", "Panel-Message", "Panel-Results", "Tutorial/Skip-Button",
			"Panel-UnlockCharacter/UnlockCharacter", "Panel-PurchaseCharacter/PurchaseCharacter",
			"Panel-BuyAllCharacters/BuyAllCharacters", "Panel-BuyOrTryAgain/BuyOrTryAgain", "RequesterRewards",
			"Panel-MultipleUsers/MultipleUsers", "Panel-ChristmasSettings" })
			Find(path).SetActive(false);
		// All 14 tutorial arrows start hidden.
		foreach (string path in arrows)
			Find(path).SetActive(false);
		// These two are moved far down instead of hidden; displayUsernameError shows the error
		// panel again by setting its y to 0.
		foreach (string path in new[] { "Panel-usernameError", "GameRematchRequester" })
			Find(path).transform.localPosition = new Vector3(0, -5000, 0);
		// The IAP offset starts 3000 below its parent.
		Find("Panel-IAP/Offset").transform.localPosition = new Vector3(0, -3000, 0);
		// A world position, not a local one: the whole UI sits 1000 below the board.
		Find(ui).transform.position = new Vector3(0, -1000, 0);
		// The intros' end hands over to the main menu, as the camera paths' end event does in the scene.
		foreach (string path in new[] { "Intro", "IntroShort" })
			Find(path).GetComponent<CameraPathAnimator>().AnimationFinished += () => Find("LudoGame").SendMessage("afterIntroDone");

		// Wake the scene: every root was built inactive so that Awake sees its references set.
		foreach (GameObject root in Roots.ToArray())
			if (root.name != "Prefabs")
				root.SetActive(true);
		// With the roots awake, Find returns the active LudoGame object.
		return Find("LudoGame");
	}

	// The board: 52 loop fields named in board order, Red's start first and each colour's start 13 further;
	// each colour's 5 safe fields and goal lead to the middle, its 4 home fields sit in its corner. Grid of
	// 15 by 15 cells, one unit each, centred on the origin; each field has its flash child first.
	static readonly List<string> pawns = new List<string>();

	/// <summary>
	/// Fills pawns as it goes. The 13 loop cells, the lane and the homes are given for Red, and
	/// Cell turns them a quarter turn for each further colour.
	/// </summary>
	static void BuildBoard()
	{
		// Red's 13 loop cells in walking order: x 1 to 5 along row 6, then down column 6 from y 5
		// to 0, then (7,0) and (8,0). Entry 0, (1,6), is Red's start.
		int[,] quarter = { { 1, 6 }, { 2, 6 }, { 3, 6 }, { 4, 6 }, { 5, 6 }, { 6, 5 }, { 6, 4 }, { 6, 3 }, { 6, 2 }, { 6, 1 }, { 6, 0 }, { 7, 0 }, { 8, 0 } };
		// Four home cells in the corner, one per pawn index 0 to 3.
		int[,] homes = { { 2, 2 }, { 4, 2 }, { 2, 4 }, { 4, 4 } };
		// Same order as colours, so index c names and colours a field alike.
		fieldColorEnum[] colour = { fieldColorEnum.Red, fieldColorEnum.Blue, fieldColorEnum.Yellow, fieldColorEnum.Green };
		pawns.Clear();
		Add("Fields");
		Add("Characters");
		for (int c = 0; c < 4; c++) {
			// Loop fields Field-00 to Field-51 are numbered c * 13 + i, e.g. Blue (c 1) step 5 is
			// Field-18. Only step 0 is a Start field in its colour; the rest are Neutral.
			for (int i = 0; i < 13; i++)
				Field("Field-" + (c * 13 + i).ToString("00"), Cell(quarter[i, 0], quarter[i, 1], c),
					i == 0 ? fieldTypeEnum.Start : fieldTypeEnum.Normal, i == 0 ? colour[c] : fieldColorEnum.Neutral);
			// Safe lane cells (1,7) to (5,7); the goal follows at (6,7), next to the middle cell
			// (7,7).
			for (int i = 1; i <= 5; i++)
				Field("Lane-" + colours[c] + "-" + i, Cell(i, 7, c), fieldTypeEnum.Safe, colour[c]);
			Field("Lane-" + colours[c] + "-Goal", Cell(6, 7, c), fieldTypeEnum.Goal, colour[c]);
			// Home-{colour}-0 to Home-{colour}-3 take the home cells in array order.
			for (int i = 0; i < 4; i++)
				Field("Home-" + colours[c] + "-" + i, Cell(homes[i, 0], homes[i, 1], c), fieldTypeEnum.Home, colour[c]);
			for (int i = 0; i < 4; i++) {
				// Paths are kept for LudoGame.allCharacters, e.g. Characters/Pawn-Yellow-2; a
				// pawn's index in the list is c * 4 + i.
				pawns.Add("Characters/Pawn-" + colours[c] + "-" + i);
				Pawn(pawns[pawns.Count - 1], colour[c], i);
			}
		}
	}

	// Cell (x, y) of Red's quarter, turned a quarter round the middle for each next colour.
	static Vector3 Cell(int x, int y, int turns)
	{
		// Shifts the middle cell (7,7) of the 15 by 15 grid, cells 0 to 14, to the origin.
		int dx = x - 7, dy = y - 7;
		// Each turn maps (dx, dy) to (-dy, dx). Red's start (1,6) gives (-6,-1), which one turn
		// makes (1,-6) for Blue.
		for (int t = 0; t < turns; t++) {
			int k = dx;
			dx = -dy;
			dy = k;
		}
		// Grid y goes to -z: Red's start lands at (-6, 0, 1) and Blue's at (1, 0, 6).
		return new Vector3(dx, 0, -dy);
	}

	static void Field(string name, Vector3 position, fieldTypeEnum type, fieldColorEnum colour)
	{
		// The flash first, so that it keeps its colour before the field's restart stops it.
		Add("Fields/" + name + "/Flash", typeof(Renderer), typeof(homeFlash));
		// The flash call already made this object as its parent, so this call only adds
		// FieldStatus and the collider.
		GameObject field = Add("Fields/" + name, typeof(FieldStatus), typeof(BoxCollider));
		field.transform.position = position;
		// A 0.4 unit cube on one-unit cells.
		field.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
		FieldStatus status = field.GetComponent<FieldStatus>();
		status.fieldType = type;
		status.gameBoardColor = colour;
		// gameBoardColor and fieldColor both get the same colour.
		status.fieldColor = colour;
	}

	// A pawn: its collider, characterController (with its home field), PawnControl (taps), and the children
	// characterController reaches by index (1: the marker it lifts out of view, 5: the animated model).
	static void Pawn(string p, fieldColorEnum colour, int id)
	{
		// The path without its first part, e.g. "Pawn-Red-0" from "Characters/Pawn-Red-0";
		// animationController gets it as myName.
		string name = p.Substring(p.IndexOf('/') + 1);
		GameObject pawn = Add(p, typeof(characterController), typeof(PawnControl), typeof(SphereCollider));
		pawn.GetComponent<SphereCollider>().radius = 0.1f;
		// The children are added in a fixed order, so their indices are Shadow 0, Marker 1,
		// Extras-Armature 2, Sound 3, Effect 4 and Model 5.
		Add(p + "/Shadow");
		Add(p + "/Marker");
		// The whole armature chain is made, but only its top object, Extras-Armature, is a direct
		// child of the pawn.
		Add(p + "/Extras-Armature/Base/Upperbody");
		Add(p + "/Sound");
		Add(p + "/Effect");
		GameObject model = Add(p + "/Model", typeof(Animator), typeof(animationController));
		// Every pawn model has a SantaHat child, which updateSantaHats reaches through
		// allCharacters.
		Add(p + "/Model/SantaHat");
		characterController cc = pawn.GetComponent<characterController>();
		cc.playerColor = colour;
		cc.pawnId = id;
		// Pawn i gets home id i, the same index as its Home-{colour}-i field.
		cc.myHomeID = id;
		cc.animationGO = model;
		// Find returns the DeadEffect prefab even though it is inactive, because no active match
		// exists.
		cc.deadPrefab = Find("Prefabs/DeadEffect");
		model.GetComponent<animationController>().charCon = cc;
		model.GetComponent<animationController>().myName = name;
	}

	/// <summary>"penguin girl" is shown as "Penguin Girl"; the game's purchase id of it is "penguingirl".</summary>
	public static string ShownName(string id)
	{
		// Capitalises the first letter of each word: "polar bear" gives "Polar Bear". Each word
		// must be non-empty, as every id here is; an empty word, from a double space, throws at
		// words[i][0].
		string[] words = id.Split(' ');
		for (int i = 0; i < words.Length; i++)
			words[i] = char.ToUpper(words[i][0]) + words[i].Substring(1);
		return string.Join(" ", words);
	}

	// Creates the objects of a path that are missing (roots inactive until Build ends), adding the
	// behaviours to the last one.
	static GameObject Add(string path, params Type[] behaviours)
	{
		// E.g. "UI Root/Panel-IAP/Offset" splits into 3 parts, the first being a root name.
		string[] parts = path.Split('/');
		// Roots are matched by name only among the roots in Roots.
		GameObject go = Roots.Find(r => r.name == parts[0]);
		if (go == null) {
			go = new GameObject(parts[0]);
			// New roots start inactive, so no behaviour wakes before Set has filled its
			// references.
			go.SetActive(false);
			Roots.Add(go);
		}
		for (int i = 1; i < parts.Length; i++) {
			// Existing objects are reused, so Add on an existing path makes no new objects but
			// does add its behaviours again.
			Transform child = go.transform.Find(parts[i]);
			if (child == null) {
				GameObject made = new GameObject(parts[i]);
				// With worldPositionStays false, the child sits at local zero under its parent.
				made.transform.SetParent(go.transform, false);
				child = made.transform;
			}
			go = child.gameObject;
		}
		foreach (Type t in behaviours)
			go.AddComponent(t);
		return go;
	}

	// A requester panel (Requester behaviour) and its requester object, hidden until opened: header (and its
	// info, the header's term with "_BODY") as shown before a first open, background sprite, the backdrop shown
	// for BG 1, a scroll area and buttons named as given, each with a label.
	static void Requester(string panel, string requester, string header, params string[] buttons)
	{
		// Only Panel-UpdateAvailable gets the RequesterUpdateAvailable subclass; Set below uses
		// the same type, so GetComponent finds it.
		Type type = panel == "Panel-UpdateAvailable" ? typeof(RequesterUpdateAvailable) : typeof(Requester);
		string r = "UI Root/" + panel + "/" + requester + "/";
		Add("UI Root/" + panel, type);
		Label(r + "Header", header);
		// An empty header leaves the info empty; "SOCIAL" gives "SOCIAL_BODY".
		Label(r + "Info", header == "" ? "" : header + "_BODY");
		Add(r + "BG", typeof(UISprite));
		Add(r + "Backdrop");
		foreach (string b in buttons) {
			// "ScrollArea" makes a sprite instead of a button. Other names get a label: empty for
			// "Item-" names, otherwise the name in capitals, e.g. "Yes" gives "YES".
			if (b == "ScrollArea")
				Add(r + b, typeof(UISprite));
			else
				Label(r + b + "/Label", b.StartsWith("Item-") ? "" : b.ToUpper());
		}
		// Hidden before Set runs, but Set still reaches it, because Find falls back to inactive
		// objects.
		Find(panel + "/" + requester).SetActive(false);
		// scrollArea gets "" when the requester has none, which Resolve turns into null.
		Set(panel, type, "requesterGO", panel + "/" + requester, "headerLabel", requester + "/Header", "infoLabel", requester + "/Info",
			"spriteBG", requester + "/BG", "background", requester + "/Backdrop",
			"scrollArea", Array.IndexOf(buttons, "ScrollArea") >= 0 ? requester + "/ScrollArea" : "");
	}

	static void Label(string path, string text)
	{
		// Add returns the last object of the path, so the text goes to the label just added or
		// already present there.
		Add(path, typeof(UILabel)).GetComponent<UILabel>().text = text;
	}

	static void Input(string path, string target, string message, object argument)
	{
		// Every input gets a label, an input and a collider.
		GameObject go = Add(path, typeof(UILabel), typeof(UIInput), typeof(BoxCollider));
		// Only fields with a message are recorded, as target name, message and argument; the
		// target is stored as a name, not an object.
		if (message != null)
			Submit[go] = new object[] { target, message, argument };
	}

	/// <summary>The object at the end of a path (the last names of its chain), active or not; active ones first.</summary>
	public static GameObject Find(string path)
	{
		// The first inactive match is kept, so an active match later in All's order still wins.
		GameObject inactive = null;
		foreach (GameObject go in All()) {
			// The match uses the last names of the chain, so "Offset/Buttons" matches any Buttons
			// directly under any Offset.
			if (!Matches(go.transform, path.Split('/')))
				continue;
			if (go.activeInHierarchy)
				return go;
			if (inactive == null)
				inactive = go;
		}
		// null when nothing matches at all.
		return inactive;
	}

	static bool Matches(Transform t, string[] parts)
	{
		// Walks up from the object, comparing names from the last part backwards. A chain shorter
		// than the path reaches a null parent and fails: for "A/B", a B under A matches, but a
		// root named B does not.
		for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.name != parts[i])
				return false;
		// Objects above the path's first part are not checked, so a path needs no root name.
		return true;
	}

	/// <summary>Every object under the roots, parents before children.</summary>
	public static IEnumerable<GameObject> All()
	{
		Stack<Transform> todo = new Stack<Transform>();
		// Roots and children are pushed in reverse, so popping gives them in order: depth first,
		// each parent before its children, siblings in index order.
		for (int i = Roots.Count - 1; i >= 0; i--)
			if (Roots[i])
				todo.Push(Roots[i].transform);
		while (todo.Count > 0) {
			Transform t = todo.Pop();
			// Objects are yielded while walking, so changing the tree during enumeration changes
			// what is reached.
			yield return t.gameObject;
			for (int i = t.childCount - 1; i >= 0; i--)
				todo.Push(t.GetChild(i));
		}
	}

	// Sets fields of a behaviour as the inspector does: pairs of field name and value; a string value for
	// a field of another type names objects by path (comma-separated for arrays), taking the field's
	// component from each.
	static void Set(string path, Type behaviour, params object[] pairs)
	{
		// An unknown path makes Find return null, and GetComponent then throws.
		Component target = Find(path).GetComponent(behaviour);
		for (int i = 0; i < pairs.Length; i += 2) {
			// Matches fields declared on the behaviour itself and public or protected ones it
			// inherits, but not private fields of a base class. An unknown name throws
			// MissingFieldException.
			FieldInfo f = behaviour.GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null)
				throw new MissingFieldException(behaviour.Name, (string)pairs[i]);
			object value = pairs[i + 1];
			string text = value as string;
			// Only a string aimed at a field that is not a string is resolved. Other values
			// (floats, arrays, clips) are stored as given, and string fields take the text itself.
			if (text != null && f.FieldType != typeof(string)) {
				if (f.FieldType.IsArray) {
					// E.g. "Effect-0,Effect-1" makes a two-element array of the element type.
					// Items are not trimmed, so a space after a comma becomes part of the name.
					string[] items = text.Split(',');
					Array array = Array.CreateInstance(f.FieldType.GetElementType(), items.Length);
					for (int k = 0; k < items.Length; k++)
						array.SetValue(Resolve(items[k], f.FieldType.GetElementType()), k);
					value = array;
				} else
					value = Resolve(text, f.FieldType);
			}
			// Reflection throws if the value's type does not fit the field.
			f.SetValue(target, value);
		}
	}

	static object Resolve(string path, Type type)
	{
		// An empty path means no reference.
		if (path == "")
			return null;
		GameObject go = Find(path);
		// A path that matches nothing throws instead of leaving the field empty.
		if (go == null)
			throw new ArgumentException("no object " + path);
		// A GameObject field gets the object itself; any other type gets that component from it,
		// which is null when the object lacks one.
		return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
	}
}
