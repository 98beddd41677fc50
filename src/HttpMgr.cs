/*
 * Runs account login and registration on top of HttpWork. Each method builds its key and value
 * arrays, sends them, parses the JSON reply and reports success or the server's message through
 * callBack. A reply counts as success only when its code is 200. HttpWork turns transport failures
 * into the same code/message JSON, so both branches read one shape. On a successful login, the
 * returned token is stored on DataMgr.Instance.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;

public class HttpMgr : UnitySingleton<HttpMgr>
{
    //账号登录
    public void LoginWithAccount(string account, string password, Action<bool, string> callBack)
    {
        // The password is salted and MD5-hashed first. The same hash goes into the login URL and
        // into the signed parameter set.
        string passwordMd5 = HttpWork.UserMd5(password + "<PASSWORD_SALT>");
        HttpWork.Instance.NetGet(WebURL.GetAccountLoginURL(account, passwordMd5), null, null,
            new string[] { "username", "password", "ptype" },
            new string[] { account, passwordMd5, WebURL.GAME_TAG.ToString() },
            (serverData) =>
            {
                JObject json = JObject.Parse(serverData);
                if ((int)json["code"] == 200)
                {
                    DataMgr.Instance.userToken = json["data"]["token"].ToString();
                    Debug.Log("LoginWithAccount success");
                    if (callBack != null)
                    {
                        callBack(true, null);
                    }
                }
                else
                {
                    ErrorDebug(json, "LoginWithAccount");
                    string error = json["message"].ToString();
                    callBack(false, error);
                    HttpWork.Instance.SetError(json);
                }
            });
    }

    //账号注册
    public void RegisterWithAccount(string account, string password, string passwordAgain, string email, Action<bool, string> callBack)
    {
        // At registration the account name is reused as the nickname. Unlike login, the password
        // is sent as typed, with no hashing.
        string nickname = account;
        HttpWork.Instance.NetPost(WebURL.RegisterURL, null, null,
            new string[] { "username", "password", "repassword", "email", "nickname", "ptype" },
            new string[] { account, password, passwordAgain, email, nickname, WebURL.GAME_TAG.ToString() },
            (serverData) =>
            {
                JObject json = JObject.Parse(serverData);
                if ((int)json["code"] == 200)
                {
                    Debug.Log(serverData);
                    if (callBack != null)
                    {
                        callBack(true, null);
                    }
                }
                else
                {
                    ErrorDebug(json, "RegisterWithAccount");
                    HttpWork.Instance.SetError(json);
                    string error = json["message"].ToString();
                    callBack(false, error);
                }
            });
    }

    

    /// <summary>
    /// Writes the code, the calling method's name and the server message as one error line.
    /// </summary>
    private void ErrorDebug(JObject jobj, string user)
    {
        Debug.LogError(string.Format("请求失败，错误代码{0}，错误位置：{1}，错误信息：{2}", jobj["code"], user, jobj["message"]));
    }
}
