/*
 * Runs the whole start-up scene against a TestServer and checks what the gate leaves: the status
 * text and the scene asked for. A passing check loads Launcher with no text, and each other answer
 * leaves a message and no scene.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine.SceneManagement;
using Xunit;
using Environment = IxroRix.Environments.Environment;

// The parts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartupTests
{
    static (string status, string scene) RunGate(string url)
    {
        Environment.VoxieApiUrlProduction = url;
        // Cleared so that a scene asked for in an earlier run does not count for this one.
        SceneManager.loadedScene = null;
        var statusText = new TMP_Text();
        Program.LoadStartupScene(new TMP_Text(), statusText);
        return (statusText.text, SceneManager.loadedScene);
    }

    [Fact]
    public void GateLoadsLauncherOrShowsMessage()
    {
        using var server = new TestServer();
        server.Body = "{\"version\":\"1.2.0\",\"inMaintenance\":false}";
        Assert.Equal((null, "Launcher"), RunGate(server.Url));

        server.Body = "{\"version\":\"1.2.0\",\"inMaintenance\":true}";
        Assert.Equal(("The game is currently under maintenance. Please try again later.", null), RunGate(server.Url));

        server.Body = "{\"inMaintenance\":false,\"errorResponse\":{\"errorCode\":7}}";
        Assert.Equal(("An error occured. Please try again later.", null), RunGate(server.Url));

        // A body of null parses to no response object at all, which gives the third message.
        server.Body = "null";
        Assert.Equal(("Something went wrong. Please try again later.", null), RunGate(server.Url));
    }

    [Fact]
    public void GateLogsFailedRequestAndStays()
    {
        // Disposing at once leaves a port with nothing listening, so the request fails to connect.
        // The gate logs the exception through Debug.LogException, which writes to the console
        // captured here.
        var server = new TestServer();
        server.Dispose();
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Assert.Equal((null, null), RunGate(server.Url));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("IxroRix.API.RequestException", log.ToString());
    }
}
