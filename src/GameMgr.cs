/*
 * Drives the quiz screen from the shared DataMgr singleton. NextAnswer writes the current
 * question's title, its content lines and one option button per candidate character. Each option
 * click appends that button's character to the player's choice, and once the choice is as long as
 * the right answer it plays a right or wrong sound and asks HttpManager to submit. The prop count
 * and the consecutive-correct counters are redrawn from DataMgr when the other public methods are
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMgr : MonoBehaviour
{
    public Text txt_Title;
    public Text[] txt_Content;
    public Button[] btn_Option;
    public Text txt_Choose;
    public Text txt_PropNub;
    public Text txt_LianDui;
    public Text txt_LianDuiHongBao;

    private HttpManager httpManager;
    private SoundMgr soundMgr;

    void Start()
    {
        // HttpManager and SoundMgr are expected on this same object; without them the option
        // clicks would fail when they try to play a sound or submit.
        httpManager = GetComponent<HttpManager>();
        soundMgr = GetComponent<SoundMgr>();
        for (int i = 0; i < btn_Option.Length; i++)
        {
            // The loop variable is copied on each pass so that every listener keeps its own button
            // number instead of the value the loop ends with.
            int index = i;
            btn_Option[i].onClick.AddListener(() => OnOptionClick(index));
        }
    }

    //显示题目
    public void NextAnswer()
    {
        Singleton<DataMgr>.Instance.choose = "";
        txt_Choose.text = "";
        txt_Title.text = Singleton<DataMgr>.Instance.title;
        for (int i = 0; i < txt_Content.Length; i++)
        {
            // Lines beyond hangshu are blanked, so text from a longer previous question does not
            // stay on screen.
            txt_Content[i].text = i < Singleton<DataMgr>.Instance.hangshu ? Singleton<DataMgr>.Instance.content[i] : "";
        }
        string choosedaan = Singleton<DataMgr>.Instance.choosedaan;
        for (int i = 0; i < btn_Option.Length; i++)
        {
            // Buttons past the length of the candidate string are hidden; with 5 candidates,
            // buttons 0 to 4 are shown and labelled and buttons 5 to 7 are hidden.
            btn_Option[i].gameObject.SetActive(i < choosedaan.Length);
            if (i < choosedaan.Length)
            {
                btn_Option[i].transform.GetChild(0).GetComponent<Text>().text = choosedaan[i].ToString();
            }
        }
    }

    //选择答案，选满后提交
    void OnOptionClick(int index)
    {
        soundMgr.Audio_Choose();
        Singleton<DataMgr>.Instance.choose += Singleton<DataMgr>.Instance.choosedaan[index];
        txt_Choose.text = Singleton<DataMgr>.Instance.choose;
        // Only the lengths are compared here, so with a right answer of "AB" the second click
        // triggers the check and the submission.
        if (Singleton<DataMgr>.Instance.choose.Length == Singleton<DataMgr>.Instance.rightdaan.Length)
        {
            if (Singleton<DataMgr>.Instance.choose == Singleton<DataMgr>.Instance.rightdaan)
            {
                soundMgr.Audio_Right();
            }
            else
            {
                soundMgr.Audio_Error();
            }
            // The answer is submitted whether it was right or wrong; choose is cleared only by the
            // next NextAnswer.
            httpManager.TijiaoQuetion();
        }
    }

    //道具数量变化 0使用 1获得 2刷新
    public void PropChange(int type)
    {
        if (type == 0)
        {
            Singleton<DataMgr>.Instance.propnub -= 1;
        }
        else if (type == 1)
        {
            Singleton<DataMgr>.Instance.propnub += 1;
        }
        // Any type other than 0 or 1, such as 2, leaves the count unchanged and only redraws it.
        txt_PropNub.text = Singleton<DataMgr>.Instance.propnub.ToString();
    }

    //更新连对
    public void UpdateLianDui()
    {
        txt_LianDui.text = Singleton<DataMgr>.Instance.liandui.ToString();
        txt_LianDuiHongBao.text = Singleton<DataMgr>.Instance.lianduihongbao.ToString();
    }
}
