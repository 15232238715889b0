// Stand-in for the GUI animation package's GEAnim: scales its object in from 0 to its own scale
// over m_ScaleIn.Time, and out to 0 over m_ScaleOut.Time, frame by frame.
using UnityEngine;

public enum eGUIMove
{
    Self,
    Children
}

public class GEAnim : MonoBehaviour
{
    public class ScaleEffect
    {
        public float Time = 0.3f;
    }

    public ScaleEffect m_ScaleIn = new ScaleEffect();
    public ScaleEffect m_ScaleOut = new ScaleEffect();

    private Vector3 mScale;
    private float mProgress = 1;
    private float mTarget = 1;

    void Awake()
    {
        mScale = transform.localScale;
    }

    public void MoveIn(eGUIMove move)
    {
        mProgress = 0;
        mTarget = 1;
        Apply();
    }

    public void MoveOut(eGUIMove move)
    {
        mTarget = 0;
    }

    void Update()
    {
        if (mProgress != mTarget)
        {
            float duration = mTarget > mProgress ? m_ScaleIn.Time : m_ScaleOut.Time;
            mProgress = Mathf.MoveTowards(mProgress, mTarget, duration > 0 ? UnityEngine.Time.deltaTime / duration : 1);
            Apply();
        }
    }

    private void Apply()
    {
        transform.localScale = mScale * mProgress;
    }
}
