/*
 * Drives the example game's shop through scene commands: coin purchases, trying characters for
 * coins or a video, free-coin offers and their cooldowns, sharing, ads and the secret character.
 * Every test starts on the main menu, runs commands through Do, and then checks three things: the
 * shown text via Shown, the funds and purchases kept by DBManager, and the console output gathered
 * in log. Start can be called again within a test to relaunch in the same folder, which is how
 * persistence across restarts is checked.
 */
using System;
using System.IO;
using SIS;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The shop, coins and rewards, sharing and ads through the example's scene, driven by its
// commands, in a fresh working folder; Debug.Log lines are kept in log.
public class ShopTests : SceneTest
{
	/// <summary>
	/// Everything written to the console after construction, read with ToString by the assertions.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	/// <summary>
	/// The console writer in place before the test, restored in Dispose.
	/// </summary>
	readonly TextWriter console = Console.Out;

	// Commands run no time of their own: the tests say what to "wait".
	public ShopTests() : base(0)
	{
		// Redirected before the first launch, so messages written during startup are captured too;
		// the sharing test relies on this.
		Console.SetOut(log);
		Start();
	}

	/// <summary>
	/// Showing the video consumes it, so the next test starts with no video ready.
	/// </summary>
	public override void Dispose()
	{
		// A readied video nobody played would stay ready for the next test.
		foreach (string placement in new[] { "rewardedVideo", "rewardedVideoZone" })
			if (Advertisement.IsReady(placement))
				Advertisement.Show(placement, new ShowOptions());
		// The console is restored before the base class tears the scene down.
		Console.SetOut(console);
		base.Dispose();
	}

	// The app started (again) in the same folder, on the main menu.
	void Start()
	{
		// The wait gives the menu time to settle, since these tests' commands take none of their
		// own.
		LaunchToMenu();
		Do("wait 1");
	}

	/// <summary>
	/// Read straight from the stored funds, so it reflects rewards as soon as they are paid.
	/// </summary>
	static int Coins { get { return DBManager.GetFunds("Coins"); } }

	// The local player settings with seat 0 human, then its character chooser.
	void OpenChooser()
	{
		Do("LudoGame mmStartGame", "wait 1", "Tutorial skipTutorial", "LudoGame playerTypeSelectButton Player0", "wait 1",
			"LudoGame selectPlayerTypeButton Human", "wait 1", "LudoGame playerCharacterSelectButton Player0", "wait 1");
	}

	/// <summary>
	/// The tests expect -3000 while the coin shop covers the chooser and 0 once it closes.
	/// </summary>
	static float ChooserY { get { return Scene.Find("Panel-CharacterChooser").transform.localPosition.y; } }

	[Fact]
	public void CoinShopBuyingAndTryingCharacters()
	{
		OpenChooser();
		Do("Panel-HaveCoins addCoinsButton", "wait 1");
		Assert.Contains("IAPItem 001/Title: COINSBAG", Shown("Panel-IAP"));
		Assert.Contains("FB-Button/Label: 100", Shown("Panel-IAP"));
		Assert.Equal(-3000, ChooserY);
		Do("Panel-IAP closeIAP", "wait 1");
		Assert.Equal("", Shown("Panel-IAP"));
		Assert.Equal(0, ChooserY);

		// With store purchasing unavailable, the store is first contacted and then an IAP error is
		// shown. The chooser is still in place after the panels close.
		Do("ScrollView-CMS characterPressed Fox", "wait 1", "Panel-BuyOrTryAgain buttonPurchase", "wait 0.5");
		Assert.Contains("CONTACTING_STORE", Shown("Panel-QuickMessage"));
		Assert.Contains("Info: IAP_ERROR: PurchasingUnavailable", Shown("Panel-RequesterInfoOK"));
		Do("Panel-RequesterInfoOK okPressed", "Panel-BuyOrTryAgain exitButton", "wait 1");
		Assert.Equal(0, ChooserY);

		// 100 coins from the free offer, then the fox tried for one game.
		Do("FreeOffers giveFreeCoins Facebook", "ScrollView-CMS characterPressed Fox", "wait 1");
		Assert.Contains("CoinSection/Label: USE100COINS 'CHARNAME_FOX' FOR_ONE_GAME ?", Shown("Panel-BuyOrTryAgain"));
		Do("Panel-BuyOrTryAgain buttonUse100Coins", "wait 1");
		Assert.Equal(0, Coins);
		Assert.Equal("Fox", Scene.Find("LudoGame").GetComponent<LudoGame>().playerCharacterName[0]);
		Assert.Contains("Player0/Offset/PlayerName: CHARNAME_FOX", Shown("Panel-PlayerSettings"));
		Assert.False(DBManager.isPurchased("fox"));
	}

	[Fact]
	public void FreeCharactersOffersCooldownsAndVideo()
	{
		// The turtle is owned from the start under both its short id and its store id.
		Assert.True(DBManager.isPurchased("turtle") && DBManager.isPurchased("com.dormeza.ludo3d.turtle"));
		Do("LudoGame mmStartGame", "wait 1", "Tutorial skipTutorial", "HaveCoins-Button addCoinsButton", "wait 1");
		string shop = Shown("Panel-IAP");
		Assert.Contains("FB-Button", shop);
		Assert.Contains("TW-Button", shop);
		// The video button is left out of the coin shop until a video is ready.
		Assert.DoesNotContain("Video-Button", shop);

		// No video: the player is told, the offer reports failure.
		Do("FreeOffers videoButton", "wait 0.5");
		Assert.Contains("Info: No video available.", Shown("Panel-RequesterInfoOK"));
		Assert.Contains("Video Reward completed= False", log.ToString());
		Do("Panel-RequesterInfoOK okPressed", "FreeOffers giveFreeCoins Twitter");
		Assert.Equal(100, Coins);

		// The Twitter cooldown survives a restart; a finished video pays 100 coins.
		Do("quit");
		Start();
		Advertisement.ReadyVideoForTest("rewardedVideo", ShowResult.Finished);
		Do("Panel-PlayerSettings/HaveCoins-Button addCoinsButton", "wait 1");
		shop = Shown("Panel-IAP");
		Assert.Contains("FB-Button", shop);
		Assert.DoesNotContain("TW-Button", shop);
		Assert.Contains("Video-Button/Label: 100", shop);
		Do("FreeOffers videoButton", "wait 0.5");
		Assert.Equal(200, Coins);
	}

	[Fact]
	public void SharingRatingFanPagesAndAds()
	{
		// The first start's screenshot is read once it is written.
		Assert.DoesNotContain("Exception", log.ToString());
		// The name is stored with its prefix; the expected message below shows it as "Tester".
		DBManager.SetPlayerData("uname", new SimpleJSON.JSONData("L@_Tester"));
		DBManager.Save();
		Start();
		Do("tsFacebook fbButton", "tsFacebook twButton", "LudoGame mmMore", "Panel-RequesterMenu menuItemPressed 1", "wait 1",
			"LudoGame mmMore", "Panel-RequesterMenu menuItemPressed 0", "wait 1", "tsFacebook fbFan", "tsFacebook twFan",
			"LudoGame mmMore", "Panel-RequesterMenu menuItemPressed 2", "wait 1");
		string message = "SHARE_MESSAGE_PLAYING 'GAMENAME 3D Multiplayer'. ADDMYUSERNAME: Tester  ,iOS: https://itunes.apple.com/app/id , "
			+ "Android: https://play.google.com/store/apps/details?id=com.dormeza.ludo3d";
		string said = log.ToString();
		Assert.Contains("post to Facebook: " + message, said);
		Assert.Contains("post to Twitter: " + message, said);
		Assert.Contains("ShareMedia Ludo 3D: " + message + " (with image)", said);
		Assert.True(File.Exists("myScreenshot.png"));
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.dormeza.ludo3d", said);
		Assert.Contains("OpenURL: https://facebook.com/dormeza", said);
		Assert.Contains("OpenURL: https://twitter.com/dormeza", said);
		Assert.Contains("Chartboost.showMoreApps", said);

		// Loaded at start; a local restart shows it and the next one is loaded after it closes.
		Assert.Contains("AdMob AD is loaded", said);
		// A local restart confirmed from the pause menu shows the loaded interstitial.
		Do("LudoGame pauseMenuAction Restart", "wait 1", "Panel-RequesterYesNo yesPressed", "wait 0.5");
		said = log.ToString();
		Assert.Contains("blank interstitial shown", said);
		// This holds only if a "loaded" line appears after the first "Closed" line, that is, the
		// next ad was loaded after this one closed.
		Assert.True(said.IndexOf("AdMob AD is loaded", said.IndexOf("AdMob AD is Closed")) > 0);
	}

	[Fact]
	public void PurchaseRefusedLeavesNothingOwned()
	{
		// Both purchases fail with PurchasingUnavailable, and none of the character or unlock-all
		// ids becomes owned.
		Do("CharacterIAPController buyCharacter com.dormeza.ludo3d.bear", "Panel-BuyAllCharacters buttonPurchaseAll", "wait 0.5");
		Assert.Contains("IAP_ERROR: PurchasingUnavailable", Shown("Panel-RequesterInfoOK"));
		foreach (string id in new[] { "bear", "com.dormeza.ludo3d.bear", "fox", "com.dormeza.ludo3d.unlockall" })
			Assert.False(DBManager.isPurchased(id));
	}

	[Fact]
	public void PurchaseLetThroughOwnsBothIdsAndFreesTheChooserRow()
	{
		OpenChooser();
		Assert.Contains("Bear/Locked", Shown("ScrollView-CMS"));
		Do("ScrollView-CMS characterPressed Bear", "wait 1", "Panel-BuyOrTryAgain buttonPurchase");
		// Completing the store purchase marks both the short and the store id as owned and unlocks
		// the chooser row. After a wait, seat 0 uses the bear.
		IAPManager.SimulatePurchaseForTest("com.dormeza.ludo3d.bear");
		Assert.True(DBManager.isPurchased("bear") && DBManager.isPurchased("com.dormeza.ludo3d.bear"));
		Assert.DoesNotContain("Bear/Locked", Shown("ScrollView-CMS"));
		Do("wait 1");
		Assert.Equal("Bear", Scene.Find("LudoGame").GetComponent<LudoGame>().playerCharacterName[0]);

		// Unlock-all marks the other characters owned, checked here for two of them.
		IAPManager.SimulatePurchaseForTest("com.dormeza.ludo3d.unlockall");
		Assert.True(DBManager.isPurchased("polarbear") && DBManager.isPurchased("com.dormeza.ludo3d.snowman"));
	}

	[Fact]
	public void NotEnoughCoinsOffersTheVideoWhenOneIsReady()
	{
		OpenChooser();
		Do("ScrollView-CMS characterPressed Tiger", "wait 1");
		// With no coins and no video ready, the panel offers no coin or video section.
		Assert.DoesNotContain("Section", Shown("Panel-BuyOrTryAgain"));
		Do("Panel-BuyOrTryAgain exitButton", "wait 1");
		Advertisement.ReadyVideoForTest("rewardedVideoZone", ShowResult.Finished);
		Advertisement.ReadyVideoForTest("rewardedVideo", ShowResult.Finished);
		Do("LudoGame playerCharacterSelectButton Player0", "wait 1", "ScrollView-CMS characterPressed Tiger", "wait 1");
		Assert.Contains("VideoSection/Label: VIDEO_LOOKAT 'CHARNAME_TIGER' FOR_ONE_GAME ?", Shown("Panel-BuyOrTryAgain"));
		// Watching the video gives the tiger for one game without spending coins, which stay at 0.
		Do("Panel-BuyOrTryAgain buttonLookvideo", "wait 1");
		Assert.Equal("Tiger", Scene.Find("LudoGame").GetComponent<LudoGame>().playerCharacterName[0]);
		Assert.Equal(0, Coins);
	}

	[Fact]
	public void VideoPaysTheFallbackWhenItsCallerIsGone()
	{
		Advertisement.ReadyVideoForTest("rewardedVideo", ShowResult.Finished);
		Do("Panel-BuyOrTryAgain buttonLookvideo");
		// The panel is hidden before the video result arrives, and the finished video still pays
		// 100 coins.
		Scene.Find("Panel-BuyOrTryAgain").SetActive(false);
		Do("wait 0.5");
		Assert.Equal(100, Coins);
	}

	[Fact]
	public void CooldownsComeFromStoredEndTimes()
	{
		// Cooldowns are stored as end times in the same seconds that getSeconds returns. The
		// Facebook end is 605 seconds ahead, and the Twitter end is already 5 seconds past.
		int now = Scene.Find("FreeOffers").GetComponent<IAPFreeOffers>().getSeconds();
		PlayerPrefs.SetInt("cdFB", now + 605);
		PlayerPrefs.SetInt("cdTW", now - 5);
		PlayerPrefs.Save();
		Start();
		IAPFreeOffers offers = Scene.Find("FreeOffers").GetComponent<IAPFreeOffers>();
		// After the restart, between 590 and 600 seconds remain for Facebook. The expired Twitter
		// cooldown is at most 0 and its key is deleted.
		Assert.InRange(offers.cooldownFB, 590, 600);
		Assert.True(offers.cooldownTW <= 0 && !PlayerPrefs.HasKey("cdTW"));
		Do("HaveCoins-Button addCoinsButton", "wait 1");
		Assert.DoesNotContain("FB-Button", Shown("Panel-IAP"));
	}

	[Fact]
	public void EggUnlocksAfterThreeDifferentPlayersAndRewardsShowFriends()
	{
		// Four events from only two different players leave the egg locked.
		Do("CharacterList secretEggRegisterEvent 11", "CharacterList secretEggRegisterEvent 12",
			"CharacterList secretEggRegisterEvent 11", "CharacterList secretEggRegisterEvent 12", "wait 1");
		Assert.False(DBManager.isPurchased("egg"));
		Assert.Equal("", Shown("Panel-UnlockCharacter"));
		// A third different player unlocks the egg and opens the unlock panel.
		Do("CharacterList secretEggRegisterEvent 13", "wait 1");
		Assert.True(DBManager.isPurchased("egg"));
		Assert.Contains("UnlockCharacter/Label-Header: Egg", Shown("Panel-UnlockCharacter"));

		// With two friends rewarded, the rewards requester names the count and ticks the first
		// check mark.
		DBManager.SetPlayerData("friendsRewarded", new SimpleJSON.JSONData(2));
		Do("LudoGame showRewardRequester", "wait 1");
		Assert.Contains("Label-0: LOBBY_REWARDS_WHENADDED 2 FRIENDS", Shown("Panel-OnlineRewards"));
		Assert.True(Scene.Find("RequesterRewards/CheckMark-0").activeInHierarchy);
	}
}
