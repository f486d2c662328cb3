/*
 * Runs the menus and overlays of a four-seat board game as one Unity component on the same object
 * as LudoGame, OnlinePlay and tsLanguage. It stores settings in PlayerPrefs and the SIS player
 * database, builds the local seat setup, and takes the online path from username login through the
 * lobby and friend search to a started room game. It also drives the pause, camera, result and
 * message panels. Most methods are button or SendMessage targets that share state through fields
 * such as pSettingsSelectedPlayer, inLobby and messageBusy, and through the static Tutorial.tutor
 * step, which blocks many actions until it reaches 99. Panels are found by hierarchy path with
 * GameObject.Find and animated with iTween hashtables, often with oncomplete callbacks back into
 * this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class guiController : MonoBehaviour
{
	/// <summary>
	/// The account source passed to every username search.
	/// </summary>
	const Protocol.AccountSource searchAccountSource = Protocol.AccountSource.User;

	/// <summary>
	/// Backdrop switched on for seat setup, online settings and the results screen, and off when
	/// the main menu opens or a game starts from the online or results paths.
	/// </summary>
	public GameObject BG;
	
	/// <summary>
	/// Character chooser panel. Whether it is active decides what Escape does inside the local and
	/// online settings screens, and characterChooserBackButton closes it.
	/// </summary>
	public GameObject characterChooserPanel;
	
	/// <summary>
	/// Panel animated by showMessage. Only one message is on screen at a time, guarded by
	/// messageBusy.
	/// </summary>
	public GameObject messagePanel;
	
	/// <summary>
	/// True from the start of showMessage until showMessage2 runs after the move-out tween. Any
	/// showMessage started while it is true does nothing, so that message is lost.
	/// </summary>
	public bool messageBusy;
	
	/// <summary>
	/// While set, the running message is made invisible at each check in showMessage and on every
	/// fade step. showMessage2 clears it together with messageBusy.
	/// </summary>
	public bool cancelMessage;
	
	string[] playerDefaultNames;
	
	int playerPanelID;
	
	float playerPanelYPos;
	
	GameObject activePlayerPanel;
	
	/// <summary>
	/// Typed name per seat, indexes 0 to 3, filled from PlayerPrefs by loadPlayerPrefs. An empty
	/// string means no name was typed, and the character's localized name is shown in its place.
	/// </summary>
	public string[] playerNames;
	
	/// <summary>
	/// Local seat setup screen. Start switches it on so that the four seat objects can be found by
	/// name, and initGame switches it off again.
	/// </summary>
	public GameObject playerSettings;

    /// <summary>
    /// Popup with the Human, Computer and None buttons. tweenPlayerTypePanel scales it in and out,
    /// and setPlayerTypePanelColors tints it for the selected seat.
    /// </summary>
    public GameObject setPlayerTypePanel;
	
	/// <summary>
	/// Seat, 0 to 3, that selectPlayerType, setCharacter and setPlayerSettingsCharacter act on.
	/// Callers set it before each call, as showPlayerSettings does when it walks all four seats in
	/// turn.
	/// </summary>
	public int pSettingsSelectedPlayer;
	
	/// <summary>
	/// Seat box objects found by name in Start, indexed by seat. tweenPlayerBoxes moves them on and
	/// off screen.
	/// </summary>
	GameObject[] playerObj;
	
	/// <summary>
	/// Character widget under each seat box. It is shown only for seats that have a character.
	/// </summary>
	GameObject[] playerCharacterVisual;
	
	public GameObject playerSettingsButtons;
	
	/// <summary>
	/// Back button of seat setup. It is shown only once the tutorial is finished.
	/// </summary>
	public GameObject pSettingsBackBtn;
	
	bool playerPrefsLoaded;

    /// <summary>
    /// Set by afterIntroDone once the intro has ended or been skipped.
    /// </summary>
    public bool introDone;
	
	public GameObject onlineSettings;
	
	/// <summary>
	/// Hidden while a login started from the OK button is pending, and shown again by
	/// gotoLobbyAfterLogin and by afterLogin while in the lobby.
	/// </summary>
	public GameObject onlineSettingsOKButton;
	
	/// <summary>
	/// Shows the username without its source prefix and the player id on a second line.
	/// </summary>
	public UILabel userInfoLabel;
	
	/// <summary>
	/// Online color choice read from and saved under the onlineColorID key. Values 1 to 3 select
	/// their own color pair, and any other value uses the seat-0 pair in setOnlineColors.
	/// </summary>
	public int onlineColorID;
	
	/// <summary>
	/// Character used online. It is loaded from the player database and written back by
	/// saveOnlinePrefs only while it is owned.
	/// </summary>
	public string onlineCharacterName;
	
	/// <summary>
	/// Makes showOnlineSettings read the stored online choices only on its first call in a session.
	/// </summary>
	bool onlinePrefsLoaded;
	
	/// <summary>
	/// True while the color picker replaces the color label and the settings buttons in online
	/// settings.
	/// </summary>
	bool chooseOnlineColorActive;
	
	public GameObject onlineChangeColorLabel;
	
	public GameObject onlineChangeColorPanel;
	
	public GameObject onlineSettingButtons;
	
	public GameObject onlineLobby;
	
	/// <summary>
	/// True from showOnlineLobby until the lobby is left or a game starts. While it is set, friend
	/// updates build and refresh rows. While it is clear, a friend coming online is announced with
	/// a quick message.
	/// </summary>
	public bool inLobby;
	
	/// <summary>
	/// Text of the last search. The three reply handlers use it to rebuild the prefixed name each
	/// one searched for.
	/// </summary>
	string searchFriend;
	
	/// <summary>
	/// Id chosen from the search results. addSearchedFriend sends it as the friend request.
	/// </summary>
	uint searchFriendId;
	
	public GameObject onlineFriendsTable;
	
	public GameObject friendPrefab;
	
	public GameObject addSearchFriend;
	
	public GameObject chatMessage;
	
	public GameObject chatMessageInput;
	
	public GameObject inGameChatButton;
	
	public GameObject onlineGameInfo;
	
	public GameObject onlineGameDiceInfo;
	
	public GameObject rewardButton;

    /// <summary>
    /// Decided in showOnlineLobby from friendsRewarded. Later code reads it to bring the reward
    /// button back after the add-friend panel or an error message closes.
    /// </summary>
    public bool showRewardButton;
	
	/// <summary>
	/// Hint arrow that showOnlineLobby shows only while the friend count is zero.
	/// </summary>
	public GameObject arrowAddFriend;
	
	public GameObject inGamePanels;
	
	public GameObject inGameMenu;
	
	public GameObject inGamePauseMenu;
	
	public GameObject InGameCameraSettings;
	
	/// <summary>
	/// Music on or off. It defaults to on in the constructor, and Start overwrites it from the
	/// Music key when that key exists.
	/// </summary>
	bool musicState;
	
	/// <summary>
	/// Name of the track that setMusicButton resumes when music is switched back on.
	/// </summary>
	string currMusic;
	
	bool sfxState;
	
	/// <summary>
	/// True only until the first gotoMainMenu call that passes the tutorial gate. That first call
	/// leaves camera and music alone while the intro camera is still running.
	/// </summary>
	bool showIntroAtStartup;
	
	public GameObject resultsScreen;
	
	public GameObject resultScreenButtons;
	
	public GameObject panelMainMenu;
	
	public GameObject panelGameName;
	
	public GameObject panelLogo;
	
	public GameObject intro;
	
	public GameObject introShort;
	
	public GameObject findingOnlineGameScreen;
	
	public GameObject spinner;
	
	/// <summary>
	/// Set by serverLoginUser and cleared by Update once real time passes timeoutSpinner.
	/// </summary>
	bool checkSpinnerTimeOut;
	
	float timeoutSpinner;
	
	/// <summary>
	/// Three result slots, one per search variant. They fill in reply order, not variant order, and
	/// an id of 0 marks an empty slot.
	/// </summary>
	uint[] searchResultsId;
	
	string[] searchResultsUsernames;
	
	/// <summary>
	/// Replies received for the current search, with or without a hit. Reaching 3 makes
	/// registerSearchResults decide.
	/// </summary>
	int searchResultsCounter;
	
	/// <summary>
	/// Replies that found a player. It is also the index of the next free slot in the two result
	/// arrays.
	/// </summary>
	int searchFoundCounter;
	
	public GameObject tutorial;
	
	/// <summary>
	/// Holds parallel arrays of character names and prefabs. characterNameToId maps a name to the
	/// prefab index.
	/// </summary>
	public CharacterList characterList;

    public UIToggle freeCamModeToggle;
	
	public GameObject skipButton;
	
	public GameObject gameOverRateBtn;
	
	/// <summary>
	/// Seat whose unowned character the buy-or-try panel was opened for. It is -1 when no try is
	/// pending.
	/// </summary>
	int resultScreenTryCharacterPlayerId;
	
	/// <summary>
	/// Field defaults are set here, so they are in place before Start reads stored values over some
	/// of them.
	/// </summary>
	public guiController()
	{
		this.onlineCharacterName = string.Empty;
		this.musicState = true;
		this.currMusic = string.Empty;
		this.sfxState = true;
		this.showIntroAtStartup = true;
		this.resultScreenTryCharacterPlayerId = -1;
	}

    /// <summary>
    /// Sets up the seat arrays, applies the stored audio settings, starts one of the two intros,
    /// loads the stored online choices and finally hides every game panel through initGame. Some
    /// panels are switched on first because GameObject.Find only returns active objects.
    /// </summary>
    public void Start()
	{
        playerNames = new string[4];
        playerDefaultNames = new string[] { "Red Player", "Blue Player", "Yellow Player", "Green Player" };
        // The Player0 to Player3 lookups below need this screen active. initGame switches it off
        // again at the end of Start.
        playerSettings.SetActive(true);
        playerObj = new GameObject[4];
        searchResultsId = new uint[3];
        searchResultsUsernames = new string[3];
        playerCharacterVisual = new GameObject[4];
        // Each seat i has an object named Player{i}, and its character widget sits at the fixed
        // child path Offset/CharacterWidget.
        for (int i = 0; i < 4; i++)
		{
			playerObj[i] = GameObject.Find("Player" + i);
			playerCharacterVisual[i] = GameObject.Find("Player" + i + "/Offset/CharacterWidget");
			playerNames[i] = string.Empty;
		}
		// A stored 1 means on and any other stored value means off. Without the key, the
		// constructor default of on stays.
		if (PlayerPrefs.HasKey("Music"))
		{
			if (PlayerPrefs.GetInt("Music") == 1)
			{
				this.musicState = true;
			}
			else
			{
				this.musicState = false;
			}
		}
		if (PlayerPrefs.HasKey("Sfx"))
		{
			if (PlayerPrefs.GetInt("Sfx") == 1)
			{
				this.sfxState = true;
			}
			else
			{
				this.sfxState = false;
			}
		}
		// The pause menu stays on while setMusicButton and setSfx look up their buttons by name,
		// and initGame at the end of Start switches it off again.
		inGamePauseMenu.SetActive(true);
		// currMusic is set before setMusicButton, so a stored music-on setting starts the main
		// menu track.
		this.currMusic = "Island_MainMenu";
		setMusicButton();
		setSfx();
		// The "Plays" key marks a previous launch. The first run shows the long intro with a skip
		// button, and later runs show the short one.
		if (PlayerPrefs.HasKey("Plays"))
		{
			((CameraPathAnimator)this.introShort.GetComponent(typeof(CameraPathAnimator))).Play();
		}
		else
		{
			((CameraPathAnimator)this.intro.GetComponent(typeof(CameraPathAnimator))).Play();
			this.skipButton.SetActive(true);
			// Only the presence of the Plays key is checked above, so the stored value itself does
			// not matter.
			PlayerPrefs.SetInt("Plays", 0);
			PlayerPrefs.Save();
		}
		// showOnlineSettings reads this key again on its first call, so both paths end with the
		// same stored value.
		if (PlayerPrefs.HasKey("onlineColorID"))
		{
			this.onlineColorID = PlayerPrefs.GetInt("onlineColorID");
		}
		// When the stored entry is null, the empty name from the constructor stays until
		// showOnlineSettings fills in a default.
		if (SIS.DBManager.GetPlayerData("onlineCharacterName") != null)
		{
			this.onlineCharacterName = (string)SIS.DBManager.GetPlayerData("onlineCharacterName");
		}
		// initGame runs last, so the panels switched on earlier in Start end up hidden.
		initGame();
    }

    /// <summary>
    /// Maps the Escape key to the back action of the screen that is showing, and hides the login
    /// spinner once its deadline has passed.
    /// </summary>
    public void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// The first active panel in this chain wins. For example, with the pause menu open,
			// Escape acts as its Exit button even if other panels in the chain are also active.
			if (this.inGamePauseMenu.activeInHierarchy)
			{
				this.pauseMenuAction("Exit");
			}
			else if (this.playerSettings.activeInHierarchy)
			{
				if (this.characterChooserPanel.activeInHierarchy)
				{
					this.characterChooserBackButton();
				}
				else
				{
					this.gotoMainMenu();
				}
			}
			else if (this.onlineSettings.activeInHierarchy)
			{
				if (this.characterChooserPanel.activeInHierarchy)
				{
					this.characterChooserBackButton();
				}
				else
				{
					this.onlineSettingsBackButtonPressed();
				}
			}
			else if (this.onlineLobby.activeInHierarchy)
			{
				this.backFromLobby();
			}
			else if (this.InGameCameraSettings.activeInHierarchy)
			{
				this.cameraSettingsAction("Exit");
			}
			else if (this.panelMainMenu.activeInHierarchy)
			{
				// On the main menu, Escape asks before quitting. The yes/no requester is given
				// this object and the method name askQuitApplicationAnswer, which receives the
				// answer.
				Hashtable data = new Hashtable();
				data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("QUIT_APPLICATION"));
				data.Add("BG", 1);
				data.Add("Go", gameObject);
				data.Add("Func", "askQuitApplicationAnswer");
				GameObject.Find("Panel-RequesterYesNo").SendMessage("open", data);
			}
		}
		// Uses real time, so the timeout still runs while the game is paused.
		if (this.checkSpinnerTimeOut && !(Time.realtimeSinceStartup <= this.timeoutSpinner))
		{
			this.checkSpinnerTimeOut = false;
			this.spinner.SetActive(false);
		}
    }

    public void askQuitApplicationAnswer(bool yes)
	{
		if (yes)
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Hides every in-game and online panel and clears inLobby. The main menu, results screen and
	/// BG are left as they are, so callers set those themselves.
	/// </summary>
	public void initGame()
	{
		this.inGameMenu.SetActive(false);
		this.inGamePauseMenu.SetActive(false);
		this.InGameCameraSettings.SetActive(false);
		this.playerSettings.SetActive(false);
		this.onlineSettings.SetActive(false);
		this.onlineLobby.SetActive(false);
		this.findingOnlineGameScreen.SetActive(false);
		this.inLobby = false;
		this.chatMessage.SetActive(false);
		this.chatMessageInput.SetActive(false);
		this.onlineGameInfo.SetActive(false);
	}
	
	/// <summary>
	/// Shared entry for local starts, restarts and online starts. It picks the starting seat for
	/// local play, closes the setup panels, parks the online dice strip, switches music, applies
	/// the stored camera mode and finally sends startLudoGame.
	/// </summary>
	public void startGame()
	{
		// Online games set curPlayer in startOnlineGame before calling here, so only local play
		// searches for a starting seat.
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Local")
		{
			int i = 3;
			while (i >= 0)
			{
				// The loop walks seats downward and overwrites on every occupied seat, so
				// curPlayer ends at the lowest occupied seat. For example, with seats 1 and 3
				// filled, curPlayer is 1.
				if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty)
				{
					((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).curPlayer = i;
				}
				i--;
			}
		}
		// Every setup screen is closed in both modes, so the same method serves starts from seat
		// setup, from an online room and from the results screen.
		this.playerSettings.SetActive(false);
		this.onlineSettings.SetActive(false);
		this.onlineLobby.SetActive(false);
		this.findingOnlineGameScreen.SetActive(false);
		this.inLobby = false;
		this.chatMessage.SetActive(false);
		this.chatMessageInput.SetActive(false);
		this.characterChooserPanel.SetActive(false);
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Online")
		{
			this.onlineGameInfo.SetActive(true);
			Vector3 dicePos = this.onlineGameDiceInfo.transform.localPosition;
			// The dice info strip starts hidden at y = -80. showNewDiceInfo slides it up to 0.
			dicePos.y = -80;
			this.onlineGameDiceInfo.transform.localPosition = dicePos;
		}
		// With music switched off, only currMusic changes, and the gameplay track starts once
		// music is turned on.
		this.setMusic("Island_GamePlay");
		// Re-applies the stored camera mode. This also closes the camera panel and resumes the
		// game through continueGameFromPause.
		this.cameraSettingsAction(((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).orbitCamMode);
		// startLudoGame is sent last, after curPlayer and the camera are set, so the game begins
		// with both in place.
		this.gameObject.SendMessage("startLudoGame");
	}
	
	/// <summary>
	/// Writes the seat setup: the computer flags as a four-character string, each seat's typed
	/// name, and each owned character to the player database. Names are written for every seat,
	/// empty ones included, so clearing a name also clears it in storage.
	/// </summary>
	public void savePlayerPrefs()
	{
		string seatTypes = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[i])
			{
				// One character per seat, '1' for computer and '0' otherwise, for example "0101".
				// loadPlayerPrefs reads it back by position.
				seatTypes += "1";
			}
			else
			{
				seatTypes += "0";
			}
			string purchaseId = ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i].ToLower();
			purchaseId = purchaseId.Replace(" ", string.Empty);
			// The character name, lower-cased with spaces removed, is used as the purchase id.
			// Only owned characters are persisted.
			if (SIS.DBManager.isPurchased(purchaseId))
			{
				// An unowned character is not written, so whatever was stored earlier for that
				// seat stays in the database.
				SIS.DBManager.SetPlayerData("Player" + i + "CharacterName", new SimpleJSON.JSONData(((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i]));
			}
			// Names go to PlayerPrefs while characters go to the SIS database, so the two are
			// stored in different places.
			PlayerPrefs.SetString("Player" + i + "Name", this.playerNames[i]);
		}
		PlayerPrefs.SetString("Type", seatTypes);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Reverse of savePlayerPrefs. It restores names, stored characters and computer flags into
	/// LudoGame, and replaces any character the player no longer owns.
	/// </summary>
	public void loadPlayerPrefs()
	{
		// Default "0000" means no computer seats when nothing has been saved. A stored string
		// shorter than 4 characters would make Substring throw.
		string seatTypes = "0000";
		if (PlayerPrefs.HasKey("Type"))
		{
			seatTypes = PlayerPrefs.GetString("Type");
		}
		for (int i = 0; i < 4; i++)
		{
			// GetString returns an empty string for a missing key, which the rest of the class
			// treats as no typed name.
			this.playerNames[i] = PlayerPrefs.GetString("Player" + i + "Name");
			// A seat with no stored character keeps whatever LudoGame already holds for it.
			if (SIS.DBManager.GetPlayerData("Player" + i + "CharacterName") != null)
			{
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] = (string)SIS.DBManager.GetPlayerData("Player" + i + "CharacterName");
			}
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty)
			{
				string purchaseId = ((LudoGame)gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i].ToLower();
				purchaseId = purchaseId.Replace(" ", string.Empty);
				// A saved character that is no longer owned is replaced by the default tutorial
				// character.
				if (!SIS.DBManager.isPurchased(purchaseId))
				{
					((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
				}
			}
			// Flags are read by position. For example, "0101" makes seats 1 and 3 computers and
			// seats 0 and 2 not.
			if (seatTypes.Substring(i, 1) == "1")
			{
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[i] = true;
			}
			else
			{
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[i] = false;
			}
		}
	}
	
	/// <summary>
	/// Called when a name field is submitted. In local play it stores or clears the typed seat name
	/// and refills an emptied field. Online, it checks the username length and sends the login,
	/// with afterLogin named as the follow-up.
	/// </summary>
	public void nameFieldDone(string player)
	{
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Local")
		{
			// Button names look like "Player2", and the character at index 6 is the seat digit.
			int seat = Convert.ToInt32(player.Substring(6, 1));
			// The typed text is read from the field's label, and the seat comes from the button
			// name passed in.
			string typedName = ((UILabel)GameObject.Find("Player" + seat + "/Offset/PlayerName").GetComponent(typeof(UILabel))).text;
			if (typedName != string.Empty)
			{
				this.playerNames[seat] = typedName;
			}
			else
			{
				// An emptied field clears the stored name and shows the character's localized
				// name, or the localized NONE text for an empty seat.
				this.playerNames[seat] = string.Empty;
				if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[seat] != string.Empty)
				{
					((UIInput)GameObject.Find("Player" + seat + "/Offset/PlayerName").GetComponent(typeof(UIInput))).value = getCharLangName(((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[seat]);
				}
				else
				{
					((UILabel)GameObject.Find("Player" + seat + "/Offset/PlayerName").GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("NONE");
				}
			}
		}
		else
		{
			string username = ((UILabel)GameObject.Find("Panel-OnlineSettings/Offset/PlayerName").GetComponent(typeof(UILabel))).text;
			// The name is lower-cased before the length check, so the login always uses the
			// lower-case form.
			username = username.ToLower();
			this.stopUsernameTween();
			{
				// Online usernames need at least 4 characters before a login is attempted.
				if (username.Length < 4)
				{
					((UILabel)GameObject.Find("Panel-usernameError/Offset/Label").GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("USERNAME_MIN_4CHARS");
					displayUsernameError();
				}
				else
				{
					// Stores the follow-up method name before loginUser is sent, the same way
					// serverLoginUser stores its afterloginFunc argument.
					OnlinePlay.afterLoginFunction = "afterLogin";
					// New online names are sent with the "L@_" prefix, matching the lower-case
					// search variant.
					gameObject.SendMessage("loginUser", "L@_" + username);
				}
			}
		}
		// Tutorial step 9 waits for the name field to be finished.
		if (Tutorial.tutor == 9)
		{
			this.tutorial.SendMessage("doTutorial");
		}
	}

    public void bgPressed()
	{
		Debug.Log("bgPressed");
	}

    /// <summary>
    /// Opens local seat setup. It sets playMode to Local first, because selectPlayerType and
    /// setPlayerSettingsCharacter branch on it. After the tutorial it restores the saved seats or
    /// builds a default two-player setup. Before the tutorial it clears all seats and starts the
    /// tutorial.
    /// </summary>
    public void showPlayerSettings()
	{
		((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode = "Local";
		((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).myID = -1;
		this.BG.SetActive(true);
		this.playerSettings.SetActive(true);
		this.setPlayerTypePanel.SetActive(false);
		// The back button appears only after the tutorial, so a player in the tutorial cannot
		// leave setup this way.
		if (Tutorial.tutor == 99)
		{
			this.pSettingsBackBtn.SetActive(true);
		}
		else
		{
			this.pSettingsBackBtn.SetActive(false);
		}
		// Counted after loadPlayerPrefs, so it reflects the stored characters. It decides whether
		// the stored seats are reused.
		int occupiedSeats = 0;
		this.loadPlayerPrefs();
		for (int i = 0; i < 4; i++)
		{
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty)
			{
				occupiedSeats++;
			}
		}
		if (Tutorial.tutor == 99)
		{
			// Fewer than two configured seats produces a default setup: seat 0 human, seat 2
			// computer, seats 1 and 3 empty.
			if (occupiedSeats < 2)
			{
				this.pSettingsSelectedPlayer = 0;
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[0] =  ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];  
				this.selectPlayerType("Human");
				this.pSettingsSelectedPlayer = 1;
				this.selectPlayerType("None");
				this.pSettingsSelectedPlayer = 2;
				this.selectPlayerType("Computer");
				this.pSettingsSelectedPlayer = 3;
				this.selectPlayerType("None");
			}
			else
			{
				// Each seat is replayed through selectPlayerType, so the sprites, names and
				// visuals match the loaded state.
				for (int i = 0; i < 4; i++)
				{
					this.pSettingsSelectedPlayer = i;
					if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty)
					{
						if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[i])
						{
							this.selectPlayerType("Computer");
						}
						else
						{
							this.selectPlayerType("Human");
						}
					}
					else
					{
						this.selectPlayerType("None");
					}
				}
			}
		}
		else
		{
			// Setting tutor to 99 temporarily lets selectPlayerType pass its gate and clear all
			// four seats. Resetting it to 0 then starts the tutorial from its first step.
			Tutorial.tutor = 99;
			this.pSettingsSelectedPlayer = 0;
			this.selectPlayerType("None");
			this.pSettingsSelectedPlayer = 1;
			this.selectPlayerType("None");
			this.pSettingsSelectedPlayer = 2;
			this.selectPlayerType("None");
			this.pSettingsSelectedPlayer = 3;
			this.selectPlayerType("None");
			Tutorial.tutor = 0;
			this.tutorial.SendMessage("doTutorial");
		}
	}

    /// <summary>
    /// With show false, every seat's character widget is hidden. With show true, only occupied
    /// seats are switched on, and an empty seat's widget keeps its current state.
    /// </summary>
    public void showHideCharactersInPlayerSettings(bool show)
	{
		for (int i = 0; i < 4; i++)
		{
			if (show)
			{
				if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty)
				{
					this.playerCharacterVisual[i].SetActive(true);
				}
			}
			else
			{
				this.playerCharacterVisual[i].SetActive(false);
			}
		}
	}

    /// <summary>
    /// Seat box tap. It reads the seat from a name such as Player2, then hides the boxes and opens
    /// the type popup tinted with that seat's colors.
    /// </summary>
    public void playerTypeSelectButton(string player)
	{
		AudioController.Play("Button");
		this.pSettingsSelectedPlayer = Convert.ToInt32(player.Substring(6, 1));
		// Tutor 99 means the tutorial is finished and any seat may be edited. During the tutorial,
		// only the seat expected by the current step (0 at step 1, 2 at step 5) responds.
		if ((Tutorial.tutor == 99) || (this.pSettingsSelectedPlayer == 0 && Tutorial.tutor == 1) || (this.pSettingsSelectedPlayer == 2 && Tutorial.tutor == 5))
		{
			this.tweenPlayerBoxes(false);
			this.tweenPlayerTypePanel(true);
			this.setPlayerTypePanelColors();
		}
		// The tutorial advances only on the expected seat-and-step pair, after the popup has
		// opened.
		if ((this.pSettingsSelectedPlayer == 0 && Tutorial.tutor == 1) || (this.pSettingsSelectedPlayer == 2 && Tutorial.tutor == 5))
		{
			this.tutorial.SendMessage("doTutorial");
		}
	}

    /// <summary>
    /// Opens the chooser only for a seat that already has a character, so an empty seat needs a
    /// type picked first. During the tutorial, only seat 0 at step 3 and seat 2 at step 7 respond.
    /// </summary>
    public void playerCharacterSelectButton(string player)
	{
		AudioController.Play("Button");
		this.pSettingsSelectedPlayer = Convert.ToInt32(player.Substring(6, 1));
		if ((Tutorial.tutor == 99) || (this.pSettingsSelectedPlayer == 0 && Tutorial.tutor == 3) || (this.pSettingsSelectedPlayer == 2 && Tutorial.tutor == 7))
		{
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[this.pSettingsSelectedPlayer] != string.Empty)
			{
				this.tweenPlayerBoxes(false);
				// The 0.2 s delay lets the player boxes begin sliding away before the chooser
				// rises.
				StartCoroutine_Auto(playerCharacterSelectButton2());
			}
		}
		if ((this.pSettingsSelectedPlayer == 0 && Tutorial.tutor == 3) || (this.pSettingsSelectedPlayer == 2 && Tutorial.tutor == 7))
		{
			this.tutorial.SendMessage("doTutorial");
		}
	}
	
	/// <summary>
	/// Started as a coroutine, so the chooser opens after the delay without holding up the button
	/// handler.
	/// </summary>
	public IEnumerator playerCharacterSelectButton2()
	{
		yield return new WaitForSeconds(0.2f);
		this.showCharacterChooser();
	}

    /// <summary>
    /// Places the chooser at y = -600, asks its scroll view to refresh through updateData, and
    /// slides it up to y = 0 over 0.5 s. Local and online settings both use it.
    /// </summary>
    public void showCharacterChooser()
	{
		this.characterChooserPanel.SetActive(true);
		Vector3 chooserPos = this.characterChooserPanel.transform.localPosition;
		chooserPos.y = -600;
		this.characterChooserPanel.transform.localPosition = chooserPos;
		GameObject.Find("Panel-CharacterChooser/ScrollView-CMS").SendMessage("updateData");
		iTween.MoveTo(this.characterChooserPanel, new Hashtable()
		{
			{
				"y",
				0
			},
			{
				"time",
				0.5f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeOutCubic"
			}
		});
	}

    public void selectPlayerTypeButton(string type)
	{
		AudioController.Play("Button");
		this.selectPlayerType(type);
	}

    /// <summary>
    /// Applies Human, Computer or None to the seat in pSettingsSelectedPlayer. It sets the type
    /// sprite, the character and the name shown, and LudoGame's character and computer flags, then
    /// returns the boxes and closes the popup. Any other type string that passes the gate only sets
    /// the sprite and the visual.
    /// </summary>
    public void selectPlayerType(string type)
	{
		// Same gate as elsewhere: either the tutorial is finished, or the type matches the current
		// step (Human at step 2, Computer at step 6).
		if ((Tutorial.tutor == 99) || (type == "Human" && Tutorial.tutor == 2) || (type == "Computer" && Tutorial.tutor == 6))
		{
			// The visual is switched on for every type here, and the None branch below switches it
			// off again.
			this.playerCharacterVisual[this.pSettingsSelectedPlayer].SetActive(true);
			UISprite typeSprite = (UISprite)GameObject.Find("Player" + this.pSettingsSelectedPlayer + "/Offset/PlayerType").GetComponent(typeof(UISprite));
			string charName = null;
			// The type string doubles as the sprite name in the seat's PlayerType sprite.
			typeSprite.spriteName = type;
			typeSprite.MakePixelPerfect();
			if (type == "Human")
			{
				// A human keeps the seat's existing character, or gets the default tutorial
				// character if the seat is empty. A typed name, when present, wins over the
				// localized character name.
				charName = ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[this.pSettingsSelectedPlayer];
				if (charName == string.Empty)
				{
					charName = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
				}
				this.setPlayerSettingsCharacter(charName);
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[this.pSettingsSelectedPlayer] = charName;
				if (this.playerNames[this.pSettingsSelectedPlayer] != string.Empty)
				{
					((UIInput)GameObject.Find("Player" + this.pSettingsSelectedPlayer + "/Offset/PlayerName").GetComponent(typeof(UIInput))).value = this.playerNames[this.pSettingsSelectedPlayer];
				}
				else
				{
					((UIInput)GameObject.Find("Player" + this.pSettingsSelectedPlayer + "/Offset/PlayerName").GetComponent(typeof(UIInput))).value = getCharLangName(charName);
				}
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[this.pSettingsSelectedPlayer] = false;
			}
			if (type == "Computer")
			{
				// An empty computer seat gets a different default character than a human seat.
				charName = ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[this.pSettingsSelectedPlayer];
				if (charName == string.Empty)
				{
					charName = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[0];
				}
				this.setPlayerSettingsCharacter(charName);
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[this.pSettingsSelectedPlayer] = charName;
				((UIInput)GameObject.Find("Player" + this.pSettingsSelectedPlayer + "/Offset/PlayerName").GetComponent(typeof(UIInput))).value = getCharLangName(charName);
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[this.pSettingsSelectedPlayer] = true;
			}
			if (type == "None")
			{
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[this.pSettingsSelectedPlayer] = string.Empty;
				((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[this.pSettingsSelectedPlayer] = false;
				this.playerCharacterVisual[this.pSettingsSelectedPlayer].SetActive(false);
				((UILabel)GameObject.Find("Player" + this.pSettingsSelectedPlayer + "/Offset/PlayerName").GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("NONE");
			}
			// The boxes return and the popup shrinks for every type that passed the gate.
			this.tweenPlayerBoxes(true);
            this.tweenPlayerTypePanel(false);
		}
		if ((type == "Human" && Tutorial.tutor == 2) || (type == "Computer" && Tutorial.tutor == 6))
		{
			this.tutorial.SendMessage("doTutorial");
		}
	}

    /// <summary>
    /// Start button of seat setup. It saves the setup before counting seats, so even a setup that
    /// cannot start is stored.
    /// </summary>
    public void playerSettingsStartButton()
	{
		AudioController.Play("Button");
		// Starting is allowed after the tutorial, or at tutorial step 10.
		if ((Tutorial.tutor == 99) || (Tutorial.tutor == 10))
		{
			this.savePlayerPrefs();
			int occupiedSeats = 0;
			for (int i = 0; i < 4; i++)
			{
				if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty)
				{
					occupiedSeats++;
				}
			}
			// At least two occupied seats are required to start.
			if (occupiedSeats > 1)
			{
				this.startGame();
			}
			else
			{
				// showMessage is a coroutine, so it is started here rather than called directly.
				StartCoroutine_Auto(this.showMessage(I2.Loc.LocalizationManager.GetTermTranslation("NEED_MIN_2PLAYERS")));
			}
		}
		if (Tutorial.tutor == 10)
		{
			this.tutorial.SendMessage("doTutorial");
		}
	}

    public void tweenPlayerBoxesTrue()
	{
		this.tweenPlayerBoxes(true);
	}

    /// <summary>
    /// Boxes move to y = 0 when shown and off-screen when hidden. The sign flips after seat 1, so
    /// on hide seats 0 and 1 go to y = 500 and seats 2 and 3 go to y = -500. Showing uses 0 for all
    /// four seats, because negating 0 changes nothing.
    /// </summary>
    public void tweenPlayerBoxes(bool show)
	{
		int targetY = 500;
		if (show)
		{
			targetY = 0;
		}
		// The start/back buttons follow the boxes, so they cannot be pressed while the boxes are
		// out of view.
		this.playerSettingsButtons.SetActive(show);
		// Showing uses a slower ease-out of 0.4 s, and hiding uses a faster ease-in of 0.25 s.
		for (int i = 0; i < 4; i++)
		{
			if (show)
			{
				iTween.MoveTo(this.playerObj[i], new Hashtable()
				{
					{
						"y",
						targetY
					},
					{
						"time",
						0.4f
					},
					{
						"islocal",
						true
					},
					{
						"easetype",
						"easeOutCubic"
					}
				});
			}
			else
			{
				iTween.MoveTo(this.playerObj[i], new Hashtable()
				{
					{
						"y",
						targetY
					},
					{
						"time",
						0.25f
					},
					{
						"islocal",
						true
					},
					{
						"easetype",
						"easeInCubic"
					}
				});
			}
			if (i == 1)
			{
				targetY = -targetY;
			}
		}
	}

    /// <summary>
    /// Opens the popup by growing it from a tenth of its size with a slight overshoot. Closing
    /// shrinks it, and tweenPlayerTypePanelDone deactivates it only when the shrink finishes, so
    /// the closing animation stays visible.
    /// </summary>
    public void tweenPlayerTypePanel(bool show)
    {
        if (show)
        {
            this.setPlayerTypePanel.SetActive(true);
            this.setPlayerTypePanel.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            iTween.ScaleTo(this.setPlayerTypePanel, new Hashtable()
			{
				{
					"scale",
					Vector3.one
				},
				{
					"time",
					0.5f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeOutBack"
				}
			});
        }
        else
        {
            iTween.ScaleTo(this.setPlayerTypePanel, new Hashtable()
			{
				{
					"scale",
					new Vector3(0.1f, 0.1f, 0.1f)
				},
				{
					"time",
					0.25f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeInBack"
				},
				{
					"oncomplete",
					"tweenPlayerTypePanelDone"
				},
				{
					"oncompleteTarget",
					this.gameObject
				}
			});
        }
    }

    /// <summary>
    /// oncomplete target of the closing tween in tweenPlayerTypePanel.
    /// </summary>
    public void tweenPlayerTypePanelDone()
    {
        this.setPlayerTypePanel.SetActive(false);
    }

    /// <summary>
    /// Tints the popup for the selected seat, with a strong color for the background and the hover
    /// state and a lighter shade for the three buttons. Seat 0, and any value outside 1 to 3, keep
    /// the initial pair.
    /// </summary>
    public void setPlayerTypePanelColors()
	{
		Color color = new Color(0.7921569f, 0.11764706f, 0.11764706f, 1f);
		Color lightColor = new Color(0.84705883f, 0.38431373f, 0.34901962f, 1f);
		GameObject button = null;
		if (this.pSettingsSelectedPlayer == 1)
		{
			color = new Color(0.003921569f, 0.2784314f, 0.72156864f, 1f);
			lightColor = new Color(0.38039216f, 0.5176471f, 0.7921569f, 1f);
		}
		if (this.pSettingsSelectedPlayer == 2)
		{
			color = new Color(0.7019608f, 0.7411765f, 0.003921569f, 1f);
			lightColor = new Color(0.827451f, 0.85490197f, 0.47058824f, 1f);
		}
		if (this.pSettingsSelectedPlayer == 3)
		{
			color = new Color(0.023529412f, 0.68235296f, 0.16470589f, 1f);
			lightColor = new Color(0.53333336f, 0.80784315f, 0.4862745f, 1f);
		}
		((UISprite)GameObject.Find("Panel-SetPlayerType/BG").GetComponent(typeof(UISprite))).color = color;
		button = GameObject.Find("Panel-SetPlayerType/Computer");
		((UISprite)button.GetComponent(typeof(UISprite))).color = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).defaultColor = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).hover = color;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).pressed = lightColor;
		button = GameObject.Find("Panel-SetPlayerType/Human");
		((UISprite)button.GetComponent(typeof(UISprite))).color = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).defaultColor = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).hover = color;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).pressed = lightColor;
		button = GameObject.Find("Panel-SetPlayerType/None");
		((UISprite)button.GetComponent(typeof(UISprite))).color = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).defaultColor = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).hover = color;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).pressed = lightColor;
	}

    /// <summary>
    /// Local character pick from the chooser. characterTry marks a pick that costs coins. It
    /// updates the name field, stores the character in LudoGame, rebuilds the preview and brings
    /// the seat boxes back.
    /// </summary>
    public void setCharacter(string charName, bool characterTry)
	{
		// Trying a character costs 100 coins once per seat. tryCharPaid stops a second charge for
		// the same seat.
		if (characterTry && !((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).tryCharPaid[this.pSettingsSelectedPlayer])
		{
			GameObject.Find("CoinHandler").SendMessage("useCoins", 100);
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).tryCharPaid[this.pSettingsSelectedPlayer] = true;
		}
		((UIInput)GameObject.Find("Player" + this.pSettingsSelectedPlayer + "/Offset/PlayerName").GetComponent(typeof(UIInput))).value = getCharLangName(charName);
		// For humans with a typed name, that name replaces the character name that was just
		// written.
		if (this.playerNames[this.pSettingsSelectedPlayer] != string.Empty && !((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[this.pSettingsSelectedPlayer])
		{
			((UIInput)GameObject.Find("Player" + this.pSettingsSelectedPlayer + "/Offset/PlayerName").GetComponent(typeof(UIInput))).value = this.playerNames[this.pSettingsSelectedPlayer];
		}
		((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[this.pSettingsSelectedPlayer] = charName;
		this.setPlayerSettingsCharacter(charName);
		this.characterChooserPanel.SetActive(false);
		this.tweenPlayerBoxes(true);
	}

    /// <summary>
    /// Replaces the character preview. Online mode uses the single online widget, and local mode
    /// uses the widget of pSettingsSelectedPlayer. The old preview child is removed and the prefab
    /// for charName is added as a new child.
    /// </summary>
    public void setPlayerSettingsCharacter(string charName)
	{
		GameObject parent = null;
		GameObject preview = null;
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Online")
		{
			parent = GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter");
		}
		else
		{
			parent = GameObject.Find("Player" + this.pSettingsSelectedPlayer + "/Offset/CharacterWidget/SelectCharacter");
		}
		// Destroy is deferred to the end of the frame, so the old preview and the new one coexist
		// until then.
		if (parent.transform.childCount > 0)
		{
			UnityEngine.Object.Destroy(parent.transform.GetChild(0).gameObject);
		}
		// characterNameToId falls back to index 0 for unknown names, so a preview is always
		// created.
		preview = NGUITools.AddChild(parent, this.characterList.characterPrefabs[this.characterNameToId(charName)]);
		// SetChildLayer moves the whole new preview hierarchy onto the NGUI layer.
		NGUITools.SetChildLayer(preview.transform, LayerMask.NameToLayer("NGUI"));
        updateSantaHats();
	}

    /// <summary>
    /// Returns the last matching index, or 0 when no name matches.
    /// </summary>
    public int characterNameToId(string findName)
	{
		int result = 0;
		// The loop runs over the prefab count but reads characterNames, so characterNames must be
		// at least as long as characterPrefabs.
		for (int i = 0; i < this.characterList.characterPrefabs.Length; i++)
		{
			if (findName == this.characterList.characterNames[i])
			{
				result = i;
			}
		}
		return result;
	}

    /// <summary>
    /// Closes the chooser and any open coin panel, then brings back the seat boxes in local play or
    /// slides the online settings panel back down.
    /// </summary>
    public void characterChooserBackButton()
	{
		// Back is ignored while the tutorial runs.
		if (Tutorial.tutor == 99)
		{
			AudioController.Play("Button");
			this.characterChooserPanel.SetActive(false);
			// Find returns null when Panel-HaveCoins is not active, and in that case it is
			// skipped.
			GameObject haveCoinsPanel = GameObject.Find("Panel-HaveCoins");
			if (haveCoinsPanel != null)
			{
				haveCoinsPanel.SetActive(false);
			}
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Local")
			{
				this.tweenPlayerBoxes(true);
			}
			else
			{
				// Online settings were moved to y = 800 when the chooser opened, and this brings
				// them back.
				iTween.MoveTo(this.onlineSettings, new Hashtable()
				{
					{
						"y",
						0
					},
					{
						"time",
						0.5f
					},
					{
						"islocal",
						true
					},
					{
						"easetype",
						"easeOutCubic"
					}
				});
			}
		}
	}

    /// <summary>
    /// Opens online settings in Online mode. It loads the stored color and character once, clears
    /// the local seats, closes the color picker, rebuilds the preview with an owned character, and
    /// locks the username field when a username already exists.
    /// </summary>
    public void showOnlineSettings()
	{
		((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode = "Online";
		this.BG.SetActive(true);
		this.onlineSettings.SetActive(true);
		if (!this.onlinePrefsLoaded)
		{
			this.onlinePrefsLoaded = true;
			if (PlayerPrefs.HasKey("onlineColorID"))
			{
				this.onlineColorID = PlayerPrefs.GetInt("onlineColorID");
			}
			// A missing (null) or empty stored name is replaced by the default and saved at once,
			// so later loads find a value.
			this.onlineCharacterName = (string)SIS.DBManager.GetPlayerData("onlineCharacterName");
            if (this.onlineCharacterName == null)
            {
                this.onlineCharacterName = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
                SIS.DBManager.SetPlayerData("onlineCharacterName", new SimpleJSON.JSONData(this.onlineCharacterName));
                SIS.DBManager.Save();
            }
            else if (this.onlineCharacterName == string.Empty)
            {
                this.onlineCharacterName = ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];
                SIS.DBManager.SetPlayerData("onlineCharacterName", new SimpleJSON.JSONData(this.onlineCharacterName));
                SIS.DBManager.Save();
            }
        }
		// Online play uses no local seats, so all local character and computer flags are cleared.
		for (int i = 0; i < 4; i++)
		{
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] = string.Empty;
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[i] = false;
		}
		this.chooseOnlineColorActive = false;
		this.setOnlineColors();
		// If the online character is not owned, the stored name is reloaded. An empty stored name
		// falls back to the default tutorial character.
		string purchaseId = this.onlineCharacterName.ToLower();
		purchaseId = purchaseId.Replace(" ", string.Empty);
		if (!SIS.DBManager.isPurchased(purchaseId))
		{
			this.onlineCharacterName = (string)SIS.DBManager.GetPlayerData("onlineCharacterName");
			if (this.onlineCharacterName == string.Empty)
			{
				this.onlineCharacterName =  ((Tutorial)GameObject.Find("Tutorial").GetComponent(typeof(Tutorial))).tutorialChooseCharacters[1];  
			}
		}
		this.setPlayerSettingsCharacter(this.onlineCharacterName);
		// Once a username exists it is shown without its prefix and can no longer be edited.
		if (OnlinePlay.username != string.Empty)
		{
			((UILabel)GameObject.Find("Panel-OnlineSettings/Offset/PlayerName").GetComponent(typeof(UILabel))).text = this.stripUsernameCode(OnlinePlay.username);
			this.disableUsernameEdit();
			this.userInfoLabel.text = this.stripUsernameCode(OnlinePlay.username) + "\nId: " + OnlinePlay.myPlayerId;
		}
	}

    /// <summary>
    /// Answer handler for a yes/no prompt. It first moves the preview widget back to y = 0, then
    /// either returns to the main menu or puts the TYPEUSERNAME prompt back into the name field.
    /// </summary>
    public void exitUsernameAndUseGameServices(bool yes)
	{
		Vector3 characterPos = GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition;
		characterPos.y = 0;
		GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition = characterPos;
		if (yes)
		{
			this.gotoMainMenu();
		}
		else
		{
			((UILabel)GameObject.Find("Panel-OnlineSettings/Offset/PlayerName").GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("TYPEUSERNAME");
		}
	}

    /// <summary>
    /// Slides online settings up to y = 800 and opens the chooser. characterChooserBackButton and
    /// onlineSettingsSetCharacter slide it back to 0.
    /// </summary>
    public void onlineSettingsCharacterButtonPressed()
	{
		AudioController.Play("Button");
		iTween.MoveTo(this.onlineSettings, new Hashtable()
		{
			{
				"y",
				800
			},
			{
				"time",
				0.5f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeOutCubic"
			}
		});
		this.showCharacterChooser();
	}

    /// <summary>
    /// Online counterpart of setCharacter. It stores the name only in onlineCharacterName and
    /// charges no coins. saveOnlinePrefs persists the name later if the character is owned.
    /// </summary>
    public void onlineSettingsSetCharacter(string charName)
	{
		this.onlineCharacterName = charName;
		this.setPlayerSettingsCharacter(charName);
		this.characterChooserPanel.SetActive(false);
		iTween.MoveTo(this.onlineSettings, new Hashtable()
		{
			{
				"y",
				0
			},
			{
				"time",
				0.5f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeOutCubic"
			}
		});
	}

    public void onlineChangeColorButtonPressed()
	{
		AudioController.Play("Button");
		this.chooseOnlineColorActive = true;
		this.setOnlineColors();
	}

    /// <summary>
    /// The pressed button's name is its color id as digits, for example "2", which Convert.ToInt32
    /// turns into onlineColorID.
    /// </summary>
    public void onlineChangeColorPanelPressed(string button)
	{
		AudioController.Play("Button");
		this.onlineColorID = Convert.ToInt32(button);
		this.chooseOnlineColorActive = false;
		this.setOnlineColors();
	}

    /// <summary>
    /// Shows either the color label with the settings buttons or the color picker. It then tints
    /// the online panel with the same color pairs as setPlayerTypePanelColors, chosen by
    /// onlineColorID.
    /// </summary>
    public void setOnlineColors()
	{
		this.onlineChangeColorLabel.SetActive(!this.chooseOnlineColorActive);
		this.onlineChangeColorPanel.SetActive(this.chooseOnlineColorActive);
		this.onlineSettingButtons.SetActive(!this.chooseOnlineColorActive);
		Color color = new Color(0.7921569f, 0.11764706f, 0.11764706f, 1f);
		Color lightColor = new Color(0.84705883f, 0.38431373f, 0.34901962f, 1f);
		GameObject button = null;
		if (this.onlineColorID == 1)
		{
			color = new Color(0.003921569f, 0.2784314f, 0.72156864f, 1f);
			lightColor = new Color(0.38039216f, 0.5176471f, 0.7921569f, 1f);
		}
		if (this.onlineColorID == 2)
		{
			color = new Color(0.7019608f, 0.7411765f, 0.003921569f, 1f);
			lightColor = new Color(0.827451f, 0.85490197f, 0.47058824f, 1f);
		}
		if (this.onlineColorID == 3)
		{
			color = new Color(0.023529412f, 0.68235296f, 0.16470589f, 1f);
			lightColor = new Color(0.53333336f, 0.80784315f, 0.4862745f, 1f);
		}
		((UISprite)GameObject.Find("Panel-OnlineSettings/Offset/BG").GetComponent(typeof(UISprite))).color = color;
		button = GameObject.Find("Panel-OnlineSettings/Offset/BG-Character");
		((UISprite)button.GetComponent(typeof(UISprite))).color = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).defaultColor = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).hover = color;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).pressed = lightColor;
		button = GameObject.Find("Panel-OnlineSettings/Offset/BG-ChangeColor");
		((UISprite)button.GetComponent(typeof(UISprite))).color = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).defaultColor = lightColor;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).hover = color;
		((UIButtonColor)button.GetComponent(typeof(UIButtonColor))).pressed = lightColor;
	}

    /// <summary>
    /// Saves the color to PlayerPrefs in every case, and saves the character to the player database
    /// only when it is owned.
    /// </summary>
    public void saveOnlinePrefs()
	{
		PlayerPrefs.SetInt("onlineColorID", this.onlineColorID);
		string purchaseId = this.onlineCharacterName.ToLower();
		purchaseId = purchaseId.Replace(" ", string.Empty);
		if (SIS.DBManager.isPurchased(purchaseId))
		{
			SIS.DBManager.SetPlayerData("onlineCharacterName", new SimpleJSON.JSONData(this.onlineCharacterName));
		}
		PlayerPrefs.Save();
	}

    public void onlineSettingsBackButtonPressed()
	{
		AudioController.Play("Button");
		this.gotoMainMenu();
	}

    /// <summary>
    /// OK button of online settings. It saves the choices first. With a live session it goes
    /// straight to the lobby, and without one it logs in again with gotoLobbyAfterLogin as the
    /// follow-up.
    /// </summary>
    public void onlineSettingsOKButtonPressed()
	{
		AudioController.Play("Button");
		this.saveOnlinePrefs();
		// OK requires a username. If no login exists yet, OK is hidden until the login finishes.
		if (OnlinePlay.username != string.Empty)
		{
			if (ServerLogin.IsLoggedIn())
			{
				this.onlineSettings.SetActive(false);
				// The lobby is opened only once. Pressing OK while already in the lobby only
				// refreshes the friend rows.
				if (!this.inLobby)
				{
					this.showOnlineLobby();
				}
				this.updateOnlineFriendList();
			}
			else
			{
				this.onlineSettingsOKButton.SetActive(false);
				this.serverLoginUser("gotoLobbyAfterLogin");
			}
		}
		else
		{
			((UILabel)GameObject.Find("Panel-usernameError/Offset/Label").GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("TYPEUSERNAMEFIRST");
			displayUsernameError();
		}
	}

    /// <summary>
    /// Follow-up to a login started from OK. It clears the spinner, shows OK again, and enters the
    /// lobby only if the session is now live.
    /// </summary>
    public void gotoLobbyAfterLogin()
	{
		this.spinner.SetActive(false);
		this.onlineSettingsOKButton.SetActive(true);
		if (ServerLogin.IsLoggedIn())
		{
			this.onlineSettings.SetActive(false);
			if (!this.inLobby)
			{
				this.showOnlineLobby();
			}
			this.updateOnlineFriendList();
			this.userInfoLabel.text = this.stripUsernameCode(OnlinePlay.username) + "\nId: " + OnlinePlay.myPlayerId;
		}
		else
		{
			Debug.Log("ONLINE: gotoLobbyAfterLogin, du ble ikke logget inn");
		}
	}

    /// <summary>
    /// Removes the source prefix from a stored username for display. Names without the prefix
    /// pattern, and the empty string, are returned unchanged.
    /// </summary>
    public string stripUsernameCode(string user)
	{
		string result = user;
		if (user != string.Empty)
		{
			// Stored usernames carry a one-character source letter plus "@_" in front, for example
			// "L@_bob" becomes "bob". A non-empty name shorter than 3 characters would make
			// Substring(1, 2) throw.
			if (user.Substring(1, 2) == "@_")
			{
				result = user.Substring(3);
			}
		}
		return result;
	}

    /// <summary>
    /// Starts a login for the stored username unless a session is already live, and records which
    /// method follows. With a live session nothing happens, so callers that need the follow-up
    /// check IsLoggedIn first, as onlineSettingsOKButtonPressed does.
    /// </summary>
    public void serverLoginUser(string afterloginFunc)
	{
		if (!ServerLogin.IsLoggedIn())
		{
			if (OnlinePlay.username != string.Empty)
			{
				OnlinePlay.afterLoginFunction = afterloginFunc;
				spinner.SetActive(true);
                // The spinner is hidden by Update 2 s after the login request, even if no answer
                // has arrived.
                timeoutSpinner = Time.realtimeSinceStartup + 2f;
				checkSpinnerTimeOut = true;
				gameObject.SendMessage("loginUser", OnlinePlay.username);
			}
			else
			{
				Debug.Log("ONLINE: serverLoginUser, username not set!");
			}
		}
	}

    /// <summary>
    /// Login follow-up used by nameFieldDone and afterIntroDone. It turns known error codes into
    /// localized text, reports a taken name, or locks the username field on success. The spinner is
    /// hidden in every case.
    /// </summary>
    public void afterLogin()
	{
		if (this.inLobby)
		{
			// In the lobby, the OK button comes back after any login reply.
			this.onlineSettingsOKButton.SetActive(true);
		}
		UILabel errorLabel = (UILabel)GameObject.Find("Panel-usernameError/Offset/Label").GetComponent(typeof(UILabel));
		// A login error takes precedence. An empty username after login is reported as the name
		// already being taken.
		if (OnlinePlay.loginError != string.Empty)
		{
			if (OnlinePlay.loginError == "NoInternet")
			{
				errorLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("NOINTERNET");
			}
			else if (OnlinePlay.loginError == "ConnectionRefused")
			{
				errorLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("SERVER_CONNECTION_ERROR");
			}
			else
			{
				errorLabel.text = OnlinePlay.loginError;
			}
			// The error is cleared once shown, so the next reply starts from an empty error.
			OnlinePlay.loginError = string.Empty;
			displayUsernameError();
		}
		else if (OnlinePlay.username == string.Empty)
		{
			errorLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("USEREXISTS");
			displayUsernameError();
		}
		else
		{
			this.disableUsernameEdit();
		}
		this.spinner.SetActive(false);
	}

    /// <summary>
    /// Disabling the collider stops taps from reaching the name field, while its text stays
    /// visible.
    /// </summary>
    public void disableUsernameEdit()
	{
		GameObject nameField = GameObject.Find("Panel-OnlineSettings/Offset/PlayerName");
		if (nameField != null)
		{
			nameField.GetComponent<Collider>().enabled = false;
		}
	}

    /// <summary>
    /// Closes the username error panel. If online settings is open, it also restores the panel's
    /// full opacity, its buttons and the preview position.
    /// </summary>
    public void usenameErrorMessageOKButton()
	{
		Vector3 errorPos = GameObject.Find("Panel-usernameError").transform.localPosition;
		// Panels are hidden by moving them far off-screen rather than deactivating them, so
		// GameObject.Find can still locate them.
		errorPos.y = -5000;
		GameObject.Find("Panel-usernameError").transform.localPosition = errorPos;
		if (this.onlineSettings.activeSelf)
		{
			((UIPanel)this.onlineSettings.GetComponent(typeof(UIPanel))).alpha = 1f;
			this.onlineSettingButtons.SetActive(true);
			Vector3 characterPos = GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition;
			characterPos.y = 0;
			GameObject.Find("Panel-OnlineSettings/Offset/CharacterWidget/SelectCharacter").transform.localPosition = characterPos;
		}
	}

    public void showOnlineLobby()
	{
		this.inLobby = true;
		this.onlineLobby.SetActive(true);
		// The reward button is offered while fewer than 5 friends have been rewarded.
		if (SIS.DBManager.GetPlayerData("friendsRewarded").AsInt < 5)
		{
			this.showRewardButton = true;
		}
		else
		{
			this.showRewardButton = false;
		}
		// This method only switches the reward button on, so once the limit is reached it keeps
		// whatever state it already had.
		if (this.showRewardButton)
		{
			this.rewardButton.SetActive(true);
		}
		this.addSearchFriend.SetActive(false);
		// The lobby is put back at y = 0 each time it opens.
		Vector3 lobbyPos = this.onlineLobby.transform.localPosition;
		lobbyPos.y = 0;
		this.onlineLobby.transform.localPosition = lobbyPos;
		if (((OnlinePlay)this.gameObject.GetComponent(typeof(OnlinePlay))).numFriends == 0)
		{
			this.arrowAddFriend.SetActive(true);
		}
		else
		{
			this.arrowAddFriend.SetActive(false);
		}
	}

    /// <summary>
    /// Clears checkCharNames on LudoOnlineMessages, and iAmDisconnected2 makes the screen changes.
    /// </summary>
    public void iAmDisconnected()
	{
		((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).checkCharNames = false;
	}

    public void iAmDisconnected2()
	{
		// If the disconnect happens in the lobby, leave it. If it happens during an active online
		// game, end the game and return to the menu.
		if (this.inLobby)
		{
			this.backFromLobby();
		}
		// gotoMainMenu runs before exitGame. When its tutorial gate passes, gotoMainMenu itself
		// sends leaveMyRoom in Online mode.
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Online" && LudoGame.gameActive)
		{
			this.gotoMainMenu();
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).exitGame();
		}
	}

    public void backFromLobby()
	{
		this.inLobby = false;
		this.onlineLobby.SetActive(false);
		this.gotoMainMenu();
	}

	public void showShareDialog()
	{
		GameObject.Find("tsFacebook").SendMessage("openNativeShare");
	}

    public void onlinePlayRandom()
	{
		// Random play requires at least one friend. Without one, a share prompt is shown instead.
		if (((OnlinePlay)this.gameObject.GetComponent(typeof(OnlinePlay))).numFriends > 0)
		{
			this.findingOnlineGameScreen.SetActive(true);
			// Child 0 is the exit control. It stays hidden until showExitRandomPlayButton is
			// called.
			this.findingOnlineGameScreen.transform.GetChild(0).gameObject.SetActive(false);
			// initRandomPlay is sent by message to this object, and exitRandomPlayerSearch sends
			// cancelRandomPlay the same way.
			this.gameObject.SendMessage("initRandomPlay");
			UnityEngine.Analytics.Analytics.CustomEvent("Lobby_RandomPlay");
		}
		else
		{
			Hashtable data = new Hashtable();
			data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("LOBBY_NOFRIENDS"));
			data.Add("Go", this.gameObject);
			data.Add("Func", "showShareDialog");
			data.Add("Width", 600);
			data.Add("Height", 400);
			// The info requester is given this object and showShareDialog as the method to run
			// from it.
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", data);
		}
	}

    public void showExitRandomPlayButton()
	{
		this.findingOnlineGameScreen.transform.GetChild(0).gameObject.SetActive(true);
	}

    public void exitRandomPlayerSearch()
	{
		this.findingOnlineGameScreen.SetActive(false);
		this.gameObject.SendMessage("cancelRandomPlay");
	}

    public void addFriendsLobby()
	{
		Hashtable data = new Hashtable();
		data.Add("Header", I2.Loc.LocalizationManager.GetTermTranslation("ADDFRIENDS"));
		data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("LOBBY_SENDUSERNAME"));
		GameObject.Find("Panel-RequesterShare").SendMessage("open", data);
		UnityEngine.Analytics.Analytics.CustomEvent("Lobby_AddFriendButton");
	}

    public void showRewardRequester()
	{
		Hashtable data = new Hashtable();
		data.Add("Width", 600);
		GameObject.Find("Panel-OnlineRewards").SendMessage("open", data);
		UnityEngine.Analytics.Analytics.CustomEvent("Lobby_Rewards");
	}

    /// <summary>
    /// Called on every client, but only the room creator draws the starting player. The other
    /// clients start when the startgamewithplayerid room message reaches them.
    /// </summary>
    public void initOnlineGame()
	{
		if (OnlinePlay.IAmRoomCreator)
		{
            GameObject onlineMessages = GameObject.Find("LudoOnlineMessages");
			// Random.Range with int arguments excludes the upper bound, so the first seat tried is
			// 0 to 3.
			int seat = UnityEngine.Random.Range(0, 4);
			int startPlayerId = -1;
			for (int pass = 0; pass < 4; pass++)
			{
				if (startPlayerId == -1)
				{
					// Start from a random seat and walk forward, wrapping from seat 3 back to 0,
					// until an occupied seat (online id not -1) is found. For example, with seat =
					// 2, onlineIds[2] = -1 and onlineIds[3] = 7, the first pass moves seat to 3 and
					// the second pass picks id 7. Four passes are enough to visit every seat once.
					// If every seat holds -1, startPlayerId stays -1.
					if (((LudoOnlineMessages)onlineMessages.GetComponent(typeof(LudoOnlineMessages))).onlineIds[seat] != -1)
					{
						startPlayerId = ((LudoOnlineMessages)onlineMessages.GetComponent(typeof(LudoOnlineMessages))).onlineIds[seat];
					}
					else
					{
						seat++;
						if (seat > 3)
						{
							seat = 0;
						}
					}
				}
			}
			// The chosen starter is sent to the room before it is applied locally, so every client
			// begins with the same player. Only the room creator runs this branch, so exactly one
			// client makes the draw.
			ServerRoom.RoomMessage(OnlinePlay.myRoomId, "startgamewithplayerid", startPlayerId + string.Empty);
			this.startOnlineGame(startPlayerId);
		}
	}

    /// <summary>
    /// Runs on each client with the agreed starting online id. It hides the menu panels, parks the
    /// dice control, resets the rematch state, copies the opponents' characters into LudoGame, sets
    /// curPlayer, and calls startGame.
    /// </summary>
    public void startOnlineGame(int playerId)
	{
		this.panelMainMenu.SetActive(false);
		this.panelGameName.SetActive(false);
		this.panelLogo.SetActive(false);
		((tsLanguage)this.gameObject.GetComponent(typeof(tsLanguage))).showFlagButton(false);
		this.findingOnlineGameScreen.SetActive(false);
		this.BG.SetActive(false);
		this.resultsScreen.SetActive(false);
		// The dice control is moved to y = 1000 rather than deactivated. gotoMainMenu and
		// gotoMainMenuFromResultScreen do the same.
		Vector3 dicePos = GameObject.Find("DiceControl").transform.position;
		dicePos.y = 1000;
		GameObject.Find("DiceControl").transform.position = dicePos;
		((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).rematchRequestSent = false;
		// The rematch requester goes to y = -5000, the position used elsewhere in this class for
		// hidden panels.
		Vector3 rematchPos = GameObject.Find("GameRematchRequester").transform.localPosition;
		rematchPos.y = -5000;
		GameObject.Find("GameRematchRequester").transform.localPosition = rematchPos;
		GameObject ludoGame = GameObject.Find("LudoGame");
		GameObject onlineMessages = GameObject.Find("LudoOnlineMessages");
		for (int seat = 0; seat < 4; seat++)
		{
			// Copy the character names of the other seated players into the game. Empty seats (-1)
			// and this client's own seat are skipped, so the local choice is kept.
			if (((LudoOnlineMessages)onlineMessages.GetComponent(typeof(LudoOnlineMessages))).onlineIds[seat] > -1 && ((LudoOnlineMessages)onlineMessages.GetComponent(typeof(LudoOnlineMessages))).onlineIds[seat] != (int)OnlinePlay.myPlayerId)
			{
				((LudoGame)ludoGame.GetComponent(typeof(LudoGame))).playerCharacterName[seat] = ((LudoOnlineMessages)onlineMessages.GetComponent(typeof(LudoOnlineMessages))).onlineCharacterName[seat];
			}
		}
		for (int seat = 0; seat < 4; seat++)
		{
			// playerId is an online id, not a seat. The matching seat index becomes curPlayer, and
			// a quick message announces who starts.
			if (playerId == ((LudoOnlineMessages)onlineMessages.GetComponent(typeof(LudoOnlineMessages))).onlineIds[seat])
			{
				((LudoGame)ludoGame.GetComponent(typeof(LudoGame))).curPlayer = seat;
				string text = this.stripUsernameCode(((LudoOnlineMessages)onlineMessages.GetComponent(typeof(LudoOnlineMessages))).onlineUsernames[seat]) + " " + I2.Loc.LocalizationManager.GetTermTranslation("ONLINE_BEGINS");
				Hashtable data = new Hashtable();
				data.Add("Info", text);
				data.Add("Placement", "Top");
				data.Add("Duration", 3f);
				GameObject.Find("Panel-QuickMessage").SendMessage("open", data);
			}
		}
		// startGame keeps the curPlayer set above, because its own seat search runs only in Local
		// mode.
		this.startGame();
	}

    /// <summary>
    /// Starts a friend search. It clears the result slots and counters, takes and clears the typed
    /// text, and fires three lookups whose replies come back through separate callbacks.
    /// </summary>
    public void searchUsername()
	{
		for (int i = 0; i < 3; i++)
		{
			// Ids are reset to 0 but the names are kept. registerSearchResults relies on 0 meaning
			// an empty slot.
			this.searchResultsId[i] = 0u;
		}
		this.searchResultsCounter = 0;
		this.searchFoundCounter = 0;
		this.addSearchFriend.SetActive(false);
		// The label text is read before the input value is cleared on the next line.
		this.searchFriend = ((UILabel)GameObject.Find("AddFriends/Search/Search-Username").GetComponent(typeof(UILabel))).text;
		((UIInput)GameObject.Find("AddFriends/Search/Search-Username").GetComponent(typeof(UIInput))).value = string.Empty;
		Debug.Log("Search for: " + this.searchFriend);
		// The same text is looked up three ways, with the I, A and L prefixes; the L variant is
		// lower-cased. Each reply arrives through its own callback and is counted in
		// registerSearchResults.
		ServerPlayer.FindPlayer("I@_" + this.searchFriend, searchAccountSource, this.OnIdSearchReply);
		ServerPlayer.FindPlayer("A@_" + this.searchFriend, searchAccountSource, this.OnAliasSearchReply);
		ServerPlayer.FindPlayer("L@_" + this.searchFriend.ToLower(), searchAccountSource, this.OnLowerSearchReply);
	}

    /// <summary>
    /// Each handler rebuilds the exact name it searched for from searchFriend, because the reply
    /// carries only an id.
    /// </summary>
    internal void OnIdSearchReply(uint? playerId)
	{
		this.registerSearchResults(playerId, "I@_" + this.searchFriend);
	}

    internal void OnAliasSearchReply(uint? playerId)
	{
		this.registerSearchResults(playerId, "A@_" + this.searchFriend);
	}

    internal void OnLowerSearchReply(uint? playerId)
	{
		this.registerSearchResults(playerId, "L@_" + this.searchFriend.ToLower());
	}

    /// <summary>
    /// Collects one reply per call and decides after the third. No hit reports not found, one hit
    /// goes to afterSearchUsername, and two or three go to the multiple-user chooser.
    /// </summary>
    public void registerSearchResults(System.Nullable<uint> playerId, object username)
	{
		if (playerId != null)
		{
			// Hits fill slots in arrival order, so slot 0 holds the first reply that found a
			// player, whatever its variant.
			this.searchResultsId[this.searchFoundCounter] = playerId.Value;
			this.searchResultsUsernames[this.searchFoundCounter] = (string)username;
			this.searchFoundCounter++;
		}
		this.searchResultsCounter++;
		// Act only once all three replies have arrived, whether or not each reply found anyone.
		if (this.searchResultsCounter == 3)
		{
			Hashtable data = new Hashtable();
			if (this.searchFoundCounter == 0)
			{
				this.afterSearchUsername(0u, string.Empty);
			}
			else if (this.searchFoundCounter == 1)
			{
				// searchUsername reset every id to 0, so with exactly one hit the single non-zero
				// slot is the found player.
				int foundSlot = 0;
				for (int i = 0; i < 3; i++)
				{
					if (this.searchResultsId[i] > 0)
					{
						foundSlot = i;
					}
				}
				this.afterSearchUsername(this.searchResultsId[foundSlot], this.searchResultsUsernames[foundSlot]);
			}
			else
			{
				// Two or more hits are passed to the chooser panel. Slots that were not filled
				// still hold id 0 and the previous username.
				data.Add("id0", this.searchResultsId[0]);
				data.Add("id1", this.searchResultsId[1]);
				data.Add("id2", this.searchResultsId[2]);
				data.Add("name0", this.searchResultsUsernames[0]);
				data.Add("name1", this.searchResultsUsernames[1]);
				data.Add("name2", this.searchResultsUsernames[2]);
				GameObject.Find("Panel-MultipleUsers").SendMessage("showMultipleUser", data);
			}
		}
	}

    /// <summary>
    /// Checks a single hit. No match, the player's own id and existing friends each show a 3 s
    /// error. Otherwise the add-friend panel opens with the stripped name, and the reward button is
    /// hidden while it is open.
    /// </summary>
    public void afterSearchUsername(uint playerId, string username)
	{
		// Id 0 stands for "no match", because no reply filled a slot.
		if (playerId == 0u)
		{
			this.StartCoroutine_Auto(this.showErrorMessage(I2.Loc.LocalizationManager.GetTermTranslation("USERNOTFOUND")));
		}
		else if (OnlinePlay.myPlayerId == playerId)
		{
			this.StartCoroutine_Auto(this.showErrorMessage(I2.Loc.LocalizationManager.GetTermTranslation("YOURUSERNAME")));
		}
		else if (this.isUserInFriendsList((int)playerId))
		{
			this.StartCoroutine_Auto(this.showErrorMessage(I2.Loc.LocalizationManager.GetTermTranslation("USERALREADYINLIST")));
		}
		else
		{
			this.searchFriendId = playerId;
			this.addSearchFriend.SetActive(true);
			this.rewardButton.SetActive(false);
			((UILabel)GameObject.Find("AddSearchFriend/username").GetComponent(typeof(UILabel))).text = this.stripUsernameCode(username);
		}
	}

    /// <summary>
    /// Called back from the chooser with a slot index from 0 to 2. It repeats the own-id and friend
    /// checks, then adds the friend at once without the confirm panel.
    /// </summary>
    public void afterMutipleUsersSelection(int id)
	{
		if (OnlinePlay.myPlayerId == this.searchResultsId[id])
		{
			this.StartCoroutine_Auto(this.showErrorMessage(I2.Loc.LocalizationManager.GetTermTranslation("YOURUSERNAME")));
		}
		else if (this.isUserInFriendsList((int)this.searchResultsId[id]))
		{
			this.StartCoroutine_Auto(this.showErrorMessage(I2.Loc.LocalizationManager.GetTermTranslation("USERALREADYINLIST")));
		}
		else
		{
			this.searchFriendId = this.searchResultsId[id];
			this.addSearchedFriend();
		}
	}

    /// <summary>
    /// The scan continues after a match, so it always takes numFriends steps.
    /// </summary>
    public bool isUserInFriendsList(int friendId)
	{
		bool result = false;
		// Linear scan over the first numFriends entries only. Entries beyond that count are
		// ignored even if the array is larger.
		for (int i = 0; i < ((OnlinePlay)this.gameObject.GetComponent(typeof(OnlinePlay))).numFriends; i++)
		{
			if (((OnlinePlay)this.gameObject.GetComponent(typeof(OnlinePlay))).friendsIds[i] == friendId)
			{
				result = true;
			}
		}
		return result;
	}

    /// <summary>
    /// Sends the friend request, closes the add panel, brings back the reward button if it is still
    /// offered, and then checks rewards.
    /// </summary>
    public void addSearchedFriend()
	{
		ServerPlayer.AddFriend(this.searchFriendId);
		this.addSearchFriend.SetActive(false);
		if (this.showRewardButton)
		{
			this.rewardButton.SetActive(true);
		}
		UnityEngine.Analytics.Analytics.CustomEvent("Lobby_FriendAdded");
		this.checkRewardsAndUnlocks();
	}

    /// <summary>
    /// Fetches the full friend list and updates CharLevel and friendsRewarded from its count.
    /// </summary>
    public void checkRewardsAndUnlocks()
	{
		// This runs asynchronously when the friend list arrives. Unlock level 1 once there are at
		// least 2 friends. friendsRewarded only ever rises, to the current friend count.
		ServerPlayer.GetFriends(delegate(List<uint> friends)
		{
			int charLevel = SIS.DBManager.GetPlayerData("CharLevel").AsInt;
			if (charLevel == 0 && friends.Count >= 2)
			{
				// CharLevel goes from 0 to 1 only once. Later calls see level 1 and skip the
				// congratulation.
				SIS.DBManager.SetPlayerData("CharLevel", new SimpleJSON.JSONData(1));
				Hashtable data = new Hashtable();
				data.Add("Header", I2.Loc.LocalizationManager.GetTermTranslation("CONGRATULATIONS"));
				data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("UNLOCKED_MORE_OPTIONS"));
				GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", data);
			}
			int friendsRewarded = SIS.DBManager.GetPlayerData("friendsRewarded").AsInt;
			if (friendsRewarded < friends.Count)
			{
				// friendsRewarded ends equal to the friend count, and showOnlineLobby stops
				// offering the reward button once it reaches 5.
				SIS.DBManager.SetPlayerData("friendsRewarded", new SimpleJSON.JSONData(friends.Count));
				SIS.DBManager.Save();
			}
		});
	}

    /// <summary>
    /// Shows an error under the search field for 3 s and hides the reward button meanwhile.
    /// Afterwards the button returns only if the add-friend panel is closed and the offer still
    /// stands.
    /// </summary>
    public IEnumerator showErrorMessage(string message)
	{
		this.rewardButton.SetActive(false);
		((UILabel)GameObject.Find("AddFriends/Search/Error/Label-Error").GetComponent(typeof(UILabel))).text = message;
		yield return new WaitForSeconds(3f);
		((UILabel)GameObject.Find("AddFriends/Search/Error/Label-Error").GetComponent(typeof(UILabel))).text = string.Empty;
		if (!this.addSearchFriend.activeInHierarchy && this.showRewardButton)
		{
			this.rewardButton.SetActive(true);
		}
	}

    /// <summary>
    /// Passes each known friend to updateOnlineFriend as an id, name and online flag. Outside the
    /// lobby it does nothing.
    /// </summary>
    public void updateOnlineFriendList()
	{
		if (this.inLobby)
		{
			for (int i = 0; i < ((OnlinePlay)this.gameObject.GetComponent(typeof(OnlinePlay))).numFriends; i++)
			{
				Hashtable user = new Hashtable();
				user.Add("id", ((OnlinePlay)this.gameObject.GetComponent(typeof(OnlinePlay))).friendsIds[i]);
				user.Add("name", ((OnlinePlay)this.gameObject.GetComponent(typeof(OnlinePlay))).friendsNames[i]);
				user.Add("online", ((OnlinePlay)this.gameObject.GetComponent(typeof(OnlinePlay))).friendsOnlineStatus[i]);
				this.updateOnlineFriend(user);
			}
		}
	}

    /// <summary>
    /// Friend rows are named after the raw username, and a row is created only if none with that
    /// name exists, so repeated calls update its status in place. The status button shows the id-3
    /// color with INVITE when online, or the id-0 color with OFFLINE. Outside the lobby, a friend
    /// coming online is announced instead.
    /// </summary>
    public void updateOnlineFriend(Hashtable user)
	{
		if (this.inLobby)
		{
			GameObject gameObject = GameObject.Find(user["name"] + "/username");
			if (gameObject == null && ((OnlinePlay)this.gameObject.GetComponent(typeof(OnlinePlay))).numFriends > 0)
			{
				gameObject = NGUITools.AddChild(this.onlineFriendsTable, this.friendPrefab);
				gameObject.name = user["name"].ToString();
				((UILabel)GameObject.Find("friendsScrollView/Table/" + user["name"] + "/username").GetComponent(typeof(UILabel))).text = this.stripUsernameCode(user["name"].ToString());
				((onlineFriendData)GameObject.Find("friendsScrollView/Table/" + user["name"]).GetComponent(typeof(onlineFriendData))).friendId = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(user["id"]);
			}
			gameObject = GameObject.Find(user["name"] + "/OnlineStatus");
			GameObject statusLabel = GameObject.Find(user["name"] + "/OnlineStatus/Label-OnlineStatus");
			if (gameObject != null)
			{
				if ((bool)user["online"])
				{
					((UISprite)gameObject.GetComponent(typeof(UISprite))).color = new Color(0.023529412f, 0.68235296f, 0.16470589f, 1f);
					((UIButtonColor)gameObject.GetComponent(typeof(UIButtonColor))).defaultColor = new Color(0.023529412f, 0.68235296f, 0.16470589f, 1f);
					((UILabel)statusLabel.GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("INVITE");
				}
				else
				{
					((UISprite)gameObject.GetComponent(typeof(UISprite))).color = new Color(0.7921569f, 0.11764706f, 0.11764706f, 1f);
					((UIButtonColor)gameObject.GetComponent(typeof(UIButtonColor))).defaultColor = new Color(0.7921569f, 0.11764706f, 0.11764706f, 1f);
					((UILabel)statusLabel.GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("OFFLINE");
				}
			}
			((UITable)this.onlineFriendsTable.GetComponent(typeof(UITable))).Reposition();
		}
		else if ((bool)user["online"])
		{
			// The quick message shows the stripped name in quotes followed by the localized
			// IS_ONLINE text.
			Hashtable data = new Hashtable();
			data.Add("Info", "'" + this.stripUsernameCode((string)user["name"]) + "' " + I2.Loc.LocalizationManager.GetTermTranslation("IS_ONLINE"));
			data.Add("Placement", "Top");
			data.Add("Height", 60);
			GameObject.Find("Panel-QuickMessage").SendMessage("open", data);
		}
	}

    /// <summary>
    /// Shows one message. The panel scales in with an elastic ease over 0.4 s, stays for a total of
    /// 1 s, then moves up over 1 s while fading over 0.9 s, and showMessage2 finishes it.
    /// </summary>
    public IEnumerator showMessage(string message)
	{
		// While a message is showing, new messages are dropped, not queued. messageBusy is cleared
		// only in showMessage2, after the move-out tween completes.
		if (!messageBusy)
		{
			messageBusy=true;
			messagePanel.SetActive(true);
			((UILabel)GameObject.Find("Panel-Message/Label").GetComponent(typeof(UILabel))).text = message;
            ((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = 1f;
			Vector3 panelPos = messagePanel.transform.localPosition;
			// Each message starts at y = 30 and at a tenth of full size.
			panelPos.y = 30;
			messagePanel.transform.localPosition = panelPos;
			messagePanel.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
			iTween.ScaleTo(messagePanel, new Hashtable()
			{
				{
					"scale",
					Vector3.one
				},
				{
					"time",
					0.4f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeOutElastic"
				}
			});
			// The two half-second waits give cancelMessage two chances to hide the panel before
			// the exit tweens start.
			yield return new WaitForSeconds(0.5f);
			// cancelMessage hides the panel at once, but the tweens still run so that messageBusy
			// is reset.
			if (cancelMessage)
			{
				((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = 0f;
			}
			yield return new WaitForSeconds(0.5f);
			if (cancelMessage)
			{
				((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = 0f;
			}
            // The panel moves up to y = 320 over 1 s while its alpha fades over 0.9 s through
            // fadeOutMessage.
            iTween.MoveTo(messagePanel, new Hashtable()
			{
				{
					"y",
					320
				},
				{
					"time",
					1f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeInCubic"
				},
				{
					"oncomplete",
					"showMessage2"
				},
				{
					"oncompleteTarget",
					this.gameObject
				}
			});
			// ValueTo animates a plain number from 1 to 0 and passes each step to fadeOutMessage,
			// which writes it to the panel alpha.
			iTween.ValueTo(messagePanel, new Hashtable()
			{
				{
					"from",
					1f
				},
				{
					"to",
					0f
				},
				{
					"time",
					0.9f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeInBack"
				},
				{
					"onupdate",
					"fadeOutMessage"
				},
				{
					"onupdateTarget",
					this.gameObject
				}
			});
		}
	}

    /// <summary>
    /// Reached through the oncomplete callback of the move-out tween. After 0.2 s it hides the
    /// panel and clears both flags, so the next message can show.
    /// </summary>
    public IEnumerator showMessage2()
	{
        yield return new WaitForSeconds(0.2f);
		messagePanel.SetActive(false);
		messageBusy = false;
		cancelMessage = false;
	}

    /// <summary>
    /// onupdate target of the fade. While cancelMessage is set, the tween value is replaced by 0.
    /// </summary>
    public void fadeOutMessage(float val)
	{
		if (cancelMessage)
		{
			((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = 0f;
		}
		else
		{
			((UIPanel)messagePanel.GetComponent(typeof(UIPanel))).alpha = val;
		}
	}

    public void closeChatMessage()
	{
		chatMessage.SetActive(false);
	}

    /// <summary>
    /// Opens chat input and slides its content from y = 200 down to 0 over 0.5 s.
    /// </summary>
    public void showInputChatMessage()
	{
		this.chatMessageInput.SetActive(true);
		GameObject inputOffset = GameObject.Find("Panel-ChatInput/Anchor-Top/Offset");
		Vector3 inputPos = inputOffset.transform.localPosition;
		inputPos.y = 200;
		inputOffset.transform.localPosition = inputPos;
		iTween.MoveTo(inputOffset, new Hashtable()
		{
			{
				"y",
				0
			},
			{
				"time",
				0.5f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeOutCubic"
			}
		});
	}

    /// <summary>
    /// Only Button-Send posts the typed text to the room as a chat message. Any other button just
    /// closes the input.
    /// </summary>
    public void respondInputChatMessage(string button)
	{
		if (button == "Button-Send")
		{
			string text = ((UILabel)GameObject.Find("Panel-ChatInput/Anchor-Top/Offset/Label-Input").GetComponent(typeof(UILabel))).text;
			ServerRoom.RoomMessage(OnlinePlay.myRoomId, "chat", text);
		}
		this.chatMessageInput.SetActive(false);
	}

    /// <summary>
    /// Pauses the game, clears turnOverOnExitPause, hides the in-game menu, copies
    /// camFreeMoveEnable into the toggle and scales the camera panel in. It is allowed after the
    /// tutorial or at step 20, which it then advances.
    /// </summary>
    public void showCameraSettings()
	{
		if ((Tutorial.tutor == 99) || Tutorial.tutor == 20)
		{
			AudioController.Play("Button");
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).gamePaused = true;
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).turnOverOnExitPause = false;
			this.inGameMenu.SetActive(false);
			this.InGameCameraSettings.SetActive(true);
            freeCamModeToggle.value = ((LudoGame)gameObject.GetComponent(typeof(LudoGame))).camFreeMoveEnable;
			this.InGameCameraSettings.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			iTween.ScaleTo(this.InGameCameraSettings, new Hashtable()
			{
				{
					"scale",
					Vector3.one
				},
				{
					"time",
					0.3f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeOutCubic"
				}
			});
		}
		if (Tutorial.tutor == 20)
		{
			this.tutorial.SendMessage("doTutorial");
		}
	}

    /// <summary>
    /// Camera panel button handler. Top, Side and Corner set the orbit tilt and distance. Any other
    /// value except Exit is stored as the mode without changing them. Every call shrinks the panel,
    /// reapplies the camera and resumes the game.
    /// </summary>
    public void cameraSettingsAction(string button)
    {
        AudioController.Play("Button");
        // disableGameObject deactivates the panel only after the 0.3 s shrink, so it is still
        // active when the toggle check at the end of this method runs.
        iTween.ScaleTo(this.InGameCameraSettings, new Hashtable()
		{
			{
				"scale",
				new Vector3(0.1f, 0.1f, 0.1f)
			},
			{
				"time",
				0.3f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeInCubic"
			},
			{
				"oncomplete",
				"disableGameObject"
			},
			{
				"oncompletetarget",
				this.gameObject
			},
			{
				"oncompleteparams",
				this.InGameCameraSettings
			}
		});
		// "Exit" (any case) closes the panel without storing a mode.
		if (!string.Equals(button, "exit", StringComparison.OrdinalIgnoreCase))
		{
			((LudoGame)gameObject.GetComponent(typeof(LudoGame))).orbitCamMode = button;
			PlayerPrefs.SetString("orbitCamMode", button);
			PlayerPrefs.Save();
		}
		// Top view looks straight down from the current player's side: seat 0 at -90°, seat 1 at
		// 0°, seat 2 at 90°, seat 3 at 180°.
		if (button == "Top")
		{
			((LudoGame)gameObject.GetComponent(typeof(LudoGame))).orbitCam.Tilt = 90;
			((LudoGame)gameObject.GetComponent(typeof(LudoGame))).orbitCam.Distance = 26;
			// A curPlayer outside 0 to 3 matches none of the cases, so the previous rotation
			// stays.
			int curPlayer = ((LudoGame)gameObject.GetComponent(typeof(LudoGame))).curPlayer;
			if (curPlayer == 0)
			{
				((LudoGame)gameObject.GetComponent(typeof(LudoGame))).orbitCam.Rotation = -90;
			}
			if (curPlayer == 1)
			{
				((LudoGame)gameObject.GetComponent(typeof(LudoGame))).orbitCam.Rotation = 0;
			}
			if (curPlayer == 2)
			{
				((LudoGame)gameObject.GetComponent(typeof(LudoGame))).orbitCam.Rotation = 90;
			}
			if (curPlayer == 3)
			{
				((LudoGame)gameObject.GetComponent(typeof(LudoGame))).orbitCam.Rotation = 180;
			}
			UnityEngine.Analytics.Analytics.CustomEvent("Ingame_CamTop");
		}
		else if (button == "Side" || button == "Corner")
		{
			if (button == "Side")
			{
				UnityEngine.Analytics.Analytics.CustomEvent("Ingame_CamSide");
			}
			else
			{
				UnityEngine.Analytics.Analytics.CustomEvent("Ingame_CamCorner");
			}
			((LudoGame)gameObject.GetComponent(typeof(LudoGame))).orbitCam.Tilt = 30;
			((LudoGame)gameObject.GetComponent(typeof(LudoGame))).orbitCam.Distance = 20;
		}
		((LudoGame)gameObject.GetComponent(typeof(LudoGame))).setCamPos();
		// The in-game menu returns and the game resumes on every call, Exit included.
		this.inGameMenu.SetActive(true);
		((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).continueGameFromPause();
		// The free-camera toggle is read only while the panel is still active. Calls made while it
		// is closed, such as from startGame, leave the setting untouched.
		if (InGameCameraSettings.activeInHierarchy)
		{
			((LudoGame)gameObject.GetComponent(typeof(LudoGame))).camFreeMoveEnable = freeCamModeToggle.value;
			if (freeCamModeToggle.value)
			{
				PlayerPrefs.SetInt("camFreeMoveEnable", 1);
			}
			else
			{
				PlayerPrefs.SetInt("camFreeMoveEnable", 0);
			}
			PlayerPrefs.Save();
		}
    }

    /// <summary>
    /// Same pause setup as showCameraSettings but only after the tutorial. The pause menu scales in
    /// from a tenth of its size.
    /// </summary>
    public void showPauseMenu()
	{
		if (Tutorial.tutor == 99)
		{
			AudioController.Play("Button");
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).gamePaused = true;
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).turnOverOnExitPause = false;
			this.inGameMenu.SetActive(false);
			this.inGamePauseMenu.SetActive(true);
			this.inGamePauseMenu.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			iTween.ScaleTo(this.inGamePauseMenu, new Hashtable()
			{
				{
					"scale",
					Vector3.one
				},
				{
					"time",
					0.3f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeOutCubic"
				}
			});
		}
	}

    public void setCamFreeMode(bool freeEnable)
	{
	}

    /// <summary>
    /// Target of the iTween oncomplete callback, receiving the panel through oncompleteparams.
    /// </summary>
    public void disableGameObject(GameObject obj)
	{
		obj.SetActive(false);
	}

    /// <summary>
    /// Every pause button first shrinks the menu, then runs its action in doPauseMenuAction after a
    /// delay. Escape in Update passes Exit.
    /// </summary>
    public void pauseMenuAction(string button)
	{
		AudioController.Play("Button");
		iTween.ScaleTo(this.inGamePauseMenu, new Hashtable()
		{
			{
				"scale",
				new Vector3(0.1f, 0.1f, 0.1f)
			},
			{
				"time",
				0.3f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeInCubic"
			},
			{
				"oncomplete",
				"disableGameObject"
			},
			{
				"oncompletetarget",
				this.gameObject
			},
			{
				"oncompleteparams",
				this.inGamePauseMenu
			}
		});
		StartCoroutine_Auto(doPauseMenuAction(button));
	}
	
	public IEnumerator doPauseMenuAction(string button)
	{
		// Wait 0.4 s, slightly longer than the 0.3 s scale-out, so the pause menu has finished
		// closing before a requester opens or play resumes.
		yield return new WaitForSeconds(0.4f);
		// A new requester table is built for each prompt, and each yes/no prompt names its answer
		// method through Func.
		Hashtable requester = null;
		if (button == "MainMenu")
		{
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Local")
			{
				int homeCount = 0;
				for (int i = 0; i < 16; i++)
				{
					// A game has 16 pieces in total. currentIndex -1 is treated as "not yet on the
					// board". When all 16 are in that state there is nothing worth saving, so the
					// player goes straight to the menu without the save prompt.
					if (((characterController)((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).allCharacters[i].GetComponent(typeof(characterController))).currentIndex == -1)
					{
						homeCount++;
					}
				}
				if (homeCount < 16)
				{
					requester = new Hashtable();
					requester.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("SAVEGAME"));
					requester.Add("Go", this.gameObject);
					requester.Add("Func", "saveGameAnswer");
					GameObject.Find("Panel-RequesterYesNo").SendMessage("open", requester);
				}
				else
				{
					this.gotoMainMenu();
					((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).exitGame();
				}
			}
			else
			{
				requester = new Hashtable();
				requester.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("ONLINE_YOUWILLDISCONNECT"));
				requester.Add("Go", this.gameObject);
				requester.Add("Func", "onlineGameGoMainMenuAnswer");
				GameObject.Find("Panel-RequesterYesNo").SendMessage("open", requester);
			}
		}
		// In online play, Restart only shows a message, so only local games restart from the pause
		// menu.
		if (button == "Restart")
		{
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Local")
			{
				requester = new Hashtable();
				requester.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("SURE_GAME_LOST"));
				requester.Add("Go", this.gameObject);
				requester.Add("Func", "restartGameAnswer");
				GameObject.Find("Panel-RequesterYesNo").SendMessage("open", requester);
			}
			else
			{
				this.StartCoroutine_Auto(this.showMessage(I2.Loc.LocalizationManager.GetTermTranslation("NORESTARTONLINE")));
			}
		}
		if (button == "Exit")
		{
			this.continueFromPause();
		}
	}

    /// <summary>
    /// Common way back to play, used by Exit and by the declined restart and leave prompts.
    /// </summary>
    public void continueFromPause()
	{
		this.inGameMenu.SetActive(true);
		((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).continueGameFromPause();
	}

    /// <summary>
    /// Either answer leaves the game. Yes saves the local game first.
    /// </summary>
    public void saveGameAnswer(bool yes)
	{
		if (yes)
		{
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).saveLocalGame();
		}
		this.gotoMainMenu();
		((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).exitGame();
	}

    public void restartGameAnswer(bool yes)
	{
		if (yes)
		{
			// An interstitial ad is shown before a local restart.
			GoogleMobileAd.ShowInterstitialAd();
			this.startGame();
		}
		else
		{
			this.continueFromPause();
		}
	}

    public void onlineGameGoMainMenuAnswer(bool yes)
	{
		if (yes)
		{
			this.gotoMainMenu();
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).exitGame();
			// Leaving an online game also leaves the server room.
			this.gameObject.SendMessage("leaveMyRoom");
		}
		else
		{
			this.continueFromPause();
		}
	}

    /// <summary>
    /// Yes resumes the stored local game. The camera mode is reapplied first, and startLudoGame is
    /// sent directly without going through startGame. No deletes the save and opens seat setup.
    /// </summary>
    public void loadSavedGameAnswer(bool yes)
	{
		if (yes)
		{
			this.cameraSettingsAction(((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).orbitCamMode);
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode = "Local";
			this.gameObject.SendMessage("startLudoGame");
		}
		else
		{
			// Declining the saved game deletes it, so the prompt does not appear again.
			PlayerPrefs.DeleteKey("SG_Present");
			PlayerPrefs.Save();
			this.showPlayerSettings();
		}
	}

    /// <summary>
    /// Records the track in currMusic and plays it only when music is on, so switching music on
    /// later resumes the right track.
    /// </summary>
    public void setMusic(string name)
	{
		this.currMusic = name;
		if (this.musicState)
		{
			AudioController.PlayMusic(this.currMusic);
		}
	}

    public void setMusicButtonPressed()
	{
		AudioController.Play("Button");
		this.musicState = !this.musicState;
		this.setMusicButton();
	}

    /// <summary>
    /// Applies musicState to playback, tints the Music button and sets its label, then saves the
    /// state. Start calls it to apply the stored setting.
    /// </summary>
    public void setMusicButton()
	{
		GameObject musicButton = GameObject.Find("Music");
		if (this.musicState)
		{
			AudioController.PlayMusic(this.currMusic);
			((UISprite)musicButton.GetComponent(typeof(UISprite))).color = new Color(0.023529412f, 0.68235296f, 0.16470589f, 1f);
			((UIButtonColor)musicButton.GetComponent(typeof(UIButtonColor))).defaultColor = new Color(0.023529412f, 0.68235296f, 0.16470589f, 1f);
			((UILabel)GameObject.Find("Music/Label").GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("MUSIC") + ": " + I2.Loc.LocalizationManager.GetTermTranslation("ON");
		}
		else
		{
			AudioController.PauseMusic(0f);
			((UISprite)musicButton.GetComponent(typeof(UISprite))).color = new Color(0.7921569f, 0.11764706f, 0.11764706f, 1f);
			((UIButtonColor)musicButton.GetComponent(typeof(UIButtonColor))).defaultColor = new Color(0.7921569f, 0.11764706f, 0.11764706f, 1f);
			((UILabel)GameObject.Find("Music/Label").GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("MUSIC") + ": " + I2.Loc.LocalizationManager.GetTermTranslation("OFF");
		}
		// Stored as 1 or 0, matching the reads in Start.
		PlayerPrefs.SetInt("Music", (!this.musicState) ? 0 : 1);
		PlayerPrefs.Save();
	}

    public void setSfxButton()
	{
		AudioController.Play("Button");
		this.sfxState = !this.sfxState;
		this.setSfx();
	}

    /// <summary>
    /// Sound effects are muted by setting the Sfx category volume to 0 or 1, not by stopping
    /// sounds.
    /// </summary>
    public void setSfx()
	{
		if (this.sfxState)
		{
			AudioController.SetCategoryVolume("Sfx", 1f);
			((UISprite)GameObject.Find("Sfx").GetComponent(typeof(UISprite))).color = new Color(0.023529412f, 0.68235296f, 0.16470589f, 1f);
			((UIButtonColor)GameObject.Find("Sfx").GetComponent(typeof(UIButtonColor))).defaultColor = new Color(0.023529412f, 0.68235296f, 0.16470589f, 1f);
			((UILabel)GameObject.Find("Sfx/Label").GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("SOUNDS") + ": " + I2.Loc.LocalizationManager.GetTermTranslation("ON");
		}
		else
		{
			AudioController.SetCategoryVolume("Sfx", 0f);
			((UISprite)GameObject.Find("Sfx").GetComponent(typeof(UISprite))).color = new Color(0.7921569f, 0.11764706f, 0.11764706f, 1f);
			((UIButtonColor)GameObject.Find("Sfx").GetComponent(typeof(UIButtonColor))).defaultColor = new Color(0.7921569f, 0.11764706f, 0.11764706f, 1f);
			((UILabel)GameObject.Find("Sfx/Label").GetComponent(typeof(UILabel))).text = I2.Loc.LocalizationManager.GetTermTranslation("SOUNDS") + ": " + I2.Loc.LocalizationManager.GetTermTranslation("OFF");
		}
		PlayerPrefs.SetInt("Sfx", (!this.sfxState) ? 0 : 1);
		PlayerPrefs.Save();
	}

    /// <summary>
    /// Announces a roll in online play. info must hold num, colorId as a boxed int, and username.
    /// The strip is filled, slides in for 2 s and slides back to y = -80.
    /// </summary>
    public IEnumerator showNewDiceInfo(Hashtable info)
	{
		Vector3 dicePos = this.onlineGameDiceInfo.transform.localPosition;
		dicePos.y = -80;
		this.onlineGameDiceInfo.transform.localPosition = dicePos;
		// Concatenating with the empty string turns the boxed dice value into text, for example 5
		// becomes "5".
		string diceText = string.Empty + info["num"];
		// A dice value of 0 is shown as "X".
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(info["num"], 0))
		{
			diceText = "X";
		}
		Color colBG = this.getColorFromId((int)info["colorId"]);
		// If the label cannot be found, only a log line is written and the strip does not move.
		if (GameObject.Find("OnlineDiceInfo/Label") == null)
		{
			Debug.Log("CANNOT FIND: OnlineDiceInfo/Label");
		}
		else
		{
			((UILabel)GameObject.Find("OnlineDiceInfo/Label").GetComponent(typeof(UILabel))).text = this.stripUsernameCode((string)info["username"]);
			((UILabel)GameObject.Find("OnlineDiceInfo/Dice/Label-DiceNum").GetComponent(typeof(UILabel))).text = diceText;
			((UISprite)GameObject.Find("OnlineDiceInfo/Dice/Dice-BG").GetComponent(typeof(UISprite))).color = colBG;
			iTween.MoveTo(this.onlineGameDiceInfo, new Hashtable()
			{
				{
					"y",
					0
				},
				{
					"time",
					0.5f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeOutCubic"
				}
			});
			yield return new WaitForSeconds(2f);
			iTween.MoveTo(this.onlineGameDiceInfo, new Hashtable()
			{
				{
					"y",
					-80
				},
				{
					"time",
					0.5f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeInCubic"
				}
			});
		}
	}

    /// <summary>
    /// Returns the strong color of each pair used by setPlayerTypePanelColors and setOnlineColors
    /// for ids 0 to 3.
    /// </summary>
    public Color getColorFromId(int id)
	{
		// Ids other than 1 to 3 fall back to the seat-0 color.
		Color result = new Color(0.7921569f, 0.11764706f, 0.11764706f, 1f);
		if (id == 1)
		{
			result = new Color(0.003921569f, 0.2784314f, 0.72156864f, 1f);
		}
        if (id == 2)
		{
			result = new Color(0.7019608f, 0.7411765f, 0.003921569f, 1f);
		}
		if (id == 3)
		{
			result = new Color(0.023529412f, 0.68235296f, 0.16470589f, 1f);
		}
		return result;
	}

    public void cameraInfoButton()
	{
		Hashtable data = new Hashtable();
		data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("CAMERAINFO"));
		data.Add("Height", 500);
		data.Add("Width", 650);
		GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", data);
	}

    /// <summary>
    /// Shared end of the intro, whether it finished or was skipped. It hides the skip button, sets
    /// introDone, refreshes the language flag, opens the main menu, logs in when the conditions
    /// hold, and sends showCampaign to the news object.
    /// </summary>
    public void afterIntroDone()
	{
		this.skipButton.SetActive(false);
		this.introDone = true;
		((tsLanguage)this.gameObject.GetComponent(typeof(tsLanguage))).setFlag();
        gotoMainMenu();
		// Auto-login happens only when the "of" key exists and a username is stored.
		if (PlayerPrefs.HasKey("of") && OnlinePlay.username != string.Empty)
		{
			this.serverLoginUser("afterLogin");
		}
		GameObject.Find("GameNews-Persistent").SendMessage("showCampaign");
    }

    /// <summary>
    /// The skip button is shown only with the long intro, so this stops that intro and then runs
    /// the normal end steps.
    /// </summary>
    public void skipIntroButtonPressed()
	{
		this.skipButton.SetActive(false);
		this.intro.SendMessage("Stop");
		this.afterIntroDone();
	}

    /// <summary>
    /// Resets to the main menu. It leaves any online room, hides the game panels, parks the dice,
    /// and animates the title and the four menu buttons in. When the tutorial gate fails, it does
    /// nothing.
    /// </summary>
    public void gotoMainMenu()
	{
		// The main menu opens only when the tutorial is finished (99) or has not started (0).
		if ((Tutorial.tutor == 99) || Tutorial.tutor == 0)
		{
			if (((LudoGame)GameObject.Find("LudoGame").GetComponent(typeof(LudoGame))).playMode == "Online")
			{
				this.gameObject.SendMessage("leaveMyRoom");
			}
			this.initGame();
			GameObject button;
			Vector3 dicePos = GameObject.Find("DiceControl").transform.position;
			dicePos.y = 1000;
			GameObject.Find("DiceControl").transform.position = dicePos;
			this.BG.SetActive(false);
			this.panelMainMenu.SetActive(true);
			this.panelGameName.SetActive(true);
			// The colored title is rebuilt each time the menu opens, so it follows the current
			// language.
			this.showGameName();
			this.panelLogo.SetActive(true);
			this.panelGameName.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
			iTween.ScaleTo(this.panelGameName, new Hashtable()
			{
				{
					"scale",
					Vector3.one
				},
				{
					"time",
					0.8f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeOutBack"
				}
			});
			// The four buttons enter alternately from x = -800 and x = 800 and meet at 0 over 0.8
			// s.
			button = GameObject.Find("StartGame-Button");
			Vector3 buttonPos = button.transform.localPosition;
			buttonPos.x = -800;
			button.transform.localPosition = buttonPos;
			iTween.MoveTo(button, new Hashtable()
			{
				{
					"x",
					0
				},
				{
					"time",
					0.8f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeInCubic"
				}
			});
			button = GameObject.Find("OnlineGame-Button");
			buttonPos = button.transform.localPosition;
			buttonPos.x = 800;
			button.transform.localPosition = buttonPos;
			iTween.MoveTo(button, new Hashtable()
			{
				{
					"x",
					0
				},
				{
					"time",
					0.8f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeInCubic"
				}
			});
			button = GameObject.Find("Instructions-Button");
			buttonPos = button.transform.localPosition;
			buttonPos.x = -800;
			button.transform.localPosition = buttonPos;
			iTween.MoveTo(button, new Hashtable()
			{
				{
					"x",
					0
				},
				{
					"time",
					0.8f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeInCubic"
				}
			});
			button = GameObject.Find("More-Button");
			buttonPos = button.transform.localPosition;
			buttonPos.x = 800;
			button.transform.localPosition = buttonPos;
			iTween.MoveTo(button, new Hashtable()
			{
				{
					"x",
					0
				},
				{
					"time",
					0.8f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeInCubic"
				}
			});
			((tsLanguage)this.gameObject.GetComponent(typeof(tsLanguage))).showFlagButton(true);
			// On the first call the intro camera is still in control, so music and camera
			// placement are skipped. Later calls return the camera to the main-menu position.
			if (!this.showIntroAtStartup)
			{
				this.setMusic("Island_MainMenu");
				((OrbitCam)GameObject.Find("Main Camera").GetComponent(typeof(OrbitCam))).enabled = false;
				Camera.main.transform.position = GameObject.Find("MMCamPos").transform.position;
				Camera.main.transform.localRotation = GameObject.Find("MMCamPos").transform.localRotation;
			}
			// Cleared after the first call, so every later main menu resets music and camera.
			this.showIntroAtStartup = false;
			// No interstitial ad appears during the first 60 s after startup.
			if (!(Time.realtimeSinceStartup <= 60f))
			{
                GoogleMobileAd.ShowInterstitialAd();
			}
			GameObject.Find("Panel-GameNews").SendMessage("showGameNewsIcon");
		}
	}

    /// <summary>
    /// Local play button. A saved game flagged by SG_Present is offered first, and otherwise seat
    /// setup opens.
    /// </summary>
    public void mmStartGame()
	{
		AudioController.Play("Button");
		GameObject.Find("Panel-GameNews").SendMessage("hideIcon");
		this.panelMainMenu.SetActive(false);
		this.panelGameName.SetActive(false);
		this.panelLogo.SetActive(false);
		((tsLanguage)this.gameObject.GetComponent(typeof(tsLanguage))).showFlagButton(false);
		if (PlayerPrefs.HasKey("SG_Present"))
		{
			Hashtable data = new Hashtable();
			data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("LOADGAME"));
			data.Add("Go", this.gameObject);
			data.Add("Func", "loadSavedGameAnswer");
			GameObject.Find("Panel-RequesterYesNo").SendMessage("open", data);
		}
		else
		{
			this.showPlayerSettings();
		}
    }

    /// <summary>
    /// Online play button. Before the tutorial is finished it only shows a hint. After it, an
    /// update of type online opens the update panel, and otherwise online settings opens with the
    /// orbit camera enabled.
    /// </summary>
    public void mmOnlineGame()
	{
		AudioController.Play("Button");
		GameObject.Find("Panel-GameNews").SendMessage("hideIcon");
		if (Tutorial.tutor == 99)
		{
			// An update of type "online" blocks online play until the update is handled.
			if (((RequesterUpdateAvailable)GameObject.Find("Panel-UpdateAvailable").GetComponent(typeof(RequesterUpdateAvailable))).updateType.ToLower() == "online")
			{
				Hashtable data = new Hashtable();
				data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("UPDATE_ONLINE"));
				data.Add("Height", 360);
				GameObject.Find("Panel-UpdateAvailable").SendMessage("open", data);
			}
			else
			{
				this.panelMainMenu.SetActive(false);
				this.panelGameName.SetActive(false);
				this.panelLogo.SetActive(false);
				((tsLanguage)this.gameObject.GetComponent(typeof(tsLanguage))).showFlagButton(false);
				this.showOnlineSettings();
				((OrbitCam)GameObject.Find("Main Camera").GetComponent(typeof(OrbitCam))).enabled = true;
			}
		}
		else
		{
			Hashtable data = new Hashtable();
			data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("ONLINE_DOTUTORIALFIRST"));
			data.Add("Height", 360);
			GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", data);
		}
    }

    /// <summary>
    /// The requester menu takes its items as one comma-separated string and reports the chosen
    /// item's index to mmInstructionSelection.
    /// </summary>
    public void mmInstructions()
	{
		string menuItems = I2.Loc.LocalizationManager.GetTermTranslation("INSTRUCTIONS_GAMERULES") + "," + I2.Loc.LocalizationManager.GetTermTranslation("INSTRUCTIONS_HOWTOPLAY");
		Hashtable data = new Hashtable();
		data.Add("Header", I2.Loc.LocalizationManager.GetTermTranslation("INSTRUCTIONS"));
		data.Add("Go", this.gameObject);
		data.Add("Func", "mmInstructionSelection");
		data.Add("Menu", menuItems);
		data.Add("CloseType", "NoClose");
		GameObject.Find("Panel-RequesterMenu").SendMessage("open", data);
	}

    public void mmInstructionSelection(int menuId)
	{
		if (menuId == 0)
		{
			Hashtable data = new Hashtable();
			data.Add("Header", I2.Loc.LocalizationManager.GetTermTranslation("INSTRUCTIONS_GAMERULES"));
			data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("INSTRUCTIONS_GAMERULES_BODY"));
			data.Add("ScrollHeight", 600);
			GameObject.Find("Panel-RequesterInfoOK-Scroll").SendMessage("open", data);
		}
		else if (menuId == 1)
		{
			Hashtable data = new Hashtable();
			GameObject.Find("Panel-RequesterInstructions-Scroll").SendMessage("open", data);
		}
	}

    /// <summary>
    /// Four items in a fixed order. mmMoreSelection maps index 0 to 3 to rate, share, more games
    /// and restore purchases.
    /// </summary>
    public void mmMore()
	{
		string menuItems = I2.Loc.LocalizationManager.GetTermTranslation("RATE") + "," + I2.Loc.LocalizationManager.GetTermTranslation("SHARE") + "," + I2.Loc.LocalizationManager.GetTermTranslation("MOREGAMES") + "," + I2.Loc.LocalizationManager.GetTermTranslation("RESTOREPURCHASES");
		Hashtable data = new Hashtable();
		data.Add("Header", I2.Loc.LocalizationManager.GetTermTranslation("MENU"));
		data.Add("Go", this.gameObject);
		data.Add("Func", "mmMoreSelection");
		data.Add("Menu", menuItems);
		GameObject.Find("Panel-RequesterMenu").SendMessage("open", data);
	}

    public void mmMoreSelection(int menuId)
	{
		if (menuId == 0)
		{
			GameObject.Find("tsFacebook").SendMessage("rateButton");
            UnityEngine.Analytics.Analytics.CustomEvent("MainMenu - Rate Button");
        }
		else if (menuId == 1)
		{
			GameObject.Find("tsFacebook").SendMessage("openNativeShare");
            UnityEngine.Analytics.Analytics.CustomEvent("MainMenu - Share Button");
        }
        else if (menuId == 2)
		{
			ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
			UnityEngine.Analytics.Analytics.CustomEvent("MainMenu - MoreGames Button");
		}
		else if (menuId == 3)
		{
			((CharacterIAPController)GameObject.Find("CharacterIAPController").GetComponent(typeof(CharacterIAPController))).restorePurchasesCalled = true;
			// restorePurchasesCalled is set on the purchase controller before a purchase of the
			// restore product id starts the restore.
			SIS.IAPManager.PurchaseProduct("restore");
		}
    }

    /// <summary>
    /// Builds the title label. Each letter of the localized GAMENAME gets the next of four color
    /// tags, followed by a space and 3D in the next color.
    /// </summary>
    public void showGameName()
	{
		string gameName = I2.Loc.LocalizationManager.GetTermTranslation("GAMENAME");
		string coloredName = null;
		int colorIndex = 0;
		string[] colors = new string[]
		{
			"6184CA",
			"88CE7C",
			"D86259",
			"D3DA78"
		};
		for (int charIndex = 0; charIndex < gameName.Length; charIndex++)
		{
			// Each character of the localized name is wrapped in an NGUI color tag, and the four
			// colors cycle in turn. With a 4-letter name, colorIndex wraps back to 0, so the trailing
			// "3D" uses the first color again. coloredName starts as null, and C# concatenation treats
			// null as empty.
			coloredName = coloredName + "[" + colors[colorIndex] + "]" + gameName.Substring(charIndex, 1) + "[-]";
			colorIndex++;
			if (colorIndex >= 4)
			{
				colorIndex = 0;
			}
		}
		coloredName = coloredName + " [" + colors[colorIndex] + "]3D[-]";
		((UILabel)this.panelGameName.transform.GetChild(0).GetComponent(typeof(UILabel))).text = coloredName;
	}

    /// <summary>
    /// Counts the finished game in gamesPlayed, which showRateButton reads. It then swaps the
    /// in-game menu for the results screen with its buttons hidden, logs the end event, and starts
    /// showResults2.
    /// </summary>
    public void showResults()
	{
		int gamesPlayed = 0;
		if (PlayerPrefs.HasKey("gamesPlayed"))
		{
			gamesPlayed = PlayerPrefs.GetInt("gamesPlayed");
		}
		gamesPlayed++;
		PlayerPrefs.SetInt("gamesPlayed", gamesPlayed);
		PlayerPrefs.Save();
		this.inGameMenu.SetActive(false);
		this.onlineGameInfo.SetActive(false);
		this.BG.SetActive(true);
		this.resultsScreen.SetActive(true);
		this.resultScreenButtons.SetActive(false);
		this.gameOverRateBtn.SetActive(false);
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Online")
		{
			UnityEngine.Analytics.Analytics.CustomEvent("EndGame Online");
		}
		else
		{
			UnityEngine.Analytics.Analytics.CustomEvent("EndGame Local");
		}
		StartCoroutine_Auto(this.showResults2());
	}
	
	/// <summary>
	/// Orders the seats by finishing place, awards coins, plays the win effect after a win, and
	/// slides in one row per placed seat before starting showResults3.
	/// </summary>
	public IEnumerator showResults2()
	{
		int i;
		int place;
		int ypos = 120;
		int[] winSorted = new int[4];
		int count = 0;
		int winPos;
		GameObject[] rows = new GameObject[4];
		string tmpName = null;
		i = 0;
		while (i < 4)
		{
			// Rows are named Panel-Results/0 to 3 by seat and all start off-screen at x = -1000,
			// so rows of unplaced seats stay hidden.
			rows[i] = GameObject.Find("Panel-Results/" + i);
			Vector3 startPos = rows[i].transform.localPosition;
			startPos.x = -1000;
			rows[i].transform.localPosition = startPos;
			i++;
		}
		i = 0;
		while (i < 4)
		{
			winPos = ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).winPosition[i];
			if (winPos > 0)
			{
				// winPosition is 1-based, and 0 means the player did not place. For example,
				// winPosition = {2, 0, 1, 3} gives winSorted = {2, 0, 3, ...} and count = 3. The
				// remaining slots keep their default 0 and are never read, because the display
				// loop stops at count.
				winSorted[winPos - 1] = i;
				count++;
			}
			i++;
		}
		int giveCoins = 0;
		int computerPlayers = 0;
		i = 0;
		for (; i < 4; i++)
		{
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[i])
			{
				computerPlayers++;
			}
		}
		bool youwin = false;
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Local")
		{
			// winSorted[0] is the first-place seat, so this checks whether a human won the local
			// game.
			if (!((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[winSorted[0]])
			{
				// A human win pays 10 plus 5 per computer opponent, for example 10 + 2*5 = 20 with
				// two computers. A computer win pays 4 plus 1 per computer, for example 4 + 2 = 6.
				giveCoins = 10 + computerPlayers * 5;
				youwin = true;
			}
			else
			{
				giveCoins = 4 + computerPlayers * 1;
			}
		}
		else
		{
			// Online, myID indexes charsInGoal and winPosition, so it holds this client's seat
			// here.
			int myID = ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).myID;
			// Online, if another player disconnected while this player had no pieces in goal, the
			// fixed amount of 10 applies. A first place otherwise pays 25, and any other place
			// pays 10.
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerDisconnected && ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).charsInGoal[myID] == 0)
			{
				giveCoins = 10;
			}
			if (giveCoins == 0)
			{
				if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).winPosition[myID] == 1)
				{
					giveCoins = 25;
					youwin = true;
				}
				else
				{
					giveCoins = 10;
				}
			}
		}
		// Coins are added before any row appears. A win adds a 1 s pause for the effect.
		GameObject.Find("CoinHandler").SendMessage("addCoins", giveCoins);
		if (youwin)
		{
			GameObject.Find("EffectController").SendMessage("playEffect", 2);
			yield return new WaitForSeconds(1f);
		}
		i = 0;
		// Rows are placed top-down, 80 units apart, starting at y = 120: first at 120, second at
		// 40, third at -40. Each row slides in from x = -1000, and the next follows after 0.2 s.
		while (i < count)
		{
			Vector3 rowPos = rows[winSorted[i]].transform.localPosition;
			rowPos.y = ypos;
			rows[winSorted[i]].transform.localPosition = rowPos;
			// A computer row shows the character's localized name, a local human row shows the
			// typed name or the character name, and an online human row shows that seat's stripped
			// username.
			if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).computerPlayer[winSorted[i]])
			{
				((UILabel)rows[winSorted[i]].transform.GetChild(0).GetComponent(typeof(UILabel))).text = this.getCharLangName(((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[winSorted[i]]);
			}
			else if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Local")
			{
				if (this.playerNames[winSorted[i]] != string.Empty)
				{
					((UILabel)rows[winSorted[i]].transform.GetChild(0).GetComponent(typeof(UILabel))).text = this.playerNames[winSorted[i]];
				}
				else
				{
					((UILabel)rows[winSorted[i]].transform.GetChild(0).GetComponent(typeof(UILabel))).text = this.getCharLangName(((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[winSorted[i]]);
				}
			}
			else
			{
				tmpName = ((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).onlineUsernames[winSorted[i]];
				((UILabel)rows[winSorted[i]].transform.GetChild(0).GetComponent(typeof(UILabel))).text = this.stripUsernameCode(tmpName);
			}
			// The place is 1-based and is shown with a trailing dot, for example "2.".
			place = i + 1;
			((UILabel)rows[winSorted[i]].transform.GetChild(1).GetComponent(typeof(UILabel))).text = place + ".";
			ypos -= 80;
			iTween.MoveTo(rows[winSorted[i]], new Hashtable()
			{
				{
					"x",
					0
				},
				{
					"time",
					0.8f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeOutCubic"
				}
			});
			yield return new WaitForSeconds(0.2f);
			i++;
		}
		this.StartCoroutine_Auto(this.showResults3());
	}
	
	/// <summary>
	/// Puts the result buttons at y = -32 and moves the chat and restart buttons to 0 or to y =
	/// -5000. After 0.3 s it shows the rate button and slides the buttons up to y = 60 over 2.15 s.
	/// </summary>
	public IEnumerator showResults3()
	{
		this.resultScreenButtons.SetActive(true);
		Vector3 buttonsPos = this.resultScreenButtons.transform.localPosition;
		buttonsPos.y = -32;
		this.resultScreenButtons.transform.localPosition = buttonsPos;
		GameObject go = GameObject.Find("Panel-ResultButtons/Chat-Button");
		Vector3 goPos;
		// Chat is offered only online when nobody disconnected. Restart is offered in local play
		// and in that same online case.
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Online" && !((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerDisconnected)
		{
			goPos = go.transform.localPosition;
			goPos.y = 0;
			go.transform.localPosition = goPos;
		}
		else
		{
			goPos = go.transform.localPosition;
			goPos.y = -5000;
			go.transform.localPosition = goPos;
		}
		go = GameObject.Find("Panel-ResultButtons/Restart");
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Local" || ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Online" && !((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerDisconnected)
		{
			goPos = go.transform.localPosition;
			goPos.y = 0;
			go.transform.localPosition = goPos;
		}
		else
		{
			goPos = go.transform.localPosition;
			goPos.y = -5000;
			go.transform.localPosition = goPos;
		}
		yield return new WaitForSeconds(0.3f);
		this.showRateButton();
		iTween.MoveTo(this.resultScreenButtons, new Hashtable()
		{
			{
				"y",
				60
			},
			{
				"time",
				2.15f
			},
			{
				"islocal",
				true
			},
			{
				"easetype",
				"easeOutCubic"
			}
		});
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Online")
		{
			go = GameObject.Find("LudoOnlineMessages");
			for (int i = 0; i < 4; i++)
			{
				// myID is compared with a seat index here. Every other occupied seat's online id
				// is reported.
				if (((LudoOnlineMessages)go.GetComponent(typeof(LudoOnlineMessages))).onlineIds[i] > -1 && ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).myID != i)
				{
					GameObject.Find("CharacterList").SendMessage("secretEggRegisterEvent", ((LudoOnlineMessages)go.GetComponent(typeof(LudoOnlineMessages))).onlineIds[i]);
				}
			}
		}
	}

    /// <summary>
    /// An interstitial ad is requested on every results button. Online, Restart sends one rematch
    /// request per game. Locally, Restart checks character ownership first.
    /// </summary>
    public void resultButtonPressed(string button)
	{
        GoogleMobileAd.ShowInterstitialAd();
        if (button == "Restart" && ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Online")
		{
			if (!((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).rematchRequestSent)
			{
				ServerRoom.RoomMessage(OnlinePlay.myRoomId, "rematchrequest", string.Empty);
				StartCoroutine_Auto(this.showMessage(I2.Loc.LocalizationManager.GetTermTranslation("INVITESENT")));
				((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).rematchRequestSent = true;
			}
		}
		else
		{
			if (button == "MainMenu")
			{
				this.gotoMainMenuFromResultScreen();
			}
			if (button == "Restart")
			{
				string purchaseId = null;
				int unownedCount = 0;
				string unownedCharName = null;
				// Count characters in use that are not owned. resultScreenTryCharacterPlayerId
				// keeps the last such seat.
				for (int i = 0; i < 4; i++)
				{
					if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i] != string.Empty)
					{
						purchaseId = ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i].ToLower();
						purchaseId = purchaseId.Replace(" ", string.Empty);
						if (!SIS.DBManager.isPurchased(purchaseId))
						{
							unownedCount++;
							unownedCharName = ((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playerCharacterName[i];
							this.resultScreenTryCharacterPlayerId = i;
						}
					}
				}
				// All characters owned means a direct restart. Exactly one unowned character
				// offers buy or try. Two or more force a return to the main menu.
				if (unownedCount == 0)
				{
					// Resetting the seat id here means no try is pending for the restart.
					this.resultScreenTryCharacterPlayerId = -1;
					this.BG.SetActive(false);
					this.resultsScreen.SetActive(false);
					this.startGame();
				}
				else if (unownedCount == 1)
				{
					this.resultsScreen.SetActive(false);
					Hashtable data = new Hashtable();
					data.Add("charName", unownedCharName);
					data.Add("callFrom", "ResultScreen");
					data.Add("Go", this.gameObject);
					data.Add("Func", "canGameBeRestartedWithSameCharacters");
					GameObject.Find("Panel-BuyOrTryAgain").SendMessage("open", data);
				}
				else
				{
					this.resultScreenTryCharacterPlayerId = -1;
					Hashtable data = new Hashtable();
					data.Add("Info", I2.Loc.LocalizationManager.GetTermTranslation("RESULT_MUST_GOTO_MAINMENU"));
					data.Add("Go", this.gameObject);
					data.Add("Func", "gotoMainMenuFromResultScreen");
					GameObject.Find("Panel-RequesterInfoOK").SendMessage("open", data);
				}
			}
		}
	}

    /// <summary>
    /// Answer from the buy-or-try panel. Yes marks the try as paid for the seat recorded in
    /// resultButtonPressed and restarts. No brings the results screen back.
    /// </summary>
    public void canGameBeRestartedWithSameCharacters(bool yes)
	{
		if (yes)
		{
			this.BG.SetActive(false);
			this.resultsScreen.SetActive(false);
			((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).tryCharPaid[this.resultScreenTryCharacterPlayerId] = true;
			this.resultScreenTryCharacterPlayerId = -1;
			this.startGame();
		}
		else
		{
			this.resultsScreen.SetActive(true);
		}
	}

    /// <summary>
    /// Clears the results view, parks the dice and the rematch requester, resets rematchRequestSent
    /// and opens the main menu. In Online mode, leaveMyRoom is sent again after gotoMainMenu.
    /// </summary>
    public void gotoMainMenuFromResultScreen()
	{
		this.BG.SetActive(false);
		this.resultsScreen.SetActive(false);
		Vector3 dicePos = GameObject.Find("DiceControl").transform.position;
		dicePos.y = 1000;
		GameObject.Find("DiceControl").transform.position = dicePos;
		((LudoOnlineMessages)GameObject.Find("LudoOnlineMessages").GetComponent(typeof(LudoOnlineMessages))).rematchRequestSent = false;
		Vector3 rematchPos = GameObject.Find("GameRematchRequester").transform.localPosition;
		rematchPos.y = -5000;
		GameObject.Find("GameRematchRequester").transform.localPosition = rematchPos;
		this.gotoMainMenu();
		if (((LudoGame)this.gameObject.GetComponent(typeof(LudoGame))).playMode == "Online")
		{
			this.gameObject.SendMessage("leaveMyRoom");
		}
	}

    /// <summary>
    /// Answer to an opponent's rematch request. Yes starts or asks for a new game unless one is
    /// already running, and no sends the localized REMATCH_DENIED text to the room.
    /// </summary>
    public void rematchRequesterButtonPressed(string button)
	{
		if (button == "Yes")
		{
			// A rematch is ignored if a game is already running. A non-creator asks the creator to
			// start it.
			if (!LudoGame.gameActive)
			{
				if (OnlinePlay.IAmRoomCreator)
				{
					this.initOnlineGame();
				}
				else
				{
					ServerRoom.RoomMessage(OnlinePlay.myRoomId, "startRematch", string.Empty);
				}
			}
		}
		else
		{
			ServerRoom.RoomMessage(OnlinePlay.myRoomId, "infomessage", I2.Loc.LocalizationManager.GetTermTranslation("REMATCH_DENIED"));
		}
		// The requester is hidden after either answer.
		Vector3 rematchPos = GameObject.Find("GameRematchRequester").transform.localPosition;
		rematchPos.y = -5000;
		GameObject.Find("GameRematchRequester").transform.localPosition = rematchPos;
	}

    /// <summary>
    /// showResults counts a game before this runs, so the button first appears on the results of
    /// the third game, unless GO_Rated is already set.
    /// </summary>
    public void showRateButton()
	{
		bool showButton = false;
		bool rated = false;
		int gamesPlayed = 0;
		if (PlayerPrefs.HasKey("gamesPlayed"))
		{
			gamesPlayed = PlayerPrefs.GetInt("gamesPlayed");
		}
		if (PlayerPrefs.HasKey("GO_Rated"))
		{
			rated = true;
		}
		// The rate button appears after more than 2 games, until it has been pressed once.
		if (gamesPlayed > 2 && !rated)
		{
			showButton = true;
		}
		if (showButton)
		{
			this.gameOverRateBtn.SetActive(true);
			this.gameOverRateBtn.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
			iTween.ScaleTo(this.gameOverRateBtn, new Hashtable()
			{
				{
					"scale",
					Vector3.one
				},
				{
					"time",
					1f
				},
				{
					"islocal",
					true
				},
				{
					"easetype",
					"easeOutBack"
				}
			});
		}
		else
		{
			this.gameOverRateBtn.SetActive(false);
		}
	}

    public void gameOverRateButtonPressed()
	{
		// GO_Rated is stored before the rate page opens, so the button stays hidden afterwards
		// even if no rating is given.
		PlayerPrefs.SetInt("GO_Rated", 1);
		PlayerPrefs.Save();
		GameObject.Find("tsFacebook").SendMessage("rateButton");
    }

    public string getCharLangName(string langCharName)
	{
		// A name such as "Big Bear" becomes the term "CHARNAME_BIG_BEAR".
		langCharName = langCharName.ToUpper();
		langCharName = "CHARNAME_" + langCharName.Replace(" ", "_");
		langCharName = I2.Loc.LocalizationManager.GetTermTranslation(langCharName);
		return langCharName;
	}
}
