/*
 * Steps through a help sequence. From Idle, a click or the Help button shows the keyboard control
 * image through ImageViewer. Any key then shows the pad image, and any key, Help or Cancel then
 * clears the image and returns to Idle. The button image stays hidden while the sequence runs, and
 * the main menu is told when help opens and closes if it is on its main interface.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Help button: shows the keyboard control scheme, then the pad control scheme, then goes back to idle.
/// </summary>
public class HelpButton : MonoBehaviour 
{

    private enum States
    {
        Idle,
        ShowKeyboardMouse,
        ShowPad
    }

    public static HelpButton Instance;
    public Button LinkedButton;
    public Image ButtonImage;
    public GameObject PadButton;

    private States mState;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The game object always follows visible, but while the sequence runs the button image and
    /// button are left as they are.
    /// </summary>
    public void Show(bool visible)
    {
        gameObject.SetActive(visible);
        if (mState == States.Idle)
        {
            ButtonImage.enabled = visible;
            LinkedButton.enabled = visible;
        }
    }

    public void OnClick()
    {
        // Clicks during the sequence are ignored; only Idle starts it.
        if (mState == States.Idle)
        {
            mState = States.ShowKeyboardMouse;
            ImageViewer.Instance.Show("ControlSchemeKeyboard");

            ButtonImage.enabled = false;
            PadButton.SetActive(false);
            if (MainMenu.Instance != null && MainMenu.Instance.State == MainMenu.States.MainInterface)
            {
                MainMenu.Instance.OnHelpShow();
            }
        }
    }

    void Update()
    {
        // The pad hint shows only in Idle while a joypad is in use.
        PadButton.SetActive(InputControler.Instance.IsUsingJoypad && mState == States.Idle);

        switch(mState)
        {
            case States.Idle:
                if (InputControler.Instance.GetButtonDown(InputControler.ButtonId.Help))
                {
                    OnClick();
                }
                break;
            case States.ShowKeyboardMouse:
                // Any key advances, so one key press moves from the keyboard image to the pad
                // image.
                if (Input.anyKeyDown)
                {
                    ImageViewer.Instance.Show("ControlSchemeXbox");
                    mState = States.ShowPad;
                }
                break;
            case States.ShowPad:
                if (Input.anyKeyDown
                    || InputControler.Instance.GetButtonDown(InputControler.ButtonId.Help)
                    || InputControler.Instance.GetButtonDown(InputControler.ButtonId.Cancel))
                {
                    // An empty name makes ImageViewer drop any pending load and hide its image.
                    ImageViewer.Instance.Show(string.Empty);
                    ButtonImage.enabled = true;
                    mState = States.Idle;
                    if (MainMenu.Instance != null && MainMenu.Instance.State == MainMenu.States.MainInterface)
                    {
                        MainMenu.Instance.OnHelpHide();
                    }
                }
                break;
        }
    }


}
