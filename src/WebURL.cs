/// <summary>
/// Builds the server request addresses from one base address that can be changed at run time; the
/// login address carries the account, the already hashed password and the game type as query
/// parameters.
/// </summary>
public class WebURL
{
    //服务器地址，所有请求都发往这里
    public static string BaseURL = "https://api.game.example";

    public const string PublicKey = "YOUR_PUBLIC_KEY";
    public const string PrivateKey = "YOUR_PRIVATE_KEY";
    //游戏类型
    public const int GAME_TAG = 8;

    //账号注册
    public static string RegisterURL
    {
        get { return BaseURL + "/api/secret/Register"; }
    }

    //账号登录
    public static string GetAccountLoginURL(string account, string passwordMd5)
    {
        return BaseURL + "/api/secret/Login?username=" + account + "&password=" + passwordMd5 + "&ptype=" + GAME_TAG;
    }
}
