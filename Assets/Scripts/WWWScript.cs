/*
 * Sends device info and scores to a web service as fire-and-forget GET requests, joining the
 * values with '|' into a single Data parameter. The static constructor runs the first time the
 * class is used. It sets DeviceID from the device's unique identifier, stores it in PlayerPrefs,
 * and posts the screen DPI and size once.
 */
using UnityEngine;

public class WWWScript : MonoBehaviour {
    private static string DeviceSubmitURL = "http://scores.example/Script/SubmitDeviceInfo.php";
    private static string ScoreSubmitURL = "http://scores.example/Script/SubmitGameScore.php";

    private static string GameId = "YOUR_GAME_ID";

    private static string DeviceID;

    static WWWScript() {
        DeviceID = string.Empty;
        var deviceId = PlayerPrefs.GetString("DeviceID");
        if(string.IsNullOrEmpty(deviceId) || DeviceID != SystemInfo.deviceUniqueIdentifier) {
            DeviceID = SystemInfo.deviceUniqueIdentifier;
            PlayerPrefs.SetString("DeviceID", DeviceID);
        }
        PostDeviceResolution();
    }

    public static void PostScore(float score, float gameTime) {
        // The field after the score is always 0. The WWW object is not kept, so the reply is never
        // read.
        new WWW(ScoreSubmitURL + "?Data=" + GameId + "|" + DeviceID + "|" + score + "|" + 0 + "|" + gameTime);
    }

    public static void PostDeviceResolution() {
        new WWW(DeviceSubmitURL + "?Data=" + DeviceID + "|" + Screen.dpi + "|" + Screen.width + "|" + Screen.height);
    }
}
