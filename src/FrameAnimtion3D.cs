/*
 * Plays a sprite sequence on the required Image by turning elapsed time into a frame index on each
 * Update. Start caches the Image and begins playback if isPlayOnLoad is set. Play and Stop both
 * reset the timer. Once the index passes the last frame, the animation either wraps around or
 * halts.
 */
using UnityEngine;
using UnityEngine.UI;
// 序列帧动画
[RequireComponent(typeof(Image))]
public class FrameAnimtion3D : MonoBehaviour
{
    // 动画组件，序列帧图片数组
    public Sprite[] animSprite;

    // 播放间隔
    public float playTimeInterval = 0.2f;

    //是否需要循环
    public bool isLoop = false;

    //是否一开游戏就自动播放
    public bool isPlayOnLoad = true;

    //动画播放的时间
    private float playTime = 0;

    // 是否正在播放
    private bool isPlaying = false;

    //动画组件
    private Image animImg = null;


    void Start()
    {
        //动画组件
        animImg = GetComponent<Image>();

        //设置动画开始播放
        if (isPlayOnLoad)
        {
            isPlaying = true;
        }
    }

    public void Play()
    {
        isPlaying = true;
        playTime = 0;
    }

    public void Stop()
    {
        isPlaying = false;
        playTime = 0;
    }

    void Update()
    {

        if (!isPlaying)
            return;

        //计时
        playTime += Time.deltaTime;

        // 根据时间计算出当前在播放的哪一帧
        int index = (int)(playTime / playTimeInterval);

        // 数组越界判断
        if (index >= animSprite.Length)
        {
            // 如果需要循环则使下标%=数组长度，使之永远落在数组内有效下标中
            if (isLoop)
            {
                index %= animSprite.Length;
                // Subtracting one full cycle keeps playTime bounded, so 0.85 becomes 0.05 and the
                // next index is 0. During this Update the previous sprite stays on screen.
                playTime -= (animSprite.Length * playTimeInterval);
            }
            else
                Stop();
        }
        else
        {
            // 将具体帧赋给Image
            animImg.sprite = animSprite[index];
        }
    }
}
