/*
 * Builds one share message after a short delay, passes it to Facebook, Twitter or native share
 * handlers, and also opens store and fan pages and toggles the social panel. Start reads store IDs
 * and optional bitly overrides from GameFunctions, then settles on one of three message forms: a
 * plain one, one with the stripped online username, or a fixed store text when isAmasonStore is
 * set. The share buttons only forward socialMessage through SendMessage, so calls made before
 * Start ends send an empty string.
 */
using UnityEngine;
using UnityEngine.Analytics;
using ChartboostSDK;
using System.Collections;

[System.Serializable]
public class Social : MonoBehaviour
{
    /// <summary>
    /// Stays empty until Start finishes, and every share button sends whatever it holds at call
    /// time.
    /// </summary>
    string socialMessage = "";
    /// <summary>
    /// Assigned only after the 0.8 s wait in Start, and rateButton reads it, so Start must have
    /// reached that point first.
    /// </summary>
    GameObject gameFunctions;

    public virtual IEnumerator Start()
    {
        yield return new WaitForSeconds(0.8f);
        gameFunctions = GameObject.Find("GameFunctions");

        string androidLink = "https://play.google.com/store/apps/details?id="+gameFunctions.GetComponent<GameFunctions>().androidID;
        string iosLink = "https://itunes.apple.com/app/id" + gameFunctions.GetComponent<GameFunctions>().iTunesID;
        // preempt if bitly link is set
        if (gameFunctions.GetComponent<GameFunctions>().bitlyAndroid!=string.Empty)
            androidLink = gameFunctions.GetComponent<GameFunctions>().bitlyAndroid;
        // A non-empty bitly value replaces the store link built above, checked separately for each
        // platform.
        if (gameFunctions.GetComponent<GameFunctions>().bitlyIOS != string.Empty)
                            iosLink = gameFunctions.GetComponent<GameFunctions>().bitlyIOS;

        // An empty username means no online account, so the message leaves out the username line.
        if (OnlinePlay.username==string.Empty)
            socialMessage = I2.Loc.LocalizationManager.GetTermTranslation("SHARE_MESSAGE_PLAYING") + " '" + I2.Loc.LocalizationManager.GetTermTranslation("GAMENAME") + " 3D Multiplayer'. " +
                "iPhone/iPad: " + iosLink + " , " + "Android: " + androidLink;
        else
        {
            string userName = GameObject.Find("LudoGame").GetComponent<guiController>().stripUsernameCode(OnlinePlay.username);
            socialMessage = I2.Loc.LocalizationManager.GetTermTranslation("SHARE_MESSAGE_PLAYING") + " '" + I2.Loc.LocalizationManager.GetTermTranslation("GAMENAME") + " 3D Multiplayer'. " +
                I2.Loc.LocalizationManager.GetTermTranslation("ADDMYUSERNAME") + ": " + userName + "  ," + "iOS: " + iosLink + " , " + "Android: " + androidLink;
        }

        // Checked last, so when set it overrides whichever message was built above.
        if (gameFunctions.GetComponent<GameFunctions>().isAmasonStore)
            socialMessage = "New Cool Game: '" + gameFunctions.GetComponent<GameFunctions>().gameName + "' , " + "Amazon Store: https://www.amazon.com/gp/mas/dl/android?p="+gameFunctions.GetComponent<GameFunctions>().androidID;

    }

    public virtual void fbButton()
    {
        // Reaches any component on this GameObject with a doFacebook method, and SendMessage logs
        // an error if none exists.
        gameObject.SendMessage("doFacebook", socialMessage);
    }

    public virtual void twButton()
    {
        gameObject.SendMessage("doTwitter", socialMessage);
    }

    public virtual void openNativeShare()
    {
        GameObject tnrShare = GameObject.Find("tsFacebook");

        // SharingTS.share attaches the screenshot texture that SharingTS loaded in its own Start.
        if (tnrShare.GetComponent<SharingTS>() != null)
            tnrShare.GetComponent<SharingTS>().SendMessage("share", socialMessage);
        else
            Debug.Log("NO SharingTS");
    }

    public virtual void rateButton()
    {
		Analytics.CustomEvent("MainMenu_Rate");
		string title = "Help us help you";
		string message = "We appreciate your feedback, please rate this Game so we can make it even better:)";

		Application.OpenURL("https://play.google.com/store/apps/details?id=" + gameFunctions.GetComponent<GameFunctions>().androidID);
	}

    public virtual void fbFan()
    {
        string fb_url = "https://facebook.com/dormeza";
        Application.OpenURL(fb_url);
    }

    public virtual void twFan()
    {
        string tw_url = "https://twitter.com/dormeza";
        Application.OpenURL(tw_url);
    }

    public virtual void moreGames()
    {
		Chartboost.showMoreApps(CBLocation.Default);

		Analytics.CustomEvent("MainMenu_MoreGames");
    }

    public virtual void showHideSocial(bool show)
    {
        GameObject socialPanel = GameObject.Find("Panel-Social");
        if (show)
            socialPanel.SendMessage("show");
        else
            socialPanel.SendMessage("hide");
    }

    public virtual void Main()
    {
    }
}
