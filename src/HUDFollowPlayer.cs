using UnityEngine;

/// <summary>
/// Moves the HUD horizontally according to the camera close-up weights.
/// </summary>
public class HUDFollowPlayer : MonoBehaviour {
    public float Y; // offset
    public float XDefault; // offset when there is no close-up
    public float XAiming;
    public float XIndoor;
    public float XNearObstacle;

	void LateUpdate () {
        if (Cameraman.Instance == null)
            return;

        // Blends indoor and aiming offsets; full indoor weight cancels aiming, then near-obstacle
        // and overall close-up weights are applied in turn.
        var indoorOrAimingX = Mathf.Lerp(XIndoor, XAiming, Cameraman.Instance.FrameCoherentAimingCloseupWeight * (1.0f - Cameraman.Instance.FrameCoherentIndoorCloseupWeight));
        var closeUpX = Mathf.Lerp(indoorOrAimingX, XNearObstacle, Cameraman.Instance.FrameCoherentSafeCloseupWeight);
        var x = Mathf.Lerp(XDefault, closeUpX, Cameraman.Instance.FrameCoherentCloseUpWeight);

        (transform as RectTransform).anchoredPosition = new Vector2(x / 1920.0f * GUIManager.Instance.ReferenceResolution.x, Y);
    }
}
