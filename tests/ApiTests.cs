/*
 * Tests the request layer of IxroRix.API against a TestServer on the loopback address.
 * Backend.GetVersion and RequestHandler.Request must send the right method, path, headers and
 * body, and must parse the JSON answer. An HTTP error must become a RequestException whose message
 * shows headers only in editor or debug builds, and Retry must stop after its limit.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxroRix.API;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Environment = IxroRix.Environments.Environment;

public class ApiTests
{
    [Fact]
    public async Task GetVersionSendsGetAndFillsFields()
    {
        using var server = new TestServer();
        server.Body = "{\"version\":\"1.2.0\",\"betaVersion\":\"1.3.0\",\"inMaintenance\":true}";
        Environment.VoxieApiUrlProduction = server.Url;
        // Awake runs after VoxieApiUrlProduction is set, because Awake is where that URL becomes
        // Environment.VoxieApiUrl, as EnvironmentsTests checks.
        Program.SendMessage(new Environment(), "Awake");

        var response = await Backend.GetVersion();

        Assert.Equal(("GET", "/public/v1/game/version", "application/json"), (server.Method, server.Path, server.Headers["Content-Type"]));
        Assert.Equal(("1.2.0", "1.3.0", true), (response.Version, response.BetaVersion, response.InMaintenance));
    }

    [Fact]
    public async Task RequestSendsHeaderAndBodyAndParsesAnswer()
    {
        using var server = new TestServer();
        server.Body = "{\"errorResponse\":{\"errorCode\":3}}";
        var header = Header.From(new Dictionary<string, string> { ["Authorization"] = "Bearer abc" });

        // The dictionary goes out as request headers and the string as the raw body. The status
        // stays 200, so an answer carrying errorResponse is parsed rather than thrown.
        var response = await RequestHandler.Request<HttpResponseBase>(server.Url + "/players", RequestMethod.POST, header, "{\"name\":\"a\"}");

        Assert.Equal(("POST", "Bearer abc", "{\"name\":\"a\"}"), (server.Method, server.Headers["Authorization"], server.RequestBody));
        Assert.Equal(3, response.ErrorResponse.ErrorCode);
    }

    [Fact]
    public async Task HttpErrorGivesServerErrorCodeElseStatusCode()
    {
        using var server = new TestServer();
        server.StatusCode = 404;
        server.Body = "{\"httpStatusCode\":404,\"errorCode\":42,\"errorMessage\":\"No such player\"}";
        var ex = await Assert.ThrowsAsync<RequestException>(async () => await RequestHandler.Request<HttpResponseBase>(server.Url, RequestMethod.GET));
        // With a 404, the body's errorCode 42 and errorMessage are used, and the raw body is kept
        // on the exception.
        Assert.Equal((42, server.Body), (ex.ErrorCode, ex.ResponseBody));
        Assert.StartsWith("No such player", ex.Message);
        Assert.Equal("HttpErrorResponse: 404 42, ErrorMessage=No such player", JsonConvert.DeserializeObject<HttpErrorResponse>(server.Body).ToString());

        // With errorCode 0, the body's code is dropped and ErrorCode falls back to the status,
        // 404. Its errorMessage does not lead the message.
        server.Body = "{\"errorCode\":0,\"errorMessage\":\"ignored\"}";
        ex = await Assert.ThrowsAsync<RequestException>(async () => await RequestHandler.Request<HttpResponseBase>(server.Url, RequestMethod.GET));
        Assert.Equal(404, ex.ErrorCode);
        Assert.False(ex.Message.StartsWith("ignored"));
    }

    [Fact]
    public void MessageShowsHeadersOnlyInEditorOrDebugBuilds()
    {
        // Message is built each time it is read, so this same exception shows the header once
        // isEditor or isDebugBuild is switched on.
        var ex = new RequestException("failed", 500, "http://127.0.0.1/", RequestMethod.PUT, new Header { ["Authorization"] = "Bearer abc" });
        Assert.Contains("Url=http://127.0.0.1/", ex.Message);
        Assert.DoesNotContain("Bearer abc", ex.Message);
        try
        {
            Application.isEditor = true;
            Assert.Contains("Header=[Authorization:Bearer abc]", ex.Message);
            Application.isEditor = false;
            Debug.isDebugBuild = true;
            Assert.Contains("Header=[Authorization:Bearer abc]", ex.Message);
        }
        finally
        {
            // Both flags are static and shared with the other tests, so they are reset even when
            // an assertion fails.
            Application.isEditor = false;
            Debug.isDebugBuild = false;
        }
    }

    [Fact]
    public async Task RetryCallsAtMostMaxRetryCountPlusOne()
    {
        var calls = 0;
        // Retry(2, ...) makes one call plus up to two more, so three calls fail here and the last
        // one's exception is the one thrown.
        var ex = await Assert.ThrowsAsync<RequestException>(async () => await RequestHandler.Retry<int>(2, async () =>
        {
            calls++;
            throw new RequestException("failed " + calls, 500, null);
        }));
        Assert.Equal(3, calls);
        Assert.StartsWith("failed 3", ex.Message);

        calls = 0;
        // The first call throws, with calls at 1. The second returns 2, which Retry hands back.
        Assert.Equal(2, await RequestHandler.Retry(2, async () => ++calls < 2 ? throw new RequestException("failed", 500, null) : calls));
    }
}
