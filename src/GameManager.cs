/*
 * Holds level-wide state in static fields so trigger volumes and UI code can raise events without
 * a reference, while Update polls those flags each frame and turns each one into a single action.
 * Resource counts load from PlayerPrefs in Awake, and each change through Wood, Stone or Food
 * writes back and refreshes the matching label on the UIController kept in UC. Level end waits one
 * second before the UI shows its panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    public UIController uicontroller;
    /// <summary>
    /// Static copy of the inspector reference, set in Awake, so the static resource methods can
    /// reach the labels; calling them before Awake finds it null.
    /// </summary>
    static UIController UC;
    public static bool Level_Complete;
    public static bool Level_Failed;

    public int LevelEnemies;
    public static int EnemiesKilled;
    public static int EnemiesToKill;

    public static string MenuScreen = string.Empty;
    public string Txt_Chapter;
    public string Txt_LvlDescription;
    public string Txt_Splash;
    public string Lvl_Instruction;

    public static int WoodCount;
    public static int FoodCount;
    public static int StoneCount;

    public string[] Story;
    public string[] Story_2;

    public static bool Move_Army_Partner;
    public ArmyPlayer[] Army_Player;
    public int LevelTimeInSeconds;
    public static int Counter;

    void Awake()
    {
        UC = uicontroller;
        // The target comes from the scene's inspector value, and the kill count restarts at zero
        // on every scene load.
        EnemiesToKill = LevelEnemies;
        EnemiesKilled = 0;

        WoodCount = PlayerPrefs.GetInt("WoodCount", 0);
        FoodCount = PlayerPrefs.GetInt("FoodCount", 0);
        StoneCount = PlayerPrefs.GetInt("StoneCount", 0);

        UC.WoodText.text = WoodCount.ToString();
        UC.FoodText.text = FoodCount.ToString();
        UC.StoneText.text = StoneCount.ToString();
    }

    void Update()
    {
        if (Move_Army_Partner)
        {
            for (int i = 0; i < Army_Player.Length; i++)
            {
                Army_Player[i].StartWalk();
            }
            // Cleared after one pass, so StartWalk runs once per raise of the flag rather than
            // every frame.
            Move_Army_Partner = false;
        }
        if (Level_Complete)
        {
            StartCoroutine("LevelComplete");
            // Reset right after starting, so the completion panel is scheduled once; both end
            // flags set in one frame would start both coroutines.
            Level_Complete = false;
        }
        if (Level_Failed)
        {
            StartCoroutine("LevelFail");
            Level_Failed = false;
        }
    }

    public IEnumerator LevelComplete()
    {
        yield return new WaitForSeconds(1f);
        UC.LevelComplete();
    }
    public IEnumerator LevelFail()
    {
        yield return new WaitForSeconds(1f);
        UC.LevelFail();
    }
    public static void Wood(int num)
    {
        WoodCount += num;
        PlayerPrefs.SetInt("WoodCount", WoodCount);
        UC.WoodText.text = WoodCount.ToString();
    }
    public static void Stone(int num)
    {
        StoneCount += num;
        PlayerPrefs.SetInt("StoneCount", StoneCount);
        UC.StoneText.text = StoneCount.ToString();
    }
    public static void Food(int num)
    {
        FoodCount += num;
        PlayerPrefs.SetInt("FoodCount", FoodCount);
        UC.FoodText.text = FoodCount.ToString();
    }

    /// <summary>
    /// Only stores the value and raises a flag; UIController.Update applies it to the bar on its
    /// next frame.
    /// </summary>
    public static void UpdateHealthBar(float value)
    {
        UIController.CurrentHealth = value;
        UIController.UpdateHealth = true;

    }
}
