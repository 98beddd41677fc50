using UnityEngine;
using UnityEngine.UI;


public class SignMgr : MonoBehaviour {

	//签到
	public GameObject[] signbox;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public void UpdateSign()
	{
		for (int i = 0; i < Singleton<DataMgr>.Instance.signdays; i++)
		{
			signbox[i].transform.GetChild(3).gameObject.SetActive(true);
		}
	}
}
