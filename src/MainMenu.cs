/*
 * Runs the title menu as a small state machine. Start launches the ShowMainMenu coroutine, which
 * fades the menu in and polls until a button handler moves CommandForGameManager off None. It then
 * fades out, waits for the loading pack, fades back in and idles while State is Game, and finally
 * deactivates the object. The click handlers and the Load and Options sub-screens change State,
 * CommandForGameManager and GameSlotForGameManager, which are public for readers outside this
 * class. Each frame, Update eases the logo and cutter alpha toward mCutterAndLogoTargetAlpha and,
 * with a joypad, slides a cursor to the selected button and clicks it on Validate.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// MainInterface means the button list is live. Game is set the moment a game is chosen, and
	/// ShowMainMenu waits while it holds. LoadInterface and OptionInterface mark the open
	/// sub-screens.
	/// </summary>
	public enum States
	{
		MainInterface,
		Game,
		LoadInterface,
		OptionInterface,
		EngagementScreen,
	}
	
	/// <summary>
	/// None means nothing is chosen yet. The Continue, New Game, Load, Options, Exit and help-show
	/// handlers all check for None, so clicks after the first choice are ignored.
	/// </summary>
	public enum Command
	{
		None,
		NewGame,
		LoadGame,
	}

	/// <summary>
	/// Assigned in Awake, so the last instance to wake is the one reachable here.
	/// </summary>
	public static MainMenu Instance;

	
	public Button ContinueButton;
	public Button NewGameButton;
	public Button LoadButton;
	public Button OptionButton;
	public Button QuitButton;
	public Image CutterImage;
	public Button SwitchPlayersButton;

	public Image LogoImage;
	public InOutAnimation MenuInOutAnimation;
	public RectTransform PadButtonTransform;

	public RawImage GamerPic;
	public Text GamerName;
		
	[System.NonSerialized]
	public States State;
	[System.NonSerialized]
	public Command CommandForGameManager;
	[System.NonSerialized]
	public int GameSlotForGameManager;
	
	[System.NonSerialized]
	public Text EngagementText; 
	
	
	/// <summary>
	/// Holds either 0 or 1. Update moves the real alpha toward it at 5 per second, so a full fade
	/// lasts 0.2 s.
	/// </summary>
	float mCutterAndLogoTargetAlpha;
	const float ChangeCurrentItemInterval = 0.3f;
	/// <summary>
	/// SmoothDamp reads and writes this velocity every frame, so it has to persist between frames.
	/// </summary>
	float mPadButtonYFilteringSpeed;
	int mInput = 0;
	float mLastSelectedItemTime;
	float mBlinkSens = 1.0f;


	void Awake()
	{
		Instance = this;
		// Reads GUIManager.Instance here, so GUIManager must already have woken when this Awake
		// runs.
		EngagementText = GUIManager.Instance.EngagementText.GetComponent<Text>();
	}
	
	void OnEnable()
	{
		// The subscription is paired with OnDisable, so once ShowMainMenu deactivates the menu it
		// stops refreshing buttons on user changes.
		SaveGameManager.OnUserChangedEvent += OnUserChanged;
	}
	
	void OnDisable()
	{
		SaveGameManager.OnUserChangedEvent -= OnUserChanged;
	}


	IEnumerator Start()
	{
		State = States.MainInterface;
		CommandForGameManager = Command.None;
		
		yield return ShowMainMenu();
	}


	public IEnumerator ShowMainMenu()
	{
		if (MusicManager.Instance)
			MusicManager.Instance.PlayTrack(MusicManager.TRACK.NEIGE);

		State = States.MainInterface;
		CommandForGameManager = Command.None;
		gameObject.SetActive(true);
		// Starting at alpha 0 makes Update fade the images in from transparent once the target
		// becomes 1 below.
		CutterImage.color = LogoImage.color = new Color(1,1,1, 0);
		mCutterAndLogoTargetAlpha = 0;
		
		
		// Continue is hidden when no autosave exists, while Load stays visible but greyed when
		// there is no saved game.
		ContinueButton.gameObject.SetActive(SaveGameManager.Instance.AutoSaveExists);
		LoadButton.interactable = SaveGameManager.Instance.SavedGameExists;

		// Nothing is selected during the fade-in; the default button is chosen only after FadeIn
		// completes.
		EventSystem.current.SetSelectedGameObject(null);
		
		MenuInOutAnimation.MustBeVisible = true;
		mCutterAndLogoTargetAlpha = 1.0f;
		
		yield return ScreenFader.Instance.FadeIn(0.5f);

		Loader.Instance.LoadingEffectRoot.SetActive(false);
		// The initial focus goes to Continue when an autosave exists, and to New Game otherwise.
		EventSystem.current.SetSelectedGameObject(SaveGameManager.Instance.AutoSaveExists ? ContinueButton.gameObject : NewGameButton.gameObject);
		
		// This polls once per frame until one of the click handlers sets a command.
		while (CommandForGameManager == Command.None)
			yield return null;

		
		HelpButton.Instance.Show(false);
		mCutterAndLogoTargetAlpha = 0;
		MenuInOutAnimation.MustBeVisible = false;
		Loader.Instance.LoadingEffectRoot.SetActive(true);
		yield return ScreenFader.Instance.FadeOut(0.5f);
		
		//wait for loading pack to be completely loaded
		while (Loader.Instance.PackLoading.LoadingPack)
			yield return null;

		// The GUI is hidden while the screen is black, so the following fade-in reveals the game
		// without the menu.
		GUIManager.Instance.Show(false);
		yield return ScreenFader.Instance.FadeIn(0.5f);

		while (State == States.Game)
			yield return null;

		// Deactivating the object also runs OnDisable, which unsubscribes from user changes.
		gameObject.SetActive(false);
		
		yield break;
	}

	
	/// <summary>
	/// The button availability is re-read from SaveGameManager for the new user; newUserId itself
	/// is not used.
	/// </summary>
	void OnUserChanged(int newUserId)
	{
		ContinueButton.gameObject.SetActive(SaveGameManager.Instance.AutoSaveExists);

		LoadButton.interactable = SaveGameManager.Instance.SavedGameExists;
	}
	
	
	void Update()
	{
		// At 60 fps each step is about 0.083, so going from 0 to 1 takes 12 frames. The cutter
		// image's alpha drives both images.
		float alpha = Mathf.MoveTowards(CutterImage.color.a, mCutterAndLogoTargetAlpha, Time.deltaTime * 5);
		CutterImage.color = new Color(1,1,1,  alpha);
		LogoImage.color = new Color(1,1,1,  alpha);
		// An image at alpha 0 is deactivated rather than drawn invisibly.
		CutterImage.gameObject.SetActive(CutterImage.color.a > 0);
		LogoImage.gameObject.SetActive(LogoImage.color.a > 0);


		HelpButton.Instance.Show(State == States.MainInterface && Loader.Instance.GameInitialized);
		
		if (State == States.MainInterface && InputControler.Instance.IsUsingJoypad)
		{
			if (EventSystem.current.currentSelectedGameObject == null || State != States.MainInterface)
			{
				PadButtonTransform.gameObject.SetActive(false);
			}
			else
			{
				if (MenuInOutAnimation.gameObject.activeInHierarchy)
				{
					// The cursor is placed only once the menu animation has scaled to at least
					// 0.9, not while it is still growing.
					if (MenuInOutAnimation.transform.localScale.x >= 0.9f)
					{
						PadButtonTransform.gameObject.SetActive(true);
						Vector3 padButtonPosition = PadButtonTransform.position;
						// Only the y coordinate is smoothed toward the selected button, with a
						// 0.05 s smooth time; x stays where it is.
						padButtonPosition.y = Mathf.SmoothDamp(padButtonPosition.y, EventSystem.current.currentSelectedGameObject.transform.position.y, ref mPadButtonYFilteringSpeed, 0.05f);
						PadButtonTransform.position = padButtonPosition;
					}
				}
				
				// Releasing Validate invokes onClick directly, and a non-interactable button, such
				// as Load with no saves, is skipped.
				if (EventSystem.current.currentSelectedGameObject != null && InputControler.Instance.GetButtonUp(InputControler.ButtonId.Validate))
				{
					Button clickedButton = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
					if (clickedButton.IsInteractable())
						clickedButton.onClick.Invoke();
				}
			}
		}
		else
		{
			PadButtonTransform.gameObject.SetActive(false);
		}
	}
	
	
	
	/// <summary>
	/// The EventSystem ignores a request to select the object that is already selected. Clearing
	/// the selection and waiting a frame on each side makes the final call a real change, so the
	/// button is highlighted again after a sub-screen closes.
	/// </summary>
	IEnumerator Select(Button button)
	{
		yield return null;

		EventSystem.current.SetSelectedGameObject(null);

		yield return null;
				
		EventSystem.current.SetSelectedGameObject(button.gameObject);
	}
	
	
	public void OnContinueButtonClick()
	{
		if (CommandForGameManager == Command.None)
		{
			State = States.Game;
			CommandForGameManager = Command.LoadGame;
			GameSlotForGameManager = SaveGameManager.Instance.GetAutoSaveSlotToLoad();
		}
	}
	
	
	public void OnNewGameButtonClick()
	{
		if (CommandForGameManager == Command.None)
		{
			State = States.Game;
			CommandForGameManager = Command.NewGame;
		}
	}
	
	
	public void OnLoadButtonClick()
	{
		// The load choice comes back later through OnLoadPieMenuSelection.
		if (CommandForGameManager == Command.None)
		{
			MenuInOutAnimation.MustBeVisible = false;
			mCutterAndLogoTargetAlpha = 0;

			State = States.LoadInterface;

			PieMenu.Instance.LoadGameMenuRequest = true;			
		}
	}


	/// <summary>
	/// Box 0 returns to the menu and reselects Load. Any other box loads slot boxIndex - 1, so box
	/// 3 loads slot 2. This handler does not check the command.
	/// </summary>
	public void OnLoadPieMenuSelection(int boxIndex)
	{
		if (boxIndex == 0)
		{
			State = States.MainInterface;
			StartCoroutine(Select(LoadButton));
			MenuInOutAnimation.MustBeVisible = true;
			mCutterAndLogoTargetAlpha = 1.0f;
		}
		else
		{
			State = States.Game;
			CommandForGameManager = Command.LoadGame;
			GameSlotForGameManager = boxIndex - 1;			
		}
	}


	public void OnOptionsButtonClick()
	{
		// The extra check ignores clicks while the options panel is still active in the hierarchy.
		if (CommandForGameManager == Command.None && !GUIManager.Instance.OptionsInOutAnimation.gameObject.activeInHierarchy)
		{
			MenuInOutAnimation.MustBeVisible = false;
			mCutterAndLogoTargetAlpha = 0;
			
			
			State = States.OptionInterface;
			GUIManager.Instance.OptionsInOutAnimation.MustBeVisible = true;			
		}
	}

	
	public void OnOptionInterfaceClose()
	{
		// Applies the resolution and quality chosen in the options before returning to the menu
		// and reselecting Options.
		ResolutionManager.Instance.SetResolutionAndQualityFromOptions();
		
		State = States.MainInterface;
		StartCoroutine(Select(OptionButton));
		MenuInOutAnimation.MustBeVisible = true;
		mCutterAndLogoTargetAlpha = 1.0f;
	}
	
	
	public void OnExtrasButtonClick()
	{
	}
	
	
	public void OnSwitchPlayers()
	{
	}
	
	
	public void OnExitButtonClick()
	{
		if (CommandForGameManager == Command.None)
		{
			// Quitting is refused once a game command is pending.
			Loader.Instance.Quit();
		}
	}
	
	
	static bool wasEngaged = false;

	
	public void OnHelpShow()
	{
		if (CommandForGameManager == Command.None)
		{
			MenuInOutAnimation.MustBeVisible = false;
			mCutterAndLogoTargetAlpha = 0;
		}
	}
	
	
	/// <summary>
	/// This restores the menu unconditionally, even though OnHelpShow hides it only while no
	/// command is set.
	/// </summary>
	public void OnHelpHide()
	{
		MenuInOutAnimation.MustBeVisible = true;
		mCutterAndLogoTargetAlpha = 1.0f;
	}
}
