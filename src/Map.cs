/*
 * Shows the world map, which is this object's mesh viewed by the Cameraman's map camera and
 * rendered into a mini-map or full-screen render texture that RawImages display. LateUpdate
 * reloads the map material asynchronously when the world changes, positions the map camera each
 * frame while the map is visible, replays deferred Show requests and toggles the scanning text.
 * Show and SwitchToFullscreen move between the hidden, mini and full-screen modes and choose the
 * render target. A coroutine updates ExtendedMapMarkers one per frame and merges queued additions
 * and removals between passes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class Map : MonoBehaviour
{
	public static Map Instance = null;
	public InOutAnimation MiniMapInOutAnimation;
	public InOutAnimation FullScreenMapInOutAnimation;
	public RawImage MiniMapRawImage;
	public RawImage FullScreenMapRawImage;
	public RenderTexture MiniMapRenderTexture;
	public RenderTexture FullMapRenderTexture;
	public Text ScanningText;
	/// <summary>
	/// These arrays are indexed by the world id cast to int. A size in pixels times MetersPerPixels
	/// gives the scale, so a 2000-pixel width becomes 500.
	/// </summary>
	public Vector2[] SizePerWorld;
	public Vector3[] PositionPerWorld;
	const float MetersPerPixels = 0.25f;				// Size in meters per pixels taken from paint.
	/// <summary>
	/// The mini-map texture is square, with a side of 0.4 times the screen height; a 1080-pixel
	/// screen gives 432.
	/// </summary>
	const float NormalizedMiniMapHeight = 0.4f;


	[HideInInspector]
	public bool IsVisible;

	[HideInInspector]
	public bool FullScreen;

	public bool FullScreenMapVisible { get { return IsVisible && FullScreen; } } 

	public float MiniMapCameraYOffset;
	public float FullScreenMapCameraYOffset;
	public float FullScreenMapCameraXAngle;
	public float FullScreenCameraDistanceFromTarget;

	const float MinimumTimeBetweenShowAndCameraStateChanges = 0.5f;
	/// <summary>
	/// Zero means no show is pending. Otherwise it is the Time.time of a deferred Show(true), which
	/// LateUpdate replays after MinimumTimeBetweenShowAndCameraStateChanges.
	/// </summary>
	float mDifferedShowRequestTime = 0;

	OutcastBridge.WorldId mCurrentWorldId;
	/// <summary>
	/// Records which world the pending request is for. If the world changes during a load, the
	/// mismatch with OutcastBridge makes LateUpdate start another load.
	/// </summary>
	OutcastBridge.WorldId mLoadMapWorldId;
	ResourceRequest mLoadMapRequest;

	/// <summary>
	/// Other code queues markers here instead of editing ExtendedMapMarkers directly, because the
	/// coroutine may be enumerating that list, and changing a List during foreach throws.
	/// </summary>
	[HideInInspector]
	public List<ExtendedMapMarker> ExtendedMapMarkersToAdd;
	[HideInInspector]
	public List<ExtendedMapMarker> ExtendedMapMarkersToRemove;
	[HideInInspector]
	public List<ExtendedMapMarker> ExtendedMapMarkers;


	void Awake ()
	{
		Instance = this;
		ExtendedMapMarkers = new List<ExtendedMapMarker>();
		ExtendedMapMarkersToAdd = new List<ExtendedMapMarker>();
		ExtendedMapMarkersToRemove = new List<ExtendedMapMarker>();
	}


	void Start()
	{
		StartCoroutine("DilutedExtendedMapMarkersUpdate");
	}


	/// <summary>
	/// Called once per frame until done: the first call starts the asynchronous load, later calls
	/// apply it once finished. mCurrentWorldId is updated only then, to the world the load was
	/// started for, so LateUpdate keeps calling until the current world's map is in place.
	/// </summary>
	void WorldDependentSetup()
	{
		if (mLoadMapRequest != null)
		{
			if (mLoadMapRequest.isDone)
			{
				mCurrentWorldId = mLoadMapWorldId;

				GetComponent<MeshRenderer>().material = mLoadMapRequest.asset as Material;
				// The Y scale is negated, which flips the mesh vertically.
				transform.localScale = new Vector3(SizePerWorld[(int)mCurrentWorldId].x * MetersPerPixels, -SizePerWorld[(int)mCurrentWorldId].y * MetersPerPixels, 1);
				transform.position = PositionPerWorld[(int)mCurrentWorldId];
		
				mLoadMapRequest = null;
			}
		}
		else
		{
			mLoadMapWorldId = OutcastBridge.Instance.worldId;
			// Loads from a Resources folder using the name picked by the world id.
			mLoadMapRequest = Resources.LoadAsync<Material>("Maps/" + MapNames[(int)mLoadMapWorldId]);
		}
	}


	void TextureSetup()
	{
		// The textures are recreated only when the full-map texture is missing or no longer
		// matches the screen size; both old textures are released first.
		if (FullMapRenderTexture == null  ||  FullMapRenderTexture.width != Screen.width  ||  FullMapRenderTexture.height != Screen.height)
		{
			if (FullMapRenderTexture != null)
				FullMapRenderTexture.Release();
			if (MiniMapRenderTexture != null)
				MiniMapRenderTexture.Release();

			FullMapRenderTexture = new RenderTexture(Screen.width, Screen.height, 16);
			MiniMapRenderTexture = new RenderTexture((int)(Screen.height * NormalizedMiniMapHeight), (int)(Screen.height * NormalizedMiniMapHeight), 16);

			MiniMapRawImage.texture = MiniMapRenderTexture;
			FullScreenMapRawImage.texture = FullMapRenderTexture;
		}
	}
	
	
	void LateUpdate()
	{
		// Nothing runs until both the camera rig and the player actor exist.
		if (Cameraman.Instance == null  ||  Actor.Cutter == null)
			return;

		if (mCurrentWorldId != OutcastBridge.Instance.worldId)
			WorldDependentSetup();

		if (IsVisible)
		{
			if (FullScreen)
			{
				Cameraman.Instance.MapCamera.transform.eulerAngles = new Vector3(FullScreenMapCameraXAngle, Cameraman.Instance.transform.eulerAngles.y, 0.0f);
	
				// The camera sits FullScreenCameraDistanceFromTarget from the player, along the
				// direction toward the main camera, and its height is then replaced by the
				// player's height plus FullScreenMapCameraYOffset.
				Vector3 targetPosition = Actor.Cutter.FilteredPhysicsPosition + (Cameraman.Instance.Camera.transform.position - Actor.Cutter.FilteredPhysicsPosition).normalized * FullScreenCameraDistanceFromTarget;
				targetPosition.y = Actor.Cutter.FilteredPhysicsPosition.y + FullScreenMapCameraYOffset;
	
				Cameraman.Instance.MapCamera.transform.position = targetPosition;
			}
			else
			{
				Vector3 rotationToCopy = Cameraman.Instance.transform.eulerAngles;
				// Wraps the angles from the 0 to 360 range into a signed range before the offset
				// is added, so a pitch of 350 becomes -10 and then 50.
				if (rotationToCopy.x > 180.0f)
					rotationToCopy.x -= 360.0f;
				rotationToCopy.x += 60.0f;				// 60 degrees is the exact angle that would match the mini map with the target position as the render target is not square.
				if (rotationToCopy.y > 180.0f)
					rotationToCopy.y -= 360.0f;
				rotationToCopy.z = 0.0f;
				
				Cameraman.Instance.MapCamera.transform.eulerAngles = rotationToCopy;
				// This uses localPosition, so it is relative to the camera's parent, with the
				// player's height subtracted from the offset.
				Cameraman.Instance.MapCamera.transform.localPosition = new Vector3(0.0f, -Actor.Cutter.FilteredPhysicsPosition.y + MiniMapCameraYOffset, -30);
			}
		}

		// Replays a deferred show. The replay always passes scanning as false.
		if (mDifferedShowRequestTime != 0  &&  Time.time - mDifferedShowRequestTime > MinimumTimeBetweenShowAndCameraStateChanges)
		{
			mDifferedShowRequestTime = 0;
			
			Show(true, false);
		}
		
		
		// The scanning text replaces the mini-map image while the scan lerper target is 1 outside
		// full screen. The objects are toggled only when that state changes.
		bool shouldBeShowingScanText = Cameraman.Instance.MapScanLerperTarget == 1  &&  FullScreen == false;
		if (ScanningText.gameObject.activeSelf != shouldBeShowingScanText)
		{
			ScanningText.gameObject.SetActive(shouldBeShowingScanText);
			MiniMapRawImage.gameObject.SetActive(!shouldBeShowingScanText);
		}
	}


	/// <summary>
	/// Unless force is set, a show within 0.5 s of a camera state change or a pie menu hide is
	/// deferred. For example, a pie hide at 10.0 and a Show at 10.2 defer the show until LateUpdate
	/// runs after 10.7.
	/// </summary>
	public void Show(bool visible, bool scanning, bool force = false)
	{
		if (visible)
		{
			if (force == false)
			{
				// Avoid conflicts on the different invoking of showing and hiding the Map.
				if (Time.time - Cameraman.Instance.LastStateChangeTime < MinimumTimeBetweenShowAndCameraStateChanges  ||  Time.time - PieMenu.Instance.LastHideTime < MinimumTimeBetweenShowAndCameraStateChanges)
				{
					mDifferedShowRequestTime = Time.time;
					return;
				}
			}

			FullScreen = false;

			TextureSetup();
			
			MiniMapInOutAnimation.gameObject.SetActive(false);
			FullScreenMapInOutAnimation.gameObject.SetActive(false);

			if (scanning)
				Cameraman.Instance.StartMapScanningEffect();
		}
		else
		{
			mDifferedShowRequestTime = 0;
			FullScreen = false;

			DesactivateAllExtendedMarkers();
		}


		MiniMapInOutAnimation.MustBeVisible = visible;
		FullScreenMapInOutAnimation.MustBeVisible = false;
		
		// Show always targets the mini-map texture and clears full-screen mode; only
		// SwitchToFullscreen retargets to the full map.
		Cameraman.Instance.MapCamera.targetTexture = MiniMapRenderTexture;
		Cameraman.Instance.MapCamera.gameObject.SetActive(visible);
		
		// The click sound plays only when visibility actually changes.
		if (IsVisible != visible)
			GUIManager.Instance.PlayClickSound();
		
		IsVisible = visible;
	}
	
	
	/// <summary>
	/// IsVisible is left unchanged here, so FullScreenMapVisible becomes true only if a Show(true)
	/// has already taken effect.
	/// </summary>
	public void SwitchToFullscreen()
	{
		FullScreen = true;

		TextureSetup();

		MiniMapInOutAnimation.MustBeVisible = false;
		FullScreenMapInOutAnimation.MustBeVisible = true;
		
		DesactivateAllExtendedMarkers();

		if (Cameraman.Instance)
			Cameraman.Instance.MapCamera.targetTexture = FullMapRenderTexture;

		GUIManager.Instance.PlayClickSound();
	}


	/// <summary>
	/// Updates one marker per frame, so 30 markers take 31 frames per pass. Null entries are
	/// skipped, and queued changes are applied only at the start of each pass.
	/// </summary>
	IEnumerator DilutedExtendedMapMarkersUpdate()
	{
		while (true)
		{
			foreach (ExtendedMapMarker emm in ExtendedMapMarkersToAdd)
				ExtendedMapMarkers.Add(emm);
			
			foreach (ExtendedMapMarker emm in ExtendedMapMarkersToRemove)
				ExtendedMapMarkers.Remove(emm);
			
			ExtendedMapMarkersToAdd.Clear();
			ExtendedMapMarkersToRemove.Clear();
			
			foreach (ExtendedMapMarker emm in ExtendedMapMarkers)
			{
				if (FullScreenMapVisible  &&  emm != null)
					emm.DilutedUpdate();
				// The coroutine yields for every marker even when no update runs, so a pass takes
				// the same number of frames whether or not the full-screen map is shown.
				yield return 0;
			}

			yield return 0;
		}
	}


	void DesactivateAllExtendedMarkers()
	{
		foreach (ExtendedMapMarker emm in ExtendedMapMarkers)
		{
			if (emm != null)
				emm.gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// Indexed by the world id, in the same way as SizePerWorld.
	/// </summary>
	static string[] MapNames = new string[] { string.Empty, "ShamazaarMap", "OkasankaarMap", "MotazaarMap", "TalanzaarMap", "OkaarMap", "RanzaarMap", "RanzaarMap" };
}
