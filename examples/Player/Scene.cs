// The scene, built as Unity would build it from a scene file, with the component types named by
// name; and what the last frame drew, as the host shows it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Each channel's login proxy and callback receiver; lj's proxy receives its own answers.
    /// </summary>
    static readonly Dictionary<string, string[]> s_channels = new Dictionary<string, string[]>
    {
        { "baidu", new[] { "Assets.Script.LoginProxy.BaiduGameLoader", "BaiduCallbackMessage" } },
        { "uc", new[] { "Assets.Script.LoginProxy.UCGame", "UCCallbackMessage" } },
        { "qihu360", new[] { "Assets.Script.LoginProxy.QiHu360GameLoader", "QiHu360CallbackMessage" } },
        { "tencent", new[] { "Assets.Script.LoginProxy.TencentGameLoader", "TencentCallbackMessage" } },
        { "letv", new[] { "Assets.Script.LoginProxy.LeTVGameLoader", "LeTVCallbackMessage" } },
        { "loveplay", new[] { "Assets.Script.LoginProxy.LovePlayGameLoader", "LovePlayCallbackMessage" } },
        { "fentevan", new[] { "Assets.Script.LoginProxy.FentevanGameLoader", "FentevanCallbackMessage" } },
        { "anysdk", new[] { "Assets.Script.LoginProxy.AnySdkGameLoader", "AnySdkCallbackMessage" } },
        { "lj", new[] { "Assets.Script.LoginProxy.LJLoginProxy" } },
    };

    public static IEnumerable<string> Channels { get { return s_channels.Keys; } }

    /// <summary>
    /// Sets the host's values and builds the scene: "Main Camera" with the Loader, the splash
    /// when asked for, and the channel's SDK object.
    /// </summary>
    public static void Build(string channel, bool splash)
    {
        PlayerLoop.Reset();
        JavaSide.Device.Register();
        Application.platform = RuntimePlatform.WindowsEditor;
        Application.dataPath = FindDataPath();
        Screen.width = 720;
        Screen.height = 1280;

        Add("Main Camera", "UnityEngine.Camera, UnityEngine", "UnityEngine.AudioSource, UnityEngine", "Loader");
        if (splash)
        {
            Add("Splash", "UnityEngine.GUITexture, UnityEngine", "LoaderSplash");
        }
        Add(JavaSide.Device.ObjectName, s_channels[channel]);
    }

    static void Add(string name, params string[] componentTypes)
    {
        var gameObject = new GameObject(name);
        foreach (var typeName in componentTypes)
        {
            gameObject.AddComponent(Type.GetType(typeName.Contains(",") ? typeName : typeName + ", Assembly-CSharp", true));
        }
    }

    /// <summary>
    /// src/Assets of the checkout the program runs from.
    /// </summary>
    static string FindDataPath()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            var assets = Path.Combine(dir.FullName, "src", "Assets");
            if (Directory.Exists(Path.Combine(assets, "StreamingAssets")))
                return assets;
        }
        throw new DirectoryNotFoundException("src/Assets");
    }

    /// <summary>
    /// Each quad the last frame drew: x, y, width and height in screen pixels from the top left,
    /// and the colour of its top edge.
    /// </summary>
    public static IEnumerable<KeyValuePair<Rect, Color>> Quads()
    {
        var camera = Camera.main == null ? new Vector3() : Camera.main.transform.position;
        foreach (var drawn in Graphics.LastFrame)
        {
            var mesh = drawn.Value;
            for (int i = 0; i + 3 < mesh.vertices.Length; i += 4)
            {
                var corners = mesh.vertices.Skip(i).Take(4).Select(v => new Vector2(
                    (v.x - camera.x + 1) / 2 * Screen.width,
                    (1 - (v.y - camera.y)) / 2 * Screen.height)).ToArray();
                float left = corners.Min(c => c.x), top = corners.Min(c => c.y);
                yield return new KeyValuePair<Rect, Color>(
                    new Rect(left, top, corners.Max(c => c.x) - left, corners.Max(c => c.y) - top), mesh.colors[i]);
            }
        }
    }
}
