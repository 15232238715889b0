/*
 * Picks the Action button sprite for the Image on this object. Awake chooses it by platform. Each
 * update then switches to the PS4 or Xbox sprite when joypad use starts, and back to the PC sprite
 * when it stops.
 */
using UnityEngine;

/// <summary>
/// Sets the "Action" button image according to the platform and the input device in use.
/// </summary>
public class InputButtonImage : MonoBehaviour
{

    public Sprite ActionButtonSpritePS4;
    public Sprite ActionButtonSpriteXBoxOne;
    public Sprite ActionButtonSpritePC;

    /// <summary>
    /// Starts false, so the first frame with a joypad in use sets a pad sprite; sprites change only
    /// when this flag flips, not every frame.
    /// </summary>
    private bool wasUsingJoypad;

    void Awake()
    {
        var image = gameObject.GetComponent<UnityEngine.UI.Image>();

        switch (Application.platform)
        {
            case RuntimePlatform.PS4:
                image.sprite = ActionButtonSpritePS4;
                break;
            case RuntimePlatform.XboxOne:
                image.sprite = ActionButtonSpriteXBoxOne;
                break;
            default:
                image.sprite = ActionButtonSpritePC;
                break;
        }
    }

    void Update()
    {
        // Nothing changes until an InputControler instance exists.
        if (InputControler.Instance)
        {
            if (InputControler.Instance.IsUsingJoypad && !wasUsingJoypad)
            {
                var image = gameObject.GetComponent<UnityEngine.UI.Image>();
                // The pad kind is read only when joypad use starts.
                if (InputControler.Instance.IsUsingPs4Joypad)
                {
                    image.sprite = ActionButtonSpritePS4;
                }
                else
                {
                    image.sprite = ActionButtonSpriteXBoxOne;
                }
                wasUsingJoypad = true;
            }
            else if (!InputControler.Instance.IsUsingJoypad && wasUsingJoypad)
            {
                gameObject.GetComponent<UnityEngine.UI.Image>().sprite = ActionButtonSpritePC;
                wasUsingJoypad = false;
            }
        }
    }

}
