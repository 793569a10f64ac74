// Stand-ins for the Unity engine's enumerations that the scripts name (the engine is not
// rebuilt); the values are Unity's where the scripts' data store them.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum KeyCode
    {
        Escape = 27,
        F7 = 288,
    }

    public enum ShadowProjection
    {
        CloseFit,
        StableFit,
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ETC_RGB4 = 34,
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear,
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
    }

    public enum HideFlags
    {
        None = 0,
        DontSave = 52,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public enum TouchScreenKeyboardType
    {
        Default,
    }
}
