using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, the images below alternate between their colour and BlinkColor; disabling gives
/// them their colour back.
/// </summary>
public class BlinkImagesColor : MonoBehaviour
{
    public Color BlinkColor = new Color(1, 0, 0, 1);
    public float BlinkPeriod = 0.25f;   // seconds in each colour

    private Image[] mImages;
    private Color[] mColors;

    void OnEnable()
    {
        mImages = GetComponentsInChildren<Image>();
        mColors = new Color[mImages.Length];
        for (int i = 0; i < mImages.Length; i++)
            mColors[i] = mImages[i].color;
    }

    void Update()
    {
        bool blink = (int)(Time.time / BlinkPeriod) % 2 == 0;
        for (int i = 0; i < mImages.Length; i++)
            mImages[i].color = blink ? BlinkColor : mColors[i];
    }

    void OnDisable()
    {
        for (int i = 0; i < mImages.Length; i++)
            mImages[i].color = mColors[i];
    }
}
