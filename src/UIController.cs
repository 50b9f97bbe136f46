/*
 * Runs the gameplay screen's UI and is reached everywhere through a lazily found singleton. On
 * start it publishes its canvas and panel to Globals and starts the money tree. It applies the
 * 50:50 and audience poll lifelines against GameController's correct option and opens the
 * walk-away dialog. It also keeps the countdown dots and fill image in step with Timer, and
 * freezes both while Timer.canStartCountDownTimer is false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class UIController : MonoBehaviour {

	public Text scoreText;
	public bool isQuestionskip;
	public bool questionSkipactive;
	public bool isMoneyrotationSkip;
	public bool moneyRotationactive;
	public List<GameObject> timerDots;
	public GameObject canvas;
	public GameObject confirmExit;
	public GameObject counterDowntimer;
	public GameObject coreCounterdownTimer;
	public GameObject score;
	public GameObject panel;
	public GameObject waveAnimation;
	public GameObject coreGameplaybackground;
	public bool isRetryAnswerinteractable = true;
	public bool is5050interactable = true;
	public bool isAudiencepollinteractable = true;
	public bool isExited;
	public bool isRetryAnswerClicked;
	public bool is5050Clicked;
	public bool isAudiencepollClicked;
	public List<GameObject> audiencePollmain = new List<GameObject>();
	public List<GameObject>audiencePollTextmain = new List<GameObject>();
	public GameObject mTbuttonUsed5050;
	public GameObject mTbuttonAudiencePollused;
	public GameObject mTbuttonDoubledipUsed;
	public GameObject tutorialExitArrowButton;

	public bool isFirstRetryUsed;
	public bool isTutorialretryAnswerclicked;
	public bool isTutorial5050Clicked;
	public bool isTutorialaudiencepollClicked;

	public GameObject MoneytreeImage;
	public Button animationSkipbutton;
	public Button exitButton;

	public Image countDownmainImage;
	public Animator displayScoreAnim;

	public Sprite selectedImage;
	public Sprite normalImage;
	public Sprite correctImage;
	public Sprite wrongImage;
	public Animator moneytTreeimageAnim;

	private GameObject utilityGo;
	private GameObject temp;

	public ConfirmExit tutorialConfirmExit;

	public Button correctOption;


	private int percent = 100;
	private int[] percentage = new int[4];

	private static UIController mInstance;
	/// <summary>
	/// Looked up by GameObject name on first use and then cached, so only an object named
	/// UIController that carries this component will be found.
	/// </summary>
	public static UIController Instance
	{
		get
		{
			if (mInstance == null)           
			{
				mInstance = GameObject.Find("UIController").GetComponent<UIController>();           
			}
			return mInstance;
		}
	}

	public int index;

	void Start ()

	{
		isAudiencepollClicked = false;
		is5050Clicked = false;
		// TLifelineScript parents its panels under Globals.Instance.canvas, which is set here.
		Globals.Instance.canvas = canvas;
		Globals.Instance.panel = panel;

		// Both paths start the money tree. The sound is stopped only outside the tutorial, and
		// tutorialMoneyScreen is raised only in the tutorial, which sends the first tutorial tap
		// to the money-screen step.
		if (!Data.Instance.canShowTutorial)
		{
			if(Data.Instance.canShowTutorial)
			{
				GameController.Instance.tutorialMoneyScreen = true;
			}
			GameController.Instance.ActivateMoneyTree();
			Sound_Manager.Instance.StopSound();
		}
		else
		{
			if(Data.Instance.canShowTutorial)
			{
				GameController.Instance.tutorialMoneyScreen = true;
			}
			GameController.Instance.ActivateMoneyTree();	
		}



		GameController.Instance.canShowexitPopUp = false;
	}

	/// <summary>
	/// Only the animation currently marked active gets its skip flag; the flags are read elsewhere.
	/// </summary>
	public void AnimtionSkip()
	{
		if(questionSkipactive)
		{
			isQuestionskip = true;
		}
		if(moneyRotationactive)
		{
			isMoneyrotationSkip = true;
		}
	}

	/// <summary>
	/// Hides two random wrong answers. The correct button is kept in correctOption, and each hidden
	/// button's slot in OptionManager.optionsList is set to null so later code can tell it was
	/// removed. For example, with option 2 correct, temp starts as {0,1,3}; picking index 1 hides
	/// option 1 and leaves {0,3}, and the second pick hides one of those.
	/// </summary>
	public void On5050Click()
	{
		is5050Clicked = true;
		utilityGo = GameController.Instance.options.gameObject;
		//To display the correct answer text
		int optionSelected = GameController.Instance.correctOption;
		OptionManager om = utilityGo.transform.GetComponent<OptionManager>();
		correctOption = om.optionsList[optionSelected];
		int count = 0;
		List<int> temp = new List<int>{ 0, 1, 2, 3 };
		// temp holds the three wrong option indexes.
		temp.RemoveAt(optionSelected);

		// An entry that is already null stays in temp and just uses up an iteration; the loop
		// stops once count reaches 2.
		for (int i = 0; i < om.optionsList.Length; i++)
		{
			int index = Random.Range (0, temp.Count);
			// Take option at random index & make NULL & remove from temp
			if (om.optionsList[temp[index]] != null)
			{
				om.optionsList[temp[index]].gameObject.SetActive(false);
				om.optionsList[temp[index]] = null; // making null to check count
				temp.RemoveAt (index);
				count++;
			}

			if (count > 1) { // Break after 2 options are removed
				break;
			}
		}	

	}

	/// <summary>
	/// Gives the correct option 100 minus AUDIENCEPOLL_PERCENT for each question asked, then splits
	/// the rest over the wrong options. The first two wrong options each get a third of what
	/// remains, rounded down, and the third gets the remainder, so the four shares always add up to
	/// 100. For example, 80 for the correct option leaves 20; 20/3 = 6 leaves 14, 14/3 = 4 leaves
	/// 10, giving 80, 6, 4 and 10.
	/// </summary>
	public void calculatePercentage()
	{
		int optionSelected = GameController.Instance.correctOption;
		int questionCount = GameController.Instance.questionCount;
		percent = percent-(GameConstants.AUDIENCEPOLL_PERCENT*questionCount);
		percentage[optionSelected] = percent;
		percent = 100 - percentage[optionSelected];
		// Counts how many wrong options have been given a third so far.
		int temp = 0;
		for (int i = 0; i < 4; i++)
		{
			if (i != optionSelected )
			{
				if (temp != 2) 
				{
					temp++;
					int nPercent = percent/3 ;
					percent = percent - nPercent;
					percentage[i] = nPercent;
				}
				else 
				{
					percentage[i] = percent;
				}
			}
		}
	}

	/// <summary>
	/// Shows a bar and label for each non-null poll entry and fills each bar to its share over one
	/// second with DOTween. Entry i always uses percentage[i].
	/// </summary>
	public void OnAudiencePollClick()
	{
		calculatePercentage();
		for(int i=0;i<audiencePollmain.Count;i++)
		{
			if (audiencePollmain[i] != null)
			{
				audiencePollmain[i].SetActive(true);
				audiencePollTextmain[i].SetActive(true);
				audiencePollTextmain[i].GetComponent<Text>().text = string.Empty+percentage[i]+"%";
				audiencePollmain[i].GetComponent<Image>().DOFillAmount(percentage[i] /100f,1); //divided by 100 to make its rate/hundred%
			}
		}
	}

	private float CalculatePercentFill(float percent)
	{
		if (percent >= 0.5) 
		{
			percent -= 0.5f;
			return ((percent * 1000) + 50);
		}

		return ((percent * 1000) - 400); 
	}

	/// <summary>
	/// Opening the dialog clears the countdown flag and disables the exit button. The ConfirmExit
	/// component is kept in tutorialConfirmExit, which TLifelineScript later uses to move its arrow
	/// and to destroy the dialog. The activity report is sent only outside the tutorial.
	/// </summary>
	public void OnExitButtonClick()
	{
		SoundSFXManager.Instance.PlaySfx("sfx_tap menu option", false);
		confirmExit = Instantiate(Resources.Load("Prefabs/ConfirmExit") as GameObject);
		confirmExit.transform.SetParent(canvas.transform, false);
		tutorialConfirmExit = confirmExit.GetComponent<ConfirmExit>();
		Timer.Instance.canStartCountDownTimer = false;	
		exitButton.interactable = false;
		isExited = true;
		if(Data.Instance.canShowTutorial == false)
		{
			PelsaTec.ShowActivity(PelsaTec.ActivityType.AnyActivity, "walkaway_button");	
		}
		if(Data.Instance.canShowTutorial)
		{
			TutorialExit();
		}

	}

	/// <summary>
	/// Moving the tutorial overlay to the last sibling draws it above the new dialog. Its
	/// background is shifted up and its tap button is shown so the walk-away prompt can be tapped
	/// through.
	/// </summary>
	void TutorialExit()
	{
		Instance.tutorialExitArrowButton.SetActive(false);
		tutorialConfirmExit.tutorialArrow.SetActive(true);
		GameController.Instance.tutorialLifelinescript.transform.SetAsLastSibling();
		GameController.Instance.tutorialLifelinescript.Background.transform.localPosition = new Vector3(0,700);
		GameController.Instance.tutorialLifelinescript.lifelinetext.text = "Press green to Walk Away with your current point value.";
		GameController.Instance.tutorialLifelinescript.TapButton.gameObject.SetActive(true);
		tutorialConfirmExit.gameObject.SetActive(true);


	}
//Timer
	public void ResetTimerDots()
	{
		for (int i = 0; i < timerDots.Count; i++)
		{
			timerDots[i].gameObject.SetActive(true);	
		}
	}

	/// <summary>
	/// Hides one dot every deltaTime seconds while the countdown runs. For example, 20 dots on a
	/// 10-second question gives 2 dots a second and a wait of 0.5 - 0.01 = 0.49 seconds. The check
	/// on DOTS_COUNT - 1 lets the last dot go even after the countdown stops.
	/// </summary>
	public IEnumerator DotsUpdate()
	{
		index = 0;
		float dotsTobeRemoved = (GameConstants.DOTS_COUNT/ClueManager.Instance.questionTimer);
		float deltaTime = (1/dotsTobeRemoved)-0.01f;

		while (true)
		{
			if(Timer.Instance.canStartCountDownTimer || index == GameConstants.DOTS_COUNT - 1)
			{
				if(index < GameConstants.DOTS_COUNT)
				{
					Instance.timerDots[index].SetActive(false);
					index++;
				}
				// After the wait, the loop also yields one frame before it checks again.
				yield return new WaitForSeconds(deltaTime);
			}
			yield return null;
		}
	}

	public void ResetTimerImage()
	{
		countDownmainImage.fillAmount = 1;
	}

	/// <summary>
	/// The fill is the ratio of Timer.countDownTimer to the question time; for example, 5 of 10
	/// seconds gives 0.5. It keeps its value while the countdown flag is off.
	/// </summary>
	public IEnumerator FillCountDownTimer()
	{
		while(true)
		{
			if (Timer.Instance.canStartCountDownTimer)
			{
				countDownmainImage.fillAmount = Timer.Instance.countDownTimer/ClueManager.Instance.questionTimer;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Brings the dots in line with Timer.countDownTimer. The dots matching that time are kept, the
	/// rest are hidden counting from the start of the list, and index is set so DotsUpdate carries
	/// on from the next dot. For example, 20 dots over 10 seconds with a timer of 7.5 keeps 15,
	/// hides dots 0 to 4 and sets index to 5.
	/// </summary>
	public void RemoveDots()
	{
		float dotsTobeRemoved = (GameConstants.DOTS_COUNT/ClueManager.Instance.questionTimer);
		int dotsTobeRemove = (int)(dotsTobeRemoved * Timer.Instance.countDownTimer);

		int remainingDots = GameConstants.DOTS_COUNT - dotsTobeRemove ;
		index = remainingDots;

		if (remainingDots >0)
		{
			for (int i = 0; i < remainingDots; i++)
			{
				Instance.timerDots[i].SetActive(false);	
			}
		}
	}

	/// <summary>
	/// Opens a friends leaderboard when Globals reports one is available; otherwise a message-only
	/// alert asks the player to challenge friends.
	/// </summary>
	public void OnLeaderBoardClick()
	{
		if(Globals.Instance.isFriends_available_leaderboard)
		{
			temp = Instantiate(Resources.Load("Prefabs/LeaderBoard") as GameObject);
			temp.transform.SetParent(canvas.transform, false);
		}
		else
		{
			MessageOnlyAlert messageOnlyAlert = Globals.Instance.Instantiate<MessageOnlyAlert>("MessageOnlyAlert", false);
			messageOnlyAlert.transform.SetParent(canvas.transform, false);
			messageOnlyAlert.messageText.text = "Challenge friends and come here to see how you rank";
		}
	}
}
