// Stand-in for the device's Java side (the channel SDKs are sign-in services and are not
// rebuilt): Register puts the Java classes the bridges name in place for AndroidJavaClass.
using System;

namespace JavaSide
{
    public static class Device
    {
        /// <summary>
        /// The scene object that holds the channel's login proxy and callback receiver; the Java
        /// side sends its answers to it.
        /// </summary>
        public const string ObjectName = "PlatformSdk";

        /// <summary>
        /// The account the SDKs log in with: the SDK_ACCOUNT setting, "player" when it is unset;
        /// set but empty, every login fails.
        /// </summary>
        public static string Account
        {
            get { return Environment.GetEnvironmentVariable("SDK_ACCOUNT") ?? "player"; }
        }

        public static void Register()
        {
            UnityPlayer.Register();
            foreach (var sdk in ChannelSdk.All)
            {
                sdk.Register();
            }
        }
    }
}
