/*
 * Switches the game's screens: loading is shown or hidden by a bool broadcast to EventCenter
 * listeners, login success swaps the login canvas for the game canvas, and the anti-addiction
 * panel is filled in and opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasMgr : MonoBehaviour
{
    public GameObject canvas_login;
    public GameObject canvas_game;
    //防沉迷面板
    public GameObject FCMPanel;
    public Text txt_FCMTitle;
    public Text txt_FCMDevice;

    //加载界面
    public void OpenLoading()
    {
        // Only listeners added as CallBack<bool> get this broadcast; with none, nothing happens.
        EventCenter.Broadcast(EventType.ShowLoadingCanvas, true);
    }
    public void CloseLoading()
    {
        EventCenter.Broadcast(EventType.ShowLoadingCanvas, false);
    }

    //登录成功进入游戏
    public void LoginSuccess()
    {
        canvas_login.SetActive(false);
        canvas_game.SetActive(true);
    }

    //打开防沉迷面板
    public void FCM_Open(string gametitle, string device)
    {
        txt_FCMTitle.text = gametitle;
        txt_FCMDevice.text = device;
        FCMPanel.SetActive(true);
    }
    public void FCM_ToOpen()
    {
        FCMPanel.SetActive(true);
    }
}
