/*
 * Sends signed HTTP GET and POST requests and texture downloads as coroutines on one scene object,
 * and polls network reachability. NetGet and NetPost turn the key and value arrays into a
 * key-sorted dictionary. They then start a coroutine that adds secretid, timespan, nonce and sign
 * headers, waits for the reply and passes its body to the callback. Connection and protocol errors
 * reach the callback as a JSON string with code and message fields, so callers parse one format.
 * CheckNet updates isConnect every two seconds until OnApplicationQuit clears isOpen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Networking;
using System.Linq;
using System.Security.Cryptography;
using System.Text;


using Newtonsoft.Json.Linq;

public class HttpWork : UnitySingleton<HttpWork>
{
    bool isOpen = true;//线程开关
    public bool isConnect = true;
    public delegate void EventCallBack<T>(T arg1);

    /// <summary>
    /// Here the parameters only feed the signature. Get adds no query string or body, so the URL
    /// must already carry them.
    /// </summary>
    public void NetGet(string url, string headerName, string headerContent, string[] keys, string[] values, EventCallBack<string> getCallBack)
    {
        Dictionary<string, string> parameters = GetDictionaryString(keys, values);
        StartCoroutine(Get(url, headerName, headerContent, parameters, getCallBack));
    }

    /// <summary>
    /// 发送Get请求
    /// </summary>
    /// <param name="url">请求的URL</param>
    /// <param name="headerName">请求头键值</param>
    /// <param name="headerContent">请求头内容</param>
    /// <returns>The get.</returns>
    /// <param name="getCallBack">回调方法（请求以后的回调）</param>
    IEnumerator Get(string url, string headerName, string headerContent, Dictionary<string, string> parameters, EventCallBack<string> getCallBack)
    {

        UnityWebRequest www = UnityWebRequest.Get(url);
        if (headerName != null && headerContent != null)
            www.SetRequestHeader(headerName, headerContent);

        www.SetRequestHeader("secretid", WebURL.PublicKey);
        // Whole seconds since the Unix epoch in UTC. Ticks are 100-nanosecond units, so dividing
        // by TicksPerSecond drops the fraction.
        string timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        www.SetRequestHeader("timespan", timespan);
        // A new GUID per request gives each signature its own nonce.
        string nonce = System.Guid.NewGuid().ToString();
        www.SetRequestHeader("nonce", nonce);

        // Joins each key and value with no separators in sorted key order, so {b:2, a:1} gives
        // "a1b2" whatever order the caller listed them in.
        string parameterStr = "";
        if (parameters != null)
        {
            foreach (var item in parameters)
            {
                parameterStr += item.Key + item.Value;
            }
        }
        // Signs with MD5 over the public key, timestamp, nonce, parameter string and private key,
        // joined in exactly this order. Any change to the order changes every sign.
        string sign = WebURL.PublicKey + timespan + nonce + parameterStr + WebURL.PrivateKey;
        sign = UserMd5(sign);
        www.SetRequestHeader("sign", sign);
        yield return www.SendWebRequest();
        // On failure the callback gets JSON built from responseCode, which is 0 when no HTTP
        // response arrived. Callers therefore see a non-200 code rather than an unparseable body.
        if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.LogError(www.error);
            getCallBack(new JObject { ["code"] = www.responseCode, ["message"] = www.error }.ToString());
        }
        else
        {
            getCallBack(www.downloadHandler.text);
        }
        www.Dispose();
    }


    /// <summary>
    /// Signs the same way as Get, but the fields also travel in the form body. The sign covers the
    /// sorted dictionary, not the order in which fields were added to the form.
    /// </summary>
    IEnumerator Post(string url, string headerName, string headerContent, WWWForm w, Dictionary<string, string> parameters, EventCallBack<string> getCallBack)
    {
        UnityWebRequest www = UnityWebRequest.Post(url, w);
        if (headerName != null && headerContent != null)
            www.SetRequestHeader(headerName, headerContent);
        www.SetRequestHeader("secretid", WebURL.PublicKey);
        string timespan = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond).ToString();
        www.SetRequestHeader("timespan", timespan);
        string nonce = System.Guid.NewGuid().ToString();
        www.SetRequestHeader("nonce", nonce);
        string parameterStr = "";
        if (parameters != null)
        {
            foreach (var item in parameters)
            {
                parameterStr += item.Key + item.Value;
            }
        }
        string sign = WebURL.PublicKey + timespan + nonce + parameterStr + WebURL.PrivateKey;
        sign = UserMd5(sign);
        www.SetRequestHeader("sign", sign);
        yield return www.SendWebRequest();
        if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.LogError(www.error);
            Debug.LogError(url);
            getCallBack(new JObject { ["code"] = www.responseCode, ["message"] = www.error }.ToString());
        }
        else
        {
            getCallBack(www.downloadHandler.text);
        }
        www.Dispose();
    }

    /// <summary>
    /// 发送Post请求
    /// </summary>
    /// <param name="url">请求的URL</param>
    /// <param name="headerName">请求头键值</param>
    /// <param name="headerContent">请求头内容</param>
    /// <param name="keys">键名，一一对应，严格要按照文档来</param>
    /// <param name="values">值名，一一对应，严格要按照文档来</param>
    /// <param name="getCallBack">回调方法（请求以后的回调）</param>
    public void NetPost(string url, string headerName, string headerContent, string[] keys, string[] values, EventCallBack<string> getCallBack)
    {
        Dictionary<string, string> parameters = GetDictionaryString(keys, values);
        WWWForm formData = new WWWForm();
        // When the key and value counts differ, the method only logs. No request is sent and the
        // callback never fires.
        if (keys.Length == values.Length)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                formData.AddField(keys[i], values[i]);

            }
            StartCoroutine(Post(url, headerName, headerContent, formData, parameters, getCallBack));
        }
        else
        {
            Debug.LogError("键值的数量不一致！");
        }
    }



    /// <summary>
    /// 通过GET请求一个URL，返回获取的Texture2D
    /// </summary>
    /// <param name="url">URL</param>
    /// <param name="getCallBack">获取到Texture2D以后的回调</param>
    public void NetGetTexture(string url, EventCallBack<Texture2D> getCallBack)
    {
        StartCoroutine(GetTexture(url, getCallBack));
    }


    /// <summary>
    /// 下载图片的协程
    /// </summary>
    /// <returns></returns>
    /// <param name="url">Url.</param>
    /// <param name="getCallBack">返回图片的内容</param>
    IEnumerator GetTexture(string url, EventCallBack<Texture2D> getCallBack)
    {
        // The true argument makes the downloaded texture readable. On failure the method only logs
        // and never calls the callback.
        UnityWebRequest wr = new UnityWebRequest(url);
        DownloadHandlerTexture texDl = new DownloadHandlerTexture(true);
        wr.downloadHandler = texDl;

        yield return wr.SendWebRequest();

        if (wr.result == UnityWebRequest.Result.ConnectionError || wr.result == UnityWebRequest.Result.ProtocolError)
        {
            Debug.LogError(wr.error);
        }
        else
        {
            getCallBack(texDl.texture);
        }
        wr.Dispose();
    }

    public void SetError(JObject data)
    {
    }

    void Start()
    {
    }

    //检查网络状态，在后台运行
    /// <summary>
    /// 获取网络状态（当前是wifi还是数据）
    /// </summary>
    /// <returns></returns>
    int GetNetType()
    {
        NetworkReachability net = Application.internetReachability;
        switch (net)
        {
            case NetworkReachability.NotReachable:
                return 0;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return 1;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return 2;
        }
        return 3;
    }

    /// <summary>
    /// 每隔2秒循环检查一次是否联网
    /// </summary>
    /// <returns></returns>
    public IEnumerator CheckNet()
    {
        while (isOpen)
        {
            int ret = GetNetType();
            if (ret == 0)
            {
                if (isConnect)
                {
                    isConnect = false;
                }
            }
            else if (ret == 1 || ret == 2)
            {
                if (!isConnect)
                {
                    isConnect = true;
                }
            }
            yield return new WaitForSeconds(2f);  //检查网络频率
        }
    }

    void OnApplicationQuit()
    {
        isOpen = false; //线程退出
    }


    /// <summary>
    /// 进行MD5加密（不可逆的加密格式）
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string UserMd5(string str)
    {
        // Formats each of the 16 hash bytes as two uppercase hex digits, giving a 32-character
        // string.
        StringBuilder sb = new StringBuilder();
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(str));
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// 转换字符串键值对列表
    /// </summary>
    /// <returns>The one string.</returns>
    /// <param name="keys">字符串的键.</param>
    /// <param name="values">字符串的值.</param>
    public Dictionary<string, string> GetDictionaryString(string[] keys, string[] values)
    {
        // Returns null when the counts differ. NetGet passes that null on, and Get then signs with
        // an empty parameter string.
        if (keys.Length != values.Length)
        {
            Debug.LogError("字典的键值数量不一致！");
            return null;
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        for (int i = 0; i < keys.Length; i++)
        {
            // Add throws on a duplicate key, so each key may appear only once.
            parameters.Add(keys[i], values[i]);
        }

        // Builds a new dictionary in key order. The signing loops depend on enumeration following
        // that insertion order.
        return parameters.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);
    }
}
