/*
 * Runs navigation between the main menu screens. Awake publishes Instance and reads
 * MasterManager.prevScreen: coming back from a map reopens the stage or stage-create screen
 * instead of the title. OpenScreen starts a coroutine that fires the transition animation, waits
 * 0.5 s of real time, and hides every screen. It then shows the requested screen and records it as
 * both currentScreen and MasterManager.prevScreen. Update maps Escape, or a right click when not
 * over a level, to the parent screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MMM : MonoBehaviour
{
	public static MMM Instance;
	public bool isOverLevel = false;
	public screen currentScreen;

	public MasterManager mm;

	public Animator[] pages;
	public int pageIndex;

	public bool isStageView;

	public CustomStageScreen customStageScreen;

	public StageTypeUIButton BaseUIButton;
	public StageTypeUIButton CustomUIButton;

	public Button importButton;

	public Transform baseStageParent;

	public Button stageStartingButton;
	public GameObject[] firstTimeTips;

	public Animator menuTransAnim;

	public AudioClip backwards;

	public AudioClip menuSong;
	public Image titleImage;

	[Header("Screen Objects")]
	public GameObject foreignMapsScreen;

	public GameObject campaignMapsScreen;
	public GameObject titleScreen;
	public GameObject playScreen;
	public GameObject cartographyScreen;
	public GameObject difficultyScreen;
	public GameObject settingsScreen;
	public GameObject stageScreen;
	public GameObject stageCreateScreen;

	public StageData stage;
	public ForeignMapsScreen fScreen;

	private void Awake()
	{
		Instance = this;
		mm = MasterManager.Instance;
		// Campaign and foreign maps both return to stageScreen, and cartographyMap returns to
		// stageCreateScreen. Any other value leaves the scene's default screens as they are.
		if (mm.prevScreen == screen.campaignMap)
		{
			titleScreen.SetActive(false);
			Debug.Log("WON LEAVE YOU");
			stageScreen.SetActive(true);
		}
		else if (mm.prevScreen == screen.foriegnMap)
		{
			titleScreen.SetActive(false);
			Debug.Log("WON LEAVE YOU");
			stageScreen.SetActive(true);
		}
		else if (mm.prevScreen == screen.cartographyMap)
		{
			titleScreen.SetActive(false);
			stageCreateScreen.SetActive(true);
		}
	}

	private void Start()
	{
		MusicManager.Instance.ChangeSong(menuSong);
		MusicManager.Instance.lowPass.enabled = false;
		Cursor.visible = true;
		TransManager.Instance.EnterScene();
		MasterManager.Instance.ResumeScreen();
		// Turning these screens on and then off runs any Awake and OnEnable on them now, and they
		// still end up hidden.
		settingsScreen.SetActive(true);
		settingsScreen.SetActive(false);
		playScreen.SetActive(true);
		playScreen.SetActive(false);
	}

	public void FirstTimeStartup()
	{
		for (int i = 0; i < firstTimeTips.Length; i++)
		{
			firstTimeTips[i].SetActive(true);
		}
	}

	public void QuitGame()
	{
		Application.Quit();
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || (Input.GetMouseButtonDown(1) && !isOverLevel))
		{
			// Back is ignored while SettingsScreen.waitingKey is set. Otherwise map screens go
			// back to their list; campaign, foreign and create go back to play; play, difficulty
			// and settings go back to title. Title has no case.
			if (!SettingsScreen.Instance.waitingKey)
			{
				AudioManager.Instance.PlaySound(backwards, false);
				switch (currentScreen)
				{
					case screen.campaignMap:
						OpenScreen(screen.campaign);
						break;

					case screen.foriegnMap:
						OpenScreen(screen.foreign);
						break;

					case screen.campaign:
						OpenScreen(screen.play);
						break;

					case screen.foreign:
						OpenScreen(screen.play);
						break;

					case screen.play:
						OpenScreen(screen.title);
						break;

					case screen.create:
						OpenScreen(screen.play);
						break;

					case screen.cartographyMap:
						OpenScreen(screen.create);
						break;

					case screen.difficulty:
						OpenScreen(screen.title);
						break;

					case screen.settings:
						OpenScreen(screen.title);
						break;
				}
			}
		}
	}

	/// <summary>
	/// The int must match the screen enum's numbering. A value with no case in OpenScreenC just
	/// hides every screen and is still recorded as current.
	/// </summary>
	public void OpenScreenButton(int type)
	{
		OpenScreen((screen)type);
	}

	/// <summary>
	/// newScene picks the TransScene trigger instead of Trans. The real-time wait still runs when
	/// the time scale is zero.
	/// </summary>
	public IEnumerator OpenScreenC(screen type, bool newScene)
	{
		if (newScene == false)
		{
			menuTransAnim.SetTrigger("Trans");
		}
		else
		{
			menuTransAnim.SetTrigger("TransScene");
		}

		yield return new WaitForSecondsRealtime(0.5f);
		HideScreens();
		// Reset so that right-click back works again on the new screen.
		isOverLevel = false;
		switch (type)
		{
			case screen.title:
				titleScreen.SetActive(true);
				break;

			case screen.play:
				playScreen.SetActive(true);
				break;

			case screen.campaign:
				campaignMapsScreen.SetActive(true);
				break;

			case screen.foreign:
				foreignMapsScreen.SetActive(true);
				break;

			case screen.create:
				cartographyScreen.SetActive(true);
				break;

			case screen.campaignMap:
				stageScreen.SetActive(true);
				OpenStageScreenCallback();
				break;

			case screen.foriegnMap:
				stageScreen.SetActive(true);
				OpenStageScreenCallback();
				break;

			case screen.cartographyMap:
				stageCreateScreen.SetActive(true);
				OpenStageScreenCreateCallback();
				break;

			case screen.difficulty:
				difficultyScreen.SetActive(true);
				break;

			case screen.settings:
				settingsScreen.SetActive(true);
				break;
		}
		// These run after the switch, so they override whatever the stage callbacks assigned to
		// the same fields.
		MasterManager.Instance.prevScreen = type;
		currentScreen = type;
	}

	public void OpenScreen(screen type, bool newScene = false)
	{
		StartCoroutine(OpenScreenC(type, newScene));
	}

	public void HideScreens()
	{
		stageScreen.gameObject.SetActive(false);
		stageCreateScreen.gameObject.SetActive(false);

		campaignMapsScreen.SetActive(false);
		foreignMapsScreen.SetActive(false);

		titleScreen.SetActive(false);
		playScreen.SetActive(false);
		cartographyScreen.SetActive(false);
		difficultyScreen.SetActive(false);
		settingsScreen.SetActive(false);
	}

	public void OpenStageScreenCallback()
	{
		// builtIn maps to campaignMap and imported to foriegnMap; any other stage type leaves both
		// fields unchanged. StageScreen is initialised from the stage field, which must already be
		// set, as OpenStageScreen does.
		switch (MasterManager.Instance.stageType)
		{
			case stageType.builtIn:

				currentScreen = screen.campaignMap;
				MasterManager.Instance.prevScreen = screen.campaignMap;
				break;

			case stageType.imported:

				currentScreen = screen.foriegnMap;
				MasterManager.Instance.prevScreen = screen.foriegnMap;
				break;

			default:
				break;
		}

		Debug.Log("OPEN STAGE CREEN YEEEW");
		isStageView = true;
		stageScreen.SetActive(true);
		stageScreen.GetComponent<StageScreen>().Inititialise(stage, MasterManager.Instance.stageType);
	}

	public void OpenStageScreenCreateCallback()
	{
		MasterManager.Instance.prevScreen = screen.cartographyMap;
		currentScreen = screen.cartographyMap;
		isStageView = true;
		stageCreateScreen.SetActive(true);
		stageCreateScreen.GetComponent<StageCreateScreen>().Inititialise(stage);
	}

	/// <summary>
	/// Stores s for the callback and routes by MasterManager.stageType, so callers set stageType
	/// first, as MapIcon.OnPress does.
	/// </summary>
	public void OpenStageScreen(StageData s, bool newScene = false)
	{
		stage = s;
		if (MasterManager.Instance.stageType == stageType.builtIn)
		{
			OpenScreen(screen.campaignMap, newScene);
		}
		else
		{
			OpenScreen(screen.foriegnMap, newScene);
		}
	}

	public void CloseStageScreen()
	{
		isStageView = false;
		// Replays ScreenIn on the current page; pageIndex must be a valid index into pages.
		pages[pageIndex].SetTrigger("ScreenIn");
		stageScreen.SetActive(false);
	}

	public void OpenStageCreateScreen(StageData s, bool newScene = false)
	{
		stage = s;

		OpenScreen(screen.cartographyMap, newScene);
	}

	public void CloseStageCreateScreen()
	{
		isStageView = false;
		pages[pageIndex].SetTrigger("ScreenIn");
		stageCreateScreen.SetActive(false);
	}
}
