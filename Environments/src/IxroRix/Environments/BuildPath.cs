/*
 * Loads an optional build path string from a JSON file under StreamingAssets when this component
 * wakes, and keeps it in a static so other code, such as the version label, can read it through
 * Path.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace IxroRix.Environments
{
    public class BuildPath : MonoBehaviour
    {
        private static string buildPathFile = Application.streamingAssetsPath + "/BuildPath/BuildPath.json";

        private static string path;

        public static string Path
        {
            get { return path; }
        }

        private void Awake()
        {
            path = LoadBuildPath();
            Debug.Log("BuildPath=" + path);
        }

        private static string LoadBuildPath()
        {
            if (File.Exists(buildPathFile))
            {
                // The file must hold one JSON string, e.g. "abc" yields abc; a missing file gives
                // null, as does reading Path before any Awake runs.
                return JsonConvert.DeserializeObject<string>(
                    File.ReadAllText(buildPathFile)
                );
            }

            return null;
        }
    }
}
