/*
 * Holds the display options and applies them to the screen and quality settings only when
 * SetResolutionAndQualityFromOptions is called. Fields changed later take effect on the next call.
 */
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
    public static ResolutionManager Instance;

    // chosen in the options
    public int Width = 1920;
    public int Height = 1080;
    public bool FullScreen = true;
    public int QualityLevel;

    void Awake()
    {
        Instance = this;
    }

    public void SetResolutionAndQualityFromOptions()
    {
        Screen.SetResolution(Width, Height, FullScreen);
        QualitySettings.SetQualityLevel(QualityLevel);
    }
}
