// 定义Letv平台sdk常量
class LeTVStatusCode {
     
    // 初始化状态码
    public const int INIT_SUCCESS = 10;    // 初始化成功
    public const int INIT_GAMEID_NULL = 7;    // 游戏ID为空
    public const int INIT_QUDAOID_NULL = 8;    // 渠道ID为空
     
    // 登录状态码
    public const int LOGIN_SUCCESS = 1;    // 登录成功
    public const int LOGIN_FAIL = -1;    // 登录失败
    public const int LOGIN_ILLEGAL = -2;    // 登录非法
     
 
    // 支付状态码
    public const int PAY_SUCCESS = 1;    // 支付成功
    public const int PAY_FAIL = -1;    // 支付失败
}
