/*
 * Fades a full-screen image's alpha as coroutines: FadeIn goes from opaque to clear and FadeOut
 * does the reverse. Each frame sets one interpolated step, and the target value is always set
 * last.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Fades the screen through the alpha of a full-screen image.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    public static ScreenFader Instance;

    public Image FadeImage;

    void Awake()
    {
        Instance = this;
    }

    public IEnumerator FadeIn(float duration)
    {
        return Fade(1.0f, 0.0f, duration);
    }

    public IEnumerator FadeOut(float duration)
    {
        return Fade(0.0f, 1.0f, duration);
    }

    IEnumerator Fade(float from, float to, float duration)
    {
        // Time starts at 0, so the first frame shows the start value. For example, with a duration
        // of 1 and a deltaTime of 0.25, FadeIn gives 1, 0.75, 0.5 and 0.25 over four frames. A
        // zero or negative duration skips the loop entirely, without waiting a frame.
        for (float time = 0; time < duration; time += Time.deltaTime)
        {
            SetAlpha(Mathf.Lerp(from, to, time / duration));
            yield return null;
        }
        // The last step inside the loop is short of the end value, so the target is set here
        // exactly.
        SetAlpha(to);
    }

    void SetAlpha(float alpha)
    {
        Color color = FadeImage.color;
        color.a = alpha;
        FadeImage.color = color;
    }
}
