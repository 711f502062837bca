/*
 * Drives the menu scene: Awake picks the first panel from GameManager.MenuScreen, which the level
 * UI sets before returning, and clears it so later loads use the default. Buttons start coroutines
 * that time panel swaps around the fade object's tween, toggled once to cover the screen and again
 * to reveal it. Choosing a level starts an asynchronous scene load, and Update mirrors its
 * progress onto the loading text and fill image while bartrue is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeButtonControllers : MonoBehaviour {

	public GameObject GameLoadingPanel;
	public GameObject MainMenuPanel;
	public GameObject LevelSelectPanel;
	public GameObject FadeObject;
    public GameObject LevelLoadPanel;
    public Text AsyncProgress;
    public Image LoadImage;

    AsyncOperation async;
    /// <summary>
    /// Set only once a level load has begun; before that async is unassigned, so Update skips
    /// reading it.
    /// </summary>
    bool bartrue = false;
   
	void Awake()
	{
		if(GameManager.MenuScreen == "MainMenu")
		{
            FadeObject.SetActive(false);
            GameLoadingPanel.SetActive(true);
			GameManager.MenuScreen = string.Empty;
		}
		else if(GameManager.MenuScreen == "LevelSelect")
		{
            FadeObject.SetActive(false);
            LevelSelectPanel.SetActive(true);
			GameManager.MenuScreen = string.Empty;
		}
		else
		{
            FadeObject.SetActive(false);
            GameLoadingPanel.SetActive(true);
		}
        ConsoliAds.Instance.ShowInterstitial(0);
        ConsoliAds.Instance.ShowBanner(8);
    }
    public void Quit()
    {
        FindObjectOfType<exit>().Exit();
    }
    void Update()
    {
        if (bartrue)
        {
            // Progress runs from 0 to 1, so 0.45 shows "45%"; the cast truncates, so 0.999 shows
            // "99%".
            AsyncProgress.text = (int)(async.progress * 100) + "%";
            LoadImage.fillAmount = async.progress;
        }
    }
	public void BtnPlay()
	{
        StartCoroutine("MainMenu_To_LevelSelection");
        ConsoliAds.Instance.ShowInterstitial(1);
	}

    public void Rateus()
    {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.ultimate.ninja.survival");
    }
    public void Moregames()
    {
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en");
    }

    public void Policy_Btn()
    {
        Application.OpenURL("http://studio.example/privacy.html");
    }
    
    public void BtnBack()
    {
        StartCoroutine("LevelSelection_To_MainMenu");
    }
    public void LevelLoader(int levelIndex) 
	{
        StartCoroutine("LevelSelection_To_GamePlay", levelIndex);
        ConsoliAds.Instance.ShowInterstitial(2);
        ConsoliAds.Instance.HideBanner();
    }
 
	public IEnumerator MainMenu_To_LevelSelection()
	{
		MainMenuPanel.GetComponent<MainMenuAnim>().MainMenuCloseAnim();
		yield return new WaitForSeconds (1f);
        // First toggle covers the screen, so the panel swap below happens out of sight before the
        // second toggle uncovers it.
        FadeObject.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSeconds (1f);
		MainMenuPanel.SetActive (false);
		LevelSelectPanel.SetActive (true);
		FadeObject.GetComponent<EasyTween>().OpenCloseObjectAnimation ();
		yield return new WaitForSeconds (1f);

	}

	public IEnumerator LevelSelection_To_MainMenu()
	{
        FadeObject.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSeconds (1f);
		GameLoadingPanel.SetActive (true);
		LevelSelectPanel.SetActive (false);
		FadeObject.GetComponent<EasyTween>().OpenCloseObjectAnimation ();

	}

	/// <summary>
	/// The index from the button goes straight to LoadSceneAsync, and the returned operation is
	/// kept so Update can report progress.
	/// </summary>
	public IEnumerator LevelSelection_To_GamePlay(int LevelIndex)
	{
        LevelSelectPanel.SetActive(false);
		LevelLoadPanel.SetActive(true);
        bartrue = true;
        async = SceneManager.LoadSceneAsync(LevelIndex);
        yield return null;
    }
}
