/*
 * Shows the player's stamina value from DataMgr in its text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPMgr : MonoBehaviour
{
    public Text txt_TiLi;

    //更新体力
    public void UpdateTiLi()
    {
        txt_TiLi.text = Singleton<DataMgr>.Instance.tili.ToString();
    }
}
