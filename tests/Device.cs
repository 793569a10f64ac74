using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A device for the tests: the example's scene and host, run against the server stand-in on a
/// loopback port of its own, with a persistent folder of its own; what is printed is kept.
/// </summary>
public sealed class Device : IDisposable
{
    static ProxyServer s_server;

    readonly TextWriter m_console = Console.Out;
    readonly StringWriter m_output = new StringWriter();
    readonly bool m_ownsFolder;

    public Device(string channel, string account = "player", bool splash = false, string persistentPath = null, ProxyServer server = null)
    {
        if (server == null)
        {
            if (s_server == null)
            {
                s_server = new ProxyServer(0, DataFolder);
                s_server.Start();
            }
            server = s_server;
        }
        m_ownsFolder = persistentPath == null;
        PersistentPath = persistentPath ?? Path.Combine(Path.GetTempPath(), "device-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        Environment.SetEnvironmentVariable("SSL_CERT_FILE", ProxyServer.CertificateFile);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", PersistentPath);
        Environment.SetEnvironmentVariable("SDK_ACCOUNT", account);
        Console.SetOut(TextWriter.Synchronized(m_output));
        Loader.INS = null;
        Scene.Build(channel, splash);
    }

    /// <summary>
    /// The server stand-in's data folder, as its build lays it out.
    /// </summary>
    public static string DataFolder { get { return Path.Combine(AppContext.BaseDirectory, "data"); } }

    public string PersistentPath { get; private set; }

    public Host Host { get; } = new Host();

    public string Output { get { return m_output.ToString(); } }

    /// <summary>
    /// Runs frames until the condition holds; false when it still does not after the time given.
    /// </summary>
    public bool WaitFor(Func<bool> condition, int milliseconds = 15000)
    {
        var end = DateTime.Now.AddMilliseconds(milliseconds);
        while (!condition())
        {
            if (DateTime.Now > end || Application.HasQuit)
                return condition();
            Host.RunFrame();
        }
        return true;
    }

    public bool WaitForOutput(string text, int milliseconds = 15000)
    {
        return WaitFor(() => Output.Contains(text), milliseconds);
    }

    /// <summary>
    /// Whether the last frame drew a quad at x, y of width and height (screen pixels, within 2).
    /// </summary>
    public bool Shows(float x, float y, float width, float height)
    {
        return Scene.Quads().Any(q => Math.Abs(q.Key.x - x) <= 2 && Math.Abs(q.Key.y - y) <= 2
            && Math.Abs(q.Key.width - width) <= 2 && Math.Abs(q.Key.height - height) <= 2);
    }

    /// <summary>
    /// Waits until the last frame drew that quad.
    /// </summary>
    public bool WaitToShow(float x, float y, float width, float height, int milliseconds = 15000)
    {
        return WaitFor(() => Shows(x, y, width, height), milliseconds);
    }

    public bool LoginButtonShown { get { return Shows(262, 956, 196, 80); } }

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    public void Dispose()
    {
        Console.SetOut(m_console);
        if (m_ownsFolder && Directory.Exists(PersistentPath))
            Directory.Delete(PersistentPath, true);
    }
}
