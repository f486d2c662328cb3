using UnityEngine;
using UnityEngine.Analytics;
using System.IO;
using System.Collections;

/// <summary>
/// Keeps a screenshot texture ready so share() can attach it to the native share sheet along with
/// the message.
/// </summary>
[System.Serializable]
public class SharingTS : MonoBehaviour
{
    public GameObject uiRoot; // assign this property in Inspector

    string pathToImage;
    Texture2D myTexture;

    public virtual IEnumerator Start()
    {
        var filename = "myScreenshot.png";
        // The capture is written at the end of this frame, so the file is read back in the next one.
        Application.CaptureScreenshot(filename);
        pathToImage = Path.Combine(Application.persistentDataPath, filename);
        yield return null;

        // The UI is switched back on only after the capture is written, so the image is taken
        // before the panel shows.
        uiRoot.SetActive(true);

        // The 1x1 size is a placeholder; LoadImage resizes the texture to the PNG's real
        // dimensions.
        myTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
        FileStream imageFile = new FileStream(pathToImage, FileMode.Open, FileAccess.Read);
        byte[] readImageBytes = new byte[(int)imageFile.Length];
        int length = (int)imageFile.Length;
        imageFile.Read(readImageBytes, 0, length);
        imageFile.Close();

        myTexture.LoadImage(readImageBytes);
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual void sharingCancelled()
    {
        Debug.Log("sharingCancelledEvent");
        Analytics.CustomEvent("Share-Cancelled");
    }

    public virtual void sharingFinished(string activityType)
    {
        Debug.Log("sharingFinishedWithActivityTypeEvent: " + activityType);
        Analytics.CustomEvent("Share-Complete: " + activityType);
    }

    public virtual void share(string message)
    {
        Debug.Log(Input.mousePosition);
        // Normalised touch position, clamped to 0..1. For example, x=540 on a 1080-wide screen
        // gives 0.5.
        float xPos = Mathf.Clamp01(UICamera.currentTouch.pos.x / Screen.width);
        float yPos = Mathf.Clamp01(UICamera.currentTouch.pos.y / Screen.height);
        UM_ShareUtility.ShareMedia("Ludo 3D", message, myTexture);
        Analytics.CustomEvent("Share-PressedShareButton");
    }

    public virtual void Main()
    {
    }
}
