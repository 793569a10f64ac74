/*
 * Constants for the LovePlay SDK: log levels, orientations and callbackType names, including
 * ExitSDK and BackToMain.
 */
using System;

public class LovePlayConstants
{
    public const int LOGLEVEL_ERROR = 0;
    public const int LOGLEVEL_WARN = 1;
    public const int LOGLEVEL_DEBUG = 2;
    public const int ORIENTATION_PORTRAIT = 0;
    public const int ORIENTATION_LANDSCAPE = 1;
    //callback type
    public const String CALLBACKTYPE_InitSDK = "InitSDK";
    public const String CALLBACKTYPE_Login = "Login";
    public const String CALLBACKTYPE_Pay = "Pay";
    public const String CALLBACKTYPE_ChangeAccount = "ChangeAccount";
    /// <summary>
    /// These two callback types do not appear in the other SDKs' constant tables.
    /// </summary>
    public const String CALLBACKTYPE_ExitSDK = "ExitSDK";
    public const String CALLBACKTYPE_BackToMain = "BackToMain";
}
