/*
 * Keeps shared session and player state in one process-wide object, reached through
 * DataMgr.Instance. Other code reads and writes its public fields directly; for example, HttpMgr
 * stores the login token in userToken. Only the account and password persist between runs, because
 * those two go through PlayerPrefs instead of fields.
 */
using UnityEngine;

public class DataMgr : Singleton<DataMgr>
{
    public bool isvisitor = false;
    public bool isredmode = false;
    //是否是游客
    public string userToken;
    public string wxcode;
    public string wxopenid;
    public string mac;
    public string androidid;
    public string headimg;
    public string nickname;
    /// <summary>
    /// Every get and set goes straight to PlayerPrefs, so the value survives restarts. A key that
    /// was never set reads back as an empty string.
    /// </summary>
    public string UserAccount
    {
        get { return PlayerPrefs.GetString("UserAccount",""); }
        set { PlayerPrefs.SetString("UserAccount",value); }
    }
    public string UserPassward
    {
        get { return PlayerPrefs.GetString("UserPassward", ""); }
        set { PlayerPrefs.SetString("UserPassward", value); }
    }

    public string appid;
    public int logdays;
    public int totalamount;
    public int tili;
    public int isshangxian;
    public int signdays;
    public int propnub;
    public int money;
    public int liandui;
    public int lianduihongbao;
    public int posnub;
    public bool isadult = false;
    //是否已经成年
    public bool iscertification = false;
    //是否已经实名认证
    public bool normallogin = false;
    //是否已经正常登录过
    public int underagetype = 0;  //跳过成年弹框/未满18岁按钮文字限制操作类型.0普通1.可继续游戏时间.2.学习状态持续时间.3.离线状态持续时间
    public int logintype;
    //上次登录方式 1；账号登录 2，微信登录(test)
    // 防沉迷系统时间    200422 add beg 
    public int lasttime_mm;  //[mm]    [0 - 59]  
    public int lasttime_ss;  //[ss]    [0 - 59] 
    public int nowtime_mm;
    public int nowtime_ss;
    public int passtime;// 与服务器误差
    public string title;
    public int hangshu;
    public string uuid;
    public string rightdaan;
    public string choosedaan;
    public string choose;
    public int waittime = 480;
    /// <summary>
    /// Starts from the same WebURL.GAME_TAG that HttpMgr sends as the "ptype" request parameter.
    /// </summary>
    public int yxtype = WebURL.GAME_TAG;
    public bool isbgm = true;
    public bool issource = true;
    /// <summary>
    /// Has six fixed slots, and each one stays null until something assigns it.
    /// </summary>
    public string[] content = new string[6];
    public bool isclick = false;
    public DataMgr()
    {
    }
}
