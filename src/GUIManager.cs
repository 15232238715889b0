using UnityEngine;

/// <summary>
/// Holds the menu canvas and the GUI resources shared by the menus and the map.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public static GUIManager Instance;

    public Canvas MenuCanvas;
    public GameObject EngagementText;
    public InOutAnimation OptionsInOutAnimation;
    public AudioSource ClickAudioSource;
    public AudioClip ClickSound;
    public Vector2 ReferenceResolution = new Vector2(1920, 1080);  // the UI's reference size

    public Material PlayerMarkerMaterial;
    public Material BlueMarkerMaterial;
    public Material LightBlueMarkerMaterial;
    public Material RedMarkerMaterial;
    public Material BrownMarkerMaterial;
    public Material GreyMarkerMaterial;
    public Material GreenMarkerMaterial;
    public Material[] TelepodMapMarkerMaterials;    // one per telepod pair

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Only the canvas is switched, so the behaviours under it keep running.
    /// </summary>
    public void Show(bool visible)
    {
        MenuCanvas.enabled = visible;
    }

    public void PlayClickSound()
    {
        ClickAudioSource.PlayOneShot(ClickSound);
    }
}
