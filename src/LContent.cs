/*
 * Manages the game's content on disk and in memory. It resolves per-platform paths, copies bundled
 * files into persistent storage, syncs that storage against a server content list, downloads and
 * loads program assemblies, and caches images, glyphs, textures and texts. Init must run first,
 * because it sets the paths and creates the caches that every Load method indexes; Release nulls
 * them again. RequestContents sets ContentList, which LoadRoot, UnloadRoot and LoadContents
 * iterate. Reading a .bin config registers images, glyphs and texture sizes, and a texture file
 * can only become a texture after its .bin has been read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class LContent
{
    /// <summary>
    /// Root URL of the files bundled with the app, set per platform by Init;
    /// CopyStreamFilesToSDCard reads from here.
    /// </summary>
    static string STREAM_RESOURCE_PATH;
    /// <summary>
    /// Persistent folder for all copied and downloaded content; every local read and write is
    /// relative to it. Both ReadServerInfo and Init set it.
    /// </summary>
    static string LOCAL_RESOURCE_PATH;
    static string LOCAL_CONTENTLIST_PATH;
    /// <summary>
    /// Server root with a trailing slash, built in Init from the address passed in; content, notice
    /// and program downloads are all concatenated onto it.
    /// </summary>
    static string SERVER_RESOURCE_PATH;
    static string SERVER_CONTENTLIST_PATH;
    /// <summary>
    /// Timeout handed to LDownloadTask for version files and single content downloads.
    /// </summary>
    static int RESOURCE_DOWNLOAD_TIMEOUT;
    static int CONTENTLIST_DOWNLOAD_TIMEROUT;


    /// <summary>
    /// Images keyed by content path, filled only by InitImagesConfigByBytes from .bin configs;
    /// LoadImage and LoadIcon read it but never add to it.
    /// </summary>
    static Dictionary<string, LImage> m_loadedImages;
    /// <summary>
    /// Glyph images keyed by the character parsed from each entry's hexadecimal file name in a font
    /// config.
    /// </summary>
    static Dictionary<char, LGlyphImage> m_loadedFontsImages;
    static Dictionary<string, LTexture> m_loadedTextures;
    static Dictionary<string, string> m_loadedTexts;
    /// <summary>
    /// Texture width, height and format keyed by texture path, registered from .bin headers;
    /// LoadContent needs an entry here before it can build a texture from a file's bytes.
    /// </summary>
    static Dictionary<string, LTextureWarpInfo> m_textureWarpInfos;

    // 路径相关
    public static string PATH_UI = "ui/";
    public static string PATH_DEFAULT_UI = PATH_UI + "default/";
    public static string PATH_ICON = "icon/";

    /// <summary>
    /// Drops every cache so its contents can be collected; textures are not destroyed here. Any
    /// Load call after this throws until Init runs again.
    /// </summary>
    public static void Release()
    {
        m_loadedImages = null;
        m_loadedFontsImages = null;
        m_loadedTextures = null;
        m_loadedTexts = null;
        m_textureWarpInfos = null;
    }

    /// <summary>
    /// Per-platform location of asset bundles: web players use the data path directly, Android uses
    /// a fixed external-storage file URL, and other platforms use a folder beside the data path.
    /// </summary>
    public static string AssetbundleBaseURL
    {
        get
        {
            if (Application.platform == RuntimePlatform.WindowsWebPlayer
                || Application.platform == RuntimePlatform.OSXWebPlayer)
                return Application.dataPath + "/assetbundles/";
            else if (Application.platform == RuntimePlatform.Android)
                return "file:///mnt/sdcard/assetbundles/";
            else
                return "file://" + Application.dataPath + "/../assetbundles/";
        }
    }

    /// <summary>
    /// Program assemblies in the order RequestProgram downloads them into bin/ and LoadProgram
    /// loads them; both methods walk this same list.
    /// </summary>
    static string[] m_assemblies = { 
		"DogSE.Library.net35.dll",
		"TradeAge.Client.Core.dll",
		"Adventure.Client.dll",
		"AdvGame.dll"
	};


    public static LContentList ContentList { get; private set; }
    public static bool IsLoaded { get; private set; }
    /// <summary>
    /// Path most recently passed to LoadContent, kept so that a failing image config can name its
    /// file in the error log.
    /// </summary>
    static string S_inculde = String.Empty;

    #region Public

    /// <summary>
    /// Sets the local resource root as a side effect and returns fixed server settings; the address
    /// gets an _hd suffix when the device reports at least 512 MB of system memory.
    /// </summary>
    public static ServerInfo ReadServerInfo()
    {
        LOCAL_RESOURCE_PATH = Application.persistentDataPath + "/dalvatra/ADV_TEST/";
        string localServerInfoPath = LOCAL_RESOURCE_PATH + "serverinfo.txt";

        return new ServerInfo
        {
            ResourceAddress = "https://resources.example/android" + ((SystemInfo.systemMemorySize >= 512) ? "_hd" : String.Empty),
            ChannelId = "qihu",
        };
    }

    public static void Init(string resourceAddress)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the bundled files sit inside the package, so they are reached through a
            // jar:file URL into its assets folder.
            STREAM_RESOURCE_PATH = "jar:file://" + Application.dataPath + "!/assets/";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            STREAM_RESOURCE_PATH = Application.dataPath + "/Raw/";
        }
        else
        {
            STREAM_RESOURCE_PATH = "file://" + Application.streamingAssetsPath + "/";
        }

        // 加载bin/resources/ 资源包
        LOCAL_RESOURCE_PATH = Application.persistentDataPath + "/dalvatra/ADV_TEST/";
        LOCAL_CONTENTLIST_PATH = LOCAL_RESOURCE_PATH + "contentlist.txt";


        // SERVER_CONTENTLIST_PATH and every download URL are built by plain string concatenation
        // onto this root.
        SERVER_RESOURCE_PATH = resourceAddress + "/";
        SERVER_CONTENTLIST_PATH = SERVER_RESOURCE_PATH + "contentlist.txt";


        // The caches start empty here, and every Load method assumes they exist.
        m_loadedImages = new Dictionary<string, LImage>();
        m_loadedFontsImages = new Dictionary<char, LGlyphImage>();
        m_loadedTexts = new Dictionary<string, string>();
        m_loadedTextures = new Dictionary<string, LTexture>();
        m_textureWarpInfos = new Dictionary<string, LTextureWarpInfo>();
    }

    /// <summary>
    /// Returns cached text and reads it from disk on first use. The path must end in .txt, .xml or
    /// .csv, because LoadContent stores no text for other extensions and the lookup then throws.
    /// </summary>
    public static string LoadText(string inculde)
    {
        if (!m_loadedTexts.ContainsKey(inculde))
        {
            LoadContent(inculde);
        }
        return m_loadedTexts[inculde];
    }

    /// <summary>
    /// Returns only images already registered by a loaded .bin config; it never reads from disk and
    /// throws for unknown paths.
    /// </summary>
    public static LImage LoadImage(string inculde)
    {
        if (!m_loadedImages.ContainsKey(inculde))
        {
			throw new NotSupportedException("load image: " + inculde);
        }
        return m_loadedImages[inculde];
    }

    /// <summary>
    /// Unlike LoadImage, an unknown character yields null instead of throwing, so callers must
    /// handle missing glyphs.
    /// </summary>
    public static LGlyphImage LoadFontImage(char c)
    {
        if (!m_loadedFontsImages.ContainsKey(c))
        {
            return null;
        }

        return m_loadedFontsImages[c];
    }

    public static LImage LoadIcon(int id, LIconType type = LIconType.Normal)
    {
        // Builds the icon path from the id and size. For example, id 12 gives icon/12.s.png for
        // LIconType.Samll, icon/12.l.png for a large icon and icon/12.png for Normal.
        string typeName = type == LIconType.Normal ? String.Empty : type == LIconType.Samll ? ".s" : ".l";
		string inculde = PATH_ICON + id + typeName + ".png";
		
        if (!m_loadedImages.ContainsKey(inculde))
        {
			throw new NotSupportedException("load icon: " + inculde);
        }

        return m_loadedImages[inculde];
    }

    /// <summary>
    /// Null or empty paths return null. Otherwise the texture is built on first use, which only
    /// succeeds if a .bin config has registered its size and format; without that, LoadContent adds
    /// nothing and the lookup throws.
    /// </summary>
    public static LTexture LoadTexture(string inculde)
    {
        if (String.IsNullOrEmpty(inculde))
            return null;
        if (!m_loadedTextures.ContainsKey(inculde))
        {
            LoadContent(inculde);
        }
        return m_loadedTextures[inculde];
    }

    /// <summary>
    /// FileMode.Open throws if the file does not exist, so callers check for existence first.
    /// </summary>
    static byte[] ReadAllBytes(string path)
    {
        using (var br = new BinaryReader(File.Open(path, FileMode.Open)))
        {
            return br.ReadBytes((int)br.BaseStream.Length);
        }
    }

    static string ReadText(string path)
    {
        using (var br = new StreamReader(File.Open(path, FileMode.Open)))
        {
            return br.ReadToEnd();
        }
    }

    /// <summary>
    /// FileMode.Create truncates an existing file, so its old contents are replaced, not appended
    /// to.
    /// </summary>
    static void WriteText(string path, string value)
    {
        using (var bw = new StreamWriter(File.Open(path, FileMode.Create)))
        {
            bw.Write(value);
        }
    }

    #region 资源

    /// <summary>
    /// Loads every listed content whose path contains root anywhere, not only as a prefix, and
    /// skips .bin configs, which LoadContents handles. The first failure is logged and returns
    /// false; items loaded before it stay cached.
    /// </summary>
    public static bool LoadRoot(string root)
    {
		try
		{
			foreach (var link in ContentList.Links)
	        {
	            if (link.Value.Inculde.Contains(root))
	            {
	                string ext = Path.GetExtension(link.Value.Inculde);
	                if (ext == ".bin")
	                    continue;
	                LoadContent(link.Value.Inculde);
	            }
	        }
			return true;
		}
		catch(Exception ex)
		{
			Debug.LogError(ex.ToString());
			return false;
		}
    }

    /// <summary>
    /// Evicts only textures (.png, .pvr, .apvr) and texts; images, glyphs and texture size entries
    /// registered from .bin configs stay in place. A texture is destroyed on the Unity side before
    /// its cache entry is removed.
    /// </summary>
    public static void UnLoad(string inculde)
    {
        string ext = Path.GetExtension(inculde);
        if (ext == ".bin")
            return;
        if (ext == ".png" || ext == ".pvr" || ext == ".apvr")
        {
            if (m_loadedTextures.ContainsKey(inculde))
            {
                LTexture texture = m_loadedTextures[inculde];
                UnityEngine.Object.Destroy(texture.Texture);
                Debug.Log("unload: " + inculde);
                m_loadedTextures.Remove(inculde);
            }
        }
        else if (ext == ".txt" || ext == ".xml" || ext == ".csv")
        {
            if (m_loadedTexts.ContainsKey(inculde))
            {
                Debug.Log("unload: " + inculde);
                m_loadedTexts.Remove(inculde);
            }
        }
    }

    /// <summary>
    /// Uses the same substring match as LoadRoot, so for a given root it visits the same set of
    /// paths.
    /// </summary>
    public static void UnloadRoot(string root)
    {
        foreach (var link in ContentList.Links)
        {
            if (link.Value.Inculde.Contains(root))
			{
                UnLoad(link.Value.Inculde);
			}
        }
    }

    #endregion

    /// <summary>
    /// Reads the first font config, which registers glyphs and the size of its texture but does not
    /// load the texture itself.
    /// </summary>
    public static void LoadDefaultFont()
    {
        LoadContent("resources/images/font/config_0.bin");
    }

    #region 拷贝基础包资源

    /// <summary>
    /// Copies resources[index], then each later entry, from the bundled files into
    /// LOCAL_RESOURCE_PATH one file at a time by calling itself with index + 1 from inside the
    /// callback. The callback runs after the last entry. resources must be non-empty and index must
    /// be in range.
    /// </summary>
    public static void CopyStreamFilesToSDCard(
        string[] resources, int index, Action<float, string> update, Action callback)
    {

		// Captured by the callback, so the download starts on its first call and later calls only
		// check whether it has finished.
		LDownloadTask task = null;
		Loader.Invoke((k) =>
		{
			string file = resources[index];
			string targetFile = LOCAL_RESOURCE_PATH + file;
			if (!File.Exists(targetFile))
			{
				if (task == null)
				{
					string fileurl = String.Empty;
					
					// Bundled files other than contentlist.txt sit under folders named by the
					// numeric character codes of the original folder names, with separators kept;
					// for example ab/c/x.png maps to 9798/99/x.png.
					if (file != "contentlist.txt")
					{
						string fileName = Path.GetFileName(file);
						string dirName = Path.GetDirectoryName(file);
						for (int i = 0; i < dirName.Length; i++)
						{
							char dchar = dirName[i];
							if (dchar == '/' || dchar == '\\')
							{
								fileurl += dchar;
							}
							else
							{
								fileurl += (uint)dirName[i];
                            }
						}
						fileurl = fileurl + "/" + fileName;
					}
					else
					{
						fileurl = file;
					}

					string sourcePath = STREAM_RESOURCE_PATH + fileurl;

					task = new LDownloadTask(sourcePath, 0);
				}
				if (task.IsDone)
				{
					if (String.IsNullOrEmpty(task.ErrorMessage))
					{
						string dir = Path.GetDirectoryName(targetFile);
						if (!Directory.Exists(dir))
							Directory.CreateDirectory(dir);
						byte[] data = task.Bytes;
						string ext = Path.GetExtension(file);
						// Compressed textures are LZ11-compressed in the source and written out
						// decompressed, so later reads get the raw texture bytes.
						if (ext == ".pvr" || ext == ".apvr")
						{
							using (var cstream = new MemoryStream(data))
							{
								using (var buffer = new MemoryStream())
								{
									new LZ11().Decompress(cstream, cstream.Length, buffer);
									buffer.Seek(0, SeekOrigin.Begin);
									data = new byte[buffer.Length];
									buffer.Read(data, 0, data.Length);
								}
							}
						}

						WriteAllBytes(targetFile, data);
						Debug.Log(String.Format("copy done {0}", file));
					}

					// A failed copy is not written but still reports progress and advances; for
					// example, index 2 of 4 files reports 0.75. Files skipped because they already
					// exist report no progress.
					if (update != null) update(1f * (index + 1) / resources.Length, "正在部署资源 " + resources[index]);
					if (index == resources.Length - 1)
					{
						Debug.Log("enter copy resource callback");
						if (callback != null) callback();
					}
					else
                        CopyStreamFilesToSDCard(resources, index + 1, update, callback);
				}
				// Returning false keeps this copy pending until the download completes.
				return task.IsDone;
			}
			else
			{
				// An existing target counts as done immediately, so the chain moves on to the next
				// file within the same call.
				if (index == resources.Length - 1)
				{
					Debug.Log("enter copy resource callback");
					if (callback != null) callback();
				}
				else
                    CopyStreamFilesToSDCard(resources, index + 1, update, callback);
				return true;
			}
		});
    }

    #endregion

    /// <summary>
    /// Reads every .bin config in the content list on a thread-pool thread, so callback,
    /// readProgress and onerror run off the UI thread. readProgress gets the index before each
    /// load, from 0 to count - 1. IsLoaded is set only if all configs load; the first exception
    /// ends the loop and goes to onerror.
    /// </summary>
    public static void LoadContents(Action callback, Action<int, int> readProgress, Action<string> onerror)
    {
        ThreadPool.QueueUserWorkItem((o) =>
        {
			try
			{
				var links = ContentList.Links.Values.Where(X => Path.GetExtension(X.Inculde) == ".bin").ToArray();
				for (int j = 0; j < links.Length; j++)
				{
					if (readProgress != null) readProgress(j, links.Length);
					LoadContent(links[j].Inculde);
				}
				IsLoaded = true;
				if (callback != null) callback();
			}
			catch(Exception ex)
			{
				if (onerror != null) onerror(ex.ToString());
			}
        });
    }

    /// <summary>
    /// Reads a local file and dispatches by extension: .bin configs register images and texture
    /// sizes, texture formats become LTexture objects, and text formats are decoded as UTF-8 and
    /// cached. Files with other extensions are read but stored nowhere. A missing file throws.
    /// </summary>
    public static void LoadContent(string inculde)
    {
        S_inculde = inculde;
        string localPath = LOCAL_RESOURCE_PATH + inculde;

        if (!File.Exists(localPath))
        {
			throw new NotSupportedException("not find content faild: " + localPath);
        }

        byte[] bytes = ReadAllBytes(localPath);

        string ext = Path.GetExtension(inculde);
        if (ext == ".bin")
        {
            // Texture paths inside a config are relative to the config's own folder, so that
            // directory is passed on as the base.
            var basedir = Path.GetDirectoryName(inculde) + "/";
            InitBinByBytes(inculde, bytes, basedir);
        }
        else if (ext == ".png" || ext == ".tiff"
            || ext == ".pvr" || ext == ".apvr"
            || ext == ".c4")
        {
            // A texture is built only once, and only when a .bin config has described its width,
            // height and format.
            if (!m_loadedTextures.ContainsKey(inculde) && m_textureWarpInfos.ContainsKey(inculde))
            {
                var info = m_textureWarpInfos[inculde];
                // Texture creation happens on the UI thread. It runs directly when already there;
                // otherwise it is queued through Loader.Invoke and the calling worker sleeps in 1
                // ms steps, blocked until the queued work reports done.
                if (Thread.CurrentThread == Loader.UIThread)
                {
                    m_loadedTextures[inculde] = LTexture.LoadByBytes(inculde, info.Width, info.Height, info.Format, bytes);
                }
                else
                {
                    var task = Loader.Invoke((time) =>
                    {
                        m_loadedTextures[inculde] = LTexture.LoadByBytes(inculde, info.Width, info.Height, info.Format, bytes);
                        return true;
                    });
                    while (!task.IsDone)
                    {
                        Thread.Sleep(1);
                    }
                }
            }
        }
        else if (ext == ".txt" || ext == ".xml" || ext == ".csv")
        {
            // Already cached texts are not read again, so a changed file is seen only after
            // UnLoad.
            if (!m_loadedTexts.ContainsKey(inculde))
            {
                using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8))
                {
                    m_loadedTexts[inculde] = reader.ReadToEnd();
                }
            }
        }
    }

    /// <summary>
    /// Runs only on Android and the Windows editor; elsewhere callback gets (false, empty, empty).
    /// The server notice version is compared with the local noticever.txt. If that file or the
    /// local notice is missing, or the text differs, the notice is downloaded, both files are saved
    /// and callback gets (true, content, new version); otherwise it gets the cached local notice
    /// and the local version.
    /// </summary>
    public static void RequestUpdateNotice(Action<bool, string, string> callback, Action<string> error)
    {
        if (Application.platform == RuntimePlatform.Android
                    || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("request new notice");
            string pathResources = SERVER_RESOURCE_PATH + "resources/data";
            string progVerPath = pathResources + "/noticever.txt";
            string noticeContentPath = pathResources + "/noticecontent.txt";
            LDownloadTask task = null;

            Loader.Invoke((s) =>
                {
                    if (task == null)
                        task = new LDownloadTask(progVerPath, RESOURCE_DOWNLOAD_TIMEOUT);
                    if (task.IsDone)
                    {
                        string localVerPath = LOCAL_RESOURCE_PATH + "resources/data/noticever.txt";
                        string localVer = File.Exists(localVerPath) ? ReadText(localVerPath) : String.Empty;

                        string localContentEnd = "resources/data/noticecontent.txt";
                        string lcoalContentPath = LOCAL_RESOURCE_PATH + localContentEnd;

                        // Versions are compared as exact text, so any difference, including
                        // whitespace, triggers a download.
                        if (!File.Exists(localVerPath)
                            || !File.Exists(lcoalContentPath)
                            || task.WWW.text != localVer)
                        {

                            Debug.Log("enter download notice");
                            LDownloadTask progDownloadTask = null;

                            Loader.Invoke((k) =>
                            {
                                if (progDownloadTask == null)
                                    progDownloadTask = new LDownloadTask(noticeContentPath, 0);
                                if (progDownloadTask.IsDone)
                                {
                                    if (String.IsNullOrEmpty(progDownloadTask.ErrorMessage))
                                    {
                                        string dir = Path.GetDirectoryName(lcoalContentPath);
                                        if (!Directory.Exists(dir))
                                            Directory.CreateDirectory(dir);
                                        WriteAllBytes(lcoalContentPath, progDownloadTask.Bytes);
                                        // The version file is written only after the content is
                                        // saved, so an interrupted download keeps the old version
                                        // and is attempted again on the next request.
                                        WriteText(localVerPath, task.WWW.text);
                                        if (callback != null)
                                            callback(true, LoadText(localContentEnd), task.WWW.text);
                                    }
                                    else
                                    {
                                        // A failed notice download is reported only when error is
                                        // set, and callback then gets (false, empty, empty) first;
                                        // without an error handler, neither callback runs.
                                        if (error != null)
                                        {
                                            if (callback != null)
                                                callback(false, String.Empty, String.Empty);
                                            error(String.Format("网络问题 {0}", progDownloadTask.ErrorMessage));
                                            return true;
                                        }
                                    }
                                    return true;
                                }
                                return false;
                            });
                        }
                        else
                        {
                            Debug.Log("the same notice version  " + localVer + " | " + task.WWW.text);
                            if (callback != null)
                                callback(true, LoadText(localContentEnd), localVer);
                        }
                    }
                    else
                    {
                        Debug.Log("loading notice version");
                    }
                    return task.IsDone;
                });
        }
        else if (callback != null)
        {
            callback(false, String.Empty, String.Empty);
        }
    }

    /// <summary>
    /// Runs only on Android and the Windows editor. It downloads the server programver.txt and, if
    /// the local bin/programver.txt is missing or differs, downloads every assembly in m_assemblies
    /// in turn and then calls callback(true). A matching version or another platform gives
    /// callback(false).
    /// </summary>
    public static void RequestProgram(Action<bool> callback, Action<float, string> update, Action<string> error)
    {
        if (Application.platform == RuntimePlatform.Android
                    || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("request new program version");
			string progPath = SERVER_RESOURCE_PATH + "program";
            string progVerPath = progPath + "/programver.txt";
            LDownloadTask task = null;

            Loader.Invoke((s) =>
                {
                    if (task == null)
                        task = new LDownloadTask(progVerPath, RESOURCE_DOWNLOAD_TIMEOUT);
                    if (task.IsDone)
                    {
                        string localVerPath = LOCAL_RESOURCE_PATH + "bin/programver.txt";
                        string localVer = File.Exists(localVerPath) ? ReadText(localVerPath) : String.Empty;

                        // A failed version download is only logged; its text is still compared
                        // below.
                        if (!String.IsNullOrEmpty(task.ErrorMessage))
                        {
                            Debug.LogError(String.Format("down {0} fail. {1}", task.WWW.url, task.ErrorMessage));
                        }

                        if (!File.Exists(localVerPath) 
                            || task.WWW.text != localVer)
                        {
                            Debug.Log("enter download program");
                            int progDllIndex = 0;
                            LDownloadTask progDownloadTask = null;
                            Loader.Invoke((k) =>
                            {
                                string dll = m_assemblies[progDllIndex];
                                if (progDownloadTask == null)
                                {
									string url = progPath + "/" + dll;
                                    Debug.Log(url);
                                    progDownloadTask = new LDownloadTask(url, 0);
                                }
                                if (progDownloadTask.IsDone)
                                {
                                    // A failed or empty assembly download reports to error and
                                    // ends polling. callback is not called and the version file is
                                    // not updated, so the next request downloads all the
                                    // assemblies again.
                                    if (!String.IsNullOrEmpty(progDownloadTask.ErrorMessage) || progDownloadTask.WWW.size <= 0)
                                    {
                                        if (error != null)
                                        {
                                            error(String.Format("网络问题 {0}", progDownloadTask.ErrorMessage));
                                        }
                                        return true;
                                    }

                                    string dllPath = LOCAL_RESOURCE_PATH + "bin/" + dll;
                                    string dllDir = Path.GetDirectoryName(dllPath);
                                    if (!Directory.Exists(dllDir))
                                        Directory.CreateDirectory(dllDir);

                                    WriteAllBytes(dllPath, progDownloadTask.Bytes);
                                    Debug.Log("write done " + dllPath);

                                    // Clearing the task makes the next call start downloading the
                                    // following assembly.
                                    progDownloadTask = null;
                                    ++progDllIndex;
                                }
                                if (progDllIndex == m_assemblies.Length)
                                {
                                    // The version is written only after the last assembly, so a
                                    // partial download never marks the program as current.
                                    WriteText(localVerPath, task.WWW.text);
                                    Debug.Log("the new version  " + task.WWW.text);
                                    if (callback != null) callback(true);
                                }
								if(update != null) 
								{
									// Progress counts the finished assemblies plus the current
									// one's fraction; with 4 assemblies, 1 done and the second at
									// 50%, it is 1/4 + 1/4 × 0.5 = 0.375.
									float progres = 1.0f * progDllIndex / m_assemblies.Length 
										+ (1.0f / m_assemblies.Length) * (progDownloadTask == null ? 0 : progDownloadTask.WWW.progress);
		                            update(progres, "正在下载最新的程序包");
								}
                                return progDllIndex == m_assemblies.Length;
                            });
                        }
                        else
                        {
                            Debug.Log("the same version  " + localVer + " | " + task.WWW.text);
                            if (callback != null) callback(false);
                        }
                    }
                    else
                    {
                        Debug.Log("loading programver");
                    }
                    return task.IsDone;
                });
        }
        else if (callback != null)
        {
            callback(false);
        }
    }

    /// <summary>
    /// Loads each downloaded assembly from bin/ as bytes, in m_assemblies order. From AdvGame.dll
    /// it adds the type AdvGame.Game as a component on the game object of Loader.INS and returns
    /// it, or returns null if that type is absent. Progress reaches 0.1 after the last assembly.
    /// </summary>
    public static Component LoadProgram(Action<float, string> update)
    {
        Component manager = null;

        for (int i = 0; i < m_assemblies.Length; i++)
        {
            var file = m_assemblies[i];
            string path = LOCAL_RESOURCE_PATH + "bin/" + file;
			if(file == "AdvGame.dll")
			{
				var client = Assembly.Load(ReadAllBytes(path));

				var type = client.GetType("AdvGame.Game");
				if (type != null)
				{
					manager = Loader.INS.gameObject.AddComponent(type);
				}
			}
			else
			{
				Assembly.Load(ReadAllBytes(path));
			}
			Debug.Log("dll loaded " + path);
            if (update != null) update(0.1f * (i + 1) / m_assemblies.Length, "正在加载程序");
        }
        return manager;
    }

	/// <summary>
	/// Starts a content sync: it fetches the server list, works out what differs and downloads it.
	/// pc gets (files done, file count, loaded bytes, total bytes), and callback runs once at the
	/// end, even when nothing needed downloading.
	/// </summary>
	public static void RequestContents(Action<int, int, int, int> pc, Action callback)
    {
		RequestNeedUpdateContentList((r) =>
		{
			Debug.Log("loader need download count " + r.Length);
			RequestContentByLinks(r, callback, pc);
		});
    }

	/// <summary>
	/// Both branches start on a thread-pool thread; with no links, the callback runs there
	/// directly.
	/// </summary>
	static void RequestContentByLinks(LContentLink[] links, Action callback, Action<int, int, int, int> pc)
	{
        if (links.Length > 0)
        {
            ThreadPool.QueueUserWorkItem(o =>
			{
				DownloadContent(links, 0, callback, pc);
			});
        }
        else
        {
            ThreadPool.QueueUserWorkItem(o =>
			{
				callback();
			});
        }
	}

	/// <summary>
	/// Downloads links[index], then calls itself for the next index from inside the completion
	/// callback, so files are fetched strictly one after another. links must be non-empty.
	/// </summary>
	static void DownloadContent(LContentLink[] links, int index, Action callback, Action<int, int, int, int> pc)
	{
		LContentLink link = links[index];
        string serverPath = SERVER_RESOURCE_PATH + link.Inculde;
		Debug.Log(serverPath);
        // Converting to an absolute Uri escapes characters such as spaces before the URL reaches
        // the download task.
        serverPath = new Uri(serverPath, UriKind.Absolute).AbsoluteUri;
        LDownloadTask task = null;

        // 创建下载链接
        // 下载文件
        Loader.Invoke((time) =>
        {
			if(task == null)
				task = new LDownloadTask(serverPath, RESOURCE_DOWNLOAD_TIMEOUT);

			if (task.IsDone)
			{
				string path = LOCAL_RESOURCE_PATH + link.Inculde;
				string dir = Path.GetDirectoryName(path);
				if (!Directory.Exists(dir))
					Directory.CreateDirectory(dir);
				if (String.IsNullOrEmpty(task.ErrorMessage))
				{
                    byte[] data = task.Bytes;
                    string ext = Path.GetExtension(link.Inculde);
                    if (ext == ".pvr" || ext == ".apvr")
                    {
                        using (var cstream = new MemoryStream(data))
                        {
                            using (var buffer = new MemoryStream())
                            {
                                new LZ11().Decompress(cstream, cstream.Length, buffer);
                                buffer.Seek(0, SeekOrigin.Begin);
                                data = new byte[buffer.Length];
                                buffer.Read(data, 0, data.Length);
                            }
                        }
                    }
					WriteAllBytes(path, data);
					// Each successful file updates its entry and saves the whole local list, so an
					// interrupted sync keeps the files already finished recorded.
					ContentList.Links[link.Inculde] = link;
					ContentList.Save(LOCAL_CONTENTLIST_PATH);
				}
				else
				{
					// A failed file is logged and skipped; its local entry is not updated and the
					// chain still moves on.
					Debug.LogError(String.Format("down {0} fail. {1}", task.WWW.url, task.ErrorMessage));
				}
				task.Dispose();
				// Progress is reported after every file, failed or not; with 3 links, the first
				// report is 1 of 3.
				if (pc != null) pc(index + 1, links.Length, task.LoadedBytes, task.TotalBytes);
				index++;
				if (index < links.Length)
					DownloadContent(links, index, callback, pc);
				else if (callback != null) callback();
			}
			return task.IsDone;
		});
	}
	
	/// <summary>
	/// Loads the local content list, or an empty one, into ContentList, then downloads the server
	/// list. On a download error the callback gets an empty array, so nothing is fetched. Otherwise
	/// the callback gets the links the server list reports as needing download, and entries it
	/// reports for removal are deleted from disk and from ContentList.
	/// </summary>
	static void RequestNeedUpdateContentList(Action<LContentLink[]> callback)
	{
		if (File.Exists(LOCAL_CONTENTLIST_PATH))
        {
            using (var reader = new StreamReader(LOCAL_CONTENTLIST_PATH))
                ContentList = LContentList.Create(reader.ReadToEnd());
        }
        else
        {
            ContentList = LContentList.CreateEmpty();
        }

        LDownloadTask downloadTask
            = new LDownloadTask(SERVER_CONTENTLIST_PATH, CONTENTLIST_DOWNLOAD_TIMEROUT);
        {
            Loader.Invoke(m =>
            {
                if (downloadTask.IsDone)
                {
                    if (!String.IsNullOrEmpty(downloadTask.ErrorMessage))
                    {
                        Debug.Log(downloadTask.ErrorMessage);
						callback(new LContentLink[0]);
                    }
                    else
                    {
                        // Entries whose files no longer exist are dropped from the local list
                        // before comparison, so they are not treated as present.
                        List<LContentLink> deleteList = new List<LContentLink>();
						foreach (var l in ContentList.Links)
						{
							if (!File.Exists(LOCAL_RESOURCE_PATH + l.Value.Inculde))
							{
								deleteList.Add(l.Value);
							}
						}
						
						foreach (var l in deleteList)
						{
							ContentList.Links.Remove(l.Inculde);
						}

                        string text = String.Empty;
                        using (var reader = new StreamReader(new MemoryStream(downloadTask.Bytes), Encoding.UTF8))
                        {
                            text = reader.ReadToEnd();
							Debug.Log(text);
                        }

                        var remote = LContentList.Create(text);

						LContentLink[] needDownloadLinks = remote.GetNeedDownloadLinks(ContentList);
						
						foreach (var l in remote.GetNeedRemoveLinks(ContentList))
						{
							string path = LOCAL_RESOURCE_PATH + l.Inculde;
							if (File.Exists(path))
							{
								File.Delete(path);
							}
							ContentList.Links.Remove(l.Inculde);
						}

						callback(needDownloadLinks);
                    }
                    downloadTask.Dispose();
                }
                return downloadTask.IsDone;
            });
        }
    }

    #endregion 资源下载判断


    #region 载入图素资源包，统一画图位置

    /// <summary>
    /// A config starts with the three characters f, l, v and then an int32 type; type 1 marks a
    /// font config and any other value an image config. A different start throws
    /// NotSupportedException.
    /// </summary>
    static void InitBinByBytes(string inculde, byte[] bytes, string basedir)
    {
        using (var br = new BinaryReader(new MemoryStream(bytes, false)))
        {
            char c0 = br.ReadChar(), c1 = br.ReadChar(), c2 = br.ReadChar();
            if (c0 != 'f' || c1 != 'l' || c2 != 'v')
                throw new NotSupportedException();

            int type = br.ReadInt32();


            InitImagesConfigByBytes(br, basedir, type == 1);
        }
    }

    /// <summary>
    /// Reads a texture header (path length and characters, width, height, and Unity TextureFormat
    /// as int32), then an entry count. Each entry holds a path, x, y, width, height, raw width, raw
    /// height and four int32 bounds values, plus six doubles of glyph metrics in font configs.
    /// Errors are logged with the config path and rethrown.
    /// </summary>
    static void InitImagesConfigByBytes(BinaryReader br, string basedir, bool isFontImage)
    {
        try
        {
            int textureInculdeLength = br.ReadInt32();
            string textureInculde = new string(br.ReadChars(textureInculdeLength));
            int textureWidth = br.ReadInt32();
            int textureHeight = br.ReadInt32();
            TextureFormat format = (TextureFormat)br.ReadInt32();
            string textureFullInculde = basedir + textureInculde;

            var warpInfo = new LTextureWarpInfo
            {
                Width = textureWidth,
                Height = textureHeight,
                Format = format
            };
            m_textureWarpInfos[textureFullInculde] = warpInfo;
            // Outside iOS the same size and format are also registered under the texture's .apvr
            // name, so the .apvr file can be built from them.
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                string apvrInculde = basedir + Path.GetFileNameWithoutExtension(textureInculde) + ".apvr";
                m_textureWarpInfos[apvrInculde] = m_textureWarpInfos[textureFullInculde];
            }

            bool hasSheet = false;
            int count = br.ReadInt32();
            for (int j = 0; j < count; j++)
            {
                int inculdeLength = br.ReadInt32();
                string inculde = new string(br.ReadChars(inculdeLength));

                int x = br.ReadInt32();
                int y = br.ReadInt32();
                int width = br.ReadInt32();
                int height = br.ReadInt32();
                int rawWidth = br.ReadInt32();
                int rawHeight = br.ReadInt32();

                LImageSheet sheet = new LImageSheet();
                sheet.X = x;
                sheet.Y = y;
                sheet.Width = width;
                sheet.Height = height;
                sheet.TextureInculde = textureFullInculde;
                // Scale from the stored cell size back to the original size; for example, a
                // 32-pixel cell of a 64-pixel image gives a scale of 2.
                sheet.DrawScale = new Vector2((float)rawWidth / width, (float)rawHeight / height);

                float drawOffsetX = br.ReadInt32();
                float drawOffsetY = br.ReadInt32();
                float drawSizeWidth = br.ReadInt32();
                float drawSizeHeight = br.ReadInt32();
                sheet.Bounds = new Rect(drawOffsetX, drawOffsetY, drawSizeWidth, drawSizeHeight);

                // An image seen again, in this config or another, keeps its first size and only
                // gains another sheet below.
                if (!m_loadedImages.ContainsKey(inculde))
                {
                    if (isFontImage)
                    {
                        // Font entries are keyed by the character whose code is the hexadecimal
                        // file name; for example, 41.png becomes code 65, the character A.
                        string path = Path.GetFileNameWithoutExtension(inculde);
                        int hex = Convert.ToInt32(path, 16);
                        char c = (char)hex;
                        m_loadedFontsImages[c] = new LGlyphImage()
                        {
                            Width = rawWidth,
                            Height = rawHeight,
                            IsSheetTexture = hasSheet
                        };
                    }
                    else
                    {
                        m_loadedImages.Add(inculde, new LImage()
                        {
                            Width = rawWidth,
                            Height = rawHeight,
                            IsSheetTexture = hasSheet
                        });
                    }
                }

                if (isFontImage)
                {
                    double horizontalAdvance = br.ReadDouble();
                    double horizontalBearingX = br.ReadDouble();
                    double horizontalBearingY = br.ReadDouble();
                    double verticalAdvance = br.ReadDouble();
                    double verticalBearingX = br.ReadDouble();
                    double verticalBearingY = br.ReadDouble();

                    string path = Path.GetFileNameWithoutExtension(inculde);
                    int hex = Convert.ToInt32(path, 16);
                    char c = (char)hex;
                    LGlyphImage limage = m_loadedFontsImages[c];
                    limage.HorizontalAdvance = (float)horizontalAdvance;
                    limage.HorizontalBearingX = (float)horizontalBearingX;
                    limage.HorizontalBearingY = (float)horizontalBearingY;
                    limage.VerticalAdvance = (float)verticalAdvance;
                    limage.VerticalBearingX = (float)verticalBearingX;
                    limage.VerticalBearingY = (float)verticalBearingY;
                    limage.Sheets.Add(sheet);

                    //24px = \n offset
                    sheet.Y -= ((float)horizontalBearingY - 24f);
                }
                else
                {
                    LImage image = m_loadedImages[inculde];
                    image.Sheets.Add(sheet);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("image config: " + S_inculde + " |___| " + ex.ToString());
            throw;
        }
    }

    /// <summary>
    /// FileMode.Create replaces any existing file, so a file that is downloaded or copied again
    /// fully overwrites the old one.
    /// </summary>
    static void WriteAllBytes(string path, byte[] data)
    {
        using (var bw = new BinaryWriter(File.Open(path, FileMode.Create)))
        {
            bw.Write(data);
        }
    }

    #endregion

}
