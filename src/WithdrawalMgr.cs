/*
 * Shows the player's money and a row of withdrawal options, highlighting the chosen one; the
 * withdraw action always reports that the conditions are not met.
 */
using UnityEngine;
using UnityEngine.UI;

public class WithdrawalMgr : MonoBehaviour
{
	public GameObject withdrawal_btnall;//提现ui
	private int withdrawal_btnnub = 0;//提现选中编号

	public Text moneytext_game;
	public Text moneytext_tixian;
	public Text moneytext;

	void Start()
	{
		ChooseWithdrawal(0);
	}

	// Update is called once per frame
	void Update()
	{

	}


	/// <summary>
	/// 更新金币
	/// </summary>
	public void UpdateMoney()
	{
		moneytext_game.text = Singleton<DataMgr>.Instance.money.ToString();
		moneytext_tixian.text = Singleton<DataMgr>.Instance.money.ToString();
		// Money is shown at 10000 per yuan with two decimals, e.g. 12345 becomes 约1.23元.
		moneytext.text = string.Format("约{0:N2}元", Singleton<DataMgr>.Instance.money * 0.0001);
	}





	/// <summary>
	/// 选择提现
	/// </summary>
	public void ChooseWithdrawal(int nub)
	{
		// The first seven children of withdrawal_btnall must exist and each must have an Image. A
		// nub outside 0 to 6 leaves every option white and the stored selection unchanged.
		for (int i = 0; i < 7; i++)
		{
			if (nub == i)
			{
				this.withdrawal_btnnub = nub;
				withdrawal_btnall.transform.GetChild(i).GetComponent<Image>().color = Color.yellow;
			}
			else
			{
				withdrawal_btnall.transform.GetChild(i).GetComponent<Image>().color = Color.white;
			}


		}
	}
	/// <summary>
	/// 点击提现
	/// </summary>
	public void Withdrawal()
	{
		AndroidMgr.ShowAndroidMessage("未满足提现条件");
	}


}
