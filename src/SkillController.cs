/*
 * Receives Skillz match callbacks and connects them to the game's shared singletons. When a match
 * begins, it sets the game mode, copies the match rules into ClueManager, removes the loading
 * screen if needed and adds the StartGame UI to the canvas. When Skillz exits, it reloads the Main
 * scene. ClueManager's own setGameParameters runs before the match rules are read, so any rule
 * that is present overrides the value it set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using SkillzSDK.Settings;

public class SkillController : MonoBehaviour, SkillzMatchDelegate
{
    private void Awake()
    {
        // The object survives scene loads, so its callbacks still arrive after OnSkillzWillExit
        // loads Main.
        DontDestroyOnLoad(gameObject);

    }

    public void OnMatchWillBegin(SkillzSDK.Match matchInfo)
    {
        Globals.Instance.GameMode = Globals.GameModes.Skillz;
        ClueManager.Instance.setGameParameters();
        SetGameParameters();
        if (Data.Instance.canShowTutorial)
        {
            Data.Instance.canShowTutorial = false;
        }
        Debug.Log("destory loading screene");
        // Only a match that follows a score submission removes the loading screen that Main put
        // up; other matches find StartGame and skip this.
        if (Globals.Instance.loadImagescreen == Globals.SkillzEvent.SubmitScreen)
        {
            Debug.Log("DestoryLoadingScreen");
            Globals.Instance.DestoryLoadingScreen();
            Globals.Instance.loadImagescreen = Globals.SkillzEvent.StartGame;
        }
        Debug.Log("start Game");
        // Passing false to SetParent keeps the prefab's local layout relative to the canvas
        // instead of preserving its world position.
        RectTransform start = Globals.Instance.Instantiate<RectTransform>("StartGame", false);
        start.transform.SetParent(Globals.Instance.canvas.transform, false);
    }
    public void SetGameParameters()
    {
        // Every key is optional, and a missing key leaves the current ClueManager value unchanged.
        Hashtable keypairs = SkillzCrossPlatform.GetMatchRules();
		if ( keypairs["millionaire_question _value"] != null )
        {
            // A comma-separated list such as "100,200,500" becomes the array [100,200,500], and an
            // empty entry such as "100,,500" makes int.Parse throw.
            String question_string = Convert.ToString(keypairs["millionaire_question _value"]);
            string[] question_values_array = question_string.Split(',');
            ClueManager.Instance.question_values = new int[question_values_array.Length];
            for (int x = 0; x < question_values_array.Length; x++)
            {
                ClueManager.Instance.question_values[x] = int.Parse(question_values_array[x]);
            }
        }
        if (keypairs["millionaire_time_bonus"] != null)
        {
            ClueManager.Instance.time_bonus = Convert.ToInt32(keypairs["millionaire_time_bonus"]);
        }
        if ( keypairs["millionaire_questions"] != null )
        {
            ClueManager.Instance.questionsCount =Convert.ToInt32(keypairs["millionaire_questions"]);
        }
        if ( keypairs["millionaire_lifelines"] != null )
        {
            ClueManager.Instance.lifelineCount = Convert.ToInt32(keypairs["millionaire_lifelines"]);
        }
        if ( keypairs["millionaire_answer_length"] != null )
        {
            ClueManager.Instance.questionTimer = Convert.ToInt32(keypairs["millionaire_answer_length"]);
        }
        if (keypairs["millionaire_submit_timer"] != null)
        {
            ClueManager.Instance.submit_timer = Convert.ToInt32(keypairs["millionaire_submit_timer"]);
        }
        if (keypairs["millionaire_question_typing"] != null)
        {
            // Invariant culture makes "0.05" parse as 0.05f whatever the device locale uses as its
            // decimal separator.
            ClueManager.Instance.question_Typing = (Single)Convert.ToDecimal(keypairs["millionaire_question_typing"], System.Globalization.CultureInfo.InvariantCulture);
        }
        if (keypairs["match_fee"] != null)
        {
            ClueManager.Instance.matchFee = Convert.ToString(keypairs["match_fee"]);
        }
        if (keypairs["match_name"] != null)
        {
            ClueManager.Instance.matchName = Convert.ToString(keypairs["match_name"]);
        }
        // The question list is built last, after the count, timers and values above have been set.
        ClueManager.Instance.InitialiseQuestionList();


    }

    public void OnSkillzWillExit()
    {
        // Main reads these two flags after it loads to tell that control returned from Skillz.
        Globals.Instance.nameofScreen = Globals.comingFrom.SkillzScreen;
        Globals.Instance.loadImagescreen = Globals.SkillzEvent.StartGame;
        SceneManager.LoadScene("Main");

    }
}
