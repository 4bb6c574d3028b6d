/*
 * Counts runs in RunNr.txt in the working directory and takes timed screenshots tagged with that
 * run number. Start reads, increments and rewrites the counter. From the second run on, it also
 * copies every .cs file under Assets\Scripts into a ScreenShots\Scripts-NNNNN folder with the same
 * number. Update then captures one screenshot per entry in shotTimes once play time passes it.
 */
using UnityEngine;
using System.IO;

public class ScreenshotsScript : MonoBehaviour {
    int shotIndex;
    int version;
    float[] shotTimes = new float[] { 0, 5, 10, 60, 240 };
    void Start() {
        if(!File.Exists("RunNr.txt")) {
            // The first run writes 0 and copies nothing.
            version = 0;
            StreamWriter w = new StreamWriter("RunNr.txt", false);
            w.WriteLine(version);
            w.Close();
        } else {
            StreamReader r = new StreamReader("RunNr.txt");
            // int.Parse throws if the first line is not a whole number.
            version = int.Parse(r.ReadLine());
            r.Close();
            StreamWriter w = new StreamWriter("RunNr.txt", false);
            version++;
            w.WriteLine(version);
            w.Close();

            // The d5 format pads to five digits, so run 42 gives Scripts-00042. Folders are
            // created before copying so every target directory exists. File.Copy throws if a
            // target file already exists.
            Directory.CreateDirectory(".\\ScreenShots\\Scripts-" + version.ToString("d5"));
            foreach(string dirPath in Directory.GetDirectories(".\\Assets\\Scripts\\", "*", SearchOption.AllDirectories)) {
                Directory.CreateDirectory(dirPath.Replace(".\\Assets\\Scripts\\", ".\\ScreenShots\\Scripts-" + version.ToString("d5") + "\\"));
            }
            foreach(string dirPath in Directory.GetFiles(".\\Assets\\Scripts\\", "*.cs", SearchOption.AllDirectories)) {
                File.Copy(dirPath, dirPath.Replace(".\\Assets\\Scripts\\", ".\\ScreenShots\\Scripts-" + version.ToString("d5") + "\\"));
            }
        }

        shotIndex = 0;
    }

    void Update() {
        // At most one shot is taken per frame. The times are seconds since start, giving five
        // shots after 0, 5, 10, 60 and 240 s.
        if(shotIndex < shotTimes.Length && Time.time > shotTimes[shotIndex]) {
            var time = System.DateTime.Now;
            // The name joins the run number with the local time as year, month, day, hour, minute
            // and second, all but the year padded to two digits.
            Application.CaptureScreenshot(
                ".\\ScreenShots\\LD30-"
                + version.ToString("d5")
                + "-"
                + time.Year
                + time.Month.ToString("d2")
                + time.Day.ToString("d2")
                + time.Hour.ToString("d2")
                + time.Minute.ToString("d2")
                + time.Second.ToString("d2")
                + ".png");
            shotIndex++;
        }
    }
}
