// Stand-in for the Android side: AndroidJavaClass/AndroidJavaObject and the game's Java activity behind
// UnityPlayer.currentActivity. Each call prints one line; the ad callbacks come back by message to the
// UnityCallJava object, as UnitySendMessage does. Promoted icons come from the EGGDROP_ICON_URLS setting.
using System;
using System.Collections;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public virtual T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return fieldName == "currentActivity" ? (T)(object)new UnityPlayerActivity() : default(T);
        }
    }

    public class UnityPlayerActivity : AndroidJavaObject
    {
        // What the ad SDK answers: "1" ready / watched to the end, "0" not. Only a test's own call changes them.
        public static string adReady = "1";
        public static string adWatched = "1";

        // Started as Android, the activity asks for the splash ad once the game has taken it.
        public UnityPlayerActivity()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                GameObject.Find("UnityCallJava").GetComponent<MonoBehaviour>().StartCoroutine(ShowSplash());
            }
        }

        private static IEnumerator ShowSplash()
        {
            yield return null;
            Send("ShowSplash", null);
        }

        public override T Call<T>(string methodName, params object[] args)
        {
            Console.WriteLine("[android] " + methodName + "(" + string.Join(", ", args) + ")");
            string[] icons = (Environment.GetEnvironmentVariable("EGGDROP_ICON_URLS") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            object answer = null;
            switch (methodName)
            {
                case "isAdReady":
                    Send("AndroidAdCheck", adReady + "#" + args[0]);
                    break;
                case "openAd":
                    if ((string)args[0] == "level_fail_mfzs")
                    {
                        Send("JavaAdCallBack", adWatched + "#" + args[0]);
                    }
                    break;
                case "openExitGame":
                    Application.Quit();
                    break;
                case "GetIconCount":
                    answer = icons.Length;
                    break;
                case "GetIconURL":
                    answer = icons[(int)args[0]];
                    break;
            }
            return answer == null ? default(T) : (T)answer;
        }

        private static void Send(string methodName, string value)
        {
            GameObject.Find("UnityCallJava").SendMessage(methodName, value);
        }
    }
}
