using UnityEngine;

/// <summary>
/// Plays the in / out animation of the GameObject depending on whether it must be visible.
/// </summary>
public class InOutAnimation : MonoBehaviour {

    public bool DeleteObjectAfterOutAnimation; // destroys the GameObject when the out animation finishes

    private GEAnim mGEAnim;
    private bool mMustBeVisble;
    private float mHideRequestTime;
    private float mShowRequestTime;
    private float mDisapearanceEffectDuration;
    private float mApearanceEffectDuration;
    private Vector3 mOriginalScale;

    public bool MustBeVisible
    {
        get { return mMustBeVisble; }
        set 
        {
            var wasVisibile = mMustBeVisble;
            mMustBeVisble = value;

            if (mGEAnim == null)
            {
                mGEAnim = GetComponent<GEAnim>();
            }

            // Showing cancels any pending hide, so an object shown during its out animation is not
            // then deactivated.
            if (!wasVisibile && mMustBeVisble)
            {
                gameObject.SetActive(true);
                mGEAnim.MoveIn(eGUIMove.Children);
                mHideRequestTime = 0;
                // restore the original scale once the in animation is over
                mShowRequestTime = Time.realtimeSinceStartup + mApearanceEffectDuration + 0.5f; 
            }
            // A second hide request while one is pending does not restart the out animation.
            if (wasVisibile && !mMustBeVisble && mHideRequestTime == 0)
            {
                mGEAnim.MoveOut(eGUIMove.Children);
                mHideRequestTime = Time.realtimeSinceStartup + mDisapearanceEffectDuration; // request scale down before deactivation
                mShowRequestTime = 0;
            }
        }
    }


    void Awake()
    {
        if (mGEAnim == null)
        {
            mGEAnim = GetComponent<GEAnim>();
        }

        // The durations come from GEAnim scale effects read in Awake; MustBeVisible set before
        // Awake uses 0 durations.
        mDisapearanceEffectDuration = mGEAnim.m_ScaleOut.Time;
        mApearanceEffectDuration = mGEAnim.m_ScaleIn.Time;
        mOriginalScale = transform.localScale;
    }
 	// Update is called once per frame
	void Update ()
    {
        if (mHideRequestTime != 0 && Time.realtimeSinceStartup > mHideRequestTime)
        {
            mHideRequestTime = 0;

            if (DeleteObjectAfterOutAnimation)
            {
                GameObject.Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        if (mShowRequestTime != 0 && Time.realtimeSinceStartup > mShowRequestTime)
        {
            mShowRequestTime = 0;
            transform.localScale = mOriginalScale;
        }
	}

    void OnDisable()
    {
        // Disabling clears the flag, so the next MustBeVisible = true plays the in animation
        // again.
        mMustBeVisble = false;
    }
}
