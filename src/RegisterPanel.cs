/*
 * Registration panel that checks the phone number, password, confirmation and email locally, then
 * registers through HttpMgr with the loading panel shown through EventCenter. On success it stores
 * the credentials in DataMgr, closes itself and broadcasts OnMainLoginClick, so LoginCanvas logs
 * in with the new account at once. On failure the server info is shown as a tip.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class RegisterPanel : MonoBehaviour
{
	public GameObject canvas_enter;
    public Button btn_Register;
    public Button btn_Close;

    public Text txt_Tip;
    public InputField input_Account;
    public InputField input_Password;
    public InputField input_PasswordAgain;
    public InputField input_email;
    // Use this for initialization
    void Start()
    {
        btn_Register.onClick.AddListener(OnRegisterClick);
        btn_Close.onClick.AddListener(OnCloseClick);
    }
    //注册新用户
    void OnRegisterClick()
    {
        if (input_Account.text == "" || input_Password.text == "" || input_PasswordAgain.text == "")
        {
            SetTip("手机号或密码不能为空!");
            return;
        }
        if (input_Account.text.Length != 11)
        {
            SetTip("手机号格式错误，请重新输入！");
            return;
        }

        // With the 11-character check above, a match needs exactly one leading 1, then one
        // character from the class, then nine digits, e.g. 13812345678. The pattern has no end
        // anchor, so the length check is what limits the total.
        if (!IsHandset(input_Account.text))
        {
            SetTip("手机号格式错误，请重新输入！");
            return;
        }

        if (input_Password.text.Length < 8 || input_Password.text.Length > 16)
        {
            SetTip("密码格式错误，请输入8到16位密码!");
            return;
        }
        if (input_Password.text != input_PasswordAgain.text)
        {
            SetTip("两次密码输入不一致，请重新输入!");
            return;
        }

        // An empty email fails the pattern, so this field is required.
        if (!CheckEmail(input_email.text))
		{
            SetTip("请输入正确的邮箱地址。");
            return;
        }

        SetTip();
        EventCenter.Broadcast(EventType.ShowLoadingCanvas, true);
        UnitySingleton<HttpMgr>.Instance.RegisterWithAccount(input_Account.text, input_Password.text, input_PasswordAgain.text, input_email.text, (isSuccess, info) =>
        {
            EventCenter.Broadcast(EventType.ShowLoadingCanvas, false);
            if (isSuccess)
            {
                // Saved before OnCloseClick empties the fields read here.
                Singleton<DataMgr>.Instance.UserAccount = input_Account.text;
                Singleton<DataMgr>.Instance.UserPassward = input_Password.text;
                OnCloseClick();
                EventCenter.Broadcast(EventType.OnMainLoginClick);
            }
            else
            {
                SetTip(info);
            }
        });
    }

    public bool IsHandset(string str_handset)
    {
        return Regex.IsMatch(str_handset, @"^[1]+[3,4,5,6,7,8,9]+\d{9}");
    }

    public bool CheckEmail(string email)
    {
        string pattern = @"^\s*([A-Za-z0-9_-]+(\.\w+)*@(\w+\.)+\w{2,5})\s*$";

        //用pattern去匹配email
        if (Regex.IsMatch(email, pattern))
        {
            //匹配成功
            return true;
        }
        else
            return false;
    }

    //关闭面板
    void OnCloseClick()
    {
        input_Account.text = "";
        input_Password.text = "";
        input_PasswordAgain.text = "";
        input_email.text = "";
        gameObject.SetActive(false);
    }
    void SetTip(string content = null)
    {
        if (content == null)
        {
            txt_Tip.text = "";
            return;
        }
        txt_Tip.text = "提示：" + content;
    }
}
