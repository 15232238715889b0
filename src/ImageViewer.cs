using UnityEngine;
using System.IO;
using UnityEngine.UI;


/// <summary>
/// Shows a sprite loaded asynchronously from the "Images" resources folder.
/// </summary>
/// <remarks>
/// <para> It shows a wait sprite (loading circle) while loading </para>
/// </remarks>
public class ImageViewer : MonoBehaviour {

    public static ImageViewer Instance;

    public string[] ImageNames;
    public Image ImageView;
    public Transform WaitImage;

    private ResourceRequest mResourceRequest;
    private Vector3 mWaitAngles;

    void Awake()
    {
        Instance = this;
        Show(string.Empty);
    }

    public void Show(string name)
    {
        // Null or empty clears the view and drops any pending request, so a late load is ignored.
        if (string.IsNullOrEmpty(name))
        {
            mResourceRequest = null;
            ImageView.sprite = null;
            ImageView.gameObject.SetActive(false);
            WaitImage.gameObject.SetActive(false);
        }
        else
        {
            WaitImage.gameObject.SetActive(true);
            mWaitAngles = Vector3.zero;
            WaitImage.transform.eulerAngles = mWaitAngles;
            // Each Show starts a new request; the older request is dropped and its result never
            // shown.
            mResourceRequest = Resources.LoadAsync<Sprite>(Path.Combine("Images", name));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (mResourceRequest != null)
        {
            if (mResourceRequest.isDone) // async resource loading ; otherwise shows loading circle 'WaitImage'
            {
                ImageView.sprite = mResourceRequest.asset as Sprite;
                ImageView.gameObject.SetActive(true);
                WaitImage.gameObject.SetActive(false);
                mResourceRequest = null;

                (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ImageView.sprite.bounds.size.x * ImageView.sprite.pixelsPerUnit);
                (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ImageView.sprite.bounds.size.y * ImageView.sprite.pixelsPerUnit);
            }
            else
            {
                // Spins the wait circle one turn per second.
                mWaitAngles.z += Time.deltaTime * 360;
                WaitImage.transform.eulerAngles = mWaitAngles;
            }
        }
    }
}
