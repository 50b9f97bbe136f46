/*
 * Runs one quiz game on a Unity canvas. It takes each question from ClueManager by questionCount,
 * spawns the question, options and lifeline prefabs, and slides them in with DOTween. After a
 * confirmed answer it slides them out and plays an animated money tree before the next question.
 * ConfirmToProceedToNextAnswer schedules CorrectAnswerAction or WrongAnswerAction: a correct
 * answer moves questionCount on in RemovingQuestion, and a wrong one ends in ShowGameOverScreen
 * unless the retry lifeline is armed. Score, time bonus and penalty are kept as byte arrays
 * through Globals and combined in CalculateFinalScore. Many steps are chained by string-named
 * Invoke calls, so renaming those methods breaks the flow at run time, not at compile time.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using System.IO;
using System;
/// <summary>
/// Scene singleton reached through Instance. The tutorial branch, gated by
/// Data.Instance.canShowTutorial, reuses the same question and money-tree flow but adds overlay
/// panels and keeps its own question index and score.
/// </summary>
public class GameController : MonoBehaviour
{
    public GameObject canvas;
    /// <summary>
    /// Index of the option the player picked, compared with correctOption. WrongAnswerAction and
    /// CallToDestroy use it to index the option arrays, so it must be 0 to 3 before an answer is
    /// confirmed; the starting -1 would be out of range there.
    /// </summary>
    [HideInInspector] public int userchoice = -1;
    /// <summary>
    /// Holds the value of the last correctly answered question in byte form. AddScore replaces it
    /// rather than adding to it, and the penalty is derived from it.
    /// </summary>
    public byte[] score;
    [SerializeField]
    public int questionCount;
    [HideInInspector]
    public UnityEngine.GameObject confirmAnswerPanel;
    public bool isOptionClicked;
    [HideInInspector]
    public Animator questionAnim;
    [HideInInspector]
    public Animator optionsAnim;
    public List<string> optionsList;
    public RectTransform options;
    /// <summary>
    /// Time bonus built up over the game, 10 points per whole second left on the timer at each
    /// correct answer.
    /// </summary>
    public byte[] timeBonus;
    /// <summary>
    /// Penalty in byte form. Start sets it to 0; it is recomputed as a percentage of score on a
    /// wrong answer and in GetFinalScore.
    /// </summary>
    public byte[] penality;
    /// <summary>
    /// Result of score plus timeBonus minus penality. ShowGameOverScreen parses it for the saved
    /// score and the challenge submission.
    /// </summary>
    public byte[] finalScore;
    /// <summary>
    /// Set when an answer is confirmed while the retry lifeline is active, and cleared again in
    /// RemoveOptions.
    /// </summary>
    public bool isConfirmanswerFirst;
    /// <summary>
    /// Target anchored Y for the lifeline bar's slide-in. Start sets it to 50 or 125 from the
    /// screen aspect ratio, so showLifeLines must not run before Start.
    /// </summary>
    public float lifelineYpos;
    public bool canShowexitPopUp;
    public GameObject lightBulb;
    public GameObject spotLight;
    public GameObject[] confetti;
    public Animator moneyTreeAnim;
    /// <summary>
    /// These three values are only read here, when BKEndGameEvent reports them in the end-game
    /// event.
    /// </summary>
    public int question5050;
    public int questionAudiencePoll;
    public int questionDoubledip;
    public bool islifelineUsed;
    public bool isGameend;
    [HideInInspector]
    public int lastTimeStamp;
    [HideInInspector]
    public int backGroundTime;
    /// <summary>
    /// "WON", "LOST" or "TIE", written by ShowResultPanel. BKEndGameEvent reads it, so the result
    /// panel must be built first, which ShowGameOverScreen ensures by passing ShowResultPanel's
    /// return value as an argument.
    /// </summary>
    private string result;
    public GameObject tutorialoverlaybutton;
    /// <summary>
    /// True while a confirmed answer is being resolved; CallToDestroy clears it when the retry
    /// lifeline hands control back to the player.
    /// </summary>
    public bool insideConfirmans;
    /// <summary>
    /// When set, GetFinalScore forces the penalty to zero.
    /// </summary>
    public bool iswalkwayClicked;
    public GameObject shirnkCanvas;
   

    #region tutorial_variables
    //tutorial variables
    [HideInInspector]
    public bool tutorialmoneyGoalScreen;
    [HideInInspector]
    public bool tutorialMoneyScreen;
    [HideInInspector]
    public bool istutorialPoints;
    [HideInInspector]
    public bool istutorialBonus;
    [HideInInspector]
    public bool istutorialPenality;
    [HideInInspector]
    public bool isTutorialWalkawayClicked;
    [HideInInspector]
    public bool isTutorialWalkawayOkClicked;
    [HideInInspector]
    public bool isTutorialWalkawayCancelClicked;
    [HideInInspector]
    public GameOver tutorialGameoverScript;
    [HideInInspector]
    public bool isTutorial;
    [HideInInspector]
    public GameObject tutorialQuestionpanel;
    public GameObject tutorialPanel;
    [HideInInspector]
    public GameObject tutorialConfirmAnswerpanel;
    [HideInInspector]
    public GameObject tutorialLifelinepanel;
    [HideInInspector]
    public GameObject highlightPanel;
    [HideInInspector]
    public LifeLinesHandler lifeLinescript;

    [HideInInspector]
    public bool isTutorialLifeline;
    [HideInInspector]
    public bool isTutorialend;
    /// <summary>
    /// Stands in for questionCount when placing the money-tree highlighter during the tutorial.
    /// </summary>
    [HideInInspector]
    public int tutorialquestioncount;
    /// <summary>
    /// Score shown during the tutorial: it starts at 100 and RemoveOptions adds 100 per tutorial
    /// answer.
    /// </summary>
    [HideInInspector]
    public int tutorialscore;
    [HideInInspector]
    public TLifelineScript tutorialLifelinescript;
    [HideInInspector]
    public OptionManager optionsScript;
    [HideInInspector]
    public RectTransform TutorialArrow;
    /// <summary>
    /// Lets TutorialLifelineAction build the overlay panel once and reuse it on later passes.
    /// </summary>
    [HideInInspector]
    private bool istutorialPanelCreated;
    #endregion
    public GameObject lifeLine;
    /// <summary>
    /// Option image that gets the correct or wrong sprite after confirmation. On a retry it is
    /// destroyed so the player cannot pick it again.
    /// </summary>
    public GameObject answerTobeRemoved;

    public string clue;
    public int correctOption;
    /// <summary>
    /// Fixed four slots. GetQuestionAndAnswers writes q.answers.Count entries, so more than four
    /// answers throws, and fewer leaves the previous question's text in the remaining slots.
    /// </summary>
    public string[] answers = new string[4];
    /// <summary>
    /// Private constructor. Unity still creates the component itself; other code reaches it through
    /// Instance.
    /// </summary>
    private GameController()
    {
    }

    /// <summary>
    /// Looks up the scene object named "GameController" on first use and caches its component. If
    /// no such object exists, Find returns null and the GetComponent call throws.
    /// </summary>
    public static GameController Instance
    {
        get
        {
            // mInstance derives from UnityEngine.Object, so this null test also succeeds once the
            // cached object has been destroyed (for example after a scene reload), and the lookup
            // runs again.
            if (mInstance == null)
            {
                mInstance = GameObject.Find("GameController").GetComponent<GameController>();
            }
            return mInstance;
        }
    }

    void Awake()
    {
      
    }

    #region Music
    /// <summary>
    /// PlayQuestionSound indexes this list from 0 up to 12 for the first fifteen questions, so it
    /// needs at least thirteen clips.
    /// </summary>
    public List<AudioClip> musicforQuestions;
    public AudioClip oneMmusic;
    public AudioClip startGameclip;
    public AudioClip scoreCaluclationmusic;
    public AudioClip walkAwaySound1;
    public AudioClip walkAwaySound2;
    #endregion

    #region Money Tree
    public GameObject moneyTree;
    public List<GameObject> middleImagemoneyTree;
    public List<GameObject> moneyLevel;
    public List<Text> moneyValue;
    public List<Text> moneyQuestionValue;
    public GameObject moneyTreehighlighter;
    public GameObject moneyBackground;
    public GameObject loadingIndicator;
    #endregion

    #region Timer
    /// <summary>
    /// Question value shown in the score label; 100 until the first question loads its value.
    /// </summary>
    private int displayScore;
    private bool gameStart;
    #endregion
    /// <summary>
    /// Shared Y target for the money-tree highlighter tweens. MoneytreeAnimations also places the
    /// light bulb with it, so it must be set before those animations run.
    /// </summary>
    private float posy;

    // Use this for initialization
    void Start()
    {
        
        // Resets penalty, score and time bonus to zero through the same string-to-bytes conversion
        // used everywhere else, so later ConvertBytesToString and Convert.ToInt32 calls on them
        // parse "0".
        penality = Globals.Instance.ConvertStringToBytes(Globals.Instance.ConvertToString(0));
        score = Globals.Instance.ConvertStringToBytes(Globals.Instance.ConvertToString(0));
        posy = moneyTreehighlighter.transform.position.y;
        timeBonus = Globals.Instance.ConvertStringToBytes(Globals.Instance.ConvertToString(0));
        displayScore = 100;
        tutorialquestioncount = 0;
        tutorialscore = 100;
        // isLifelinesLoaded true means the lifeline prefab has not been instantiated yet.
        // showLifeLines creates it while this is true, then clears the flag.
        lifeLinecount = 3;
        isLifelinesLoaded = true;
        gameStart = true;
        UIController.Instance.scoreText.text = displayScore.ToString("N0");
        optionsList = new List<string> { "A", "B", "C", "D" };

        //this code is for adjusting life line
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        // Wider screens get the smaller layout. For example, 1536x2048 gives 0.75, so the tree
        // lifeline shrinks to 0.9 at Y 150 and the bar stops at 50; 1080x1920 gives 0.5625, so it
        // stays full size at Y 200 and the bar stops at 125.
        if ((screenWidth / screenHeight) > 0.7f)
        {
            moneytreeLifeline.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            moneytreeLifeline.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 150, 0);
            lifelineYpos = 50;
        }
        else
        {
            moneytreeLifeline.transform.localScale = new Vector3(1f, 1f, 1f);
            moneytreeLifeline.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 200, 0);
            lifelineYpos = 125;
        }
    }



    ////method to grab a question from the array of questions from clueManager
    public void GetQuestionAndAnswers()
    {
        // Throws if questionCount has reached the end of questionList; RemovingQuestion switches
        // to the millionaire screen before that can happen.
        var q = ClueManager.Instance.questionList[questionCount];
        clue = q.clue;
        for (int i = 0; i < q.answers.Count; i++)
        {
            answers[i] = (string)q.answers[i];
        }
        correctOption = q.correctOption;
    }
    /// <summary>
    /// Order matters here. It switches the wave off and the gameplay UI on, starts the music for
    /// this index, loads the question data, then spawns the question bar. The countdown is only
    /// reset here; it starts when the lifeline slide-in finishes.
    /// </summary>
    public void ShowQuestion()
    {
        CheckGameobjectStates(false, true);
        PlayQuestionSound(questionCount);
        // In the tutorial, clue and answers are not reloaded, so whatever values they already hold
        // are shown.
        if (!Data.Instance.canShowTutorial)
            GetQuestionAndAnswers();

        DisplayAmount();
        // The one-million value is shown as text instead of a formatted number.
        if (ClueManager.Instance.question_values[questionCount] == 1000000)
            UIController.Instance.scoreText.text = "1 MILLION";
        else
            UIController.Instance.scoreText.text = displayScore.ToString("N0");
        if (Data.Instance.canShowTutorial) UIController.Instance.scoreText.text = tutorialscore.ToString();
        UIController.Instance.score.SetActive(true);
        UIController.Instance.counterDowntimer.SetActive(true);
        Timer.Instance.ResetCountDownTimer();
        moneyTree.SetActive(false);
        for (int i = 0; i < moneyLevel.Count; i++)
            moneyLevel[i].SetActive(false);

        // A new question bar is spawned each time. DestroyGo or TutorialLifeLine removes the
        // previous one first.
        question = Globals.Instance.Instantiate<RectTransform>("Question", false);
        question.transform.SetParent(canvas.transform, false);
        questionAnim = question.GetComponent<Animator>();
        questionAnim.Play("Question_bar_moveup");
        // The question bar sits at sibling 8 and the options at 9, so the options draw over the
        // question.
        question.transform.SetSiblingIndex(8);

        if (gameStart)
        {
            UIController.Instance.score.SetActive(true);
            gameStart = false;
        }

        // Runs only once the lifeline bar exists from an earlier question. Each button is
        // re-enabled only if UIController still marks that lifeline as available; on the first
        // question lifeLinescript is not set yet, so this block must be skipped.
        if (!isLifelinesLoaded)
        {
            if (UIController.Instance.is5050interactable)
                lifeLinescript.button5050.GetComponent<Button>().interactable = true;

            if (UIController.Instance.isAudiencepollinteractable)
                lifeLinescript.audiencePoll.GetComponent<Button>().interactable = true;

            if (UIController.Instance.isRetryAnswerinteractable)
                lifeLinescript.retryAnswer.GetComponent<Button>().interactable = true;
        }
    }


    /// <summary>
    /// Spawns a fresh options panel and plays its rise animation. The option buttons are switched
    /// on by the showLifeLines completion callback.
    /// </summary>
    public void ShowOptions()
    {
        UIController.Instance.displayScoreAnim.gameObject.SetActive(true);
        options = Globals.Instance.Instantiate<RectTransform>("options", false);
        options.transform.SetParent(canvas.transform, false);
        options.transform.SetSiblingIndex(9);
        optionsAnim = options.GetComponent<Animator>();
        optionsAnim.Play("option_Moving_Up_bar");
        optionsScript = options.GetComponent<OptionManager>();
    }
    #region Lifeline
    public int lifeLinecount;
    public GameObject moneytreeLifeline;
    private bool isLifelinesLoaded;
    /// <summary>
    /// The first call instantiates the LifeLine prefab and caches it; later calls reuse the same
    /// object. Each call re-parents the bar, drops it to Y -2048 and tweens it to lifelineYpos over
    /// 0.6 seconds. On completion it starts the timer and enables the options, or in the tutorial
    /// hands over to TutorialLifelineAction.
    /// </summary>
    public void showLifeLines()
    {
        //this code is for adjusting life line
        if (isLifelinesLoaded)
        {
            lifeLine = Instantiate(Resources.Load("Prefabs/LifeLine") as GameObject);
            lifeLinescript = lifeLine.GetComponent<LifeLinesHandler>();
            isLifelinesLoaded = false;
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;
            if ((screenWidth / screenHeight) > 0.7f)
            {
                lifeLine.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            }
            else
            {
                lifeLine.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        lifeLine.transform.SetParent(canvas.transform, false);
        lifeLine.transform.localPosition = new Vector3(0, -2048, 0);
        lifeLine.GetComponent<RectTransform>().DOAnchorPosY(lifelineYpos, 0.6f).OnComplete(() =>
        {
            if (!Data.Instance.canShowTutorial)
            {
                questionAnim.Play("Question_shine");
                optionsAnim.Play("option_shine");
                Timer.Instance.canStartCountDownTimer = true;
                UIController.Instance.index = 0;
                // Unity's overloaded bool test makes this false for a destroyed options panel, so
                // no buttons are touched after DestroyGo.
                if (options)
                {
                    for (int i = 0; i < optionsScript.optionsList.Length; i++)
                        optionsScript.optionsList[i].interactable = true;
                }
                UIController.Instance.exitButton.interactable = true;
                UIController.Instance.isExited = false;
            }
            else
            {
                TutorialLifelineAction();
            }
        });
    }

    /// <summary>
    /// Has two tutorial stages. While isTutorialLifeline is false it shows the money-goal text with
    /// all lifelines locked. Once TutorialLifeLine has set that flag, it highlights option A and
    /// sets isTutorialretryAnswerclicked, which selects the retry step in TutorialLifeline unless
    /// the 50:50 or audience flag is also set.
    /// </summary>
    private void TutorialLifelineAction()
    {
        if (!isTutorialend)
        {
            if (!isTutorialLifeline)
            {
                if (tutorialmoneyGoalScreen)
                {
                    tutorialLifelinepanel.SetActive(true);
                    // tutorialLifelinescript must already exist here; ShowValues creates it when
                    // tutorialMoneyScreen is set.
                    tutorialLifelinescript.Background.transform.localPosition = new Vector3(0, 335, 0);
                    tutorialLifelinescript.lifelinetext.text = "Correctly answer as many questions as you can in a row. You and your opponent will be given the same set of questions.";
                    tutorialLifelinescript.TapButton.gameObject.SetActive(true);
                    highlightPanel.SetActive(true);
                    // The highlight panel goes at sibling 10 and the text panel at 11, so the text
                    // draws above the dimming layer.
                    highlightPanel.transform.SetSiblingIndex(10);
                    tutorialLifelinescript.gameObject.transform.SetSiblingIndex(11);
                    tutorialLifelinescript.TapText.gameObject.SetActive(true);
                    lifeLinescript.button5050.GetComponent<Button>().interactable = false;
                    lifeLinescript.audiencePoll.GetComponent<Button>().interactable = false;
                    lifeLinescript.retryAnswer.GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                // Option A is given the selected look because it is the answer the tutorial steers
                // the player to.
                Instance.optionsScript.optionsList[0].GetComponent<Image>().sprite = UIController.Instance.selectedImage;
                Instance.optionsScript.optionsList[0].GetComponentInChildren<Text>().color = new Color(0f, 0f, 0f);
                Instance.optionsScript.optionABCD[0].color = new Color(0f, 0f, 0f);
                Instance.optionsScript.colon[0].color = new Color(0f, 0f, 0f);
                UIController.Instance.isTutorialretryAnswerclicked = true;
                lifeLine.SetActive(true);
                highlightPanel.SetActive(true);
                lifeLine.transform.SetSiblingIndex(13);
                highlightPanel.transform.SetSiblingIndex(9);
                // The overlay is built only on the first pass. Later passes go straight to the
                // lifeline step.
                if (!istutorialPanelCreated)
                {
                    TutorialLifelinePanel();
                }
                else
                {
                    TutorialLifeline();
                }
            }
        }
    }

    /// <summary>
    /// Removes the prefab's own Canvas so the panel sorts by sibling order inside the main canvas,
    /// then locks all three lifelines until a tutorial step unlocks one.
    /// </summary>
    void TutorialLifelinePanel()
    {
        tutorialLifelinepanel = Instantiate(Resources.Load("Prefabs/TutorialLifelinepanel") as GameObject);
        tutorialLifelinepanel.transform.SetParent(canvas.transform, false);
        Destroy(tutorialLifelinepanel.GetComponent<Canvas>());
        tutorialLifelinescript = tutorialLifelinepanel.GetComponent<TLifelineScript>();
        tutorialLifelinescript.TapText.gameObject.SetActive(true);
        lifeLinescript.button5050.GetComponent<Button>().interactable = false;
        lifeLinescript.audiencePoll.GetComponent<Button>().interactable = false;
        lifeLinescript.retryAnswer.GetComponent<Button>().interactable = false;
        istutorialPanelCreated= true;
    }

    /// <summary>
    /// Shows the question overlay with option A highlighted and made clickable, and places the
    /// pointer arrow near it at (-350, -180). All lifelines are locked so the player can only
    /// follow the prompt.
    /// </summary>
    public void TutorialQuestionPanel()
    {
        tutorialQuestionpanel = Instantiate(Resources.Load("Prefabs/TutorialQuestionPanel") as GameObject);
        tutorialQuestionpanel.transform.SetParent(canvas.transform, false);
        highlightPanel.SetActive(true);
        highlightPanel.transform.SetSiblingIndex(5);       
        optionsScript.optionsList[0].interactable = true;

        TutorialArrow = Globals.Instance.Instantiate<RectTransform>("TutorialArrow", false);
        Instance.optionsScript.optionsList[0].GetComponent<Image>().sprite = UIController.Instance.selectedImage;
        Instance.optionsScript.optionsList[0].GetComponentInChildren<Text>().color = new Color(0f, 0f, 0f);
        Instance.optionsScript.optionABCD[0].color = new Color(0f, 0f, 0f);
        Instance.optionsScript.colon[0].color = new Color(0f, 0f, 0f);
        TutorialArrow.transform.SetParent(Instance.canvas.transform, false);
        TutorialArrow.transform.localPosition = new Vector3(-350, -180);
        lifeLinescript.button5050.GetComponent<Button>().interactable = false;
        lifeLinescript.audiencePoll.GetComponent<Button>().interactable = false;
        lifeLinescript.retryAnswer.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Delays TutorialLifeline by half a second. The method name string must match exactly.
    /// </summary>
    public void invokeforLifeline()
    {
        Invoke("TutorialLifeline", 0.5f);
    }
    /// <summary>
    /// Chooses one lifeline step from the UIController flags in a fixed priority: 50:50, then
    /// audience poll, then retry. Each step passes arguments that make only that lifeline's button
    /// clickable.
    /// </summary>
    void TutorialLifeline()
    {
        lifeLinescript.tutorialPanel.gameObject.SetActive(true);
        // For the 50:50 step, retryAnswer moves to sibling 2 and button5050 to 4, so the
        // highlighted button draws above the others; the arrow is placed at (0, -550).
        if (UIController.Instance.isTutorial5050Clicked == true)
            StepsOfTutorialLifeline(lifeLinescript.tutorial5050, lifeLinescript.tutorial5050Arrow, lifeLinescript.retryAnswer, lifeLinescript.button5050,
                "50:50: Activate this lifeline to eliminate two wrong answers.", 0, -550, false, false, true);
        else if (UIController.Instance.isTutorialaudiencepollClicked == true)
        {
            tutorialLifelinescript.gameObject.transform.SetSiblingIndex(10);
            StepsOfTutorialLifeline(lifeLinescript.tutorialAudience, lifeLinescript.tutorialAudienceArrow, lifeLinescript.button5050, lifeLinescript.audiencePoll,
                  "Audience Poll: Activate this lifeline to ask the audience for help.", 330, -550, false, true, false);
        }
        else if (UIController.Instance.isTutorialretryAnswerclicked == true)
        {
            tutorialLifelinescript.TapText.gameObject.SetActive(false);
            StepsOfTutorialLifeline(lifeLinescript.tutorialRetry, lifeLinescript.tutorialRetryArrow, null, lifeLinescript.retryAnswer,
                   "Double Dip: Activate this lifeline to get a second chance at answering the question. Remember to answer before time runs out.", -330, -550, true, false, false);
        }
    }
    /// <summary>
    /// Raises secondSibiling above firstSibiling by sibling index, sets each lifeline button from
    /// the matching bool, and writes the prompt text. It hides the shared TutorialArrow and shows
    /// the step's own arrow instead; TutorialArrow is still moved so later steps find it at the new
    /// spot.
    /// </summary>
    private void StepsOfTutorialLifeline(GameObject go, GameObject Arrow, GameObject firstSibiling, GameObject secondSibiling, string text, float xpos, float ypos, bool retry, bool audience, bool L5050)
    {
        go.SetActive(true);
        if (firstSibiling != null)
        {
            firstSibiling.transform.SetSiblingIndex(2);
        }

        secondSibiling.transform.SetSiblingIndex(4);
        lifeLinescript.button5050.GetComponent<Button>().interactable = L5050;
        lifeLinescript.audiencePoll.GetComponent<Button>().interactable = audience;
        lifeLinescript.retryAnswer.GetComponent<Button>().interactable = retry;
        tutorialLifelinescript.lifelinetext.text = text;
        TutorialArrow.gameObject.SetActive(false);
        Arrow.SetActive(true);

        TutorialArrow.transform.localPosition = new Vector3(xpos, ypos);
        tutorialLifelinepanel.SetActive(true);
        optionsScript.optionsList[0].interactable = true;
    }
  
    /// <summary>
    /// Tutorial money-tree step. It gives the previous level the passed-level color, tweens the
    /// highlighter to the current level over one second, then turns that level's text black and
    /// schedules TutorialLifeLine.
    /// </summary>
    public void TutorialTree()
    {
        lifeLine.SetActive(false);
        UIController.Instance.MoneytreeImage.SetActive(true);
        posy = moneyLevel[tutorialquestioncount].transform.localPosition.y;
        if (tutorialquestioncount >= 1)
        {
            MoneyTreeValues ptr = moneyLevel[tutorialquestioncount - 1].GetComponent<MoneyTreeValues>();
            // Same color ShowMoneyTree and ShowingSkippedImage give levels already passed.
            ptr.number.color = new Color(241f/255, 167f/255, 20f/255);
            ptr.value.color = new Color(241f/255, 167f/255, 20f/255);
            SoundSFXManager.Instance.PlaySfx("sfx_moneytreeappear", false);
        }
        SoundSFXManager.Instance.PlaySfx("sfx_money tree move up", false);

        moneyTreehighlighter.transform.DOLocalMoveY(posy, 1f).OnComplete(() =>
        {

            MoneyTreeValues ptr = moneyLevel[tutorialquestioncount].GetComponent<MoneyTreeValues>();
            middleImagemoneyTree[tutorialquestioncount].SetActive(true);
            ptr.number.color = new Color(0f, 0f, 0f);
            ptr.value.color = new Color(0f, 0f, 0f);
            UIController.Instance.moneytTreeimageAnim.enabled = true;
            // Invoke names are case-sensitive, so "TutorialLifeLine" runs the method below and not
            // TutorialLifeline.
            Invoke("TutorialLifeLine", 1.5f);
        });
        // Clears the skip request so the next money-tree pass animates again.
        if (UIController.Instance.isMoneyrotationSkip)
        {
            UIController.Instance.isMoneyrotationSkip = false;
            UIController.Instance.moneyRotationactive = false;
        }
    }
    /// <summary>
    /// Closes the tutorial money tree and sets isTutorialLifeline, so the next showLifeLines
    /// completion takes the lifeline-walkthrough branch. The old question and options are destroyed
    /// now, and a fresh question is shown one second later.
    /// </summary>
    public void TutorialLifeLine()
    {
        lifeLine.SetActive(false);
        UIController.Instance.counterDowntimer.transform.localScale = new Vector3(1f, 1f, 0f);
        UIController.Instance.counterDowntimer.transform.localPosition = new Vector3(0f, -80f, 0f);
        isTutorialLifeline = true;
        SoundSFXManager.Instance.PlaySfx("sfx_moneytreedisappear", false);
        moneyTreeAnim.enabled = true;
        moneyBackground.SetActive(false);
        moneyTreeAnim.Play("MoneyTree_Disapear");
        UIController.Instance.MoneytreeImage.SetActive(false);
        UIController.Instance.moneytTreeimageAnim.enabled = false;
        Invoke("ShowQuestion", 1f);
        if (question)
        {
            Destroy(question.gameObject);
        }

        if (options)
        {
            Destroy(options.gameObject);
        }
    }
    /// <summary>
    /// Shows the money backdrop and starts the tutorial money tree after 0.1 seconds.
    /// </summary>
    public void TutorialStartQuestion()
    {
        Instance.moneyBackground.SetActive(true);
        InvokeMethod("ShowMoneyTree", 0.1f);
    }

    #endregion
    #region Remove Question & Options
    /// <summary>
    /// The Animator is switched off first because an enabled Animator can overwrite the transform
    /// each frame and cancel the slide-out tween.
    /// </summary>
    public void RemoveQuestion()
    {
        UIController.Instance.score.SetActive(false);
        questionAnim.enabled = false;
        question.DOLocalMoveX(-2048, 0.6f);
        UIController.Instance.exitButton.gameObject.SetActive(false);

    }

    /// <summary>
    /// In the tutorial the money tree is started from the end of this tween; outside it, DestroyGo
    /// starts the tree after the options leave.
    /// </summary>
    public void RemoveLifeLine()
    {
        if (!Data.Instance.canShowTutorial)
        {
            lifeLine.transform.DOLocalMoveY(-2048, 0.6f);
        }
        else
        {
            lifeLine.transform.DOLocalMoveY(-2048, 0.6f).OnComplete(() => { ActivateMoneyTree(); });
        }
    }

    /// <summary>
    /// Clears the per-question click flags, recomputes finalScore, then slides the options off over
    /// 0.6 seconds. Normal play chains into DestroyGo; the tutorial chains into RemoveLifeLine and
    /// raises tutorialscore.
    /// </summary>
    public void RemoveOptions()
    {
        UIController.Instance.displayScoreAnim.gameObject.SetActive(false);
        Instance.isOptionClicked = false;
        Instance.isConfirmanswerFirst = false;
        optionsAnim.enabled = false;
        CalculateFinalScore();
        if (!Data.Instance.canShowTutorial)
        {
            Sound_Manager.Instance.StopSound();
            options.DOLocalMoveX(-2048f, 0.6f).OnComplete(() => { DestroyGo(); });
        }

        else
        {
            options.DOLocalMoveX(-2048f, 0.6f).OnComplete(() => { RemoveLifeLine(); });
            // For example, 100 becomes 200, then 300; the third increment gives 400, which is
            // raised to 500.
            tutorialscore = tutorialscore + 100;
            if (tutorialscore == 400)
            {
                tutorialscore = 500;// do not change this value because this teach the player to match and increment the score inthe next qn
            }
     
        }
    }
    /// <summary>
    /// Destroys the old bars, restores the timer's scale and position, then brings up the money
    /// tree for the next question.
    /// </summary>
    void DestroyGo()
    {
        if (question)
        {
            Destroy(question.gameObject);
        }

        if (options)
        {
            Destroy(options.gameObject);
        }
        UIController.Instance.counterDowntimer.transform.localScale = new Vector3(1f, 1f, 0f);
        UIController.Instance.counterDowntimer.transform.localPosition = new Vector3(0f, -80f, 0f);
        ActivateMoneyTree();
    }
    /// <summary>
    /// The half-second wait comes before the increment, so AddScore, called in the same frame as
    /// this coroutine starts, still reads the value of the question just answered. Reaching
    /// questionsCount means every question was answered, so the millionaire screen replaces the
    /// removal.
    /// </summary>
    public IEnumerator RemovingQuestion()
    {
        yield return new WaitForSeconds(.5f);
        questionCount++;
        if (questionCount != ClueManager.Instance.questionsCount)
        {
            RemoveQuestion();
            RemoveOptions();
        }
        else
        {
            ShowMillionaireScreen();
        }

    }
    #endregion

    #region MoneyTree
    /// <summary>
    /// Used when the rotation was skipped. It jumps the highlighter straight to the current level
    /// without a tween and applies the same level colors and milestone effects that the animated
    /// path applies.
    /// </summary>
    void ShowingSkippedImage()
    {
        int count = 0;
        if (Data.Instance.canShowTutorial)
            count = tutorialquestioncount;
        else
            count = questionCount;
        if (count != 0)
        {
            MoneyTreeValues ptr = moneyLevel[count - 1].GetComponent<MoneyTreeValues>();
            ptr.number.color = new Color(241f/255, 167f/255, 20f / 255);
            ptr.value.color = new Color(241f/255, 167f/255, 20f / 255);
        }

        UIController.Instance.MoneytreeImage.SetActive(true);
        posy = moneyLevel[count].transform.localPosition.y;
        moneyTreehighlighter.transform.localPosition = new Vector3(moneyTreehighlighter.transform.localPosition.x, posy, 0f);
        // Indexes 4, 9 and 14 are the fifth, tenth and fifteenth questions. The milestone effects
        // are keyed on questionCount even when count was taken from the tutorial index.
        if (questionCount == 4)
        {
            lightBulb.transform.parent.localPosition = new Vector3(0, posy);
            lightBulb.SetActive(true);
        }
        else if (questionCount == 9)
        {
            lightBulb.transform.parent.localPosition = new Vector3(0, posy);
            lightBulb.SetActive(true);
            spotLight.SetActive(true);
        }
        else if (questionCount == 14)
        {
            lightBulb.SetActive(false);
            spotLight.SetActive(false);
            for (int i = 0; i < confetti.Length; i++)
            {
                confetti[i].SetActive(true);
            }
        }
        else
        {
            UIController.Instance.moneytTreeimageAnim.enabled = true;
        }
        MoneyTreeValues mt = moneyLevel[count].GetComponent<MoneyTreeValues>();
        mt.number.color = new Color(0f, 0f, 0f);
        mt.value.color = new Color(0f, 0f, 0f);
        middleImagemoneyTree[count].SetActive(true);
    }
    /// <summary>
    /// Reveals the money values one level at a time, 0.117 seconds apart, or one frame apart when
    /// skipped. It stops at questionsCount, then either jumps or animates to the current level. In
    /// the tutorial it also opens the money-screen overlay or schedules the next tutorial step.
    /// </summary>
    IEnumerator ShowValues()
    {
        moneyBackground.SetActive(true);
        for (int i = 0; i < moneyLevel.Count; i++)
        {
            if (i < ClueManager.Instance.questionsCount)
            {
                // Plays the tree sound once, a quarter of the way up. For example, 15 values give
                // index 3.
                if (i == ClueManager.Instance.question_values.Length / 4)
                {
                    PlaySfx();
                }
                if (ClueManager.Instance.question_values[i] == 1000000)
                    Instance.moneyValue[i].text = "1 MILLION";
                else
                    Instance.moneyValue[i].text = ClueManager.Instance.question_values[i].ToString("N0");
                Instance.moneyLevel[i].SetActive(true);
                if (!UIController.Instance.isMoneyrotationSkip)
                {
                    // Flips the tree image in when the reveal reaches the current level; level 0
                    // is excluded here because ShowMoneyTree flips it for the first question.
                    if ((i == questionCount && i != 0) || (i == tutorialquestioncount && i != 0))
                    {
                        UIController.Instance.MoneytreeImage.SetActive(true);
                        UIController.Instance.MoneytreeImage.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                        UIController.Instance.MoneytreeImage.transform.DORotate(new Vector3(0, 0, 0), .7f, RotateMode.Fast);
                    }
                }
                Instance.moneyLevel[i].GetComponent<Animator>().Play("moneytree_Rotation_values");
                if (UIController.Instance.isMoneyrotationSkip)
                {
                    yield return null;
                }
                else
                {
                    yield return new WaitForSeconds(0.117f);
                }
            }
            else
            {
                // The skip button is hidden only when the loop runs past questionsCount. If
                // moneyLevel has no more entries than that, the loop ends without reaching this
                // branch.
                UIController.Instance.animationSkipbutton.gameObject.SetActive(false);
                break;
            }
        }
        UIController.Instance.ResetTimerImage();
        if (!Data.Instance.canShowTutorial)
        {
            if (UIController.Instance.isMoneyrotationSkip)
            {
                ShowingSkippedImage();
                Invoke("InvokeQuestion", 1.5f);
            }
            else
            {
                ShowMoneyTree();
            }
        }
        if (Data.Instance.canShowTutorial)
        {
            if (UIController.Instance.isMoneyrotationSkip)
            {
                ShowingSkippedImage();
            }
            // First tutorial money screen: builds the overlay with its tap prompt and raises its
            // Canvas sorting order above the highlight panel, 3 against 2.
            if (tutorialMoneyScreen)
            {
                tutorialLifelinepanel = Instantiate(Resources.Load("Prefabs/TutorialLifelinepanel") as GameObject);
                tutorialLifelinepanel.transform.SetParent(canvas.transform, false);
                tutorialLifelinescript = tutorialLifelinepanel.GetComponent<TLifelineScript>();
                tutorialLifelinescript.TapButton.gameObject.SetActive(true);
                tutorialMoneyScreen = true;
                moneyBackground.SetActive(true);
                UIController.Instance.animationSkipbutton.gameObject.SetActive(false);
                tutorialPanel.SetActive(true);
                tutorialLifelinescript.lifelinetext.text = "Questions get harder as you progress up the Money Tree. Harder questions give more points!";
                tutorialLifelinescript.gameObject.GetComponent<Canvas>().sortingOrder = 3;
                highlightPanel.SetActive(true);
                highlightPanel.GetComponent<Canvas>().sortingOrder = 2;
                highlightPanel.transform.SetSiblingIndex(10);
                tutorialoverlaybutton.SetActive(true);
                tutorialLifelinescript.TapText.gameObject.SetActive(true);
            }
            else if (UIController.Instance.isMoneyrotationSkip)
            {
                Invoke("TutorialLifeLine", 0.8f);
            }
            else
            {
                InvokeMethod("TutorialTree", 1.6f);
            }
            // The skip flags are kept while the money-screen overlay is up and cleared otherwise.
            if (!Instance.tutorialMoneyScreen && UIController.Instance.isMoneyrotationSkip)
            {
                UIController.Instance.isMoneyrotationSkip = false;
                UIController.Instance.moneyRotationactive = false;
            }
        }
    }

    public void PlaySfx()
    {
        SoundSFXManager.Instance.PlaySfx("sfx_money tree_2", false);
    }
    /// <summary>
    /// Switches from gameplay UI to the wave and tree, enables skipping of the value rotation, and
    /// starts ShowValues after 0.7 seconds.
    /// </summary>
    public void ActivateMoneyTree()
    {
        CheckGameobjectStates(true, false);       
        moneyTree.SetActive(true);
        SoundSFXManager.Instance.PlaySfx("sfx_moneytreeappear", false);
        UIController.Instance.animationSkipbutton.gameObject.SetActive(true);
        UIController.Instance.moneyRotationactive = true;
        UIController.Instance.questionSkipactive = false;
        InvokeMethod("Valuesinmoneytree", 0.7f);
    }

    /// <summary>
    /// The wave is shown exactly when the gameplay background, timer and exit button are hidden,
    /// and the reverse.
    /// </summary>
    void CheckGameobjectStates(bool isWaveactive, bool isUIelementsactive)
    {
        UIController.Instance.waveAnimation.SetActive(isWaveactive);
        UIController.Instance.coreGameplaybackground.SetActive(isUIelementsactive);
        UIController.Instance.counterDowntimer.SetActive(isUIelementsactive);
        UIController.Instance.exitButton.gameObject.SetActive(isUIelementsactive);
    }

    void Valuesinmoneytree()
    {
        StartCoroutine(ShowValues());
    }

    /// <summary>
    /// In the tutorial it tweens the highlighter to the tutorial level and starts the next question
    /// after 0.6 seconds if skipped, otherwise after 2. In normal play it flips the image in on the
    /// first question, colors the passed level, then tweens over 0.5 seconds and chains
    /// MoneytreeAnimations.
    /// </summary>
    public void ShowMoneyTree()
    {
        if (Data.Instance.canShowTutorial)
        {
            SoundSFXManager.Instance.PlaySfx("sfx_moneytreeappear", false);
            UIController.Instance.score.SetActive(false);
            UIController.Instance.MoneytreeImage.SetActive(true);
            posy = moneyLevel[tutorialquestioncount].transform.localPosition.y;
            moneyTreehighlighter.SetActive(true);
            SoundSFXManager.Instance.PlaySfx("sfx_money tree move up", false);
            moneyTreehighlighter.transform.DOLocalMoveY(posy, 0.5f).OnComplete(() =>
            {

                MoneyTreeValues ptr = moneyLevel[tutorialquestioncount].GetComponent<MoneyTreeValues>();
                middleImagemoneyTree[tutorialquestioncount].SetActive(true);
                ptr.number.color = new Color(0f, 0f, 0f);
                ptr.value.color = new Color(0f, 0f, 0f);
            });
            if (UIController.Instance.isMoneyrotationSkip)
            {
                Invoke("InvokeQuestion", 0.6f);
            }
            else
            {
                Invoke("InvokeQuestion", 2f);
            }
        }
        else
        {
            if (!UIController.Instance.isMoneyrotationSkip && Instance.questionCount == 0)
            {
                UIController.Instance.MoneytreeImage.SetActive(true);
                UIController.Instance.MoneytreeImage.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                UIController.Instance.MoneytreeImage.transform.DORotate(new Vector3(0, 0, 0), .5f, RotateMode.Fast);
            }

            posy = moneyLevel[questionCount].transform.localPosition.y;
            if (questionCount != 0)
            {
                MoneyTreeValues ptr = moneyLevel[questionCount - 1].GetComponent<MoneyTreeValues>();
                ptr.number.color = new Color(241f/255, 167f/255, 20f/255);
                ptr.value.color = new Color(241f/255, 167f/255, 20f/255);
            }
            UIController.Instance.ResetTimerImage();

            SoundSFXManager.Instance.PlaySfx("sfx_scorecalculating", false);
            moneyTreehighlighter.transform.DOLocalMoveY(posy, 0.5f).OnComplete(() =>
            {
                MoneyTreeValues ptr1 = moneyLevel[questionCount].GetComponent<MoneyTreeValues>();
                ptr1.number.color = new Color(0f, 0f, 0f);
                ptr1.value.color = new Color(0f, 0f, 0f);
                middleImagemoneyTree[questionCount].SetActive(true);
                MoneytreeAnimations();
            });

        }

    }

    /// <summary>
    /// Sets how long the tree stays up before InvokeQuestion: 2 seconds at index 4 with the bulb, 3
    /// at index 9 with bulb and spotlight, 2.2 at index 14 with confetti, and 1.2 otherwise.
    /// </summary>
    void MoneytreeAnimations()
    {
        float f;
        if (questionCount == 4)
        {
            lightBulb.transform.parent.localPosition = new Vector3(0, posy);
            lightBulb.SetActive(true);
            f = 2f;
        }
        else if (questionCount == 9)
        {
            lightBulb.transform.parent.localPosition = new Vector3(0, posy);
            lightBulb.SetActive(true);
            spotLight.SetActive(true);
            f = 3f;
        }
        else if (questionCount == 14)
        {
            lightBulb.SetActive(false);
            spotLight.SetActive(false);
            for (int i = 0; i < confetti.Length; i++)
            {
                confetti[i].SetActive(true);
            }
            f = 2.2f;
        }
        else
        {
            f = 1.2f;
            UIController.Instance.moneytTreeimageAnim.enabled = true;
        }
        Invoke("InvokeQuestion", f);
    }
    /// <summary>
    /// Undoes the milestone effects switched on for this index, plays the tree's exit animation,
    /// and shows the question at once if the rotation was skipped, otherwise half a second later.
    /// </summary>
    void InvokeQuestion()
    {
        if (questionCount == 4)
        {
            lightBulb.SetActive(false);
        }
        else if (questionCount == 9)
        {
            lightBulb.SetActive(false);
            spotLight.SetActive(false);
        }
        else if (questionCount == 14)
        {
            for (int i = 0; i < confetti.Length; i++)
            {
                confetti[i].SetActive(false);
            }
        }
        moneyTreeAnim.enabled = true;
        moneyTreeAnim.Play("MoneyTree_Disapear");
        moneyBackground.SetActive(false);
        UIController.Instance.MoneytreeImage.SetActive(false);
        UIController.Instance.moneytTreeimageAnim.enabled = false;
        SoundSFXManager.Instance.PlaySfx("sfx_moneytreedisappear", false);
        if (UIController.Instance.isMoneyrotationSkip)
        {
            ShowQuestion();
        }
        else
        {
            Invoke("ShowQuestion", 0.5f);
        }
        if (UIController.Instance.isMoneyrotationSkip)
        {
            UIController.Instance.isMoneyrotationSkip = false;
            UIController.Instance.moneyRotationactive = false;
        }
    }
    #endregion
    #region Sharing
    /// <summary>
    /// The coroutine uses Android Java bridge classes, which only work in an Android player.
    /// </summary>
    public void OnShareSimpleText(string str)
    {
        StartCoroutine(ShareAndroidText(str));
    }

    IEnumerator ShareAndroidText(string str)
    {

        // Waits until the end of the frame before building the share intent.
        yield return new WaitForEndOfFrame();
        // The image path is built but only its existence is logged. The intent sends the subject,
        // title and text extras, as plain text.
        string path = Application.streamingAssetsPath + "/shareLogo.png";
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Text Sharing ");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Text Sharing ");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), str);

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

        bool fileExist = fileObject.Call<bool>("exists");
        Debug.Log("File exist : " + fileExist);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // Starts the send intent directly from Unity's current activity.
        currentActivity.Call("startActivity", intentObject);
    }
    #endregion
    #region GameOver&Millionaire
    /// <summary>
    /// Marks the game as ended, fixes the final score and saves it with a timestamp. A player
    /// answering a challenge in Social mode has the score submitted against the opponent's, sees
    /// the result panel and has the challenge marked done. Any other player sees the canvas cleared
    /// and the game-over screen.
    /// </summary>
    public void ShowGameOverScreen()
    {
        isGameend = true;
        GetFinalScore();
        // questionCount reaches ROUND_COUNT only after the final question, when the millionaire
        // screen is still on the canvas.
        if (questionCount == GameConstants.ROUND_COUNT) Destroy(millionaireScreen);
        string finalString = Globals.Instance.ConvertBytesToString(Instance.finalScore);
        // Convert.ToInt32 throws if the converted string is not a whole number.
        int scorevalue = Convert.ToInt32(finalString);
        PlayerScore p = new PlayerScore();
        p.Score = scorevalue;
        // Short date and time text come from the current culture, separated by a newline.
        p.Date = System.DateTime.Now.Date.ToString("d") + "\n" + System.DateTime.Now.ToString("h:mm:ss tt");
        Data.Instance.playerScores.Add(p);
        ChallengeController.Instance.GetBestScore();
        if (!Globals.Instance.isChallengeInitiatingPlayer && Globals.Instance.GameMode == Globals.GameModes.Social)
        {
            int p1Score = Globals.Instance.opponentScore;
            int p2Score = Convert.ToInt32(Globals.Instance.ConvertBytesToString(Instance.finalScore));
            // ShowResultPanel runs as an argument, so the panel is shown and result is set before
            // SetChallenge is called. The opponent is player 1 and this player is player 2.
            ServerController.Instance.SetChallenge(OnScoreSubmit, false, Globals.Instance.opponentId, Globals.Instance.playerId, Globals.Instance.opponentName, Data.Instance.userName,
            ShowResultPanel(p1Score, p2Score), p2Score, string.Empty, GetEpochID(Globals.Instance.opponentId));
            ChallengeData challenge = new ChallengeData();
            challenge.p1ChallengeScores = p1Score;
            challenge.p2ChallengeScores = p2Score;
            challenge.opponentNames = Globals.Instance.opponentName;
            challenge.p1Id = Globals.Instance.opponentId;
            challenge.p2Id = Globals.Instance.playerId;
            Data.Instance.challengeData.Add(challenge);

            // The matching challenge is marked "Done" before SaveDataToLocally runs, and only
            // afterwards is the first matching entry removed from the in-memory list.
            for (int i = 0; i < ChallengeController.Instance.response.Count; i++)
            {
                if (ChallengeController.Instance.response[i].p1Id == Globals.Instance.opponentId)
                {
                    ChallengeController.Instance.response[i].userStatus = "Done";
                }
            }
            BKEndGameEvent("Friends", string.Empty, string.Empty);
            ServerController.Instance.SaveDataToLocally();
            for (int i = 0; i < ChallengeController.Instance.response.Count; i++)
            {
                if (ChallengeController.Instance.response[i].p1Id == Globals.Instance.opponentId)
                {
                    ChallengeController.Instance.response.RemoveAt(i);
                    break;
                }
            }

        }
        else
        {
            RemoveAllChildren();
            UIController.Instance.waveAnimation.SetActive(true);
            UIController.Instance.waveAnimation.transform.localScale = new Vector3(1f, 1f, 1f);
            UIController.Instance.waveAnimation.transform.position = new Vector3(-0.92f, -6f, 0f);
            gameOverpanel = Instantiate(Resources.Load("Prefabs/GameOverScreen") as GameObject);
            gameOverpanel.transform.SetParent(canvas.transform, false);
        }
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay valid while
    /// the loop runs.
    /// </summary>
    void RemoveAllChildren()
    {
        int childCount = canvas.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(canvas.transform.GetChild(i).gameObject);
        }
    }
    private GameObject gameOverpanel;
    private RectTransform question;
    private GameObject millionaireScreen;

    /// <summary>
    /// Returns the epoch id of the first response from this opponent, or 0 when none matches.
    /// </summary>
    private int GetEpochID(string opponentID)
    {
        for (int i = 0; i < ChallengeController.Instance.response.Count; i++)
        {
            var response = ChallengeController.Instance.response[i];
            if (opponentID == response.p1Id)
            {
                return response.epochID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Builds the end-game analytics payload. An empty MatchFee gives empty fee fields instead of
    /// parsed ones, and every score field is parsed back from its byte form.
    /// </summary>
    private void BKEndGameEvent(string Playmode, string MatchName, string MatchFee)
    {

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("PlayMode", Playmode);
        dict.Add("MatchName", MatchName);
        if (!string.IsNullOrEmpty(MatchFee))
        {
            dict.Add("MatchFee", Globals.Instance.MatchValue(MatchFee));
            dict.Add("MatchFeeType", Globals.Instance.isDollar(MatchFee) ? "Dollar" : "Points");
        }
        else
        {
            dict.Add("MatchFee", string.Empty);
            dict.Add("MatchFeeType", string.Empty);
        }
        dict.Add("Fifty_Fifty", Instance.question5050);
        dict.Add("Audience", Instance.questionAudiencePoll);
        dict.Add("DoubleDip", Instance.questionDoubledip);
        dict.Add("IsLifelineUsed", Instance.islifelineUsed.ToString());
        // For example, a loss at index 5 leaves questionCount at 5 and reports 4.
        dict.Add("AnsweredQuestions", Instance.questionCount - 1);
        dict.Add("IsWon", result);
        dict.Add("BonusScore", Convert.ToInt32(Globals.Instance.ConvertBytesToString(Instance.timeBonus)));
        dict.Add("TotalScore", Convert.ToInt32(Globals.Instance.ConvertBytesToString(Instance.finalScore)));
        dict.Add("PenaltyScore", Convert.ToInt32(Globals.Instance.ConvertBytesToString(Instance.penality)));
        dict.Add("QuestionsScore", Convert.ToInt32(Globals.Instance.ConvertBytesToString(Instance.score)));
        dict.Add("WalkAway", "No");
        // The dictionary is serialized to JSON and sent as an "EndGame" event.
        string json = MiniJSON.Json.Serialize(dict);
        PelsaTec.CreateEvent(json, "EndGame", false);
    }

    private void SavingCallback(bool success)
    {
    }

    /// <summary>
    /// Callback handed to SetChallenge; it ignores the outcome.
    /// </summary>
    private void OnScoreSubmit(bool success, int epochID)
    {
    }

    /// <summary>
    /// p1Score is the opponent's and p2Score this player's, so the local player wins when p1Score
    /// is lower. For example, opponent 3000 against player 5000 shows the player's name, badge_P1
    /// and returns "WON". The player_1 fields display the local player with p2Score, and the
    /// player_2 fields the opponent with p1Score.
    /// </summary>
    public string ShowResultPanel(int p1Score, int p2Score)
    {
        Sound_Manager.Instance.previousClip = scoreCaluclationmusic;
        var resultPanel = Globals.Instance.Instantiate<ResultPanel>("ResultPanel", false);
        resultPanel.gameObject.transform.SetParent(Globals.Instance.canvas.transform, false);
        if (p1Score < p2Score)
        {
            resultPanel.titleText.text = Data.Instance.userName + " WON !";
            resultPanel.badge_P1.gameObject.SetActive(true);
            result = "WON";
        }
        else if (p1Score > p2Score)
        {
            resultPanel.titleText.text = Globals.Instance.opponentName + " WON !";
            resultPanel.badge_P2.gameObject.SetActive(true);
            result = "LOST";
        }
        else
        {
            resultPanel.titleText.text = "GAME IS TIED !";
            result = "TIE";
        }
        resultPanel.player_1_Name.text = string.Empty + Data.Instance.userName;
        resultPanel.player_1_Score.text = string.Empty + p2Score;
        resultPanel.player_2_Name.text = string.Empty + Globals.Instance.opponentName;
        resultPanel.Player_2_Score.text = string.Empty + p1Score;
        return result;
    }

    /// <summary>
    /// ShowGameOverScreen runs eight seconds later and destroys this screen.
    /// </summary>
    public void ShowMillionaireScreen()
    {
        millionaireScreen = Instantiate(Resources.Load("Prefabs/MillionaireScreen") as GameObject);
        millionaireScreen.transform.SetParent(canvas.transform, false);
        InvokeMethod("ShowGameOverScreen", 8f);
    }

    #endregion
    /// <summary>
    /// AddScore runs before RemovingQuestion's delayed increment, so it stores the value of the
    /// question just answered. When a match is in progress, the new score is also reported to it.
    /// </summary>
    public void CheckAnswerWhenOptionClicked()
    {
        // The cast truncates the remaining time; 12.7 seconds counts as 12 and adds 120.
        CalculateTimeBonus((int)Timer.Instance.countDownTimer);
        StartCoroutine(RemovingQuestion());
        RemoveLifeLine();
        AddScore();
        if (SkillzCrossPlatform.IsMatchInProgress())
        {
            SkillzCrossPlatform.UpdatePlayersCurrentScore(Convert.ToInt32(Globals.Instance.ConvertBytesToString(score)));
        }
    }
    #region Confirm Answer
    /// <summary>
    /// Locks the options, hides the audience-poll bars, disables all lifelines and stops the timer,
    /// then compares userchoice with correctOption. The result action runs after a delay, 0.8
    /// seconds for a correct answer and 1.2 seconds for a wrong one, so the glow and sound play
    /// first.
    /// </summary>
    public void ConfirmToProceedToNextAnswer()
    {
        insideConfirmans = true;
        for (int i = 0; i < optionsScript.optionsList.Length; i++)
        {
            if (optionsScript.optionsList[i] != null)
                optionsScript.optionsList[i].interactable = false;
        }

        if (UIController.Instance.isAudiencepollClicked)
        {
            // The text list is indexed with the same i, so it must be at least as long as
            // audiencePollmain.
            for(int i = 0; i< UIController.Instance.audiencePollmain.Count; i++)
            {
                if(UIController.Instance.audiencePollmain[i] != null)
                {
                    UIController.Instance.audiencePollmain[i].SetActive(false);
                    UIController.Instance.audiencePollTextmain[i].SetActive(false);
                }
            }
            UIController.Instance.isAudiencepollClicked = false;
        }


        // Retry being active means the next answer is a second attempt.
        if (UIController.Instance.isRetryAnswerClicked) Instance.isConfirmanswerFirst = true;

        lifeLinescript.button5050.GetComponent<Button>().interactable = false;
        lifeLinescript.audiencePoll.GetComponent<Button>().interactable = false;
        lifeLinescript.retryAnswer.GetComponent<Button>().interactable = false;
        if (correctOption == userchoice)
        {
            if (UIController.Instance.is5050Clicked) UIController.Instance.is5050Clicked = false;
            Data.Instance.answeredQuestionscount++;
            UIController.Instance.exitButton.interactable = false;
            optionsScript.selectionGlow[correctOption].gameObject.SetActive(true);
            SoundSFXManager.Instance.PlaySfx("sfx_correctanswer", false);
            InvokeMethod("CorrectAnswerAction", 0.8f);
        }

        else
        {
            UIController.Instance.exitButton.interactable = false;
            optionsScript.selectionGlow[userchoice].gameObject.SetActive(true);
            SoundSFXManager.Instance.PlaySfx("sfx_incorrect answer", false);
            for (int i = 0; i < optionsScript.optionsList.Length; i++)
            {
                if (optionsScript.optionsList[i] != null)
                    optionsScript.optionsList[i].interactable = false;
            }
            InvokeMethod("WrongAnswerAction", 1.2f);
        }
        Timer.Instance.canStartCountDownTimer = false;
    }

    public void InvokeMethod(string name, float time)
    {
        Invoke(name, time);
    }
    /// <summary>
    /// Shows the correct sprite on the chosen option, then runs the scoring and removal chain.
    /// </summary>
    void CorrectAnswerAction()
    {
        answerTobeRemoved.GetComponent<Image>().sprite = UIController.Instance.correctImage;
        CheckAnswerWhenOptionClicked();
        if (Data.Instance.isVibrationOn)
            Handheld.Vibrate();
        UIController.Instance.isRetryAnswerClicked = false;
    }
    /// <summary>
    /// Shows the wrong sprite and takes the penalty from score, which still holds the last
    /// correctly answered question's value.
    /// </summary>
    void WrongAnswerAction()
    {
        optionsScript.optionsList[userchoice].GetComponentInChildren<Text>().color = new Color(0f, 0f, 0f);
        optionsScript.optionABCD[userchoice].color = new Color(0f, 0f, 0f);
        optionsScript.colon[userchoice].color = new Color(0f, 0f, 0f);
        answerTobeRemoved.GetComponent<Image>().sprite = UIController.Instance.wrongImage;
        if (Data.Instance.isVibrationOn)
            Handheld.Vibrate();
        CalculatePenality();
        StartCoroutine(CallToDestroy());
    }
    /// <summary>
    /// With the retry lifeline active, it waits 0.4 seconds, restores the available lifelines,
    /// destroys the wrong option and resumes the timer. Otherwise it reveals the correct option
    /// and, after 1.8 seconds, shows game over unless isGameend was already set.
    /// </summary>
    IEnumerator CallToDestroy()
    {
        if (UIController.Instance.isRetryAnswerClicked)
        {
            // Cleared so a game-over check later in this attempt is not skipped.
            isGameend = false;
            yield return new WaitForSeconds(0.4f);
            if (UIController.Instance.is5050interactable)
                lifeLinescript.button5050.GetComponent<Button>().interactable = true;

            if (UIController.Instance.isAudiencepollinteractable)
                lifeLinescript.audiencePoll.GetComponent<Button>().interactable = true;

            if (UIController.Instance.isRetryAnswerinteractable)
                lifeLinescript.retryAnswer.GetComponent<Button>().interactable = true;
            Destroy(Instance.answerTobeRemoved);
            for (int i = 0; i < optionsScript.optionsList.Length; i++)
            {
                if (optionsScript.optionsList[i] != null)
                    optionsScript.optionsList[i].interactable = true;
            }
            Instance.isOptionClicked = false;

            UIController.Instance.counterDowntimer.SetActive(true);
            UIController.Instance.exitButton.interactable = true;
            UIController.Instance.isRetryAnswerClicked = false;
            Timer.Instance.canStartCountDownTimer = true;
            insideConfirmans = false;
        }
        else
        {
            if (!UIController.Instance.is5050Clicked)
            { 
                optionsScript.selectionGlow[correctOption].gameObject.SetActive(true);

                yield return new WaitForSeconds(.5f);
                optionsScript.optionsList[correctOption].GetComponent<Image>().sprite = UIController.Instance.correctImage;
                optionsScript.optionsList[correctOption].GetComponentInChildren<Text>().color = new Color(0f, 0f, 0f);
                optionsScript.optionABCD[correctOption].color = new Color(0f, 0f, 0f);
                optionsScript.colon[correctOption].color = new Color(0f, 0f, 0f);
            }
            else
            {
                // After a 50:50, UIController keeps its own reference to the correct option, and
                // that object gets the correct sprite.
                UIController.Instance.correctOption.GetComponent<Image>().sprite = UIController.Instance.correctImage;
                optionsScript.optionsList[correctOption].GetComponentInChildren<Text>().color = new Color(0f, 0f, 0f);
                optionsScript.optionABCD[correctOption].color = new Color(0f, 0f, 0f);
                optionsScript.colon[correctOption].color = new Color(0f, 0f, 0f);
                UIController.Instance.correctOption.transform.GetChild(6).gameObject.SetActive(true);
                UIController.Instance.is5050Clicked = false;
            }

            yield return new WaitForSeconds(1.8f);
            // Guards against opening a second game-over screen if the game already ended during
            // the wait.
            if (!isGameend)
            {
                ShowGameOverScreen();
            }
        }
    }
    #endregion
    #region score
    public void AddScore()
    {
        score = Globals.Instance.ConvertStringToBytes(Globals.Instance.ConvertToString(ClueManager.Instance.question_values[questionCount]));
    }

    /// <summary>
    /// Sets the label value for the question about to be shown.
    /// </summary>
    void DisplayAmount()
    {
        displayScore = ClueManager.Instance.question_values[questionCount];
    }
    /// <summary>
    /// Adds 10 per whole second to the running bonus; 150 with 12 seconds left becomes 270.
    /// </summary>
    public void CalculateTimeBonus(int playerTime)
    {
        int timeBonusValue = Convert.ToInt32(Globals.Instance.ConvertBytesToString(timeBonus));
        timeBonusValue = timeBonusValue + (playerTime * 10);
        timeBonus = Globals.Instance.ConvertStringToBytes(Globals.Instance.ConvertToString(timeBonusValue));
    }

    /// <summary>
    /// The penalty is score times PENALITY_PERCENT over 100, truncated by the int cast. For
    /// example, a score of 1,000 gives 10 points per percent.
    /// </summary>
    public void CalculatePenality()
    {
        string scoreString = Globals.Instance.ConvertBytesToString(score);
        int s = (int)(Convert.ToInt32(scoreString) * GameConstants.PENALITY_PERCENT / 100f);
        penality = Globals.Instance.ConvertStringToBytes(Globals.Instance.ConvertToString(s));
    }

    /// <summary>
    /// For example, 1000 + 270 - 0 gives 1270.
    /// </summary>
    public void CalculateFinalScore()
    {
        string scoreString = Globals.Instance.ConvertBytesToString(score);
        string penalityString = Globals.Instance.ConvertBytesToString(penality);
        string timeBonusString = Globals.Instance.ConvertBytesToString(timeBonus);
        int f = Convert.ToInt32(scoreString) + Convert.ToInt32(timeBonusString) - Convert.ToInt32(penalityString);
        finalScore = Globals.Instance.ConvertStringToBytes(Globals.Instance.ConvertToString(f));
    }

    /// <summary>
    /// The penalty is forced to zero when nothing was answered, when every question was answered,
    /// or after a walk-away; otherwise it is recomputed from score.
    /// </summary>
    public void GetFinalScore()
    {
        if (questionCount == 0 || questionCount == ClueManager.Instance.questionsCount || iswalkwayClicked == true)
        {
            penality = Globals.Instance.ConvertStringToBytes(Globals.Instance.ConvertToString(0));
        }
        else
        {
            Instance.CalculatePenality();
        }
        CalculateFinalScore();
    }
    public void CreateConfirmAnswer()
    {
        confirmAnswerPanel = Instantiate(Resources.Load("Prefabs/ConfirmAnswer") as GameObject);
        confirmAnswerPanel.transform.SetParent(canvas.transform, false);
    }
    #endregion

    /// <summary>
    /// Maps a question index to a clip. 0 to 2 use their own index, 3 and 4 share clip 3, 5 to 12
    /// use the index minus one, and 13 and 14 share clip 12; so question 7 plays clip 6.
    /// </summary>
    public void PlayQuestionSound(int questioncount)
    {
        if (questioncount == 3 || questioncount == 4)
        {
            Sound_Manager.Instance.PlaySound(musicforQuestions[3], true);
        }
        else if (questioncount == 13 || questioncount == 14)
        {
            Sound_Manager.Instance.PlaySound(musicforQuestions[12], true);
        }
        else if (questioncount < 3)
        {
            Sound_Manager.Instance.PlaySound(musicforQuestions[questioncount], true);
        }
        else
        {
            Sound_Manager.Instance.PlaySound(musicforQuestions[questioncount - 1], true);
        }
    }

    /// <summary>
    /// Cache for Instance. Being static, it outlives the scene, so Instance relies on Unity's null
    /// test to look the object up again.
    /// </summary>
    private static GameController mInstance = null;
}
