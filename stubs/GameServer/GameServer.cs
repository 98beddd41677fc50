// Stand-in for the game's server: answers the account, login, anti-addiction and player requests that the game
// sends, from players kept in memory (and in a file between starts, where one is given), on 127.0.0.1 only.
// Every answer is JSON {code, message, data}; code 200 is success. Request signatures are not checked.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServer : IDisposable
{
    public class Player
    {
        public string PasswordMd5, Email, Nickname, Device;
        public bool IsAdult, IsCertification;
        public int LogDays, TotalAmount, Tili = MaxTili, SignDays, Amount, Money, LianDui, WeiLingQuHong, Questions;
        public DateTime TiliTime, LastSign, LastLogin;
    }

    public const int MaxTili = 360;
    const int AdTili = 60;
    const string PasswordSalt = "<PASSWORD_SALT>"; // the salt that HttpMgr adds before it hashes a password
    static readonly int[] HongBao = { 0, 100, 200, 300, 500, 1000 }; // money for a red packet of type 1..5

    public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
    public Func<DateTime> Now = () => DateTime.Now;
    public string BaseURL { get; }
    readonly Dictionary<string, string> tokens = new Dictionary<string, string>(); // token: player
    readonly Dictionary<string, string> answers = new Dictionary<string, string>(); // question uuid: its characters
    readonly JArray questions = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "questions.json")));
    readonly HttpListener listener = new HttpListener();
    readonly string storePath;

    // port 0: a free one
    public static GameServer Start(int port, string storePath = null) { return new GameServer(port, storePath); }

    GameServer(int port, string storePath)
    {
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        BaseURL = "http://127.0.0.1:" + port;
        this.storePath = storePath;
        if (storePath != null && File.Exists(storePath))
            Players = JsonConvert.DeserializeObject<Dictionary<string, Player>>(File.ReadAllText(storePath));
        listener.Prefixes.Add(BaseURL + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Dispose() { listener.Close(); }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; } // closed
            NameValueCollection args = HttpUtility.ParseQueryString(context.Request.Url.Query);
            if (context.Request.HasEntityBody)
                args.Add(HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd()));
            int status = 200;
            JObject answer;
            lock (Players)
            {
                try { answer = Answer(context.Request.Url.AbsolutePath, args, context.Request.Headers["Authorization"], ref status); }
                catch (Exception e) { status = 500; answer = Reply(500, e.Message); }
                if (storePath != null) File.WriteAllText(storePath, JsonConvert.SerializeObject(Players));
            }
            byte[] body = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    JObject Answer(string path, NameValueCollection q, string authorization, ref int status)
    {
        switch (path)
        {
            case "/api/secret/Register":
                if (Players.ContainsKey("account:" + q["username"])) return Reply(400, "该账号已被注册");
                if (q["password"] != q["repassword"]) return Reply(400, "两次密码输入不一致");
                Players["account:" + q["username"]] = new Player { PasswordMd5 = Md5(q["password"] + PasswordSalt), Email = q["email"], Nickname = q["nickname"] };
                return Reply(200, "注册成功");
            case "/api/secret/Login":
                if (!Players.TryGetValue("account:" + q["username"], out Player account) || account.PasswordMd5 != q["password"])
                    return Reply(400, "账号或密码错误");
                return Login("account:" + q["username"], null);
            case "/api/secret/Wxlogin":
                string openid = Md5("wx" + q["code"]).ToLowerInvariant();
                return Login("wx:" + openid, new JObject { ["openid"] = openid });
            case "/api/secret/Visitorslogin":
            case "/api/secret/loginToAndroidid":
                return Login("device:" + q["androidid"], null);
        }

        // the rest is for a player who has logged in
        string token = authorization != null && authorization.StartsWith("Bearer ") ? authorization.Substring(7) : "";
        if (!tokens.TryGetValue(token, out string key))
        {
            status = 401;
            return Reply(401, "请先登录");
        }
        Player p = Players[key];
        Recover(p);
        switch (path)
        {
            case "/api/secret/GetModelAntiobsession":
                return Reply(200, "成功", new JObject { ["isadult"] = p.IsAdult, ["iscertification"] = p.IsCertification });
            case "/api/secret/EditAntiobsession":
                p.IsAdult = bool.Parse(q["isadult"]);
                p.IsCertification = bool.Parse(q["iscertification"]);
                p.Device = q["device"];
                return Reply(200, "修改成功");
            case "/youxithree/getUserbasic":
                return Reply(200, "成功", new JObject
                {
                    ["headimg"] = "", ["nickname"] = p.Nickname, ["logdays"] = p.LogDays, ["totalamount"] = p.TotalAmount,
                    ["tili"] = p.Tili, ["signshu"] = p.SignDays, ["syminutes"] = MaxTili - p.Tili, ["amount"] = p.Amount,
                    ["money"] = p.Money, ["liandui"] = p.LianDui, ["weilingquhong"] = p.WeiLingQuHong,
                });
            case "/youxithree/setZqxbsing":
                if (p.LastSign.Date == Now().Date) return Reply(400, "今天已经签到过了");
                p.LastSign = Now();
                p.SignDays++;
                return Reply(200, "签到成功");
            case "/youxithree/getquetion":
                JToken question = questions[p.Questions++ % questions.Count];
                string uuid = Guid.NewGuid().ToString();
                answers[uuid] = (string)question["answer"];
                return Reply(200, "成功", new JObject
                {
                    ["ptype"] = question["ptype"],
                    ["mlist"] = new JArray(question["lines"].Take(6).Select(line => new JObject { ["title"] = line })),
                    ["uuid"] = uuid,
                    ["listchars"] = new JArray(((string)question["answer"]).Select(c => c.ToString())),
                    ["listguidchars"] = new JArray(((string)question["options"]).Select(c => c.ToString())),
                });
            case "/youxithree/addzqxbdtlog":
                if (!answers.TryGetValue(q["uuid"] ?? "", out string right)) return Reply(400, "题目不存在");
                if (q["dati"] == right)
                {
                    p.LianDui++;
                    p.WeiLingQuHong++;
                }
                else p.LianDui = 0;
                return Reply(200, "成功", new JObject { ["liandui"] = p.LianDui, ["weilingquhongbao"] = p.WeiLingQuHong });
            case "/youxithree/optionnull":
                p.LianDui = 0;
                return Reply(200, "成功");
            case "/youxithree/zqxbtili":
                if (p.Tili < 6) return Reply(400, "体力不足");
                p.Tili -= 6;
                return Reply(200, "成功");
            case "/youxithree/gettili":
                return Reply(200, "成功", new JObject { ["tili"] = p.Tili, ["shangxian"] = p.Tili >= MaxTili ? 1 : 0 });
            case "/youxithree/gettiliguangao":
                p.Tili = Math.Min(MaxTili, p.Tili + AdTili);
                return Reply(200, "成功", new JObject { ["tili"] = p.Tili });
            case "/youxithree/adddaoju":
                p.Amount++;
                return Reply(200, "成功");
            case "/youxithree/usedaoju":
                if (p.Amount == 0) return Reply(400, "道具数量不足");
                p.Amount--;
                return Reply(200, "成功");
            case "/youxithree/sethongbaoguanggao":
                int.TryParse(q["type"], out int type);
                if (type < 1 || type >= HongBao.Length) return Reply(400, "红包类型错误");
                p.Money += HongBao[type];
                p.TotalAmount += HongBao[type];
                return Reply(200, "领取成功");
        }
        status = 404;
        return Reply(404, "没有这个接口");
    }

    // a new token for the player, who is made on first use
    JObject Login(string key, JObject data)
    {
        if (!Players.TryGetValue(key, out Player p)) Players[key] = p = new Player { Nickname = "玩家" + Players.Count };
        if (p.LastLogin.Date != Now().Date) p.LogDays++;
        p.LastLogin = Now();
        string token = Guid.NewGuid().ToString("N");
        tokens[token] = key;
        data = data ?? new JObject();
        data["token"] = token;
        return Reply(200, "登录成功", data);
    }

    // one stamina a minute, up to the cap
    void Recover(Player p)
    {
        if (p.Tili >= MaxTili)
        {
            p.TiliTime = Now();
            return;
        }
        int minutes = (int)(Now() - p.TiliTime).TotalMinutes;
        p.Tili = Math.Min(MaxTili, p.Tili + minutes);
        p.TiliTime = p.TiliTime.AddMinutes(minutes);
    }

    static JObject Reply(int code, string message, JObject data = null)
    {
        return new JObject { ["code"] = code, ["message"] = message, ["data"] = data };
    }

    static string Md5(string text)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }
}
