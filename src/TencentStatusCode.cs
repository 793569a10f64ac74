/// <summary>
/// Tencent result codes, where 1 means success and -1 means failure for init, login and pay alike.
/// </summary>
public class TencentStatusCode
{
    public const int INIT_SUCCESS = 1;
    public const int INIT_FAIL = -1;

    public const int LOGIN_SUCCESS = 1;
    public const int LOGIN_FAIL = -1;

    public const int PAY_SUCCESS = 1;
    public const int PAY_FAIL = -1;

}
