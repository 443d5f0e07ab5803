// Does Unity's part for the start-up scene: creates its components, gives them their serialized
// fields, sends every Awake, then every Start, and prints what the scene shows.
// Usage: dotnet run --project example -- http://127.0.0.1:8000
using System;
using System.Reflection;
using IxroRix.Environments;
using IxroRix.Startup;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Environment = IxroRix.Environments.Environment;

public static class Program
{
    public static void Main(string[] args)
    {
        // Points the backend at this machine; the stage is fixed at Production.
        Environment.VoxieApiUrlProduction = args.Length > 0 ? args[0] : "http://127.0.0.1:8000";
        Application.version = "1.2.0";

        var versionLabel = new TMP_Text();
        var statusText = new TMP_Text();
        LoadStartupScene(versionLabel, statusText);

        // The gate's request has ended by the time Start returns.
        Console.WriteLine("Version label: " + versionLabel.text);
        Console.WriteLine("Status text: " + statusText.text);
        Console.WriteLine("Scene loaded: " + (SceneManager.loadedScene ?? "none"));
    }

    public static void LoadStartupScene(TMP_Text versionLabel, TMP_Text statusText)
    {
        var versionView = new VersionView();
        var startup = new Startup();
        SetField(versionView, "text", versionLabel);
        SetField(startup, "statusText", statusText);

        MonoBehaviour[] components = { new Environment(), new BuildPath(), versionView, startup };
        foreach (var component in components) SendMessage(component, "Awake");
        foreach (var component in components) SendMessage(component, "Start");
    }

    // Unity calls these by name, whether public or private.
    public static void SendMessage(MonoBehaviour component, string methodName)
    {
        component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
    }

    public static void SetField(MonoBehaviour component, string fieldName, object value)
    {
        component.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
