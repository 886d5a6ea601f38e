/*
 * Connects the game to the current Android activity for ads and exits. Every Java call here goes
 * through the activity object fetched in Awake. Results come in through GetChannel and the On…
 * handlers. GetChannel stores the channel and starts InitAd, which shows the first banner and
 * starts a timer that Update uses to retry it. Update, PlayBanner and the banner handlers share
 * the banner flags, so retries pause while a banner shows and resume when it closes. Reward video
 * keeps its success callback until OnRewardVideoPlayed runs it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class AdManager : SingletonMonoBehaviour<AdManager>
{
    private AndroidJavaClass jc;

    /// <summary>
    /// Current Android activity. Every Java call in this class uses it, so Awake must have run
    /// first.
    /// </summary>
    private AndroidJavaObject jo;


    // ad played callback
    private Action onAdPlayed;

    /// <summary>
    /// Stays at no channel until GetChannel parses one. Banner timing and which ad types are
    /// requested depend on it.
    /// </summary>
    public ChannelType CurrentChannel = ChannelType.ChannelType_Nothing;

    private bool switchBannerStart;
    private float switchBannerTimer;
    /// <summary>
    /// Seconds between banner retries. InitAd sets it per channel, and a Meta banner close raises
    /// it to 60.
    /// </summary>
    private float switchBannerTime = 15;
    // banner
    private bool bannerIsOpened;
    /// <summary>
    /// Counts Meta banner closes. Once it reaches 5, PlayBanner stops asking for banners.
    /// </summary>
    private int bannerCloseTimes;
    // rewardvideo
    private int rewardVideoPlayTimes;


    #region Unity lifecycle
    protected override void Awake()
    {
        base.Awake();

        // Survives scene loads, so later scenes such as the menu can read CurrentChannel and the
        // banner state.
        DontDestroyOnLoad(gameObject);

        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

    }

    void Start()
    {
    }

    void Update()
    {
        // Exit
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            Quit();
        }

        // Banner display cycle
        if (switchBannerStart && Time.time - switchBannerTimer >= switchBannerTime)
        {
            // The timer resets before the request, so retries are spaced from this frame. E.g. a
            // 15 s interval with the timer set at t=10 retries on the first frame at or after
            // t=25.
            switchBannerTimer = Time.time;
            PlayBanner();
        }

    }
    #endregion

    #region Utilities

    public IEnumerator InitAd()
    {
        // The two waits add up to about 3.1 s before the first banner.
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(3);

        // banner ad
        PlayBanner();
        switchBannerStart = true;
        switchBannerTimer = Time.time;
        // Mi retries every 31 s, and every other channel every 15 s.
        switchBannerTime = CurrentChannel == ChannelType.ChannelType_Mi ? 31f : 15f;
    }

    /// <summary>
    /// 接收 渠道 信息
    /// android java jo  call api
    /// </summary>
    public void GetChannel(string channel)
    {
        // The string must be an integer, or int.Parse throws and InitAd never starts. The number
        // is cast directly to ChannelType.
        CurrentChannel = (ChannelType)int.Parse(channel);

        // Each call starts another InitAd, so a repeated channel report requests another banner
        // and restarts the timer.
        StartCoroutine(InitAd());
    }

	#endregion

	#region Android common method
	/// <summary>
	/// exit
	/// </summary>
	public void Quit()
    {
        jo.Call("Quit");
    }
    #endregion

    #region Banner Ad
    /// <summary>
    /// banner ad play  instant call
    /// </summary>
    public void PlayBanner()
    {
        // No request while a banner is showing, and none after five closes. Only the Meta close
        // path raises that count.
        if (!bannerIsOpened)
        {
            if (bannerCloseTimes < 5)
            {
                jo.Call("PlayBanner");
            }

        }
    }

    /// <summary>
    /// banner played callback
    /// </summary>
    public void OnBannerPlayed()
    {
        // Stops the retry loop while the banner is visible.
        switchBannerStart = false;
        bannerIsOpened = true;
    }
    /// <summary>
    /// banner closed callback
    /// </summary>
    public void OnBannerClosed()
    {
        bannerIsOpened = false;
        if (CurrentChannel == ChannelType.ChannelType_Meta)
        {
            // On Meta each close counts toward the limit, and the 60 s interval stays for all
            // later retries.
            bannerCloseTimes += 1;
            switchBannerStart = true;
            switchBannerTimer = Time.time;
            switchBannerTime = 60f;
        }
        else
        {
            switchBannerStart = true;
            switchBannerTimer = Time.time;
            bannerIsOpened = false;
        }

    }
    #endregion

    #region Native Ad

    /// <summary>
    /// native ad
    /// </summary>
    public void PlayNative()
    {
        // Only these four channels get native ads. On any other channel, callers such as the
        // end-of-game timer get nothing.
        if(CurrentChannel == ChannelType.ChannelType_Oppo || CurrentChannel == ChannelType.ChannelType_Vivo || CurrentChannel == ChannelType.ChannelType_HuaWei || CurrentChannel == ChannelType.ChannelType_Mi)
        {
            jo.Call("PlayNative1");
        }
    }

    #endregion

    #region  RewardVideo Ad
    /// <summary>
    /// reward video ad
    /// </summary>
    public void PlayRewardVideo(Action onAdPlayed)
    {
        // Replaces any earlier callback. This call passes true, while the Oppo path below passes
        // false and clears the callback.
        this.onAdPlayed = onAdPlayed;
        jo.Call("PlayRewardVideo", true);
    }
    /// <summary>
    /// single reward video ad
    /// </summary>
    public void PlayRewardVideo()
    {
        Debug.Log(1);
        // Only Oppo acts here. Calls 1 and 2 only count, and call 3 resets the count to 0, clears
        // the callback and plays a video that grants nothing.
        if (CurrentChannel == ChannelType.ChannelType_Oppo)
        {
            rewardVideoPlayTimes += 1;
            if (rewardVideoPlayTimes == 3)
            {
                rewardVideoPlayTimes = 0;
                onAdPlayed = null;
                jo.Call("PlayRewardVideo", false);
            }
        }

    }
    /// <summary>
    /// reward video is played callback
    /// </summary>
    public void OnRewardVideoPlayed()
    {
        // No reward when onAdPlayed is null, for example after the unrewarded Oppo path cleared it.
        onAdPlayed?.Invoke();
    }

    #endregion

    #region FullScreen Ad
    public void PlayFullScreenVideo()
    {
        // Only the Meta and Pangle channels request full-screen video.
        if (CurrentChannel == ChannelType.ChannelType_Meta || CurrentChannel == ChannelType.ChannelType_Pangle)
        {
            jo.Call("PlayFullScreenVideo");
        }
    }
    #endregion

    public void MoreGames()
    {
        jo.Call("MoreGames");
    }
}
