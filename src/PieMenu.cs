using UnityEngine;

/// <summary>
/// The pie menu. A load request opens it as the load menu: box 0 goes back, box n loads slot n-1.
/// </summary>
public class PieMenu : MonoBehaviour
{
    public static PieMenu Instance;

    [System.NonSerialized]
    public bool IsActive;
    [System.NonSerialized]
    public bool LoadGameMenuRequest;
    [System.NonSerialized]
    public float LastHideTime;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (LoadGameMenuRequest)
        {
            LoadGameMenuRequest = false;
            IsActive = true;
        }
    }

    /// <summary>
    /// Called by the boxes: closes the menu and hands the chosen box to the main menu.
    /// </summary>
    public void OnBoxSelected(int boxIndex)
    {
        IsActive = false;
        LastHideTime = Time.time;
        MainMenu.Instance.OnLoadPieMenuSelection(boxIndex);
    }
}
