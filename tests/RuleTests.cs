/*
 * Drives the login and register panels, the HTTP helpers and the event centre through the GameTest
 * base with scripted click, type and send commands. It then checks the visible tip text, which
 * panels are active, the stored account and the captured toast output. Each theory row changes one
 * input so that a single refusal path fires. The final test closes the test server partway through
 * to reach the network error paths.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : GameTest
{
    /// <summary>
    /// The rows cover an empty account, a ten-digit account, a four-character password and a wrong
    /// password. Each row must leave the game canvas hidden and Data.UserAccount empty.
    /// </summary>
    [Theory]
    [InlineData("", "password1", "提示：手机号或密码不能为空!")]
    [InlineData("1380000000", "password1", "提示：手机号格式错误，请输入11位手机号!")]
    [InlineData("13800000000", "pass", "提示：密码格式错误，请输入8到16位密码!")]
    [InlineData("13800000000", "password2", "提示：账号或密码错误")]
    public void LoginRefusalsShowTheirTip(string account, string password, string tip)
    {
        Account();
        Run("click btn_MainLogin", "type LoginPanel/input_Account " + account, "type LoginPanel/input_Password " + password, "click LoginPanel/btn_Login");
        Assert.Equal(tip, Text("LoginPanel/txt_Tip"));
        Assert.False(Active("canvas_game"));
        Assert.Equal("", Data.UserAccount);
    }

    /// <summary>
    /// The rows cover an empty password, a ten-digit number, an eleven-digit number starting with
    /// 12, an eighteen-character password, mismatched passwords, an email without a domain suffix
    /// and the account seeded by Account. The 12 row shows that the phone check looks at more than
    /// length.
    /// </summary>
    [Theory]
    [InlineData("13800000000", "", "password1", "a@b.com", "提示：手机号或密码不能为空!")]
    [InlineData("1380000000", "password1", "password1", "a@b.com", "提示：手机号格式错误，请重新输入！")]
    [InlineData("12800000000", "password1", "password1", "a@b.com", "提示：手机号格式错误，请重新输入！")]
    [InlineData("13800000000", "password1password1", "password1password1", "a@b.com", "提示：密码格式错误，请输入8到16位密码!")]
    [InlineData("13800000000", "password1", "password2", "a@b.com", "提示：两次密码输入不一致，请重新输入!")]
    [InlineData("13800000000", "password1", "password1", "a@b", "提示：请输入正确的邮箱地址。")]
    [InlineData("13900000000", "password1", "password1", "a@b.com", "提示：该账号已被注册")]
    public void RegisterRefusalsShowTheirTip(string account, string password, string again, string email, string tip)
    {
        Account("13900000000");
        Run("click btn_MainRegister", "type RegisterPanel/input_Account " + account, "type RegisterPanel/input_Password " + password,
            "type RegisterPanel/input_PasswordAgain " + again, "type RegisterPanel/input_email " + email, "click RegisterPanel/btn_Register");
        Assert.Equal(tip, Text("RegisterPanel/txt_Tip"));
        Assert.True(Active("RegisterPanel"));
        Assert.Equal("", Data.UserAccount);
    }

    [Fact]
    public void RequestsAreSignedWithTheMd5OfTheSortedParameters()
    {
        HttpWork work = UnitySingleton<HttpWork>.Instance;
        // The keys come back in ascending order whatever order the names are passed in.
        Assert.Equal(new[] { "dati", "uuid" }, work.GetDictionaryString(new[] { "uuid", "dati" }, new[] { "u", "d" }).Keys);
        // When the name and value arrays differ in length, the result is null rather than a
        // partial dictionary.
        Assert.Null(work.GetDictionaryString(new[] { "uuid" }, new string[0]));
        // This is the standard MD5 of "abc", written as uppercase hex.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", HttpWork.UserMd5("abc"));
        HttpManager http = GameObject.Find("GameManager").GetComponent<HttpManager>();
        Assert.Equal(new[] { "androidid", "mac" }, http.GetDictionaryString(new[] { "mac", "androidid" }, new[] { "m", "a" }).Keys);
        // Both classes must produce the same signature digest.
        Assert.Equal(HttpWork.UserMd5("abc"), http.Encryption("abc"));
    }

    [Fact]
    public void EventCenterCallsEachListenerUntilItIsRemoved()
    {
        int heard = 0;
        // The listener only counts calls, so heard shows how many broadcasts reached it.
        CallBack<bool> listener = isShow => heard++;
        EventCenter.AddListener(EventType.ShowLoadingCanvas, listener);
        EventCenter.Broadcast(EventType.ShowLoadingCanvas, true);
        EventCenter.RemoveListener(EventType.ShowLoadingCanvas, listener);
        EventCenter.Broadcast(EventType.ShowLoadingCanvas, false);
        Assert.Equal(1, heard);
        Assert.False(Active("LoadingPanel")); // LoginCanvas heard both
        // A broadcast with no arguments opens LoginPanel, just as the main login button does.
        EventCenter.Broadcast(EventType.OnMainLoginClick);
        Assert.True(Active("LoginPanel"));
    }

    [Fact]
    public void AFailedRequestShowsItsErrorAndLoginsCloseTheLoadingPanel()
    {
        Run("send GameManager Sign"); // no token yet
        Assert.Contains("[toast] HTTP/1.1 401 Unauthorized", output.ToString());
        server.Dispose(); // no network
        Run("click btn_MainRegister", "type RegisterPanel/input_Account 13800000000", "type RegisterPanel/input_Password password1",
            "type RegisterPanel/input_PasswordAgain password1", "type RegisterPanel/input_email a@b.com", "click RegisterPanel/btn_Register");
        // Transport errors reach the panel tip behind the same prefix that the format refusals
        // use.
        Assert.Equal("提示：Cannot connect to destination host", Text("RegisterPanel/txt_Tip"));
        Run("click RegisterPanel/btn_Close", "click btn_MainLogin", "type LoginPanel/input_Account 13800000000",
            "type LoginPanel/input_Password password1", "click LoginPanel/btn_Login");
        Assert.Equal("提示：Cannot connect to destination host", Text("LoginPanel/txt_Tip"));
        // After the failed login the loading panel must be hidden again.
        Assert.False(GameObject.Find("LoadingPanel").activeSelf);
        foreach (string login in new[] { "LoginToAndroidid", "VisitorsLogin" })
        {
            Run("send GameManager " + login);
            Assert.False(GameObject.Find("LoadingPanel").activeSelf);
        }
        // Splitting on the toast text gives one more piece than there are matches, so two toasts
        // give three pieces. That is one toast per login in the loop, while the register and login
        // failures above report through their tips.
        Assert.Equal(2, output.ToString().Split("[toast] Cannot connect to destination host").Length - 1);
    }
}
