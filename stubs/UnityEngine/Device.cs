// Stand-in for the game engine (not the engine): the device, the screen, screenshots and web
// requests, with only the members the scripts call. There is no screen: its size is fixed and a
// screenshot is a blank placeholder image.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace UnityEngine {
    public static class SystemInfo {
        //a hash of the machine's name, the same on every run
        public static string deviceUniqueIdentifier {
            get {
                var hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    public static class Screen {
        public static float dpi { get { return 96; } }
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Application {
        const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAABAAAAAJCAAAAAAeQfPuAAAADElEQVR42mNgGKQAAACZAAF6xvHnAAAAAElFTkSuQmCC";

        public static void CaptureScreenshot(string filename) {
            try {
                File.WriteAllBytes(filename, Convert.FromBase64String(BlankPng));
                Debug.Log("screenshot: " + filename);
            } catch(Exception e) {
                Debug.Log("screenshot not taken: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Starts a real HTTP GET and returns at once. Requests go out one after another, in the order
    /// made, on a thread that the program waits for before it ends; the response is not read and a
    /// failure is not thrown into the script.
    /// </summary>
    public class WWW {
        static readonly Queue<string> pending = new Queue<string>();

        public WWW(string url) {
            lock(pending) {
                pending.Enqueue(url);
                if(pending.Count == 1)
                    new Thread(Send).Start();
            }
        }

        static void Send() {
            var url = pending.Peek();
            while(true) {
                try {
                    WebRequest.Create(url).GetResponse().Close();
                } catch(Exception) {
                }
                lock(pending) {
                    pending.Dequeue();
                    if(pending.Count == 0)
                        return;
                    url = pending.Peek();
                }
            }
        }
    }
}
