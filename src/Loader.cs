/*
 * Drives the startup stage from one MonoBehaviour. Start applies quality settings and hands a
 * fixed resource list to LContent.CopyStreamFilesToSDCard. Its completion callback loads those
 * files, builds the login-stage forms, then either lets a splash take over or calls GoGo directly.
 * GoGo requests the game program, wires its reflected methods into the login form and queues SDK
 * initialisation. Update runs a list of timed tasks, then updates and draws the visible forms in a
 * fixed order. The static Invoke, ChangeView and Top* helpers queue work on that list through INS,
 * which exists only after Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.Script.LoginProxy;
using UnityEngine;

/// <summary>
/// One queued task. Update adds each frame's milliseconds to Timer before calling Func with the
/// total; Func returns true when finished, and IsDone keeps that last result.
/// </summary>
public class LoaderInvokeTask
{
    public int Timer;
    public Func<int, bool> Func { get; set; }
    public volatile bool IsDone;
}

public class Loader : MonoBehaviour
{
    public const float LOGIC_DEFAULT_HEIGHT = 1280;
    internal LFrmLogin FrmLogin { get; private set; }
    public LFrmFloatingPrompt FrmPrompt { get; private set; }
    public LFrmPopupPrompt FrmPopup { get; private set; }
    public LFrmNotice FrmNotice { get; private set; }
    public LFrmLoading FrmLoading { get; private set; }


    /// <summary>
    /// Set only in the resource-load callback; until then Update skips input, form updates and
    /// drawing, because the forms are still null.
    /// </summary>
    private bool m_start = false;
    private LGraphics m_graphics;
    private List<LoaderInvokeTask> m_invokeActions = new List<LoaderInvokeTask>();
    /// <summary>
    /// Time of the previous Update, used to turn wall-clock time into the millisecond step given to
    /// tasks, tweens and forms.
    /// </summary>
    private DateTime m_lastUpdateTime;

    /// <summary>
    /// Assigned in Start; the static helpers below dereference it, so calling them earlier throws
    /// NullReferenceException.
    /// </summary>
    public static Loader INS;
    public static Thread UIThread;

    void Start()
    {
        QualitySettings.antiAliasing = 0;
        QualitySettings.shadowCascades = 0;
        QualitySettings.shadowDistance = 0;
        QualitySettings.shadowProjection = ShadowProjection.CloseFit;
        // In Unity, a value of 2 waits for every second vertical blank.
        QualitySettings.vSyncCount = 2;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        INS = this;
        UIThread = Thread.CurrentThread;

        //读取声音配置
        var mainCamera = UnityEngine.Camera.main;
        var mainAudioSource = mainCamera.GetComponent<UnityEngine.AudioSource>();

        if (mainAudioSource != null)
        {
            // Audio stays on unless the saved SettingAudioSwitch is 0; a missing key defaults to
            // 1.
            mainAudioSource.enabled = PlayerPrefs.GetInt("SettingAudioSwitch", 1) != 0;
        }

        // Files needed before the game program arrives: the language table, then config and
        // texture files for font, login and floating-message UI. Lang.xml must stay at index 0,
        // because the load loop starts at 1 and Lang.xml is read separately with LoadText.
        var streamingAssetsInculde = new List<string>()
        {
            "resources/data/Lang.xml",
            "resources/images/font/config_0.bin",
            "resources/images/ui/login/config_0.bin",
            "resources/images/ui/floatmessage/config_0.bin",

            "resources/images/font/texture_0.pvr",
            "resources/images/ui/login/texture_0.pvr",
            "resources/images/ui/floatmessage/texture_0.pvr"
        };

        // The .apvr texture variants are added on every platform except iPhone.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            streamingAssetsInculde.Add("resources/images/font/texture_0.apvr");
            streamingAssetsInculde.Add("resources/images/ui/login/texture_0.apvr");
            streamingAssetsInculde.Add("resources/images/ui/floatmessage/texture_0.apvr");
        }


        m_graphics = new LGraphics();

        var serverInfo = LContent.ReadServerInfo();
        // LContent is initialised with the resource address before any copy or load call below.
        LContent.Init(serverInfo.ResourceAddress);

        // Everything inside runs in the completion callback, so the forms exist only after the
        // copy finishes; m_start keeps Update away from them meanwhile.
        LContent.CopyStreamFilesToSDCard(streamingAssetsInculde.ToArray(), 0, null, () =>
        {
            for (int i = 1; i < streamingAssetsInculde.Count; i++)
            {
                LContent.LoadContent(streamingAssetsInculde[i]);
            }

            LLang.InitLangString(LContent.LoadText("resources/data/Lang.xml"));

            FrmPrompt = new LFrmFloatingPrompt();
            FrmPrompt.IsVisable = false;

            FrmLogin = new LFrmLogin();
            FrmLogin.IsVisable = true;

            FrmPopup = new LFrmPopupPrompt();
            FrmNotice = new LFrmNotice();
            FrmNotice.IsVisable = false;
            FrmLoading = new LFrmLoading();
            FrmLoading.IsVisable = false;

            this.m_start = true;
            // Reset here so the first Update step does not include the whole loading time.
            this.m_lastUpdateTime = DateTime.Now;

            // LoaderSplash is set by the splash's own Start. With a splash, GoGo is called after
            // its countdown; without one, the program is requested immediately.
            if (LoaderSplash != null)
            {
                LoaderSplash.hasResLoaded = true;
            }
            else
            {
                GoGo();
            }
        });
    }

    public LoaderSplash LoaderSplash;

    private static string[] m_assemblies = new string[] { "TradeAge.Client.Core.dll", "DogSE.Library.net35.dll", "Adventure.Client.dll", "AdvGame.dll" };

    public static float LOGIC_WIDTH = 720;
    public static float LOGIC_HEIGHT = 1280;

    internal static ILoginProxy LoginProxy { get; set; }

    public void GoGo()
    {
        var serverInfo = LContent.ReadServerInfo();

        // The same progress sink goes to the download and to the loaded program, so all loading
        // progress lands on the login form.
        Action<float, string> setDataSender = FrmLogin.SetData;

        // Called by the login form on success: hides loading, closes login and tears this loader
        // down; the enabled check makes any later call do nothing.
        Action onLogin = () =>
        {
            if (this.enabled)
            {

                FrmLoading.IsVisable = false;
                FrmLogin.Close();

                this.enabled = false;

                // Unity delays Destroy until the end of the frame, so the Release calls below
                // still run on a live object.
                Destroy(this);
                this.m_graphics.Release();

                LContent.Release();
            }
        };

        Action<string> onLoginFailed = message =>
        {
            // The exact string versioncheckfail gets a blocking OK popup that quits the
            // application; every other message shows as a floating prompt.
            if (message == "versioncheckfail")
            {
                FrmPopup.SendData(LLang.Trans("程序版本不一致，无法登陆"), PopupStyle.OK, o =>
                {
                    Application.Quit();
                });

                FrmLoading.IsVisable = false;
                // A null out with the popup as in means the popup only fades in; nothing fades
                // out.
                ChangeView(null, FrmPopup);
            }
            else
            {
                FrmPrompt.SetMessage(message);

                FrmLoading.IsVisable = false;
                ChangeView(null, FrmPrompt);
            }
        };

        Action action = () =>
        {
            // Takes three callbacks: success with the loaded program, progress, and error.
            LContent.RequestProgram(reload =>
            {
                Debug.Log("create game object.");
                // adv is reached only through reflection. Renaming FromLoader, LoadResources,
                // SetPlatformProxy2 or LoginPlatfromServer in the game program breaks this at run
                // time, since GetProperty and GetMethod return null for missing members.
                var adv = LContent.LoadProgram(setDataSender);
                var advType = adv.GetType();

                var prop_fromLoader = advType.GetProperty("FromLoader");
                prop_fromLoader.SetValue(adv, true, null);

                var methodInfoLoad = advType.GetMethod("LoadResources");
                var setPlatformProxy = advType.GetMethod("SetPlatformProxy2");

                // LoginProxy must be set before GoGo runs; its Name and the channel id are passed
                // into the program.
                setPlatformProxy.Invoke(adv, new object[] { LoginProxy.Name, serverInfo.ChannelId });

                // Runs when the program's LoadResources signals completion: hands the program,
                // server address and callbacks to the login form, then calls DownloadFinish.
                Action after = () =>
                {
                    FrmLogin.Adv = adv;
                    FrmLogin.serverHost = serverInfo.ServerHost;
                    FrmLogin.serverPort = serverInfo.ServerPort;
                    FrmLogin.onLogin = onLogin;
                    FrmLogin.onLoginFailed = onLoginFailed;
                    FrmLogin.EnterServerFunc = adv.GetType().GetMethod("LoginPlatfromServer");
                    FrmLogin.DownloadFinish();
                };

                methodInfoLoad.Invoke(adv, new object[] { serverInfo.ResourceAddress, setDataSender, after });
                // GetVersion is optional; if it is missing or returns null, m_version stays null
                // and Loader.GetVersion returns an empty string.
                var version = advType.GetMethod("GetVersion");

                if (version != null)
                {
                    var versionOb = version.Invoke(adv, null);
                    if (versionOb != null)
                    {
                        m_version = versionOb.ToString();
                    }
                }
            },
            (progress, message) =>
            {
                setDataSender(progress, message);
            },
            error =>
            {
                // The error text from the download is replaced by a fixed translated network
                // message, shown both as a toast and as a floating prompt.
                error = LLang.Trans("网络不可用，请重新检查您的网络。");
                ShowAndroidToast(error);

                FrmPrompt.SetMessage(error);
                ChangeView(null, FrmPrompt);
            });
        };

        action();

        // Queued instead of called, so InitSdk runs on the next Update; returning true removes the
        // task after that single run.
        Invoke(t2 =>
        {
            LoginProxy.InitSdk();
            return true;
        });
    }

    string m_version;
    public string GetVersion()
    {
        if (m_version != null)
            return m_version;

        return String.Empty;
    }

    private void loginsuccess()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Milliseconds since the last frame, truncated to int; e.g. 16.7 ms becomes 16.
        var timer = (int)(DateTime.Now - this.m_lastUpdateTime).TotalMilliseconds;
        this.m_lastUpdateTime = DateTime.Now;

        if (m_invokeActions.Count > 0)
        {
            // Tasks run in list order. A task that finishes or throws is removed, and i steps back
            // so the next task is not skipped. Tasks added during the loop run in the same frame,
            // because Count is re-read on each pass.
            for (int i = 0; i < m_invokeActions.Count; i++)
            {
                m_invokeActions[i].Timer += timer;
                try
                {
                    m_invokeActions[i].IsDone = m_invokeActions[i].Func(m_invokeActions[i].Timer);

                    if (m_invokeActions[i].IsDone)
                    {
                        m_invokeActions.RemoveAt(i);
                        i--;
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                    m_invokeActions.RemoveAt(i);
                    i--;
                }
            }
        }

        // Tweens advance every frame, even before m_start is set.
        LTweenLite.Update(timer);

        if (this.m_start)
        {
            // Unity reports the Android back button as Escape; back or F7 asks the login proxy to
            // exit.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.F7))
            {
                LoginProxy.Exit();
            }
            LInput.Update();

            if (FrmLoading.IsVisable)
            {
                FrmLoading.Update(timer);
            }

            if (FrmPopup.IsVisable)
            {
                FrmPopup.Update(timer);
            }

            if (FrmPrompt.IsVisable)
            {
                FrmPrompt.Update(timer);
            }

            if (FrmNotice.IsVisable)
            {
                FrmNotice.Update(timer);
            }

            // The login form updates and draws every frame whatever its IsVisable; the other forms
            // do so only while visible.
            FrmLogin.Update(timer);

            // Draw order sets stacking: login, notice, prompt, popup, with loading on top.
            m_graphics.Begin();

            FrmLogin.Draw(m_graphics);

            if (FrmNotice.IsVisable)
            {
                FrmNotice.Draw(m_graphics);
            }

            if (FrmPrompt.IsVisable)
            {
                FrmPrompt.Draw(m_graphics);
            }


            if (FrmPopup.IsVisable)
            {
                FrmPopup.Draw(m_graphics);
            }

            if (FrmLoading.IsVisable)
            {
                FrmLoading.Draw(m_graphics);
            }

            m_graphics.End();
        }
    }

    void OnPostRender()
    {
        // Output is flushed after the camera has rendered, following the Begin/End pair in Update.
        m_graphics.Flush();
    }

    /// <summary>
    /// Queues action to be called from Update with the accumulated milliseconds until it returns
    /// true; the returned task lets a lambda read its own Timer.
    /// </summary>
    public static LoaderInvokeTask Invoke(Func<int, bool> action)
    {
        var task = new LoaderInvokeTask();
        task.Func = action;
        INS.m_invokeActions.Add(task);

        return task;
    }

    /// <summary>
    /// Handles one side per call. With in null, the out form slides up 100 pixels and fades over
    /// 395 ms, then is hidden and unloaded. With out null, the in form loads, rises from 100 below
    /// and fades in, then OnLoaded runs. Both null or both set does nothing.
    /// </summary>
    public static void ChangeView(LFrmBase @out, LFrmBase @in)
    {
        if (@in == null && @out != null)
        {
            Invoke(m =>
            {
                if (m < 395)
                {
                    // Example at m = 79: rate 0.2, offset 20 and alpha 0.8, so OffsetY is -20.
                    float rate = m / 395f;
                    float offset = (rate) * 100;
                    float alpha = 1 - rate;

                    @out.OffsetY = -(int)offset;
                    @out.Opacity = alpha;
                    return false;
                }
                else
                {
                    @out.IsVisable = false;
                    @out.UnloadResource();

                    @out.OffsetY = 0;
                    @out.Opacity = 1;

                    return true;
                }
            });
        }
        else if (@out == null && @in != null)
        {
            // Opacity is zeroed before the form becomes visible, so its first frame does not show
            // at full strength.
            @in.Opacity = 0;

            @in.LoadResource();
            @in.IsVisable = true;

            Invoke(m =>
            {
                if (m < 395)
                {
                    float rate = m / 395f;
                    float offset = (1 - rate) * 100;

                    @in.OffsetY = (int)offset;
                    @in.Opacity = rate;
                    return false;
                }
                else
                {
                    @in.OffsetY = 0;
                    @in.Opacity = 1;

                    @in.OnLoaded();
                    return true;
                }
            });
        }
    }

    /// <summary>
    /// Grows the form from scale 0 about its centre, with offsets of half the missing size; frame
    /// 400 and Timer 100 give rate 0.25 and OffsetX = Width*0.75/2.
    /// </summary>
    public static void TopIn(int frame, LFrmBase @in)
    {
        @in.Scale = 0;
        @in.Opacity = 0;

        @in.LoadResource();
        @in.IsVisable = true;

        // Declared first so the lambda can read task.Timer; Invoke assigns it before Update can
        // call the lambda.
        LoaderInvokeTask task = null;

        task = Invoke(timer =>
        {
            if (task.Timer < frame)
            {
                var rate = task.Timer / (float)frame;

                @in.Scale = rate;
                @in.Opacity = rate;
                @in.OffsetX = (int)(@in.Width * (1 - rate) / 2);
                @in.OffsetY = (int)(@in.Height * (1 - rate) / 2);

                return false;
            }
            else
            {
                @in.OffsetX = 0;
                @in.OffsetY = 0;
                @in.Scale = 1;
                @in.Opacity = 1;

                @in.OnLoaded();

                return true;
            }
        });
    }

    public static void TopOut(int frame, LFrmBase @out)
    {
        // Kept visible during the slide, then hidden at the end with opacity restored to 1.
        @out.IsVisable = true;

        LoaderInvokeTask task = null;

        task = Invoke(timer =>
        {
            if (task.Timer < frame)
            {
                var rate = task.Timer / (float)frame;

                var offset = rate * 100;
                var alpha = 1 - rate;

                @out.OffsetY = (int)-offset;
                @out.Opacity = alpha;
                return false;
            }
            else
            {
                @out.IsVisable = false;
                @out.Opacity = 1;

                return true;
            }
        });
    }

    public static void TopIn2(int frame, LFrmBase @in)
    {
        // frame is not used; a fixed 1000 tween with back easing slides the form down from one
        // height above while fading it in.
        LTweenLite.To(0, 1, 1000, LBack.EaseInOut, (rate) => 
        {
            @in.Opacity = rate;
            @in.OffsetY = (int)(-@in.Height * (1 - rate));
        }, () =>
        {
            @in.OffsetY = 0;
            @in.Opacity = 1;

            @in.OnLoaded();
        });
    }

    public static void TopOut2(int frame, LFrmBase @out)
    {
        @out.IsVisable = true;

        // frame is not used; a fixed 680 linear tween slides the form up by its own height, then
        // calls InternalClose.
        LTweenLite.To(0, 1, 680, LLinear.EaseIn, (rate) => 
        {
            @out.OffsetY = (int)(-@out.Height * rate);
        }, () =>
        {
            @out.InternalClose();
        });
    }

    public static void ShowAndroidToast(string info)
    {
        
        // If the Java call throws, for example off Android, the message goes to Debug.LogError
        // instead.
        try
        {
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (var androidUnity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    androidUnity.Call("showToast", info);
                }
            }
        }
        catch
        {
            Debug.LogError(info);
        }
    }

    public string getManifestData( string name )
    {
        // Reads a manifest meta-data value through the activity's getMainifestMetaData and logs
        // key and value; unlike ShowAndroidToast, failures are not caught here.
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                string str = activity.Call<string>("getMainifestMetaData",name);
                MonoBehaviour.print("The key is:" + name + " The value is:" + str);
                return str;
            }
        }
    }
}
