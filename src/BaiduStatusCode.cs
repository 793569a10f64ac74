// 定义百度平台sdk常量
public class BaiduStatusCode {
     
    //常用状态码
    public const int RESULT_OK = 0;    // 成功
    public const int RESULT_NET_ERROR = -1;    // 网络错误
    public const int RESULT_PARSE_ERROR = -2;    // 数据解析异常
     
    // 初始化状态码
    public const int INIT_SUCCESS = 0;     // 初始化成功
    public const int INIT_FAIL = -10;    // 初始化失败
     
    // 登录状态码
    public const int LOGIN_SUCCESS = 0;    // 登录成功
    public const int LOGIN_CANCEL = -20;    // 取消登录
    public const int LOGIN_FAIL = -21;    // 登录失败
     
    // session校验状态码
    public const int SESSION_INVALID = 0;    // session无效
     
    // 支付状态码
    public const int PAY_SUCCESS = 0;    // 支付成功
    public const int PAY_CANCEL = -30;    // 取消支付
    public const int PAY_FAIL = -31;    // 支付失败
    public const int PAY_SUBMIT_ORDER = -32;    // 提交订单
}
