/*
 * Login panel that checks the phone number and password locally, then logs in through HttpMgr
 * while the loading panel is shown through EventCenter. On success it saves the entered
 * credentials in DataMgr, which LoginCanvas reuses later. A visitor account then closes this panel
 * and the entry canvas and calls LoginSuccess, while other accounts go on to
 * GetModelantiobsession.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPanel : MonoBehaviour
{

    public Button btn_Login;
    public Button btn_Close;

    public Text txt_Tip;
    public InputField input_Account;
    public InputField input_Password;
	public GameObject canvas_enter;

    private HttpManager httpManager;
	// Use this for initialization
    void Start()
    {
        httpManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<HttpManager>();
        btn_Login.onClick.AddListener(OnLoginClick);
        btn_Close.onClick.AddListener(OnCloseClick);
    }
    //关闭面板
    void OnCloseClick()
    {
        input_Account.text = "";
        input_Password.text = "";
        gameObject.SetActive(false);
    }
    //登录
    void OnLoginClick()
    {
        // The checks run in order and stop at the first failure: empty fields, then an account
        // that is not exactly 11 characters, then a password outside 8 to 16 characters.
        if (input_Account.text == "" || input_Password.text == "")
        {
            SetTip("手机号或密码不能为空!");
            return;
        }
        if (input_Account.text.Length != 11)
        {
            SetTip("手机号格式错误，请输入11位手机号!");
            return;
        }
        if (input_Password.text.Length < 8 || input_Password.text.Length > 16)
        {
            SetTip("密码格式错误，请输入8到16位密码!");
            return;
        }
        SetTip();
        EventCenter.Broadcast(EventType.ShowLoadingCanvas, true);
        UnitySingleton<HttpMgr>.Instance.LoginWithAccount(input_Account.text, input_Password.text, (isSuccess, info) =>
         {
             EventCenter.Broadcast(EventType.ShowLoadingCanvas, false);
             if (isSuccess)
             {
                 // The credentials are copied from the fields before OnCloseClick clears them.
                 Singleton<DataMgr>.Instance.UserAccount = input_Account.text;
                 Singleton<DataMgr>.Instance.UserPassward = input_Password.text;
                 if(Singleton<DataMgr>.Instance.isvisitor)
                 {
                     OnCloseClick();
					 canvas_enter.SetActive(false);
                     httpManager.LoginSuccess();
                 }
                 else
                 {
                     httpManager.GetModelantiobsession();
                 }
             }
             else
             {
                 SetTip(info);
             }
         });
    }
    /// <summary>
    /// Null clears the tip; any other text, an empty string included, gets the 提示： prefix.
    /// </summary>
    void SetTip(string content = null)
    {
        if (content == null)
        {
            txt_Tip.text = "";
            return;
        }
        txt_Tip.text = "提示："+ content;
    }
}
