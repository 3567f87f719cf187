/*
 * Sharing helpers that work only on Android, through Unity's Java bridge. Start caches the current
 * activity and a toast plugin instance, which ShowToast uses on the UI thread. ScreenShotAndSave
 * captures the rendered frame to a PNG, moves it into a shared screenshots folder after clearing
 * earlier captures, and hands it to ShareImage, which opens the system share sheet. ShareText
 * opens the same sheet with text only, and RateApp and LikeFaceBook open web pages.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using UnityEngine.UI;

public class ShareManager : MonoBehaviour
{

    /// <summary>
    /// Both handles are set in Start; ShowToast needs both of them.
    /// </summary>
    AndroidJavaObject toastManager;
    AndroidJavaObject activityContext;

    bool takeHiResShot;
    int count;
    /// <summary>
    /// Subject and text attached to both share intents.
    /// </summary>
    string gameLink = "Download the game on play store at \nhttps://play.google.com/store/apps/details?id=obtatec.game.shooter.vn";
    string subject = "Zombie Uprising: Shooter";

    void Start()
    {

        if (toastManager == null)
        {
            using (AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {

                activityContext = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
            }

            using (AndroidJavaClass toastClass = new AndroidJavaClass("obtatec.library.toastplugin.ToastManager"))
            {

                if (toastClass != null)
                {
                    toastManager = toastClass.CallStatic<AndroidJavaObject>("instance");
                    toastManager.Call("setContext", activityContext);
                }
            }
        }
    }
    public IEnumerator ScreenShotAndSave()
    {
        bool creatingFile = false;
        string filePath = "/mnt/sdcard/ScreenShots/";
        // The timestamp goes down to the second, so each capture has its own name, and the shared
        // prefix lets older captures be found and removed.
        string fileName = "zombie" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
        
        // ReadPixels has to wait until the end of the frame, so that it reads the finished image
        // rather than a partly drawn one.
        yield return new WaitForEndOfFrame();
        creatingFile = true;
        if (creatingFile)
        {
            string origin = TakePicture(fileName);


            // Waits 0.2 s after writing the file before moving it.
            yield return new WaitForSeconds(0.2f);

            string destination = filePath + "/" + fileName;
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            // Deletes every file in the folder whose path contains the capture prefix, so only the
            // newest screenshot is kept there.
            string[] fs = Directory.GetFiles(filePath);
            if (fs != null && fs.Length > 0)
            {
                foreach (string item in fs)
                {
                    if (item.IndexOf("zombie") != -1)
                    {
                        File.Delete(item);
                    }
                }

                ShowToast("please wait...");
            }




            // The file is moved only if it was written. File.Move throws if the target already
            // exists, and the cleanup above prevents that.
            if (File.Exists(origin))
            {
               

                File.Move(origin, destination);
                creatingFile = false;
                ShareImage(fileName);
                

            }
        }





    }
    private string TakePicture(string name)
    {

        // Reads the whole screen into an RGB24 texture from the bottom-left corner and encodes it
        // as PNG; the texture is destroyed once the bytes are taken, to free its memory.
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        var bytes = texture.EncodeToPNG();
        Destroy(texture);
        string screenshotFilename = Path.Combine(Application.persistentDataPath, name);
        File.WriteAllBytes(screenshotFilename, bytes);
        return screenshotFilename;

    }

    public void ShowToast(string message)
    {

        // Android shows toasts only from its UI thread, so the call is posted there with the
        // message captured in the closure.
        activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            toastManager.Call("showMessage", message);

        }
            ));
    }

    /// <summary>
    /// Rebuilds the same path that ScreenShotAndSave moved the file to, so fileName must be the
    /// bare name without a folder.
    /// </summary>
    public void ShareImage(string fileName)
    {       
        string filePath = "/mnt/sdcard/ScreenShots/";
        string destination = filePath + fileName;

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), gameLink);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("setType", "image/*");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }


    public void RateApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=obtatec.game.shooter.vn");

    }

    public void LikeFaceBook()
    {
        Application.OpenURL("https://www.facebook.com/zombieuprisingshooter/");
    }

    /// <summary>
    /// Same intent as ShareImage but text/plain, with no attachment.
    /// </summary>
    public void ShareText()
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), gameLink);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
}
