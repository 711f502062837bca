/*
 * Runs the level's UI: start, pause, complete, fail and loading panels, plus resource and health
 * display. GameManager reaches it through a static reference and static flags; Update polls
 * UpdateHealth so the bar changes on the main loop, and mirrors an async scene load while bartrue
 * is set. Pause freezes play with Time.timeScale 0, start and resume restore 1, and leaving for
 * the menu scene records in GameManager.MenuScreen which panel opens there.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class UIController : MonoBehaviour {

	public GameManager GM;
	public GameObject Level_Start;
	public GameObject Level_Complete;
	public GameObject Level_Fail;
	public GameObject Level_Load;
	public GameObject Level_Pause;
	public GameObject B_Pause;
	public GameObject FadeObj;
    public Text AsyncProgress;
    public Image AsyncImage;
	
    AsyncOperation async;
    bool bartrue = false;

    public Text Txt_Chapter;
    public Text Txt_LvlDescription;
    public Text Txt_Splash;
    public Text Lvl_Instruction;

    public GameObject LastPanel;
	
	public Text FoodText;
	public Text WoodText;
	public Text StoneText;

    public static bool UpdateHealth = false;
    public static float CurrentHealth;
    public Image HealthBar;

    public GameObject[] ObjectsToActivate;
    public GameObject[] ObjectsToDeactivate;

	void Start () {
        Txt_Splash.text = GM.Txt_Splash;
        Txt_Chapter.text = GM.Txt_Chapter;
        Lvl_Instruction.text = GM.Lvl_Instruction;
    }
 
	void Update ()
	{
        if (bartrue)
        {
            AsyncProgress.text = (int)(async.progress * 100) + "%";
            AsyncImage.fillAmount = async.progress;
        }	
		// Cleared after one refresh; a value set several times in one frame shows only the last.
		if (UpdateHealth) {
			UpdateHealthBar();
			UpdateHealth = false;
		}
         if (Input.GetKeyDown(KeyCode.Return) && Level_Start.activeSelf)
        {
            Btn_Start();

        }

    }

    public void UpdateHealthBar() {
		// Health is on a 0 to 100 scale: 75 gives fillAmount 0.75.
		HealthBar.fillAmount = CurrentHealth / 100;
	}
    
    public void Play_Text()
    {
        StartCoroutine("PlayText");
    }

    public IEnumerator PlayText()
    {
        string _string = GM.Txt_LvlDescription;
        // Appends one character every 0.05 seconds, so 40 characters take about two seconds; the
        // label is not cleared first, so text is added after whatever it already holds.
        for (int i = 0; i < _string.Length; i++)
        {
            char myLetter = _string[i];
            Txt_LvlDescription.text += myLetter;
            yield return new WaitForSeconds(0.05f);
        }
    }
	public void LevelComplete()
    {
        // Unlocking advances only when the current level is the highest unlocked, so replays
        // change nothing; with LevelsUnlocked at 3, finishing build index 3 stores 4, and this
        // never stores more than 10.
        if (PlayerPrefs.GetInt("LevelsUnlocked",1) == SceneManager.GetActiveScene().buildIndex && PlayerPrefs.GetInt("LevelsUnlocked",1) < 10)
        {
            PlayerPrefs.SetInt("LevelsUnlocked", SceneManager.GetActiveScene().buildIndex + 1);
        }
        // Build index 10 shows LastPanel instead of the usual completion panel.
        if (SceneManager.GetActiveScene().buildIndex == 10)
        {
            LastPanel.SetActive(true);
        }
        else
        {
            Level_Complete.SetActive(true);
        }
        ConsoliAds.Instance.ShowInterstitial(4);
    }

    public void Btn_Start()
    {
        Level_Start.transform.FindChild("Panel_Anim").gameObject.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        StartCoroutine("_Btn_Start");
        // Time resumes at once, while the listed objects switch only after the one-second wait.
        Time.timeScale = 1;
    }
    IEnumerator _Btn_Start()
    {
        yield return new WaitForSeconds(1);

        for (int i = 0; i < ObjectsToActivate.Length; i++)
        {
            ObjectsToActivate[i].SetActive(true);
        }
        for (int i = 0; i < ObjectsToDeactivate.Length; i++)
        {
            ObjectsToDeactivate[i].SetActive(false);
        }
        Level_Start.SetActive(false);
    }

	public void LevelFail()
    {
        for (int i = 0; i < ObjectsToDeactivate.Length; i++)
        {
            ObjectsToDeactivate[i].SetActive(false);
        }
        Level_Fail.SetActive(true);
        ConsoliAds.Instance.ShowInterstitial(5);
    }

	public void Btn_Pause()
    {
        B_Pause.SetActive(false);
        // Freezes physics and scaled waits; _Btn_Resume's half-second wait finishes only because
        // Btn_Resume restores the scale before starting it.
        Time.timeScale = 0;
		Level_Pause.SetActive (true);
        ConsoliAds.Instance.ShowInterstitial(3);

    }

    public void Btn_Resume()
    {
        Level_Pause.transform.FindChild("Panel_Anim").gameObject.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        Time.timeScale = 1;
        StartCoroutine("_Btn_Resume");

    }
    IEnumerator _Btn_Resume()
    {
        yield return new WaitForSeconds(0.5f);
        B_Pause.SetActive(true);
        Level_Pause.SetActive(false);
    }

    public void Btn_Restart()
    { 
        Time.timeScale = 1;
        bartrue = true;
        Level_Load.SetActive(true);
        // Reloading the active scene by name runs GameManager's Awake again, resetting kills and
        // reloading resources.
        StartCoroutine("LoadScene", SceneManager.GetActiveScene().name);
	}

	public void Btn_Next()
    {
        
        bartrue = true;
        Level_Load.SetActive(true);
		// The menu scene's Awake reads this and opens level selection.
		GameManager.MenuScreen = "LevelSelect";
		StartCoroutine("LoadScene", "1-Menu");
        }
   
	public void Btn_LevelSelect()
    {
        bartrue = true;
        Level_Load.SetActive(true);
		GameManager.MenuScreen = "LevelSelect";
        StartCoroutine("LoadScene", "1-Menu");
    }

    public void Btn_MainMenu()
    {
        Time.timeScale = 1;
        bartrue = true;
        Level_Load.SetActive(true);
		GameManager.MenuScreen = "MainMenu";
        StartCoroutine("LoadScene", "1-Menu");
    }

    /// <summary>
    /// Only stores the operation; Update reads its progress because the caller already set bartrue.
    /// </summary>
    IEnumerator LoadScene(string Level)
    {
        async = SceneManager.LoadSceneAsync(Level);
        yield return null;
    }
}
