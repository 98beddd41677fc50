// The engine's part for this game in place of a Unity scene: lays out the objects that the scene would hold, with
// the fields their scripts take filled in, and carries out a person's console commands. The tests use it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public const string Usage = "commands: click PATH, type PATH [TEXT], send OBJECT METHOD [ARG], drag PATH, wait SECONDS, show, quit";

    // the scene: each object is named after the field that takes it, under a parent named after the script
    public static void Layout()
    {
        List<GameObject> roots = new List<GameObject>();
        Func<string, GameObject> root = name =>
        {
            roots.Add(Make(name, null, false)); // the fields are filled before any Awake, as when a scene loads
            return roots.Last();
        };

        GameObject gameManager = root("GameManager");
        gameManager.tag = "GameManager";
        gameManager.AddComponent<HttpManager>();
        GameObject loginCanvasObj = root("LoginCanvas");
        GameObject canvasGame = root("canvas_game");

        GameMgr gameMgr = Fill(gameManager.AddComponent<GameMgr>(), Make("GameMgr", canvasGame));
        gameMgr.txt_Content = Enumerable.Range(0, 6).Select(i => Make("txt_Content" + i, gameMgr.txt_Title.transform.parent.gameObject).AddComponent<Text>()).ToArray();
        gameMgr.btn_Option = Enumerable.Range(0, 8).Select(i =>
        {
            Button option = Make("btn_Option" + i, gameMgr.txt_Title.transform.parent.gameObject).AddComponent<Button>();
            Make("Text", option.gameObject).AddComponent<Text>();
            return option;
        }).ToArray();

        GameObject signGroup = Make("SignMgr", canvasGame);
        gameManager.AddComponent<SignMgr>().signbox = Enumerable.Range(0, 7).Select(i =>
        {
            GameObject box = Make("signbox" + i, signGroup);
            foreach (string child in new[] { "bg", "day", "reward" }) Make(child, box);
            Make("signed", box, false);
            return box;
        }).ToArray();

        CanvasMgr canvasMgr = gameManager.AddComponent<CanvasMgr>();
        canvasMgr.canvas_login = loginCanvasObj;
        canvasMgr.canvas_game = canvasGame;
        canvasMgr.FCMPanel = Make("FCMPanel", root("CanvasMgr"), false);
        Fill(canvasMgr, canvasMgr.FCMPanel);

        Fill(gameManager.AddComponent<HPMgr>(), Make("HPMgr", canvasGame));
        WithdrawalMgr withdrawalMgr = Fill(gameManager.AddComponent<WithdrawalMgr>(), Make("WithdrawalMgr", canvasGame));
        withdrawalMgr.withdrawal_btnall = Make("withdrawal_btnall", withdrawalMgr.moneytext.transform.parent.gameObject);
        for (int i = 0; i < 7; i++) Make("btn_Withdrawal" + i, withdrawalMgr.withdrawal_btnall).AddComponent<Image>();
        Fill(gameManager.AddComponent<SoundMgr>(), root("SoundMgr"));

        LoginCanvas loginCanvas = Fill(loginCanvasObj.AddComponent<LoginCanvas>());
        loginCanvas.LoadingPanel = Make("LoadingPanel", loginCanvasObj, false);
        loginCanvas.LoadingPanel.AddComponent<Image>();
        FrameAnimtion3D loading = loginCanvas.LoadingPanel.AddComponent<FrameAnimtion3D>();
        loading.animSprite = Enumerable.Range(0, 4).Select(i => new Sprite { name = "loading" + i }).ToArray();
        loading.isLoop = true;
        loginCanvas.LoginPanelObj = Make("LoginPanel", loginCanvasObj, false);
        Fill(loginCanvas.LoginPanelObj.AddComponent<LoginPanel>()).canvas_enter = loginCanvasObj;
        loginCanvas.RegisterPanelObj = Make("RegisterPanel", loginCanvasObj, false);
        Fill(loginCanvas.RegisterPanelObj.AddComponent<RegisterPanel>()).canvas_enter = loginCanvasObj;

        Fill(root("test").AddComponent<test>());

        foreach (GameObject obj in roots.Where(r => r != canvasGame)) obj.SetActive(true);
    }

    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent == null ? null : parent.transform;
        obj.SetActive(active);
        return obj;
    }

    // each field of the script that takes a component gets one on a child object named after the field;
    // each one that takes a clip gets a blank clip
    static T Fill<T>(T script, GameObject parent = null) where T : Component
    {
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            if (typeof(Component).IsAssignableFrom(field.FieldType))
                field.SetValue(script, Make(field.Name, parent ?? script.gameObject).AddComponent(field.FieldType));
            else if (field.FieldType == typeof(AudioClip))
                field.SetValue(script, new AudioClip { name = field.Name });
        }
        return script;
    }

    // one console command; false at quit
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "click":
                    GameObject button = Find(rest);
                    if (!button.activeInHierarchy) Console.WriteLine(rest + " is not active");
                    else button.GetComponent<Button>().onClick.Invoke();
                    break;
                case "type":
                    string[] input = rest.Split(' ', 2);
                    Find(input[0]).GetComponent<InputField>().text = input.Length > 1 ? input[1] : "";
                    break;
                case "send":
                    string[] message = rest.Split(' ', 3);
                    Find(message[0]).SendMessage(message[1], message.Length > 2 ? message[2] : null);
                    break;
                case "drag":
                    Find(rest).GetComponent<EventTrigger>().OnBeginDrag(new BaseEventData());
                    break;
                case "wait":
                    for (float t = 0; t < float.Parse(rest, CultureInfo.InvariantCulture); t += 1 / 60f) Engine.Frame(1 / 60f);
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    return false;
                case "":
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
        Settle();
        return true;
    }

    // a frame, then more until no coroutine waits on a web request, so that what a command caused is printed before the next
    public static void Settle()
    {
        do Engine.Frame(1 / 60f); while (Engine.WaitingOnWeb);
    }

    static GameObject Find(string path)
    {
        GameObject obj = GameObject.Find(path);
        if (obj == null) throw new ArgumentException("no object " + path);
        return obj;
    }

    // what a person would see: each active object in the tree, with its text, input or image
    static void Show()
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Show(t, "");
    }

    static void Show(Transform t, string path)
    {
        if (!t.gameObject.activeSelf) return;
        path += t.gameObject.name;
        Text text = t.GetComponent<Text>();
        InputField input = t.GetComponent<InputField>();
        Image image = t.GetComponent<Image>();
        Console.WriteLine(path + (text != null ? ": " + text.text : "") + (input != null ? " [input] " + input.text : "") + (image == null ? "" :
            " [image] " + (image.sprite == null ? "no sprite" : image.sprite.name) + ", " +
            (image.color.Equals(Color.yellow) ? "yellow" : image.color.Equals(Color.white) ? "white" : image.color.ToString())));
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path + "/");
    }
}
