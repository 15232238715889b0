using UnityEngine;
using System.Collections;

/// <summary>
/// Holds the game cameras and the camera state that the HUD and the map follow.
/// </summary>
public class Cameraman : MonoBehaviour
{
    public static Cameraman Instance;

    public Camera Camera;
    public Camera MapCamera;
    public Camera XRayCamera;
    public float MapScanDuration = 2.0f;

    [HideInInspector]
    public float ScaleFactor = 1.0f;                        // zoom of the camera, 1 without zoom
    [HideInInspector]
    public float FrameCoherentCloseUpWeight;                // close-up weights, 0 to 1
    [HideInInspector]
    public float FrameCoherentAimingCloseupWeight;
    [HideInInspector]
    public float FrameCoherentIndoorCloseupWeight;
    [HideInInspector]
    public float FrameCoherentSafeCloseupWeight;
    [HideInInspector]
    public float LastStateChangeTime;                       // last change of scope or fly mode
    [HideInInspector]
    public float MapScanLerperTarget;                       // 1 while the map scan runs

    private bool mIsInScopeMode;
    private bool mIsInFlyMode;

    public bool IsInScopeMode
    {
        get { return mIsInScopeMode; }
        set
        {
            if (mIsInScopeMode != value)
            {
                mIsInScopeMode = value;
                LastStateChangeTime = Time.time;
                HUD.Instance.ShowScope(value);
            }
        }
    }

    public bool IsInFlyMode
    {
        get { return mIsInFlyMode; }
        set
        {
            if (mIsInFlyMode != value)
            {
                mIsInFlyMode = value;
                LastStateChangeTime = Time.time;
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public void StartMapScanningEffect()
    {
        StartCoroutine(MapScanning());
    }

    IEnumerator MapScanning()
    {
        MapScanLerperTarget = 1.0f;
        float endTime = Time.time + MapScanDuration;
        while (Time.time < endTime)
            yield return null;
        MapScanLerperTarget = 0.0f;
    }

    public void OnXRayActivation()
    {
        XRayCamera.enabled = true;
    }

    public void OnXRayDesactivation()
    {
        XRayCamera.enabled = false;
    }

    /// <summary>
    /// Renders the game camera into a render texture of the texture's size and reads it back.
    /// </summary>
    public void TakeScreenshot(Texture2D texture)
    {
        RenderTexture renderTexture = new RenderTexture(texture.width, texture.height, 24);
        Camera.targetTexture = renderTexture;
        Camera.Render();
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
        texture.Apply();
        Camera.targetTexture = null;
        RenderTexture.active = null;
        renderTexture.Release();
    }
}
