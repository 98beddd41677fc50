/*
 * Runs the first login screen. Tapping login reuses the credentials stored in DataMgr to log in
 * through HttpMgr, or opens the login panel when no account is stored. Tapping register opens the
 * register panel. It also listens on EventCenter so other panels can show or hide the loading
 * panel and start the same login path; RegisterPanel does this after a successful sign-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginCanvas : MonoBehaviour
{
    public GameObject LoginPanelObj;
    public GameObject RegisterPanelObj;
    public GameObject LoadingPanel;
    public Button btn_MainLogin;
    public Button btn_MainRegister;

    private HttpManager httpManager;

    void Awake()
    {
        // These key and method pairs must match the ones removed in OnDestroy.
        EventCenter.AddListener<bool>(EventType.ShowLoadingCanvas, ShowLoadingCanvas);
        EventCenter.AddListener(EventType.OnMainLoginClick, OnMainLoginClick);
    }
    void OnDestroy()
    {
        EventCenter.RemoveListener<bool>(EventType.ShowLoadingCanvas, ShowLoadingCanvas);
        EventCenter.RemoveListener(EventType.OnMainLoginClick, OnMainLoginClick);
    }
    void ShowLoadingCanvas(bool isShow)
    {
        LoadingPanel.SetActive(isShow);
    }
    // Use this for initialization
    void Start()
    {
        httpManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HttpManager>();
        btn_MainLogin.onClick.AddListener(OnMainLoginClick);
        btn_MainRegister.onClick.AddListener(OnMainRegisterClick);
    }
    void OnMainLoginClick()
    {
        if (Singleton<DataMgr>.Instance.UserAccount != "")
        {
            // When the reply arrives the loading panel is hidden. On success, a visitor account
            // closes this canvas and calls LoginSuccess, while any other account goes on to
            // GetModelantiobsession; on failure the returned info is shown as an Android message.
            UnitySingleton<HttpMgr>.Instance.LoginWithAccount(Singleton<DataMgr>.Instance.UserAccount, Singleton<DataMgr>.Instance.UserPassward, (isSuccess, info) =>
            {
                EventCenter.Broadcast(EventType.ShowLoadingCanvas, false);
                if (isSuccess)
                {
                    if(Singleton<DataMgr>.Instance.isvisitor)
                    {
                        CloseThis();
                        httpManager.LoginSuccess();
                    }
                    else
                    {
                        httpManager.GetModelantiobsession();
                    }
                }
                else
                {
                    AndroidMgr.ShowAndroidMessage(info);
                }
            });
        }
        else
        {
            LoginPanelObj.SetActive(true);
        }
    }
    void OnMainRegisterClick()
    {
        RegisterPanelObj.SetActive(true);
    }

    public void CloseThis()
    {
        gameObject.SetActive(false);
    }
}
