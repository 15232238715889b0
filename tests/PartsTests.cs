/*
 * Tests the smaller parts: area checkers that track the cutter or a target inside box colliders,
 * the GUIDraw line overloads, the image viewer and its wait spinner, and the in-out show and hide
 * animation. It also covers the platform-dependent button sprite and instanced batch drawing with
 * distance culling. Draws are read back from GUI.drawn and Graphics.drawn.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests : SceneTest
{
    /// <summary>An area at (10, 0, 10) with one box 4 wide, 2 high and 4 deep.</summary>
    static T Area<T>(Action<T> setUp = null) where T : AreaChecker =>
        Scene.Add<T>(area =>
        {
            area.transform.position = new Vector3(10, 0, 10);
            var box = new GameObject("box");
            // With worldPositionStays false the box sits at the area's origin, so it spans 8 to 12
            // in x and z and, centred at height 0, -1 to 1 in y.
            box.transform.SetParent(area.transform, false);
            box.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
            setUp?.Invoke(area);
        });

    [Fact]
    public void AreasFollowTheCutterInsideTheirBoxes()
    {
        Area<ContextualActionHUDArea>(area => area.Type = ContextualActionHUDArea.Types.Crouch);
        var platforming = Area<PlatformingArea>();
        Cutter.transform.position = new Vector3(11, 0, 9);
        Engine.Frame();
        Assert.Equal(ContextualActionHUDArea.Types.Crouch, ContextualActionHUDArea.ActionHUDType);
        Assert.Same(platforming, Cutter.LinkedPlatformingArea);

        // At x 13 the cutter is a unit past the box's face at 12, so both areas let go of it.
        Cutter.transform.position = new Vector3(13, 0, 9);
        Engine.Frame();
        Assert.Equal(ContextualActionHUDArea.Types.Nothing, ContextualActionHUDArea.ActionHUDType);
        Assert.Null(Cutter.LinkedPlatformingArea);
    }

    /// <summary>
    /// Points on a face, with x or z exactly 8 or 12, count as outside. y 5 counts as inside only
    /// when TestY is off, and with TestY on y 1 is out while 0.9 is in.
    /// </summary>
    [Theory]
    [InlineData(8, 0, 10, false, false)]
    [InlineData(12, 0, 10, false, false)]
    [InlineData(10, 0, 8, false, false)]
    [InlineData(10, 0, 12, false, false)]
    [InlineData(11.9f, 5, 10, false, true)]
    [InlineData(11.9f, 5, 10, true, false)]
    [InlineData(11.9f, 1, 10, true, false)]
    [InlineData(11.9f, 0.9f, 10, true, true)]
    public void AreaFacesAreOutsideAndHeightCountsOnlyWithTestY(float x, float y, float z, bool testY, bool inArea)
    {
        var target = new GameObject("target").transform;
        target.position = new Vector3(x, y, z);
        var area = Area<AreaChecker>(a => (a.TestY, a.TransformToCheck) = (testY, target));
        Engine.Frame();
        Assert.Equal(inArea, area.InArea);
    }

    [Fact]
    public void DrawLineDrawsOneTintedTextureAlongTheLineInEveryForm()
    {
        var green = new Color(0, 1, 0, 1);
        var red = new Color(1, 0, 0, 1);
        GUI.contentColor = green;
        var before = GUI.matrix;
        Vector2 a = new Vector2(1, 2), b = new Vector2(4, 6);
        var rect = new Rect(1, 2, 3, 4);
        // The calls go through the overloads in turn, switching between no colour and red on each
        // call and between the default width and 2 every two calls, so i%2 gives the colour and
        // i%4 the width.
        GUIDraw.DrawLine(rect);
        GUIDraw.DrawLine(rect, red);
        GUIDraw.DrawLine(rect, 2f);
        GUIDraw.DrawLine(rect, red, 2f);
        GUIDraw.DrawLine(a, b);
        GUIDraw.DrawLine(a, b, red);
        GUIDraw.DrawLine(a, b, 2f);
        GUIDraw.DrawLine(a, b, red, 2f);

        Assert.Equal(8, GUI.drawn.Count);
        for (int i = 0; i < 8; i++)
        {
            var line = GUI.drawn[i];
            Assert.Same(GUIDraw.lineTex, line.image);
            Assert.Equal(i % 2 == 0 ? green : red, line.color);
            // A one-unit step in x at the line's start must map onto the whole (3, 4) line from
            // (1, 2) to (4, 6), the same line the rectangle (1, 2, 3, 4) names.
            Near(new Vector3(3, 4), line.matrix.MultiplyPoint(new Vector3(2, 2.5f)) - line.matrix.MultiplyPoint(new Vector3(1, 2.5f)));
            // A one-unit step in y maps to the line's thickness, which is 1 by default and 2 when
            // given.
            Near(i % 4 < 2 ? 1 : 2, (line.matrix.MultiplyPoint(new Vector3(1, 3)) - line.matrix.MultiplyPoint(new Vector3(1, 2))).magnitude);
        }
        Assert.Equal(before, GUI.matrix);
        Assert.Equal(Color.white, GUI.color);
    }

    [Fact]
    public void DrawLineRisesWhenTheEndIsAbove()
    {
        GUIDraw.DrawLine(new Vector2(0, 10), new Vector2(10, 0));
        // The line starts at (0, 10), so the point one unit along it, (1, 10), must land on the
        // end (10, 0) above it.
        Near(new Vector3(10, 0), GUI.drawn[0].matrix.MultiplyPoint(new Vector3(1, 10)));
    }

    [Fact]
    public void ImageViewerLoadsWithAWaitImageAndSizesItself()
    {
        var viewer = ImageViewer.Instance;
        viewer.Show("ControlSchemeXbox");
        // The wait image stands in until a frame has loaded the sprite; after that the viewer is
        // sized to 1280 by 720.
        Assert.True(viewer.WaitImage.gameObject.activeSelf);
        Assert.False(viewer.ImageView.gameObject.activeSelf);
        Engine.Frame();
        Assert.Equal("ControlSchemeXbox", viewer.ImageView.sprite.name);
        Assert.True(viewer.ImageView.gameObject.activeSelf);
        Assert.False(viewer.WaitImage.gameObject.activeSelf);
        var size = ((RectTransform)viewer.transform).sizeDelta;
        Near(1280, size.x);
        Near(720, size.y);

        viewer.Show("ControlSchemeKeyboard");
        // Of two shows in one frame only the last counts, and an empty name clears the sprite and
        // hides both images.
        viewer.Show(string.Empty);
        Engine.Frame();
        Assert.Null(viewer.ImageView.sprite);
        Assert.False(viewer.ImageView.gameObject.activeSelf || viewer.WaitImage.gameObject.activeSelf);
    }

    [Fact]
    public void WaitImageSpinsWhileTheImageLoads()
    {
        Scene.Add<Spinner>();
        Engine.Frame();
        Assert.True(ImageViewer.Instance.WaitImage.gameObject.activeSelf);
        // Show is called from Start, before the viewer's Update in that frame, so the wait image
        // has turned one frame's worth at 360 degrees a second.
        Near(Time.deltaTime * 360, ImageViewer.Instance.WaitImage.eulerAngles.z);
    }

    /// <summary>Asks for an image during a frame, before the viewer's Update.</summary>
    class Spinner : MonoBehaviour
    {
        void Start() => ImageViewer.Instance.Show("ControlSchemeXbox");
    }

    static InOutAnimation Animation(bool destroy) =>
        Scene.Add<InOutAnimation>(anim =>
        {
            Scene.WithAnimation(anim.gameObject);
            anim.transform.localScale = new Vector3(2, 2, 2);
            anim.DeleteObjectAfterOutAnimation = destroy;
        });

    [Fact]
    public void InOutAnimationPlaysInRestoresTheScaleThenHides()
    {
        var anim = Animation(false);
        anim.MustBeVisible = true;
        Near(Vector3.zero, anim.transform.localScale);
        Scene.Run(20);
        // Setting the scale to 1 midway does not change what is restored: the scale ends at 2
        // again.
        anim.transform.localScale = Vector3.one;
        Scene.Run(21);
        Near(new Vector3(2, 2, 2), anim.transform.localScale);

        anim.MustBeVisible = false;
        // The out animation takes between 8 and 16 frames; after it the object is deactivated and
        // MustBeVisible reads false.
        Scene.Run(8);
        Assert.True(anim.gameObject.activeSelf);
        Scene.Run(8);
        Assert.False(anim.gameObject.activeSelf);
        Assert.False(anim.MustBeVisible);
    }

    [Fact]
    public void InOutAnimationDestroysWhenAskedAfterTheOutAnimation()
    {
        var anim = Animation(true);
        anim.MustBeVisible = true;
        anim.MustBeVisible = false;
        Scene.Run(16);
        Assert.True(anim == null);
    }

    [Fact]
    public void ShowingDuringTheOutAnimationCancelsTheHide()
    {
        var anim = Animation(false);
        anim.MustBeVisible = true;
        Scene.Run(41);
        anim.MustBeVisible = false;
        Scene.Run(5);
        // Showing again five frames into the out animation cancels the hide, and the full in
        // animation brings back scale 2.
        anim.MustBeVisible = true;
        Scene.Run(41);
        Assert.True(anim.gameObject.activeSelf);
        Near(new Vector3(2, 2, 2), anim.transform.localScale);
    }

    [Fact]
    public void ActionButtonImageFollowsThePlatformThenThePad()
    {
        Application.platform = RuntimePlatform.XboxOne;
        var button = Scene.Add<InputButtonImage>(b => b.gameObject.AddComponent<Image>());
        var image = button.GetComponent<Image>();
        Assert.Same(button.ActionButtonSpriteXBoxOne, image.sprite);

        // The pad's name picks the sprite: "Wireless Controller" gets the PS4 sprite, no name gets
        // the PC one and "Xbox Controller" gets the Xbox One one.
        Input.ConnectJoysticks("Wireless Controller");
        Engine.Frame();
        Assert.Same(button.ActionButtonSpritePS4, image.sprite);
        Input.ConnectJoysticks("");
        Engine.Frame();
        Assert.Same(button.ActionButtonSpritePC, image.sprite);
        Input.ConnectJoysticks("Xbox Controller");
        Engine.Frame();
        Assert.Same(button.ActionButtonSpriteXBoxOne, image.sprite);
    }

    static InstanceBatch.Batch Batch(Material material, float z) => new InstanceBatch.Batch
    {
        mesh = new Mesh(),
        material = material,
        matrices = new Matrix4x4[3],
        bounds = new Bounds(new Vector3(0, 0, z), new Vector3(2, 2, 2)),
        layer = 5,
    };

    [Fact]
    public void VisibleBatchesAreDrawnInOneInstancedCall()
    {
        var material = new Material();
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured while the batches are added, so the log for the batch with no
        // material can be checked; the output is then restored.
        Console.SetOut(log);
        Scene.Add<InstanceBatch>(b => (b.batchMode, b.batches) = (true, new[] { Batch(material, 50), Batch(new Material(), -50), Batch(null, 50) }));
        Console.SetOut(console);
        Assert.True(material.enableInstancing);
        Assert.Contains("Missing Material", log.ToString());

        Engine.Frame();
        // Only the first batch is drawn, in one call covering all three of its matrices on layer
        // 5; the second lies at z -50 and the third has no material.
        var drawn = Assert.Single(Graphics.drawn);
        Assert.Same(material, drawn.material);
        Assert.Equal((3, 5), (drawn.count, drawn.layer));
    }

    [Fact]
    public void BatchesBeyondTheCullingDistanceAreNotDrawn()
    {
        var batches = Scene.Add<InstanceBatch>(b => (b.batchMode, b.batches) = (true, new[] { Batch(new Material(), 150) }));
        // With the camera at z -50 the batch is about 200 units away, beyond the default culling
        // distance but within 300.
        Cameraman.Instance.Camera.transform.position = new Vector3(0, 0, -50);
        Engine.Frame();
        Assert.Empty(Graphics.drawn);
        batches.cullingDistance = 300;
        Engine.Frame();
        Assert.Single(Graphics.drawn);
    }
}
