using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of shared/JOBS.md, driven as a person drives the example.
public class JobTests : GameTest
{
    [Fact]
    public void Register_SavesTheAccountClosesThePanelAndLogsIn()
    {
        Run("click btn_MainRegister", "type RegisterPanel/input_Account 13800000000", "type RegisterPanel/input_Password password1",
            "type RegisterPanel/input_PasswordAgain password1", "type RegisterPanel/input_email a@b.com", "click RegisterPanel/btn_Register");
        Assert.Equal("13800000000", Data.UserAccount);
        Assert.Equal("password1", Data.UserPassward);
        Assert.False(Active("RegisterPanel"));
        // The account is checked in the log as well as in DataMgr, because registering goes
        // straight on to an account login.
        Assert.Contains("LoginWithAccount success", output.ToString());
    }

    [Fact]
    public void AccountLogin_SavesTheAccountAndEntersTheGame()
    {
        Account();
        Run("click btn_MainLogin", "type LoginPanel/input_Account 13800000000", "type LoginPanel/input_Password password1", "click LoginPanel/btn_Login");
        Assert.Equal("13800000000", Data.UserAccount);
        Assert.True(Active("canvas_game"));
        Assert.False(Active("LoginCanvas"));
    }

    [Fact]
    public void MainLogin_UsesTheSavedAccountOnASecondStartAndShowsLoadingWhileALoginRuns()
    {
        Run("click btn_MainLogin");
        Assert.True(Active("LoginPanel"));
        Account();
        Run("type LoginPanel/input_Account 13800000000", "type LoginPanel/input_Password password1");
        // Invoking onClick directly, rather than through Run, lets the test see LoadingPanel while
        // the login is still pending; Host.Settle then lets it finish.
        GameObject.Find("LoginPanel/btn_Login").GetComponent<Button>().onClick.Invoke();
        Assert.True(Active("LoadingPanel"));
        Host.Settle();
        // The check uses activeSelf because Active looks at activeInHierarchy, which a hidden
        // parent would also turn false; activeSelf shows the panel itself was switched off.
        Assert.False(GameObject.Find("LoadingPanel").activeSelf);

        Engine.Quit();
        // PlayerPrefs reloads only when path differs from the path it last loaded. Pointing it at
        // a copy therefore makes the restarted game read the file from disk instead of the cached
        // dictionary.
        string prefs = PlayerPrefs.path + ".copy"; // the saved file, as a new process would read it
        File.Copy(PlayerPrefs.path, prefs);
        PlayerPrefs.path = prefs;
        StartGame();
        Run("click btn_MainLogin");
        // On this second start the saved account logs in at once, so LoginPanel is never shown.
        Assert.False(GameObject.Find("LoginPanel").activeSelf);
        Assert.True(Active("canvas_game"));
    }

    [Fact]
    public void WeChatLogin_StoresTokenAndOpenidChecksAntiAddictionAndEntersTheGame()
    {
        Run("send GameManager WXLogin");
        Assert.Contains("[Android] WeChat login open", output.ToString());
        // The first callback stores the openid, but the new WeChat player is not an adult, so the
        // real-name check opens instead of the game.
        Run("send GameManager CallbackWxLogin CODE1");
        Assert.NotEmpty(Data.wxopenid);
        Assert.Contains("[Android] real-name check open", output.ToString());
        // The server keys WeChat players as "wx:" plus the openid. Marking that record adult lets
        // the same code pass the check on the second callback.
        server.Players["wx:" + Data.wxopenid].IsAdult = true;
        Run("send GameManager CallbackWxLogin CODE1");
        Assert.True(Active("canvas_game"));
        // The argument given to WXUninstall is logged as part of the message.
        Run("send GameManager WXUninstall 7");
        Assert.Contains("没有安装微信：7", output.ToString());
    }

    [Fact]
    public void VisitorLogin_EntersTheGame()
    {
        Visitor();
        Assert.True(Active("canvas_game"));
        // A new visitor starts at 360 stamina, which is the cap the stamina test runs into.
        Assert.Equal("360", Text("txt_TiLi"));
    }

    [Fact]
    public void DeviceLogin_EntersTheGame()
    {
        Run("send GameManager LoginToAndroidid");
        Assert.True(Active("canvas_game"));
        // Device login creates exactly one server player, and its key ends with the package name.
        Assert.EndsWith("com.yf.gujindaren", server.Players.Keys.Single());
    }

    [Fact]
    public void AntiAddiction_ReadyToLoginStoresAdultStatusAndEntersTheGame()
    {
        GameServer.Player player = LogIn(adult: false);
        Assert.Contains("[Android] real-name check open", output.ToString());
        Assert.False(Active("canvas_game"));
        // The wait of 1.1 s advances game time past one second before the result is checked.
        Run("send GameManager ReadyToLogin phone", "wait 1.1");
        Assert.True(player.IsAdult);
        Assert.Equal("phone", player.Device);
        Assert.True(Active("canvas_game"));
    }

    [Fact]
    public void AntiAddiction_AMinorSeesThePanelAgainAfterReadyToLogin()
    {
        LogIn(adult: false);
        // StopLogin takes comma-separated values: the second is shown as txt_FCMTitle and the
        // third as txt_FCMDevice.
        Run("send GameManager StopLogin 1,答题游戏,phone,1");
        Assert.True(Active("FCMPanel"));
        Assert.Equal("答题游戏", Text("txt_FCMTitle"));
        Assert.Equal("phone", Text("txt_FCMDevice"));
        // The panel is hidden by hand, so the assert that follows proves that ReadyToLogin opened
        // it again for a minor.
        GameObject.Find("FCMPanel").SetActive(false);
        Run("send GameManager ReadyToLogin phone", "wait 1.1");
        Assert.True(Active("FCMPanel"));
        Assert.False(Active("canvas_game"));
    }

    [Fact]
    public void PlayerData_IsShownAsTheServerSentIt()
    {
        GameServer.Player player = Visitor();
        player.Money = 12345;
        player.Amount = 3;
        player.SignDays = 2;
        player.LianDui = 4;
        player.WeiLingQuHong = 1;
        player.Tili = 300;
        // TiliTime is set to now, so no recovery over time changes the 300 that is shown.
        player.TiliTime = now;
        Run("send GameManager GetUserBasic");
        Assert.Equal("3", Text("txt_PropNub"));
        Assert.Equal("12345", Text("moneytext_game"));
        Assert.Equal("12345", Text("moneytext_tixian"));
        // 12345 shows as 约1.23元, which is 12345 divided by 10000 to two decimals.
        Assert.Equal("约1.23元", Text("moneytext"));
        // Sign boxes count from 0, so SignDays 2 marks signbox0 and signbox1 and leaves signbox2
        // unmarked.
        Assert.True(Active("signbox1/signed"));
        Assert.False(Active("signbox2/signed"));
        Assert.Equal("4", Text("txt_LianDui"));
        Assert.Equal("1", Text("txt_LianDuiHongBao"));
        Assert.Equal("300", Text("txt_TiLi"));
    }

    [Fact]
    public void Question_ShowsTitleLinesAndOnlyTheOptionCharacters()
    {
        Visitor();
        Run("send GameManager Getquetion");
        Assert.Equal("古诗填空", Text("txt_Title"));
        Assert.Equal("处处闻啼□", Text("txt_Content1"));
        Assert.Equal("", Text("txt_Content4"));
        Assert.Equal("鸟", Data.rightdaan);
        Assert.Equal("鸟虫雁鸡", Data.choosedaan);
        // Buttons show the characters of choosedaan in order, so index 1 of 鸟虫雁鸡 is 虫.
        Assert.Equal("虫", Text("btn_Option1/Text"));
        Assert.True(Active("btn_Option3"));
        // Only four options exist, so buttons 0 to 3 are shown and button 4 is hidden.
        Assert.False(Active("btn_Option4"));
    }

    [Fact]
    public void Answer_ARightOneRaisesTheStreakAndAWrongOneEndsIt()
    {
        Visitor(); // 床前□□光: 明月
        // The first character chosen is shown in txt_Choose until the answer is complete.
        Run("click btn_Option0");
        Assert.Equal("明", Text("txt_Choose"));
        Assert.Contains("[audio] audio_source plays audio_choose", output.ToString());
        Run("click btn_Option2");
        Assert.Contains("[audio] audio_source plays audio_right", output.ToString());
        Assert.Equal("1", Text("txt_LianDui"));
        Assert.Equal("1", Text("txt_LianDuiHongBao"));
        // The next question is 处处闻啼□, and option 1 (虫) is wrong, so the streak drops from 1 to 0.
        Run("send GameManager Getquetion", "click btn_Option1"); // 虫 for 鸟
        Assert.Contains("[audio] audio_source plays audio_error", output.ToString());
        Assert.Equal("0", Text("txt_LianDui"));
    }

    [Fact]
    public void StopLianDui_SetsTheStreakTo0()
    {
        GameServer.Player player = Visitor();
        Run("click btn_Option0", "click btn_Option2");
        Assert.Equal("1", Text("txt_LianDui"));
        Run("send GameManager StopLianDui");
        Assert.Equal("0", Text("txt_LianDui"));
        // The streak is reset on the server record as well as on screen.
        Assert.Equal(0, player.LianDui);
    }

    [Fact]
    public void Sign_OnceADay()
    {
        Visitor();
        Run("send GameManager Sign");
        Assert.True(Active("signbox0/signed"));
        Assert.Contains("[toast] 签到成功", output.ToString());
        // A second sign on the same server day is refused and leaves signbox1 unmarked; moving
        // server.Now one day ahead allows the next sign.
        Run("send GameManager Sign");
        Assert.Contains("[toast] 今天已经签到过了", output.ToString());
        Assert.False(Active("signbox1/signed"));
        server.Now = () => now.AddDays(1);
        Run("send GameManager Sign");
        Assert.True(Active("signbox1/signed"));
    }

    [Fact]
    public void Stamina_TakenRecoveredByTimeAndByAnAdUpToTheCap()
    {
        GameServer.Player player = Visitor();
        Run("send GameManager GetTili", "send GameManager Gettiliguanggao");
        Assert.DoesNotContain("时间恢复体力", output.ToString());
        Assert.Contains("[toast] 体力已达上限，无法领取", output.ToString());
        Run("send GameManager KouTiLi", "send GameManager KouTiLi");
        // Two KouTiLi calls take 360 down to 348, so each call costs 6.
        Assert.Equal("348", Text("txt_TiLi"));
        server.Now = () => now.AddMinutes(6.5);
        Run("send GameManager GetTili");
        // With the server clock 6.5 minutes later, GetTili raises 348 to 354.
        Assert.Equal("354", Text("txt_TiLi"));
        Run("send GameManager Gettiliguanggao");
        // An ad at 354 brings stamina back to the 360 cap; at the cap the same ad was refused
        // earlier.
        Assert.Equal("360", Text("txt_TiLi"));
        player.Tili = 5;
        // 5 is below the 6 that one KouTiLi takes, so the call is refused.
        Run("send GameManager KouTiLi");
        Assert.Contains("[toast] 体力不足", output.ToString());
    }

    [Fact]
    public void Props_AddedAndUsedButNotBelowNone()
    {
        Visitor();
        Run("send GameManager Adddaoju");
        Assert.Equal("1", Text("txt_PropNub"));
        Run("send GameManager Usedaoju");
        Assert.Equal("0", Text("txt_PropNub"));
        Run("send GameManager Usedaoju");
        Assert.Contains("[toast] 道具数量不足", output.ToString());
        Assert.Equal("0", Text("txt_PropNub"));
    }

    [Fact]
    public void AdRewards_StaminaAPropOrARedPacketOfEachType()
    {
        GameServer.Player player = Visitor();
        player.Tili = 250;
        player.TiliTime = now;
        // Ad reward types 1 to 7 are each sent once, starting from 250 stamina with TiliTime at
        // now so no recovery over time interferes.
        for (int n = 1; n <= 7; n++) Run("send GameManager CallBackHongBao " + n);
        // Five of the seven types add red-packet money, summing to 2100.
        Assert.Equal(100 + 200 + 300 + 500 + 1000, player.Money);
        Assert.Equal("1", Text("txt_PropNub"));
        // One type adds a prop and one adds 60 stamina: 250 becomes 310.
        Assert.Equal("310", Text("txt_TiLi"));
    }

    [Fact]
    public void Withdrawal_MarksTheChosenAmountAndRefuses()
    {
        Visitor();
        Run("send GameManager ChooseWithdrawal 3", "send GameManager Withdrawal");
        Image[] amounts = Enumerable.Range(0, 7).Select(i => GameObject.Find("btn_Withdrawal" + i).GetComponent<Image>()).ToArray();
        // Color has no Equals of its own, so Assert.Equal compares the four floats through
        // ValueType.Equals.
        Assert.Equal(Color.yellow, amounts[3].color);
        Assert.All(amounts.Where((image, i) => i != 3), image => Assert.Equal(Color.white, image.color));
        Assert.Contains("[toast] 未满足提现条件", output.ToString());
    }

    [Fact]
    public void Sound_BgmSwitchesAndEffectsPlayOnlyWhileOn()
    {
        AudioSource bgm = GameObject.Find("audio_BGM").GetComponent<AudioSource>();
        // Background music plays from the start, so the first BGM toggle stops it and the second
        // starts it again.
        Run("send GameManager BGM");
        Assert.False(bgm.isPlaying);
        Run("send GameManager BGM");
        Assert.True(bgm.isPlaying);
        // With issource off, none of the three effects logs a play line.
        Data.issource = false;
        Run("send GameManager Audio_Choose", "send GameManager Audio_Right", "send GameManager Audio_Error");
        Assert.DoesNotContain("audio_source plays", output.ToString());
        Data.issource = true;
        Run("send GameManager Audio_Error");
        Assert.Contains("audio_source plays audio_error", output.ToString());
    }

    [Fact]
    public void FrameAnimation_ShowsOneSpritePerIntervalLoopsOrStops()
    {
        FrameAnimtion3D animation = GameObject.Find("LoadingPanel").GetComponent<FrameAnimtion3D>();
        Image image = animation.GetComponent<Image>();
        // Broadcasting ShowLoadingCanvas starts the loading animation; the frame of 0 then begins
        // its timing.
        EventCenter.Broadcast(EventType.ShowLoadingCanvas, true);
        Engine.Frame(0);
        Engine.Frame(0.25f);
        Assert.Equal("loading1", image.sprite.name);
        Engine.Frame(0.6f);
        Engine.Frame(0.1f);
        // After 0.25 s the sprite is loading1, and after 0.95 s it is back to loading0, so the
        // sequence has wrapped around.
        Assert.Equal("loading0", image.sprite.name);
        animation.isLoop = false;
        Engine.Frame(0.8f);
        Engine.Frame(0.25f);
        // With looping off, another 1.05 s still leaves loading0 showing.
        Assert.Equal("loading0", image.sprite.name);
    }

    [Fact]
    public void Drag_LogsAaa()
    {
        // Dragging test/e calls the BeginDrag listener of that object's EventTrigger, which logs
        // "aaa".
        Run("drag test/e");
        Assert.Contains("aaa", output.ToString());
    }

    [Fact]
    public void HttpWork_DownloadsATextureAndKeepsIsConnectCurrent()
    {
        byte[] png = { 0x89, 0x50, 0x4E, 0x47 };
        TcpListener image = new TcpListener(IPAddress.Loopback, 0);
        image.Start();
        // A one-shot server on a loopback port chosen by the system reads one request and answers
        // with a fixed 200 response that carries the four bytes.
        Task.Run(() =>
        {
            using (TcpClient client = image.AcceptTcpClient())
            {
                client.GetStream().Read(new byte[4096]);
                client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 4\r\nConnection: close\r\n\r\n").Concat(png).ToArray());
            }
        });
        Texture2D texture = null;
        HttpWork work = UnitySingleton<HttpWork>.Instance;
        work.NetGetTexture("http://127.0.0.1:" + ((IPEndPoint)image.LocalEndpoint).Port + "/head.png", t => texture = t);
        Host.Settle();
        image.Stop();
        // Texture2D keeps the downloaded bytes undecoded, so they must match the bytes sent
        // exactly.
        Assert.Equal(png, texture.GetRawTextureData());

        bool online = Application.internetReachability != NetworkReachability.NotReachable;
        // The test follows the machine's real network state, so it holds whether the machine is
        // online or offline. isConnect starts out wrong, and StartCoroutine corrects it at once.
        work.isConnect = !online;
        work.StartCoroutine(work.CheckNet());
        Assert.Equal(online, work.isConnect);
        work.isConnect = !online;
        // Set wrong again, the flag survives 1.5 s but is corrected by 2.5 s, so the repeated
        // check comes later than 1.5 s and no later than 2.5 s.
        Run("wait 1.5");
        Assert.Equal(!online, work.isConnect);
        Run("wait 1");
        Assert.Equal(online, work.isConnect);
    }
}
