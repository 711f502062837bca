/*
 * Runs one of two timed sequences whenever its object is enabled: with isSplash set it loads the
 * menu scene, otherwise it swaps PreviousPanel for CurrentPanel and plays the open animation. Both
 * wait ten seconds, toggle the fade tween, wait again and toggle it back before switching.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour {

    public GameObject PreviousPanel;
    public GameObject CurrentPanel;
    public GameObject FadeObject;
    public bool isSplash = false;

    void OnEnable()
    {
        if (!isSplash)
        {
            StartCoroutine("LoadScreen");
        }
        else
        {
            StartCoroutine("Splash");
        }
    }

    void Update()
    {

    }

    public IEnumerator LoadScreen()
    {
        // WaitForSeconds uses scaled time, so a timeScale of 0 stalls this sequence.
        yield return new WaitForSeconds(10);
        FadeObject.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSeconds(1);
        FadeObject.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        PreviousPanel.SetActive(false);
        CurrentPanel.SetActive(true);
        CurrentPanel.GetComponent<MainMenuAnim>().MainMenuOpenAnim();
    }

    public IEnumerator Splash()
    {
        yield return new WaitForSeconds(10);
        FadeObject.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSeconds(2);
        FadeObject.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        SceneManager.LoadScene("1-Menu");
    }
}
