/*
 * Builds one scene for a test with the game's static state reset, and answers the game's web
 * requests itself. The constructor starts an HttpListener on a free loopback port, points
 * GAME_SERVER_URL at it and sends console output into a log. Serve records each request and
 * answers it on a background task, RunUntil and Frames drive the engine, and Dispose undoes the
 * shared changes. Tests run one at a time because this state is static or process-wide.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the example joins it, one scene built and driven frame by frame, its static state new;
/// the game's requests go to a small loopback listener that answers /api/games/ with a fixed card.
/// </summary>
public sealed class Game : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    readonly RuntimePlatform platform = Application.platform;
    readonly List<(string path, string authorization, JObject body)> requests = new List<(string, string, JObject)>();

    public Game(int scene, string card = "{}")
    {
        // Binding a TcpListener to port 0 makes the system pick a free port. It is stopped again
        // so the HttpListener, which cannot pick a port itself, can take that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string server = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        listener.Prefixes.Add(server + "/");
        listener.Start();
        Task.Run(() => Serve(card));
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
        // The writer is synchronized because the web requests' background tasks write their
        // failures with Debug.Log from other threads while frames write on this one.
        Console.SetOut(TextWriter.Synchronized(log));

        Global.Player = new Player();
        // These statics outlive a scene, so without this reset a card played in an earlier test
        // would carry its values over into this one.
        Scratch001Effect.checker = new List<int>();
        Scratch001Effect.isFirst = true;
        Scratch001Effect.isEnded = Scratch001Effect.didWin = Scratch001Effect.toCanvas = false;
        Scratch001Effect.scale = 0;
        Scratch004Effect.checker = new List<int>();
        Scratch004Effect.isFirst = true;
        Scratch004Effect.isEnded = Scratch004Effect.didWin = Scratch004Effect.toCanvas = false;
        Scratch004Effect.scale = 0;
        // Every static non-public field of InAppPurchaser is set to null, whatever its type.
        foreach (FieldInfo field in typeof(InAppPurchaser).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            field.SetValue(null, null);
        }
        // The scene list is static and is filled once per process; adding Scenes.All again would
        // append a second copy after index 4.
        if (SceneManager.scenes.Count == 0)
        {
            SceneManager.scenes.AddRange(Scenes.All);
        }
        SceneManager.LoadScene(scene);
    }

    public string Log => log.ToString();

    public void Send(string name, string method, string argument = null)
    {
        GameObject.Find(name).SendMessage(method, argument);
    }

    /// <summary>
    /// Runs frames until done holds, a little real time apart so that the requests' answers come in.
    /// </summary>
    public void RunUntil(Func<bool> done)
    {
        // The 1 ms sleep between frames gives the background requests real time to finish. After
        // 30 seconds of real time the test fails instead of looping forever.
        for (Stopwatch watch = Stopwatch.StartNew(); !done(); Thread.Sleep(1))
        {
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
            Engine.Frame();
        }
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// What stands under the named object: "name" or, with the position, "name@x,y".
    /// </summary>
    public List<string> Under(string name, bool positions = false)
    {
        List<string> under = new List<string>();
        // Only direct children are listed, in the order they were attached.
        foreach (Transform child in GameObject.Find(name).transform)
        {
            under.Add(child.gameObject.name + (positions ? "@" + child.position.x + "," + child.position.y : ""));
        }
        return under;
    }

    /// <summary>
    /// The bodies posted to path, with the Authorization header as "authorization".
    /// </summary>
    public List<JObject> Posted(string path)
    {
        lock (requests)
        {
            // Each body is copied before authorization is added, so repeated calls leave the
            // stored request unchanged.
            return requests.Where(r => r.path == path).Select(r => new JObject(r.body) { ["authorization"] = r.authorization }).ToList();
        }
    }

    async Task Serve(string card)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            // Dispose closes the listener, which makes the pending GetContextAsync throw and so
            // ends this loop.
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            lock (requests)
            {
                requests.Add((context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"], JObject.Parse(body)));
            }
            // Any path other than /api/games/ gets an empty JSON object.
            byte[] answer = System.Text.Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/api/games/" ? card : "{}");
            context.Response.OutputStream.Write(answer);
            context.Response.Close();
        }
    }

    /// <summary>
    /// Closing the listener stops Serve. The rest undoes the process-wide changes: console output,
    /// the Application.platform saved at construction, and the purchasing flag.
    /// </summary>
    public void Dispose()
    {
        listener.Close();
        Console.SetOut(console);
        Application.platform = platform;
        UnityPurchasing.paysInTests = false;
    }
}
