/*
 * Sets up the menu buttons by the channel read from AdManager. Contact-us is hidden on Mi, privacy
 * shows on Oppo and Vivo, and more-games only on Oppo. Privacy opens a panel prefab from
 * Resources, and more-games goes through AdManager to Android.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    GameObject contactUs;
    GameObject privacyBtn;
    GameObject moregamesBtn;
    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find only returns active objects, so each button must start active in the
        // scene.
        contactUs = GameObject.Find("contactus");
        contactUs.SetActive(SingletonMonoBehaviour<AdManager>.Get().CurrentChannel != ChannelType.ChannelType_Mi);
        privacyBtn = GameObject.Find("privacybtn");
        privacyBtn.SetActive(SingletonMonoBehaviour<AdManager>.Get().CurrentChannel == ChannelType.ChannelType_Oppo || SingletonMonoBehaviour<AdManager>.Get().CurrentChannel == ChannelType.ChannelType_Vivo);
        privacyBtn.GetComponentInChildren<Button>().onClick.AddListener(() => 
        {
            Privacy();
        });

        moregamesBtn = GameObject.Find("moregamesbtn");
        moregamesBtn.SetActive(SingletonMonoBehaviour<AdManager>.Get().CurrentChannel == ChannelType.ChannelType_Oppo);
        moregamesBtn.GetComponentInChildren<Button>().onClick.AddListener(() => 
        {
            MoreGames();
        });
    }
    private void Privacy()
    {
        Instantiate(Resources.Load("prefab_ui_privacypanel"));
    }

    private void MoreGames()
    {
        SingletonMonoBehaviour<AdManager>.Get().MoreGames();
    }
}
