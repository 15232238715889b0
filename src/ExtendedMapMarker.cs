using UnityEngine;

/// <summary>
/// A map marker that the map updates itself, one a frame, while the full screen map shows.
/// </summary>
public class ExtendedMapMarker : MonoBehaviour
{
    void Start()
    {
        Map.Instance.ExtendedMapMarkersToAdd.Add(this);
    }

    void OnDestroy()
    {
        Map.Instance.ExtendedMapMarkersToRemove.Add(this);
    }

    public void DilutedUpdate()
    {
        gameObject.SetActive(true);
        transform.rotation = Cameraman.Instance.MapCamera.transform.rotation;
    }
}
