/*
 * Draws one map marker that follows a target, faces the map camera and is scaled to read on the
 * map render. Setting Type picks the marker material from GUIManager. Start parents every marker
 * under one shared root beneath GUIManager. In Update, non-player markers grow in or shrink out
 * over TransitionTime as their target's active state flips, and a marker destroys itself once its
 * target transform or the Cameraman is gone.
 */
using UnityEngine;


public class MapMarker : MonoBehaviour
{
	public enum Types
	{
		Player,
		WateEssence,
		WindEssence,
		FireEssence,
		EarthEssence,
		Grey,
		Green,
		Telopod
	}


	[HideInInspector]
	public Transform TargetTransform;
	[HideInInspector]
	public Actor TargetActor;
	[HideInInspector]
	public Prop TargetProp;

	private Types mType;
	/// <summary>
	/// The setter applies the material at once, so TargetProp must be set before Type is set to
	/// Telopod.
	/// </summary>
	public Types Type
	{
		get { return mType; }
		set
		{
			mType = value;

			switch (mType)
			{
				case Types.Player		: GetComponent<Renderer>().material = GUIManager.Instance.PlayerMarkerMaterial;			break;
				case Types.WateEssence	: GetComponent<Renderer>().material = GUIManager.Instance.BlueMarkerMaterial;			break;
				case Types.WindEssence	: GetComponent<Renderer>().material = GUIManager.Instance.LightBlueMarkerMaterial;		break;
				case Types.FireEssence	: GetComponent<Renderer>().material = GUIManager.Instance.RedMarkerMaterial;			break;
				case Types.EarthEssence	: GetComponent<Renderer>().material = GUIManager.Instance.BrownMarkerMaterial;			break;
				case Types.Grey			: GetComponent<Renderer>().material = GUIManager.Instance.GreyMarkerMaterial;			break;
				case Types.Green		: GetComponent<Renderer>().material = GUIManager.Instance.GreenMarkerMaterial;			break;
				case Types.Telopod		:
					// Only object types from TelepodWater1 onward get a material. The offset is
					// halved with integer division, so TelepodWater1 + 3 uses index 1.
					if (TargetProp.ObjectType >= ObjectProperty.ObjectTypes.TelepodWater1)
						GetComponent<Renderer>().material = GUIManager.Instance.TelepodMapMarkerMaterials[(TargetProp.ObjectType - ObjectProperty.ObjectTypes.TelepodWater1) / 2];
					// Setting the disappearing flag means a Telopod marker shrinks to zero over
					// TransitionTime instead of growing, until its target first becomes active.
					mIsDisapearing = true;
					mLastStateChangeTime = Time.time;
					break;
			}
		}
	}
	
	const float MiniMapScale = 6;
	const float FullScreenMapScale = 10;
	const float TransitionTime = 0.3f;
	
	bool mWasTargetActive = false;
	bool mIsDisapearing = false;
	float mLastStateChangeTime;

	/// <summary>
	/// One root is shared by all markers and is created lazily by the first marker that starts.
	/// </summary>
	static Transform Root;


	void Start()
	{
		if (Root == null)
		{
			Root = new GameObject("MapMarkers Instances").transform;
			Root.parent = GUIManager.Instance.transform;
		}

		transform.SetParent(Root, false); 

		// Non-player markers start at zero scale and are grown by Update.
		if (Type != Types.Player)
			transform.localScale = Vector3.zero;

		mLastStateChangeTime = Time.time;
	}


	void Update()
	{
		if (TargetTransform == null  ||  Cameraman.Instance == null)
		{
			Destroy(gameObject);
			return;
		}

		transform.rotation = Cameraman.Instance.MapCamera.transform.rotation;

		// The player marker follows Actor.Cutter rather than TargetTransform.
		Vector3 position = Type == Types.Player ? Actor.Cutter.transform.position : TargetTransform.position;
		float scaling;
		
		// Compute scaling
		if (TargetProp)
		{
			// The scale grows with the prop's depth in map-camera space, so a prop 200 units ahead
			// gives 3.
			scaling = Cameraman.Instance.MapCamera.transform.InverseTransformPoint(TargetProp.transform.position).z * 0.015f;
		}
		else
		{
			scaling = 1;
			// For non-prop targets, the height is set to half the marker's current Y scale.
			position.y = transform.localScale.y * 0.5f;
		}
	
		transform.position = position;

		// The player marker uses scale 6 on the mini map or 10 full screen and skips the fade; a
		// target at the origin falls through to the fade logic.
		if (Type == Types.Player  &&  TargetTransform.position != Vector3.zero)
		{
			transform.localScale = new Vector3(scaling * (Map.Instance.FullScreen ? FullScreenMapScale : MiniMapScale), scaling * (Map.Instance.FullScreen ? FullScreenMapScale : MiniMapScale), 1);
			return;
		}
		
		
		// Because && binds tighter than ||, the full-screen requirement applies only to the prop
		// branch. A living actor whose root container is active counts as active in either mode.
		bool isTargetActive = Map.Instance.FullScreen && TargetProp != null && TargetProp.IsInHand == false &&  Actor.Cutter &&
			(
				(Actor.Cutter.LeftHandProp == null || Actor.Cutter.LeftHandProp.ObjectType != TargetProp.ObjectType  &&  Actor.Cutter.LeftHandProp.ObjectType != TargetProp.ObjectType - 1) &&
				(TargetProp.ObjectInstance != null && TargetProp.ObjectInstance.rootContainer && TargetProp.ObjectInstance.rootContainer.gameObject && TargetProp.ObjectInstance.rootContainer.gameObject.activeInHierarchy)
			) ||
			TargetActor != null  &&  TargetActor.IsDead == false && (TargetActor.ObjectInstance != null && TargetActor.ObjectInstance.rootContainer && TargetActor.ObjectInstance.rootContainer.gameObject && TargetActor.ObjectInstance.rootContainer.gameObject.activeInHierarchy);
		
		if (mWasTargetActive == false  &&  isTargetActive == true)
		{
			mIsDisapearing = false;
			mLastStateChangeTime = Time.time;
		}
		
		if (mWasTargetActive == true  &&  isTargetActive == false)
		{
			mIsDisapearing = true;
			mLastStateChangeTime = Time.time;
		}
		
		mWasTargetActive = isTargetActive;

		// The fade factor is clamped to 0..1. For example, 0.15 s after a change it is 0.5, and 1
		// minus that while disappearing.
		float timeBasedFactor = (Time.time - mLastStateChangeTime) / TransitionTime;
		if (timeBasedFactor < 0)
			timeBasedFactor = 0;
		if (timeBasedFactor > 1)
			timeBasedFactor = 1;
		if (mIsDisapearing)
			timeBasedFactor = 1 - timeBasedFactor;
		
		// MiniMapScale is used here even on the full-screen map.
		transform.localScale = new Vector3(MiniMapScale * scaling * timeBasedFactor, MiniMapScale * scaling * timeBasedFactor, 1);
	}
}
