/*
 * Connects the game to its backend: it runs login (by device id, a WeChat code or as a visitor),
 * an age check, and calls that fetch or change the player's profile, stamina, questions, props,
 * streaks and red packets. Each request is a coroutine that builds a signature from a Unix
 * timestamp, a fresh GUID nonce, sorted parameters and the two keys, then sends it as headers. The
 * reply is JSON with "code", "message" and "data"; only code 200 updates the shared
 * Singleton<DataMgr> state and refreshes the manager components found in Start. After login the
 * token is stored in DataMgr and sent as a Bearer header on every later game call. Native Android
 * code starts WeChat, visitor and real-name flows, then calls back into the public methods that
 * take a string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Every coroutine follows the same order: build the signature, attach headers, yield on the send,
/// then branch on transport error, then on the JSON "code".
/// </summary>
public class HttpManager : MonoBehaviour
{
    /// <summary>
    /// These are resolved once in Start from the object tagged "GameManager"; every response
    /// handler assumes Start has already run.
    /// </summary>
    private GameMgr gameMgr;
    private SignMgr signMgr;
    private CanvasMgr canvasMgr;
    private HPMgr hpMgr;

    private WithdrawalMgr withdrawalMgr;

    /// <summary>
    /// publickey goes out as the "secretid" header and opens every signed string. privatekey is
    /// only appended to the signed string and is never sent on its own.
    /// </summary>
    private string publickey = "YOUR_PUBLIC_KEY";
    private string privatekey = "YOUR_PRIVATE_KEY";
    /// <summary>
    /// Each endpoint path below is appended to this base. The /api/secret paths are login and age
    /// calls; the /youxithree paths also carry the Bearer token.
    /// </summary>
    private string theURL = WebURL.BaseURL;

    private string wxloginurl = "/api/secret/Wxlogin";
    private string visitorurl = "/api/secret/Visitorslogin";

    private string getuserbasicurl = "/youxithree/getUserbasic";
    private string signurl = "/youxithree/setZqxbsing";
    private string getquetionurl = "/youxithree/getquetion";
    private string tijiaoquetionurl = "/youxithree/addzqxbdtlog";
    private string gettiliurl = "/youxithree/gettili";
    private string gettiliguanggaourl = "/youxithree/gettiliguangao";
    private string adddaojuurl = "/youxithree/adddaoju";
    private string usedaojuurl = "/youxithree/usedaoju";
    private string optionnullurl = "/youxithree/optionnull";
    private string sethongbaoguanggaourl = "/youxithree/sethongbaoguanggao";
    private string zqxbtiliurl = "/youxithree/zqxbtili";
    private string tixianurl = "/youxithree/setzqxborderlist";

    private string getmodelantiobsessionurl = "/api/secret/GetModelAntiobsession";
    private string editantiobsessionurl = "/api/secret/EditAntiobsession";
    private string logintoandroididurl = "/api/secret/loginToAndroidid";
    /// <summary>
    /// Output slot of GetDictionaryString: the sorted keys and values joined into one string. Each
    /// coroutine reads it right after that call and before its first yield, so no other coroutine
    /// can overwrite it in between.
    /// </summary>
    private string parameter;
    /// <summary>
    /// Device id used by LoginToAndroidID. It is filled by GetPhoneBaseData and is separate from
    /// DataMgr.androidid, which the visitor login fills.
    /// </summary>
    private string androidid;
    /// <summary>
    /// Bridge object to a native Android class. It is created in Start before GetPhoneBaseData uses
    /// it.
    /// </summary>
    private AndroidJavaObject _ajc;

    // Start is called before the first frame update
    void Start()
    {
        // FindGameObjectWithTag returns null when no object has the tag, so each of these lines
        // would then throw a NullReferenceException and Start would stop early.
        gameMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameMgr>();
        signMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<SignMgr>();
        canvasMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<CanvasMgr>();
        hpMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HPMgr>();
        withdrawalMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<WithdrawalMgr>();

        // The bridge must exist before GetPhoneBaseData, which calls into it straight away.
        _ajc = new AndroidJavaObject("com.selviro.adunitylib.Unity2AndroidAD");
        GetPhoneBaseData();
    }
    private void Update()
    {
        
    }
    private void GetPhoneBaseData()
    {
        // The native call returns a comma-separated string and only the first field is kept. For
        // example, "abc,xyz" gives "abc" followed by the fixed suffix.
        string[] tmpArr = _ajc.Call<string>("GetPhoneBaseData").Split(',');
        androidid = tmpArr[0]+ "com.yf.gujindaren";
    }

    /// <summary>
    /// Returns the MD5 digest of the UTF-8 bytes as 32 uppercase hex characters. Every request
    /// signature is produced here.
    /// </summary>
    public string Encryption(string toMD5)
    {
        MD5 md5 = MD5.Create();
        byte[] bytes = Encoding.UTF8.GetBytes(toMD5);
        byte[] encodeBytes = md5.ComputeHash(bytes);
        StringBuilder str = new StringBuilder();
        for (int i = 0; i < encodeBytes.Length; i++)
        {
            // "X2" writes each byte as two uppercase hex digits, so byte 10 becomes "0A" and the
            // output length is always twice the 16 digest bytes.
            str.Append(encodeBytes[i].ToString("X2"));
        } // 转为16进制
        return str.ToString();
    }

    /// <summary>
    /// Builds the parameter part of a signature. It sorts the pairs by key, concatenates key then
    /// value into the parameter field, and also returns the sorted dictionary, which the callers
    /// here ignore.
    /// </summary>
    public Dictionary<string, string> GetDictionaryString(string[] keys, string[] values)
    {
        // On mismatched array lengths it logs, returns null and returns before clearing parameter.
        if (keys.Length != values.Length)
        {
            Debug.LogError("字典的键值数量不一致！");
            return null;
        }
        // parameter is cleared before the loop, so with empty arrays it stays null. Appending null
        // to a string in C# adds nothing, so the signature then has no parameter part.
        parameter = null;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        for (int i = 0; i < keys.Length; i++)
        {
            // A key given twice makes Dictionary.Add throw an ArgumentException.
            dic.Add(keys[i], values[i]);
        }
        // Keys are ordered with the default string comparer. For example, keys {"mac","androidid"}
        // with values {"m1","a1"} give parameter "androidida1macm1".
        var toSort_list = dic.OrderBy(p => p.Key); // 按字典键的首字母顺序排序
        Dictionary<string, string> sortdic = toSort_list.ToDictionary(p => p.Key, o => o.Value);
        // 拼接字符串
        foreach (KeyValuePair<string, string> kv in sortdic)
        {
            parameter += kv.Key + kv.Value;
        }
        return sortdic;
    }

    /// <summary>
    /// Reads Settings.Secure "android_id" through JNI from the current Unity activity. It returns
    /// "none" when the value is empty or when any step throws.
    /// </summary>
    public static string GetAndroidID()
    {
        string sAndroidID = null;
        if (string.IsNullOrEmpty(sAndroidID))
        {
            // The fallback is set before the try block, so a failure at any JNI step, which the
            // empty catch swallows, still returns "none".
            sAndroidID = "none";
            try
            {
                using (AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject actObj = actClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        using (AndroidJavaObject contentResolver = actObj.Call<AndroidJavaObject>("getContentResolver"))
                        {
                            using (AndroidJavaClass secureClass = new AndroidJavaClass("android.provider.Settings$Secure"))
                            {
                                // The resolved string is checked again, because the system can
                                // return null or an empty value.
                                sAndroidID = secureClass.CallStatic<string>("getString", contentResolver, "android_id");
                                if (string.IsNullOrEmpty(sAndroidID))
                                {
                                    sAndroidID = "none";
                                }
                            }
                        } 
                    }
                }
            }
            catch (Exception)
            {
            }
            return sAndroidID;
        }
        return sAndroidID;
    }

    public void LoginToAndroidid()
    {
        StartCoroutine(LoginToAndroidID(logintoandroididurl));
    }
    /// <summary>
    /// Logs in with the device id from GetPhoneBaseData. On success it stores the token, then runs
    /// the same post-login fetches as the other login paths.
    /// </summary>
    IEnumerator LoginToAndroidID(string url)
    {
        canvasMgr.OpenLoading();
        // Whole seconds since the Unix epoch in UTC, because ticks are 100 ns (10,000,000 per
        // second). For example, 25,000,000 ticks after the epoch gives "2".
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        // A new GUID per request makes each signed string different, even for two calls in the
        // same second.
        string nonce = Guid.NewGuid().ToString();
        // This must run before the next line, which reads the parameter field this call fills.
        GetDictionaryString(new string[] { "androidid" }, new string[] { androidid });
        string sign = publickey + timestamp + nonce +parameter+ privatekey;
        // The final signature is MD5(publickey + timestamp + nonce + "androidid" + id +
        // privatekey) in uppercase hex.
        sign = Encryption(sign);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["secretid"] = publickey;
        headers["timespan"] = timestamp;
        headers["nonce"] = nonce;
        headers["sign"] = sign;
        // The query string carries the same androidid value that was signed, so the two stay
        // equal.
        string tempUrl = theURL + url + "?androidid=" + androidid;
        WWW www = new WWW(tempUrl, null, headers);
        yield return www;
        // A transport error closes the loading view and shows the error text, and the JSON is not
        // read.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            canvasMgr.CloseLoading();
            AndroidMgr.ShowAndroidMessage(www.error);
        }
        else if (www.isDone)
        {
            string str = www.text;
            Debug.Log("登录" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            // int.Parse throws if "code" is missing or not numeric, which ends the coroutine with
            // the loading view still open.
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                // The token stored here is what every later /youxithree call sends as "Bearer
                // <token>".
                Singleton<DataMgr>.Instance.userToken = json["data"]["token"].ToString();
                canvasMgr.CloseLoading();
                canvasMgr.LoginSuccess();
                LoginSuccess();
            }
            else
            {
                canvasMgr.CloseLoading();
                Debug.Log("账号登录失败");
                AndroidMgr.ShowAndroidMessage(message);
            }
            // The response is disposed only on this branch.
            www.Dispose();
        }
    }

    //微信登录
    public void WXLogin()
    {
        Debug.Log("微信登录");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Asks the Android activity to start the WeChat login. The result comes back through
        // CallbackWxLogin, or through WXUninstall when WeChat is missing.
        jo.Call("SdkLogin");
    }
    /// <summary>
    /// Native callback. It stores the code in DataMgr, where WxLogin reads it for both the
    /// signature and the query.
    /// </summary>
    public void CallbackWxLogin(string code)
    {
        Debug.Log("回调微信登录");
        Singleton<DataMgr>.Instance.wxcode = code;
        StartCoroutine(WxLogin(wxloginurl));
    }
    /// <summary>
    /// Native callback when WeChat is not installed. It only logs the value it receives.
    /// </summary>
    public void WXUninstall(string code)
    {
        Debug.Log("没有安装微信："+code);
    }
    /// <summary>
    /// Exchanges the WeChat code for a token and openid, then hands off to the age check instead of
    /// finishing login itself.
    /// </summary>
    IEnumerator WxLogin(string url)
    {
        canvasMgr.OpenLoading();
        Debug.Log("进入微信登录");
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        // openid is cleared first, so it stays empty unless this request succeeds.
        Singleton<DataMgr>.Instance.wxopenid = "";
        // Sorted key order puts "code" before "yxtype", so parameter is "code" + wxcode + "yxtype"
        // + yxtype.
        GetDictionaryString(new string[] { "code", "yxtype" }, new string[] { Singleton<DataMgr>.Instance.wxcode, Singleton<DataMgr>.Instance.yxtype.ToString() });
        string sign = publickey + timestamp + nonce + parameter + privatekey;
        sign = Encryption(sign);
        // The query sends the same two values that were signed.
        url = theURL + url+ "?code=" + Singleton<DataMgr>.Instance.wxcode + "&yxtype=" + Singleton<DataMgr>.Instance.yxtype.ToString();
        Debug.Log("登录"+url);
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        // Only connection and protocol errors are treated as failures; any other completed result
        // has its body parsed as JSON.
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            canvasMgr.CloseLoading();
            Singleton<DataMgr>.Instance.wxopenid = "";
            Debug.Log(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("微信登录" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                Singleton<DataMgr>.Instance.userToken = json["data"]["token"].ToString();
                Singleton<DataMgr>.Instance.wxopenid = json["data"]["openid"].ToString();

                // The loading view is left open here. GetModelAntiobsession closes it on every
                // branch it reaches.
                StartCoroutine(GetModelAntiobsession(getmodelantiobsessionurl));
            }
            else
            {
                canvasMgr.CloseLoading();
                Debug.Log("登录失败");
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    public void VisitorsLogin()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Asks the Android activity for visitor login data, which returns through
        // CallbackVisitorsLogin.
        jo.Call("VisitorsLogin");
    }
    public void CallbackVisitorsLogin(string macandandroidid)
    {
        // The text is split at its first comma: "aa,bb,cc" gives mac "aa" and androidid "bb,cc".
        // With no comma, IndexOf returns -1 and Substring(0, -1) throws
        // ArgumentOutOfRangeException.
        int splitIdx = macandandroidid.IndexOf(",");
        Singleton<DataMgr>.Instance.mac = macandandroidid.Substring(0, splitIdx);
        Singleton<DataMgr>.Instance.androidid = macandandroidid.Substring(splitIdx + 1);
        StartCoroutine(VisitorLogin(visitorurl));
    }
    IEnumerator VisitorLogin(string url)
    {
        canvasMgr.OpenLoading();
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        // "androidid" sorts before "mac", so parameter is "androidid" + id + "mac" + mac.
        GetDictionaryString(new string[] { "mac", "androidid" }, new string[] { Singleton<DataMgr>.Instance.mac, Singleton<DataMgr>.Instance.androidid });
        string sign = publickey + timestamp + nonce +parameter+ privatekey;
        sign = Encryption(sign);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["secretid"] = publickey;
        headers["timespan"] = timestamp;
        headers["nonce"] = nonce;
        headers["sign"] = sign;
        // Both values are sent as headers and in the query string as well as in the signature.
        headers["androidid"] = Singleton<DataMgr>.Instance.androidid;
        headers["mac"] = Singleton<DataMgr>.Instance.mac;
        string tempUrl = theURL + url + "?mac=" + Singleton<DataMgr>.Instance.mac + "&androidid=" + Singleton<DataMgr>.Instance.androidid;
        WWW www = new WWW(tempUrl, null, headers);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            canvasMgr.CloseLoading();
            AndroidMgr.ShowAndroidMessage(www.error);
        }
        else if (www.isDone)
        {
            string str = www.text;
            Debug.Log("游客登录" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                Singleton<DataMgr>.Instance.userToken = json["data"]["token"].ToString();
                canvasMgr.CloseLoading();
                canvasMgr.LoginSuccess();

                LoginSuccess();
            }
            else
            {
                // When the code is not 200, this path only closes the loading view and logs; it
                // shows no message to the player.
                canvasMgr.CloseLoading();
                Debug.Log("游客登录失败");
            }
            www.Dispose();
        }
    }

    //登录成功获取数据
    public void LoginSuccess()
    {
        // Both fetches start together and finish in any order. GetQuetion does not wait for the
        // profile from GetUserbasic.
        StartCoroutine(GetUserbasic(getuserbasicurl));
        StartCoroutine(GetQuetion(getquetionurl));
    }

    public void GetUserBasic()
    {
        StartCoroutine(GetUserbasic(getuserbasicurl));
    }
    //获取用户信息
    IEnumerator GetUserbasic(string url)
    {
        // Calls without parameters sign only publickey + timestamp + nonce + privatekey.
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        string sign = publickey + timestamp + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        UnityWebRequest request = UnityWebRequest.Get(url);
        // Uses the token stored by whichever login succeeded. If no login has run, the header
        // carries an empty or null token.
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("获取用户信息" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                // Each field is copied into DataMgr. The int fields use int.Parse, so a
                // non-numeric value throws before the UI refresh below.
                Singleton<DataMgr>.Instance.headimg = json["data"]["headimg"].ToString();
                Singleton<DataMgr>.Instance.nickname = json["data"]["nickname"].ToString();
                Singleton<DataMgr>.Instance.logdays = int.Parse(json["data"]["logdays"].ToString());
                Singleton<DataMgr>.Instance.totalamount = int.Parse(json["data"]["totalamount"].ToString());
                Singleton<DataMgr>.Instance.tili = int.Parse(json["data"]["tili"].ToString());
                Singleton<DataMgr>.Instance.signdays = int.Parse(json["data"]["signshu"].ToString());
                Singleton<DataMgr>.Instance.waittime = int.Parse(json["data"]["syminutes"].ToString());
                Singleton<DataMgr>.Instance.propnub = int.Parse(json["data"]["amount"].ToString());
                Singleton<DataMgr>.Instance.money = int.Parse(json["data"]["money"].ToString());
                Singleton<DataMgr>.Instance.liandui = int.Parse(json["data"]["liandui"].ToString());
                Singleton<DataMgr>.Instance.lianduihongbao = int.Parse(json["data"]["weilingquhong"].ToString());

                // The UI refreshes run only after all fields are stored. PropChange gets 2 here, 1
                // from AddDaoJu and 0 from UseDaoJu.
                gameMgr.PropChange(2);
                withdrawalMgr.UpdateMoney();
                signMgr.UpdateSign();
                gameMgr.UpdateLianDui();
                hpMgr.UpdateTiLi();
            }
            else
            {
                Debug.Log("用户信息获取失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //签到
    public void Sign()
    {
        StartCoroutine(Sign(signurl));
    }
    /// <summary>
    /// Posts a daily sign-in with an empty form and an unsigned parameter part.
    /// </summary>
    IEnumerator Sign(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        string sign = publickey + timestamp + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        Dictionary<string, string> form = new Dictionary<string, string>();
        // The empty form still makes this a POST. The server identifies the player through the
        // Bearer token.
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("签到" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                // The day count is raised by one locally instead of refetched, so it stays in step
                // only if the server also added exactly one.
                Singleton<DataMgr>.Instance.signdays += 1;
                signMgr.UpdateSign();

                AndroidMgr.ShowAndroidMessage("签到成功");
            }
            else
            {
                Debug.Log("签到失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //获取题目
    public void Getquetion()
    {
        StartCoroutine(GetQuetion(getquetionurl));
    }
    /// <summary>
    /// Loads the next question into DataMgr: the type, the lines of text, the uuid and two answer
    /// strings reduced to ideographs. Then it asks the game to show it.
    /// </summary>
    IEnumerator GetQuetion(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        string sign = publickey + timestamp + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("获取题目" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                Singleton<DataMgr>.Instance.title = json["data"]["ptype"].ToString();
                // "mlist" is re-parsed from its JSON text into an array of objects, each with a
                // "title".
                JArray mlist = JArray.Parse(json["data"]["mlist"].ToString());
                // hangshu records how many lines follow.
                Singleton<DataMgr>.Instance.hangshu = mlist.Count;
                for (int i = 0; i < mlist.Count; i++)
                {
                    JObject jobject = JObject.Parse(mlist[i].ToString());
                    // content must already have at least mlist.Count slots, because indexing past
                    // its size throws.
                    Singleton<DataMgr>.Instance.content[i] = jobject["title"].ToString();
                }

                Singleton<DataMgr>.Instance.uuid = json["data"]["uuid"].ToString();
                // uuid is kept so TiJiaoQuetion can send it back with the player's choice.
                Singleton<DataMgr>.Instance.rightdaan = json["data"]["listchars"].ToString();
                Singleton<DataMgr>.Instance.choosedaan = json["data"]["listguidchars"].ToString();

                string tempS = "";
                for (int i = 0; i < Singleton<DataMgr>.Instance.rightdaan.Length; i++)
                {
                    // Only characters from U+4E00 to U+9FA5 (the main CJK ideograph block) are
                    // kept, which drops punctuation, quotes, letters and digits. For example,
                    // "A天,B地" becomes "天地".
                    if (Singleton<DataMgr>.Instance.rightdaan[i] >= 0x4e00 && Singleton<DataMgr>.Instance.rightdaan[i] <= 0x9fa5)
                    {
                        tempS = tempS + Singleton<DataMgr>.Instance.rightdaan[i];
                    }
                }
                Singleton<DataMgr>.Instance.rightdaan = tempS;

                tempS = "";
                for (int i = 0; i < Singleton<DataMgr>.Instance.choosedaan.Length; i++)
                {
                    if (Singleton<DataMgr>.Instance.choosedaan[i] >= 0x4e00 && Singleton<DataMgr>.Instance.choosedaan[i] <= 0x9fa5)
                    {
                        tempS = tempS + Singleton<DataMgr>.Instance.choosedaan[i];   
                    }
                }
                Singleton<DataMgr>.Instance.choosedaan = tempS;

                // NextAnswer is called after both answer strings are filtered, so it reads the
                // cleaned values.
                gameMgr.NextAnswer();
                Debug.Log(Singleton<DataMgr>.Instance.rightdaan);
                Debug.Log(Singleton<DataMgr>.Instance.choosedaan);
            }
            else
            {
                Debug.Log("获取题目失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //提交答案
    public void TijiaoQuetion()
    {
        StartCoroutine(TiJiaoQuetion(tijiaoquetionurl));
    }
    /// <summary>
    /// Submits the player's choice for the current question uuid and stores the streak values
    /// returned.
    /// </summary>
    IEnumerator TiJiaoQuetion(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        // "dati" sorts before "uuid", so parameter is "dati" + choose + "uuid" + uuid. The form
        // below carries the same two pairs.
        GetDictionaryString(new string[] { "dati","uuid" }, new string[] { Singleton<DataMgr>.Instance.choose, Singleton<DataMgr>.Instance.uuid});
        string sign = publickey + timestamp + nonce +parameter+ privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        Debug.Log(url + ":::" + Singleton<DataMgr>.Instance.choose + Singleton<DataMgr>.Instance.uuid);
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["dati"] = Singleton<DataMgr>.Instance.choose;
        form["uuid"] = Singleton<DataMgr>.Instance.uuid;
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("提交问题" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                // The streak counts come from the server reply and are not computed locally.
                Singleton<DataMgr>.Instance.liandui = int.Parse(json["data"]["liandui"].ToString());
                Singleton<DataMgr>.Instance.lianduihongbao = int.Parse(json["data"]["weilingquhongbao"].ToString());
                
                gameMgr.UpdateLianDui();
            }
            else
            {
                Debug.Log("提交问题失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //结束连对
    public void StopLianDui()
    {
        StartCoroutine(Optionnull(optionnullurl));
    }
    /// <summary>
    /// Tells the server the streak ended. On success the local streak is set to 0 instead of being
    /// read from the reply.
    /// </summary>
    IEnumerator Optionnull(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        string sign = publickey + timestamp + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        Dictionary<string, string> form = new Dictionary<string, string>();
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("中断连对" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                Singleton<DataMgr>.Instance.liandui = 0;

                gameMgr.UpdateLianDui();
            }
            else
            {
                Debug.Log("中断连对失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //扣体力
    public void KouTiLi()
    {
        StartCoroutine(Zqxbtili(zqxbtiliurl));
    }
    /// <summary>
    /// Deducts stamina on the server. On success the local value is reduced by a fixed 6 instead of
    /// being refetched.
    /// </summary>
    IEnumerator Zqxbtili(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        string sign = publickey + timestamp + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        Dictionary<string, string> form = new Dictionary<string, string>();
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("扣体力" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                Singleton<DataMgr>.Instance.tili -= 6;
                hpMgr.UpdateTiLi();
            }
            else
            {
                Debug.Log("扣体力失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //时间恢复体力
    public void GetTili()
    {
        // At 360 or more no request is made. Below that the server is asked for the time-restored
        // value.
        if (Singleton<DataMgr>.Instance.tili < 360)
        {
            StartCoroutine(GetTiLi(gettiliurl));
        }
        else
        {
            return;
        }
    }
    /// <summary>
    /// On success it overwrites tili and isshangxian with the server values. On a non-200 code it
    /// only logs, unlike the calls that show the message.
    /// </summary>
    IEnumerator GetTiLi(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        string sign = publickey + timestamp + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("时间恢复体力" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                Singleton<DataMgr>.Instance.tili = int.Parse(json["data"]["tili"].ToString());
                Singleton<DataMgr>.Instance.isshangxian = int.Parse(json["data"]["shangxian"].ToString());
                hpMgr.UpdateTiLi();
            }
            else
            {
                Debug.Log("更新体力失败" + message);
            }
        }
    }

    //广告恢复体力
    public void Gettiliguanggao()
    {
        // At 360 or more the player sees a message and no request is sent.
        if(Singleton<DataMgr>.Instance.tili >= 360)
        {
            AndroidMgr.ShowAndroidMessage("体力已达上限，无法领取");
            return;
        }
        // This check applies only through this method. CallBackHongBao case 2 starts
        // GetTiLiGuangGao directly and skips it.
        StartCoroutine(GetTiLiGuangGao(gettiliguanggaourl));
    }
    IEnumerator GetTiLiGuangGao(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        string sign = publickey + timestamp + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();
         
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("广告恢复体力" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                // Stamina is replaced with the server value instead of a local increment.
                Singleton<DataMgr>.Instance.tili = int.Parse(json["data"]["tili"].ToString());
                hpMgr.UpdateTiLi();
            }
            else
            {
                Debug.Log("更新广告体力失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //添加道具
    public void Adddaoju()
    {
        StartCoroutine(AddDaoJu(adddaojuurl));
    }
    /// <summary>
    /// Asks the server to add a prop. On success PropChange(1) updates the game without reading the
    /// reply data.
    /// </summary>
    IEnumerator AddDaoJu(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        string sign = publickey + timestamp + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        Dictionary<string, string> form = new Dictionary<string, string>();
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("获取道具" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                Debug.Log("道具获取成功");
                gameMgr.PropChange(1);
            }
            else
            {
                Debug.Log("获取道具失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //使用道具
    public void Usedaoju()
    {
        StartCoroutine(UseDaoJu(usedaojuurl));
    }
    /// <summary>
    /// Asks the server to consume a prop. On success PropChange(0) is called.
    /// </summary>
    IEnumerator UseDaoJu(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        string sign = publickey + timestamp + nonce + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        Dictionary<string, string> form = new Dictionary<string, string>();
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("使用道具" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                Debug.Log("道具使用成功");

                gameMgr.PropChange(0);
            }
            else
            {
                Debug.Log("签到失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //领取红包 1转盘 2体力 3道具 4分享
    public void CallBackHongBao(int rewardtype)
    {
        // Maps a reward callback to a request. 1, 4, 5, 6 and 7 become red-packet types 1 to 5, so
        // rewardtype 4 sends type 2. 2 restores stamina, 3 adds a prop, and any other value does
        // nothing.
        switch (rewardtype)
        {
            case 1:
                StartCoroutine(SetHongBaoGuangGao(sethongbaoguanggaourl, 1));
                break;
            case 2:
                StartCoroutine(GetTiLiGuangGao(gettiliguanggaourl));
                break;
            case 3:
                StartCoroutine(AddDaoJu(adddaojuurl));
                break;
            case 4:
                StartCoroutine(SetHongBaoGuangGao(sethongbaoguanggaourl, 2));
                break;
            case 5:
                StartCoroutine(SetHongBaoGuangGao(sethongbaoguanggaourl, 3));
                break;
            case 6:
                StartCoroutine(SetHongBaoGuangGao(sethongbaoguanggaourl, 4));
                break;
            case 7:
                StartCoroutine(SetHongBaoGuangGao(sethongbaoguanggaourl, 5));
                break;
            default:
                break;
        }
    }

    //领取红包
    IEnumerator SetHongBaoGuangGao(string url ,int type)
    {
        // Claims a red packet of the given type. On success it changes no local state; only a
        // failure is shown.
        Debug.Log("类型" + type);
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        // The single pair gives parameter "type" + type. For type 3 that is "type3", and the form
        // sends the same value.
        GetDictionaryString(new string[] { "type" }, new string[] { type.ToString() });
        string sign = publickey + timestamp + nonce + parameter + privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["type"] = type.ToString();
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            AndroidMgr.ShowAndroidMessage(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("领取红包" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code != 200)
            {
                Debug.Log("领取红包失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //获取用户是否成年认证
    public void GetModelantiobsession()
    {
        StartCoroutine(GetModelAntiobsession(getmodelantiobsessionurl));
    }
    /// <summary>
    /// Reads whether the account is adult and certified. An adult continues straight into the game;
    /// otherwise the native real-name flow starts.
    /// </summary>
    IEnumerator GetModelAntiobsession(string url)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        // The signed key is "ptype", but the value comes from DataMgr.yxtype, and the same value
        // goes in the query.
        GetDictionaryString(new string[] { "ptype" }, new string[] { Singleton<DataMgr>.Instance.yxtype.ToString()});
        string sign = publickey + timestamp + nonce +parameter+ privatekey;
        sign = Encryption(sign);
        url = theURL + url+"?ptype=" + Singleton<DataMgr>.Instance.yxtype.ToString();
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
            canvasMgr.CloseLoading();
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("获取用户是否成年" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code == 200)
            {
                // JToken.ToString on a JSON boolean gives "True" or "False", which bool.Parse
                // accepts because it ignores case.
                Singleton<DataMgr>.Instance.isadult = bool.Parse(json["data"]["isadult"].ToString());
                Singleton<DataMgr>.Instance.iscertification = bool.Parse(json["data"]["iscertification"].ToString());
                if (Singleton<DataMgr>.Instance.isadult)
                {
                    canvasMgr.CloseLoading();
                    canvasMgr.LoginSuccess();
                    LoginSuccess();
                }
                else
                {
                    canvasMgr.CloseLoading();
                    Debug.Log("去实名");
                    // normallogin is set true before the native flow starts. StopLogin sets it
                    // false, and DelayLogin reads it to choose the branch.
                    Singleton<DataMgr>.Instance.normallogin = true;
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // Starts the Android real-name step, which later calls ReadyToLogin or
                    // StopLogin.
                    jo.Call("RealnameLogin");
                }
            }
            else
            {
                // On a non-200 code the loading view left open by WxLogin is closed here.
                canvasMgr.CloseLoading();
                Debug.Log("获取用户是否成年失败" + message);
                AndroidMgr.ShowAndroidMessage(message);
            }
        }
    }

    //准备登录
    public void ReadyToLogin(string info)
    {
        
        // Native callback after real-name entry. info is passed on as the device value for
        // EditAntiobsession.
        StartCoroutine(DelayLogin(info));
    }
    IEnumerator DelayLogin(string device)
    {
        // The one-second wait lets a StopLogin call that arrives within that second set
        // normallogin to false before it is read.
        yield return new WaitForSeconds(1);
        Debug.Log("实名延迟登录" + Singleton<DataMgr>.Instance.normallogin);
        if (Singleton<DataMgr>.Instance.normallogin)
        {
            // The status update is started but not awaited. The game opens at once, whatever the
            // update's result.
            StartCoroutine(EditAntiobsession(editantiobsessionurl, device));
            canvasMgr.LoginSuccess();
            LoginSuccess();
        }
        else
        {
            // When StopLogin has cleared the flag, the anti-addiction panel opens instead of the
            // game.
            canvasMgr.FCM_ToOpen();
        }
    }

    //未成年回调
    public void StopLogin(string info)
    {
        // Clearing the flag sends any pending DelayLogin to its panel branch instead of logging
        // in.
        Singleton<DataMgr>.Instance.normallogin = false;
        Debug.Log("未成年回调" + Singleton<DataMgr>.Instance.normallogin);
        // info needs at least four comma-separated fields, for example "1,Title,dev,2". Fewer
        // fields throw IndexOutOfRangeException, and a non-numeric first or fourth field throws
        // FormatException.
        string[] tempS = info.Split(',');
        Singleton<DataMgr>.Instance.underagetype = int.Parse(tempS[0]);
        string gametitle = tempS[1];
        string device = tempS[2];
        Singleton<DataMgr>.Instance.logintype = int.Parse(tempS[3]);
        Debug.Log(Singleton<DataMgr>.Instance.underagetype + ":::" + gametitle + ":::" + device + ":::" + Singleton<DataMgr>.Instance.logintype);
        
        // The panel receives the title and device fields as given.
        canvasMgr.FCM_Open(gametitle, device);
    }

    //修改用户成年状态
    IEnumerator EditAntiobsession(string url, string device)
    {
        string timestamp = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        string nonce = Guid.NewGuid().ToString();
        // Sorted order is device, isadult, iscertification, ptype, so parameter is "device" +
        // device + "isadulttrueiscertificationtrueptype" + yxtype.
        GetDictionaryString(new string[] { "ptype", "isadult", "iscertification", "device" }, new string[] { Singleton<DataMgr>.Instance.yxtype.ToString(), "true", "true",device });
        string sign = publickey + timestamp + nonce + parameter+ privatekey;
        sign = Encryption(sign);
        url = theURL + url;
        Dictionary<string, string> form = new Dictionary<string, string>();
        form["ptype"] = Singleton<DataMgr>.Instance.yxtype.ToString();
        form["isadult"] = "true";
        form["iscertification"] = "true";
        form["device"] = device;
        UnityWebRequest request = UnityWebRequest.Post(url, form);
        request.SetRequestHeader("Authorization", "Bearer " + Singleton<DataMgr>.Instance.userToken);
        request.SetRequestHeader("secretid", publickey);
        request.SetRequestHeader("timespan", timestamp);
        request.SetRequestHeader("nonce", nonce);
        request.SetRequestHeader("sign", sign);

        yield return request.SendWebRequest();

        // A transport failure is only logged, because the game was already opened by DelayLogin.
        if (request.result == UnityWebRequest.Result.ConnectionError || request.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.Log(request.error);
        }
        else
        {
            string str = request.downloadHandler.text;
            Debug.Log("实名成功" + str);
            JObject json = JsonConvert.DeserializeObject<JObject>(str);
            int code = int.Parse(json["code"].ToString());
            string message = json["message"].ToString();
            if (code != 200)
            {
                AndroidMgr.ShowAndroidMessage(message);
                Debug.Log("实名修改失败");
            }
        }
    }
}
