/*
 * Exercises the map: loading each world's map and placement, the scanning mini-map drawn through
 * the map camera's render texture, the full-screen map, and a show deferred after a camera change.
 * It also covers the markers that follow actors, props and the player. Tests share the Map and
 * Cameraman singletons and move time with Scene.Run and Engine.Frame.
 */
using UnityEngine;
using Xunit;

public class MapTests : SceneTest
{
    public MapTests()
    {
        Scene.Run(30);  // past the first 0.5 s, which the deferred show counts from
    }

    static Map TheMap => Map.Instance;
    static Camera MapCamera => Cameraman.Instance.MapCamera;

    [Fact]
    public void MapLoadsTheWorldMapAndShowsTheScanningMiniMap()
    {
        OutcastBridge.Instance.worldId = OutcastBridge.WorldId.Talanzaar;
        // Index 4 is the entry the test expects for Talanzaar, and the expected scale (200, -100,
        // 1) is this size quartered with y flipped.
        TheMap.SizePerWorld[4] = new Vector2(800, 400);
        TheMap.PositionPerWorld[4] = new Vector3(1, 2, 3);
        TheMap.MiniMapCameraYOffset = 50;
        Cutter.FilteredPhysicsPosition = new Vector3(0, 10, 0);
        Scene.Run(2);
        Assert.Equal("TalanzaarMap", TheMap.GetComponent<MeshRenderer>().material.name);
        Near(new Vector3(200, -100, 1), TheMap.transform.localScale);
        Near(new Vector3(1, 2, 3), TheMap.transform.position);

        TheMap.Show(true, true);
        Assert.True(TheMap.IsVisible && TheMap.MiniMapInOutAnimation.MustBeVisible);
        Assert.True(MapCamera.gameObject.activeSelf);
        Assert.Same(TheMap.MiniMapRenderTexture, MapCamera.targetTexture);
        Assert.Same(TheMap.MiniMapRenderTexture, TheMap.MiniMapRawImage.texture);
        Assert.Equal(432, TheMap.MiniMapRenderTexture.width);
        // Right after showing, the mini-map is scanning: the text shows and the camera image stays
        // hidden until the 100 frames below have run.
        Engine.Frame();
        Assert.True(TheMap.ScanningText.gameObject.activeSelf);
        Assert.False(TheMap.MiniMapRawImage.gameObject.activeSelf);
        Near(new Vector3(0, 40, -30), MapCamera.transform.localPosition);
        Near(60, MapCamera.transform.eulerAngles.x);
        Scene.Run(100);
        Assert.False(TheMap.ScanningText.gameObject.activeSelf);
        Assert.True(TheMap.MiniMapRawImage.gameObject.activeSelf);

        TheMap.Show(false, false);
        Assert.False(TheMap.IsVisible || TheMap.MiniMapInOutAnimation.MustBeVisible);
        Assert.False(MapCamera.gameObject.activeSelf);
    }

    [Fact]
    public void FullScreenMapFollowsTheScreenAndPlacesTheCamera()
    {
        TheMap.Show(true, false);
        // The resolution changes after Show, so the render texture's 1280 by 720 size must come
        // from SwitchToFullscreen reading the screen at that point.
        Screen.SetResolution(1280, 720, false);
        TheMap.FullScreenMapCameraXAngle = 70;
        TheMap.FullScreenMapCameraYOffset = 100;
        TheMap.FullScreenCameraDistanceFromTarget = 20;
        Cameraman.Instance.Camera.transform.position = new Vector3(0, 0, -10);
        TheMap.SwitchToFullscreen();
        Assert.True(TheMap.FullScreenMapVisible && TheMap.FullScreenMapInOutAnimation.MustBeVisible);
        Assert.Equal((1280, 720), (TheMap.FullMapRenderTexture.width, TheMap.FullMapRenderTexture.height));
        Assert.Same(TheMap.FullMapRenderTexture, MapCamera.targetTexture);
        Engine.Frame();
        // The camera ends 100 up and 20 back along z, the Y offset and distance just set, and it
        // is tilted by the 70 degree X angle.
        Near(new Vector3(0, 100, -20), MapCamera.transform.position);
        Near(70, MapCamera.transform.eulerAngles.x);
    }

    [Fact]
    public void ShowTooSoonAfterACameraChangeIsDeferred()
    {
        // Turning on fly mode counts as the camera change, so the show waits until 26 frames take
        // it past 0.5 s.
        Cameraman.Instance.IsInFlyMode = true;
        TheMap.Show(true, false);
        Assert.False(TheMap.IsVisible);
        Scene.Run(26);
        Assert.True(TheMap.IsVisible);

        // Picking a pie-menu box counts as another change, so hiding and showing again is deferred
        // once more.
        PieMenu.Instance.OnBoxSelected(0);
        TheMap.Show(false, false);
        TheMap.Show(true, false);
        Assert.False(TheMap.IsVisible);
    }

    [Fact]
    public void ExtendedMarkersUpdateOnTheFullScreenMapAndHideWhenItChanges()
    {
        var marker = Scene.Add<ExtendedMapMarker>();
        Scene.Run(3);
        Cameraman.Instance.transform.eulerAngles = new Vector3(0, 90, 0);
        TheMap.Show(true, false);
        TheMap.SwitchToFullscreen();
        // Switching to full screen hides the extended marker until a few frames have updated it
        // and turned it to the camera's 90 degree yaw.
        Assert.False(marker.gameObject.activeSelf);
        Scene.Run(3);
        Assert.True(marker.gameObject.activeSelf);
        Near(90, marker.transform.eulerAngles.y);

        TheMap.Show(false, false);
        Assert.False(marker.gameObject.activeSelf);
        Object.Destroy(marker.gameObject);
        Scene.Run(3);
        Assert.Empty(TheMap.ExtendedMapMarkers);
    }

    static MapMarker Marker(MapMarker.Types type, Transform target, Actor actor = null, Prop prop = null) =>
        Scene.Add<MapMarker>(m =>
        {
            // The renderer is added first so the marker has one to take its material.
            m.gameObject.AddComponent<MeshRenderer>();
            (m.TargetTransform, m.TargetActor, m.TargetProp) = (target, actor, prop);
            m.Type = type;
        });

    [Fact]
    public void MarkerFollowsItsTargetAndScalesWithItsActivity()
    {
        var actor = new GameObject("soldier").AddComponent<Actor>();
        var container = new GameObject("container");
        actor.ObjectInstance = new ObjectInstance { rootContainer = container.transform };
        actor.transform.position = new Vector3(5, 7, 9);
        var marker = Marker(MapMarker.Types.Green, actor.transform, actor);
        Assert.Same(GUIManager.Instance.GreenMarkerMaterial, marker.GetComponent<Renderer>().material);
        Engine.Frame();
        Assert.Same(GUIManager.Instance.transform, marker.transform.parent.parent);
        Scene.Run(20);
        // Over 20 frames the marker grows to 6 by 6; it keeps the actor's x and z, but its y is 3
        // rather than the actor's 7.
        Near(new Vector3(6, 6, 1), marker.transform.localScale);
        Near(new Vector3(5, 3, 9), marker.transform.position);

        // Deactivating the instance's root container shrinks the marker to nothing in x and y.
        container.SetActive(false);
        Scene.Run(20);
        Near(new Vector3(0, 0, 1), marker.transform.localScale);
        Object.Destroy(actor.gameObject);
        Scene.Run(2);
        // The check uses == rather than Assert.Null, since a destroyed Unity object compares equal
        // to null while the reference is still set.
        Assert.True(marker == null);
    }

    [Fact]
    public void PlayerMarkerIsSizedByTheMapMode()
    {
        Cutter.transform.position = new Vector3(1, 0, 1);
        var marker = Marker(MapMarker.Types.Player, Cutter.transform);
        Assert.Same(GUIManager.Instance.PlayerMarkerMaterial, marker.GetComponent<Renderer>().material);
        Engine.Frame();
        Near(new Vector3(6, 6, 1), marker.transform.localScale);
        // The player marker is 6 wide on the mini-map and 10 on the full-screen map.
        TheMap.FullScreen = true;
        Engine.Frame();
        Near(new Vector3(10, 10, 1), marker.transform.localScale);
    }

    /// <summary>
    /// Telepods come in pairs that share one material: both water ones take index 0, the first wind
    /// one 1 and the second earth one 3.
    /// </summary>
    [Theory]
    [InlineData(ObjectProperty.ObjectTypes.TelepodWater1, 0)]
    [InlineData(ObjectProperty.ObjectTypes.TelepodWater2, 0)]
    [InlineData(ObjectProperty.ObjectTypes.TelepodWind1, 1)]
    [InlineData(ObjectProperty.ObjectTypes.TelepodEarth2, 3)]
    public void TelepodsShareOneMaterialAPair(ObjectProperty.ObjectTypes type, int material)
    {
        var prop = new GameObject("telepod").AddComponent<Prop>();
        prop.ObjectType = type;
        var marker = Marker(MapMarker.Types.Telopod, prop.transform, prop: prop);
        Assert.Same(GUIManager.Instance.TelepodMapMarkerMaterials[material], marker.GetComponent<Renderer>().material);
    }
}
