using UnityEngine;

/// <summary>
/// The game's buttons and axes, read from the engine input's virtual buttons and axes of the same
/// name.
/// </summary>
public class InputControler : MonoBehaviour
{
    public enum ButtonId
    {
        Sprint,
        Help,
        Cancel,
        Validate
    }

    public enum AxisId
    {
        Aim
    }

    public static InputControler Instance;

    /// <summary>
    /// A joypad is connected; the engine lists an empty name for one that was unplugged.
    /// </summary>
    public bool IsUsingJoypad
    {
        get { return System.Array.Exists(Input.GetJoystickNames(), name => !string.IsNullOrEmpty(name)); }
    }

    // A PS4 pad reports itself as "Wireless Controller".
    public bool IsUsingPs4Joypad
    {
        get { return System.Array.Exists(Input.GetJoystickNames(), name => name == "Wireless Controller"); }
    }

    void Awake()
    {
        Instance = this;
    }

    public bool GetButton(ButtonId button)
    {
        return Input.GetButton(button.ToString());
    }

    public bool GetButtonDown(ButtonId button)
    {
        return Input.GetButtonDown(button.ToString());
    }

    public bool GetButtonUp(ButtonId button)
    {
        return Input.GetButtonUp(button.ToString());
    }

    public float GetAxis(AxisId axis)
    {
        return Input.GetAxis(axis.ToString());
    }
}
