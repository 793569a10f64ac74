using UnityEngine;

public static class UCConfig
{	

	public static int cpid = 0;// 游戏在UC开放平台的cp ID，UC开放平台生成
	public static int gameid = 0; // 游戏在UC开放平台的app ID，UC开放平台生成

	public static string servername = "test1"; // 服务器名称
	public static int logLevel = 1;

	public static int serverid=0;

	public static bool debugMode=false;

	public  static  int orientation= 0;//横竖屏设置，0 竖屏，1 横屏

	public static bool enablePayHistory=false;//是否支持 历史订单查询

	public static bool enableLogout=false;//是否支持退出账户切换登录

	public static int loginUISwitch = 1; //是否要显示sdk的登录界面： 0为不显示，1为显示

	public static bool inited=false;

	public static int initRetryTimes=0;

	public static bool logined=false;
}
