using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program anew: a server stand-in of its own with a fixed clock, empty prefs, the example's scene
// and a first frame; what is logged is kept in output.
public abstract class GameTest : IDisposable
{
    protected readonly GameServer server = GameServer.Start(0);
    protected readonly StringWriter output = new StringWriter();
    protected readonly DateTime now = DateTime.Now;

    protected GameTest()
    {
        server.Now = () => now;
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        WebURL.BaseURL = server.BaseURL;
        Console.SetOut(output);
        StartGame();
    }

    protected void StartGame()
    {
        typeof(Singleton<DataMgr>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Host.Layout();
        Engine.Frame(0);
    }

    public void Dispose()
    {
        Engine.Quit();
        server.Dispose();
    }

    protected static DataMgr Data { get { return Singleton<DataMgr>.Instance; } }
    protected static void Run(params string[] lines) { foreach (string line in lines) Host.Execute(line); }
    protected static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
    protected static bool Active(string path) { return GameObject.Find(path).activeInHierarchy; }

    // an account registered on the server, and its player
    protected GameServer.Player Account(string account = "13800000000", bool adult = true)
    {
        UnitySingleton<HttpMgr>.Instance.RegisterWithAccount(account, "password1", "password1", "a@b.com", (isSuccess, info) => { });
        Host.Settle();
        GameServer.Player player = server.Players["account:" + account];
        player.IsAdult = adult;
        return player;
    }

    // logs in with the saved account
    protected GameServer.Player LogIn(bool adult = true)
    {
        GameServer.Player player = Account(adult: adult);
        Data.UserAccount = "13800000000";
        Data.UserPassward = "password1";
        Run("click btn_MainLogin");
        return player;
    }

    // a visitor in the game
    protected GameServer.Player Visitor()
    {
        Run("send GameManager VisitorsLogin");
        return server.Players.Values.Single();
    }
}
