/*
 * Plays background music and sound effects, gated by flags in DataMgr. BGM toggles isbgm and
 * starts or stops the looping music, and issource must be true for any effect to play.
 */
using UnityEngine;

public class SoundMgr : MonoBehaviour
{

	public AudioClip audio_choose;
	public AudioClip audio_right;
	public AudioClip audio_error;
	public AudioClip audio_bgm;
	public AudioSource audio_BGM;
	public AudioSource audio_source;


	/// <summary>
	/// 背景音乐
	/// </summary>
	public void BGM()
	{
		Debug.Log("背景音乐");
		if (Singleton<DataMgr>.Instance.isbgm)
		{
			Singleton<DataMgr>.Instance.isbgm = false;
			Audio_StopBGM();
		}
		else
		{
			Singleton<DataMgr>.Instance.isbgm = true;
			Audio_BGM();
		}
	}





	/// <summary>
	/// This method does not check isbgm itself; BGM sets the flag before calling it.
	/// </summary>
	public void Audio_BGM()
	{
		//设置要播放的片源
		audio_BGM.clip = audio_bgm;
		audio_BGM.loop = true;
		//开始播放
		audio_BGM.Play();

	}
	public void Audio_Choose()
	{
		// All effects share audio_source, so starting one replaces any effect still playing.
		if (Singleton<DataMgr>.Instance.issource)
		{
			//设置要播放的片源
			audio_source.clip = audio_choose;
			//开始播放
			audio_source.Play();
		}

	}
	public void Audio_Right()
	{
		if (Singleton<DataMgr>.Instance.issource)
		{
			//设置要播放的片源
			audio_source.clip = audio_right;
			//开始播放
			audio_source.Play();
		}

	}
	public void Audio_Error()
	{
		if (Singleton<DataMgr>.Instance.issource)
		{
			//设置要播放的片源
			audio_source.clip = audio_error;
			//开始播放
			audio_source.Play();
		}

	}
	public void Audio_StopBGM()
	{
		//设置要播放的片源
		audio_BGM.clip = audio_bgm;
		//停止播放
		audio_BGM.Stop();

	}

}
