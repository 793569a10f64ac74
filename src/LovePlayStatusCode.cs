/// <summary>
/// LovePlay result codes, with the same values as Fentevan's: init success is 10, and login and pay
/// use 1 for success and -1 for failure.
/// </summary>
internal class LovePlayStatusCode
{
    public const int INIT_SUCCESS = 10;
    public const int INIT_GAMEID_NULL = 7;
    public const int INIT_QUDAOID_NULL = 8;

    public const int LOGIN_SUCCESS = 1;
    public const int LOGIN_FAIL = -1;
    public const int LOGIN_ILLEGAL = -2;

    public const int PAY_SUCCESS = 1;
    public const int PAY_FAIL = -1;
}
