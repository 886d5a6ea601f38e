using System;
using UnityEngine;

/// <summary>
/// Second bridge to the same Android activity, for the game start/finish hooks and ad playback with
/// a completion callback.
/// </summary>
public class AndroidInterface : SingletonMonoBehaviour<AndroidInterface>
{
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;
    // ad played callback
    private Action onAdPlayed;

    //用于工具包的联系我们按钮控制
    public static bool contactUsControl = false;

    protected override void Awake()
    {
        base.Awake();

        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        DontDestroyOnLoad(gameObject);

        // Must follow the jo assignment; it reads from the host whether the contact-us button is
        // allowed.
        ContactUsControl();

        LoadAd();
        
    }


	/// <summary>
	/// contactus control
	/// </summary>
	public void ContactUsControl()
	{
        contactUsControl = jo.Call<bool>("ContactUsControl");
	}

    #region Unity lifecycle

    private void Update()
    {
        // Exit
        if (Input.GetKeyDown(KeyCode.Backspace) || Input.GetKeyDown(KeyCode.Escape))
        {
            // Also present in AdManager, so with both in the scene one key press sends Quit to the
            // host twice.
            Quit();
        }
    }

    #endregion

    #region AD UTILITIES

    /// <summary>
	/// load ad
	/// </summary>
    public void LoadAd()
    {
    }

    /// <summary>
    /// game start API
    /// </summary>
    public void GameStart()
    {
        jo.Call("GameStart");
    }
    /// <summary>
    /// game finish API
    /// </summary>
    public void GameFinish()
    {
        jo.Call("GameFinish");
    }

    /// <summary>
    /// exit
    /// </summary>
    public void Quit()
    {
        jo.Call("Quit");
    }

    /// <summary>
    /// banner ad
    /// </summary>
    public void PlayBanner()
    {

    }

    /// <summary>
    /// native ad
    /// </summary>
    public void PlayNative()
    {
    }
	/// <summary>
	/// full screen video ad
	/// </summary>
	public void PlayAd(Action onAdPlayed)
    {
        this.onAdPlayed = onAdPlayed;
        jo.Call("PlayAd");
    }

	#endregion

	#region Native API

	public void OnAdPlayed()
    {
        // Called by the host; throws if PlayAd was never called first.
        onAdPlayed();
    }

    #endregion
}
