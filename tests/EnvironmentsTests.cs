/*
 * Checks that Environment's Awake keeps the first instance as Singleton and fills in the
 * production settings and crash metadata. Also checks that VersionView shows Application.version
 * with the label that BuildPath reads from StreamingAssets/BuildPath/BuildPath.json appended.
 */
using System.IO;
using IxroRix.Environments;
using TMPro;
using UnityEngine;
using UnityEngine.CrashReportHandler;
using Xunit;
using Environment = IxroRix.Environments.Environment;

public class EnvironmentsTests
{
    [Fact]
    public void FirstAwakeBecomesSingletonForProduction()
    {
        // Singleton is cleared first because Awake in an earlier test may already have set it, and
        // then the first Awake here would not win.
        Environment.Singleton = null;
        var first = new Environment();
        Program.SendMessage(first, "Awake");
        Program.SendMessage(new Environment(), "Awake");

        Assert.Same(first, Environment.Singleton);
        Assert.Equal("Production", CrashReportHandler.userMetadata["Environment"]);
        Assert.Equal(
            ("Production", Environment.VoxieApiUrlProduction, "https://login.game.example/", "https://prod-uploads.game.example/", "oidc-cognito-prod", "production"),
            (Environment.EnvironmentName, Environment.VoxieApiUrl, Environment.LoginUrl, Environment.ClientBucketUrl, Environment.LoginProvider, Environment.UnityEnvironment));
    }

    [Fact]
    public void VersionLabelAddsBuildLabelFromFile()
    {
        Program.SendMessage(new Environment(), "Awake");
        Application.version = "1.2.0";
        var file = Application.streamingAssetsPath + "/BuildPath/BuildPath.json";
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // The file holds a JSON string, so its content is quoted.
        File.WriteAllText(file, "\"nightly\"");
        try
        {
            Assert.Equal(("nightly", "1.2.0-nightly"), ShowVersion());
        }
        finally
        {
            File.Delete(file);
        }
        // Once the file is gone, BuildPath.Path is null and the label is the bare version, so each
        // BuildPath Awake reads the file anew.
        Assert.Equal((null, "1.2.0"), ShowVersion());
    }

    static (string path, string label) ShowVersion()
    {
        var label = new TMP_Text();
        var versionView = new VersionView();
        Program.SetField(versionView, "text", label);
        Program.SendMessage(new BuildPath(), "Awake");
        Program.SendMessage(versionView, "Start");
        return (BuildPath.Path, label.text);
    }
}
