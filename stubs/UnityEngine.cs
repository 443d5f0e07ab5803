// Stand-in for the Unity engine, the host that loads these scripts: only the members that the parts
// call. Unity is not rebuilt; the host (the example, a test) sets what Unity's player would give.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Object
    {
        // There is no scene to remove the object from.
        public static void Destroy(Object obj)
        {
        }
    }

    public class GameObject : Object
    {
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject { get; } = new GameObject();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => Console.WriteLine(message);

        public static void LogException(Exception exception) => Console.WriteLine(exception);
    }

    public static class Application
    {
        public static bool isEditor { get; set; }
        public static string version { get; set; }
        public static string streamingAssetsPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene that was asked for last, for the host to read; no scene is loaded here.
        public static string loadedScene { get; set; }

        public static void LoadScene(string sceneName)
        {
            loadedScene = sceneName;
            Debug.Log("Loading scene " + sceneName);
        }
    }
}

namespace UnityEngine.CrashReportHandler
{
    public static class CrashReportHandler
    {
        // Kept here; there is no crash reporting service to send it to.
        public static Dictionary<string, string> userMetadata { get; } = new Dictionary<string, string>();

        public static void SetUserMetadata(string key, string value) => userMetadata[key] = value;
    }
}

namespace Unity.Collections
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : Attribute
    {
    }
}

namespace TMPro
{
    public class TMP_Text
    {
        public string text { get; set; }
    }
}
