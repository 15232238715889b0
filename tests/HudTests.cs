/*
 * Drives the HUD through status updates and the state of the cutter, camera and world, then checks
 * what the bars, weapon panel, contextual-action prompt, scope and binoculars show. Each test
 * fills a status from Status() and sets the singletons it needs on the cutter, camera, map or
 * bridge. It then calls Update(status) and asserts, and timed checks run frames with Scene.Run
 * between updates.
 */
using UnityEngine;
using Xunit;
using Area = ContextualActionHUDArea.Types;
using Icon = OutcastBridge.ContextualActionIconeIDs;

public class HudTests : SceneTest
{
    public HudTests()
    {
        Scene.Run(60);  // past the first second, which the bars' and prompt's hold times count from
    }

    [Fact]
    public void StatusShowsTheBarsAndTheHeldGun()
    {
        // Exhaustion 0.25 comes back as a sprint fill of 0.75, the share left; in the same way
        // life 20 gives a fill of 0.2 and air 50 gives 0.5.
        Cutter.Exhaustion = 0.25f;
        Cutter.Exhausted = true;
        Cameraman.Instance.ScaleFactor = 2;
        var status = Status();
        status.life = 20;
        status.enphasisLife = 1;
        status.contextualAction = OutcastBridge.ContextualActions.SwimUnderWater;
        status.airLevel = 50;
        status.o2Number = 3;
        status.weaponType = OutcastBridge.ObjectTypes.SniperGun;
        status.ammoNumber = 30;
        status.weaponLevelNumber = 2;
        Update(status);

        Assert.True(Hud.StatusGameObject.activeSelf);
        Near(0.2f, Hud.LifeBarImage.fillAmount);
        Assert.True(Hud.LifeBarBlinkImagesColor.enabled);
        // Emphasis on the life bar turns on its blink and widens its frame to
        // HUD.LifeBarEnphasiedWith.
        Assert.Equal(HUD.LifeBarEnphasiedWith, Hud.LifeBarFrameLayoutElement.preferredWidth);
        Assert.True(Hud.SprintBar.activeSelf);
        Near(0.75f, Hud.SprintBarImage.fillAmount);
        Assert.True(Hud.SprintBarBlinkImagesColor.enabled);
        Assert.True(Hud.O2Bar.activeSelf && Hud.O2Bottle.activeSelf);
        Near(0.5f, Hud.O2BarImage.fillAmount);
        Assert.Equal("3", Hud.O2BottleText.text);
        Assert.Same(Hud.WeaponSprites[1], Hud.WeaponImage.sprite);
        Near(64 * 0.85f, Hud.WeaponLayoutElement.preferredWidth);
        // The level text keeps its leading space, so the expected string is " Lv 2" and not "Lv
        // 2".
        Assert.Equal(" Lv 2", Hud.WeaponLevelText.text);
        Assert.Equal("30", Hud.AmmoText.text);
        Near(0.535f, Hud.ZoomBarImage.fillAmount);
        Assert.Equal("x6", Hud.ZoomText.text);

        // The sprint bar stays 1 s after exhaustion ends.
        Cutter.Exhaustion = 0;
        Update(status);
        Assert.True(Hud.SprintBar.activeSelf);
        // 51 frames take the clock just past the hold, so the next update hides the bar.
        Scene.Run(51);
        Update(status);
        Assert.False(Hud.SprintBar.activeSelf);
    }

    [Theory]
    [InlineData("warm up")]
    [InlineData("fly")]
    [InlineData("full screen map")]
    [InlineData("dead")]
    [InlineData("paused")]
    [InlineData("changing world")]
    [InlineData("pie menu")]
    [InlineData("quiet input")]
    [InlineData("game finished")]
    [InlineData("not visible")]
    public void StatusHidesWhile(string condition)
    {
        // Each case turns on a single condition over a status that would otherwise show, so a
        // failing row names the one condition that no longer hides it.
        var status = Status();
        switch (condition)
        {
            case "warm up": WarmUp.Instance.WarmingUp = true; break;
            case "fly": Cameraman.Instance.IsInFlyMode = true; break;
            case "full screen map": Map.Instance.IsVisible = Map.Instance.FullScreen = true; break;
            case "dead": Cutter.IsDead = true; break;
            case "paused": OutcastBridge.paused = true; break;
            case "changing world": OutcastBridge.Instance.IsChangingWorld = true; break;
            case "pie menu": PieMenu.Instance.IsActive = true; break;
            case "quiet input": StateMoveBase.InactiveTillQuietInput = true; Cutter.CurrentStateMoveOnGround = new StateMoveBase(); break;
            case "game finished": TheEnd.GameCompletlyFinished = true; break;
            case "not visible": status.isVisible = false; break;
        }
        Update(status);
        Assert.False(Hud.StatusGameObject.activeSelf);
    }

    [Fact]
    public void ScopeModeShowsTheStatusTheEngineHides()
    {
        var status = Status();
        // The status is marked invisible, yet scope mode alone is enough to show it.
        status.isVisible = false;
        Cameraman.Instance.IsInScopeMode = true;
        Update(status);
        Assert.True(Hud.StatusGameObject.activeSelf);
    }

    [Fact]
    public void PromptShowsTheIconAndItsButtonAndStaysHalfASecond()
    {
        var status = Status();
        status.contextualActionIconeId = Icon.Dive;
        Update(status);
        // The Dive icon takes its sprite by the icon's number in ContextualActionSprites, and it
        // shows the jump button in place of the main one.
        Assert.True(Hud.ContextualActionInOutAnimation.MustBeVisible);
        Assert.Same(Hud.ContextualActionSprites[(int)Icon.Dive], Hud.ContextualActionImage.sprite);
        Assert.True(Hud.ContextualActionJumpButton.activeSelf);
        Assert.False(Hud.ContextualActionMainButton.activeSelf);

        // A plugin Jump icon is cleared, so the prompt goes, after 0.5 s.
        status.contextualActionIconeId = Icon.Jump;
        Update(status);
        Assert.True(Hud.ContextualActionInOutAnimation.MustBeVisible);
        // 26 frames run just past the 0.5 s the prompt is held after the Jump icon arrives.
        Scene.Run(26);
        Update(status);
        Assert.False(Hud.ContextualActionInOutAnimation.MustBeVisible);
    }

    [Fact]
    public void UnderIconShowsOnlyWhileAimIsReleased()
    {
        var status = Status();
        status.contextualActionIconeId = Icon.Under;
        // Holding Aim even halfway hides the Under prompt, and releasing it fully shows the prompt
        // with the swim-down button.
        Input.SetAxis("Aim", 0.5f);
        Update(status);
        Assert.False(Hud.ContextualActionInOutAnimation.MustBeVisible);
        Input.SetAxis("Aim", 0);
        Update(status);
        Assert.True(Hud.ContextualActionSwimDownButton.activeSelf);
    }

    [Theory]
    [InlineData(Area.Jump, false, false, "JumpIcon", "ContextualActionJumpButton")]
    [InlineData(Area.Crouch, false, false, "CrouchIcon", "CrouchButton")]
    [InlineData(Area.Shoot, false, false, "ShootIcon", "ContextualActionSelectWeaponButton")]
    [InlineData(Area.Shoot, true, false, "AimIcon", "ContextualActionSwimDownButton")]
    [InlineData(Area.Shoot, true, true, "ShootIcon", "ShootButton")]
    public void RanzaarAreasOverrideThePrompt(Area area, bool gun, bool aimingAtTarget, string sprite, string button)
    {
        // The Shoot rows split on the gun and the aim: with no gun it asks to select a weapon,
        // with a gun but no target it shows the aim icon, and with a gun aimed at a target it
        // shows the shoot button.
        OutcastBridge.Instance.worldId = OutcastBridge.WorldId.Ranzaar;
        ContextualActionHUDArea.ActionHUDType = area;
        if (gun)
            Cutter.CurrentGun = new GameObject("gun").AddComponent<Prop>();
        if (aimingAtTarget)
        {
            Cutter.IsAimingIntention = true;
            Cutter.CurrentStateAim = new StateAim { TargetedObjectInstanceFromPlugin = new ObjectInstance() };
        }
        Update(Status());
        // Sprite and button are looked up by field name with reflection. A renamed HUD field makes
        // GetField return null, so the test fails with a NullReferenceException rather than an
        // assertion message.
        Assert.Same(typeof(HUD).GetField(sprite).GetValue(Hud), Hud.ContextualActionImage.sprite);
        Assert.True(((GameObject)typeof(HUD).GetField(button).GetValue(Hud)).activeSelf);
        Assert.False(Hud.ContextualActionMainButton.activeSelf);
    }

    [Fact]
    public void AreasOutsideRanzaarKeepThePluginSprite()
    {
        OutcastBridge.Instance.worldId = OutcastBridge.WorldId.Okaar;
        ContextualActionHUDArea.ActionHUDType = Area.Jump;
        Update(Status());
        Assert.True(Hud.ContextualActionInOutAnimation.MustBeVisible);
        // Outside Ranzaar the area still brings up the prompt, but the sprite is left as the
        // plugin's, which is null here.
        Assert.Null(Hud.ContextualActionImage.sprite);
    }

    [Fact]
    public void ScopeAndBinocularsSwapTheSpriteAndDriveTheXRay()
    {
        // The scope is checked straight after the mode is set, with no Update or frame in between.
        Cameraman.Instance.IsInScopeMode = true;
        Assert.True(Hud.ScopeInOutAnimation.MustBeVisible);
        Assert.Same(Hud.ScopeSprite, Hud.ScopeImage.sprite);
        Near(new Vector3(-290, -30), Hud.ZoomGameObject.transform.localPosition);
        Assert.False(Hud.BinocularsInfo.activeSelf);

        Cameraman.Instance.IsInScopeMode = false;
        Cutter.CurrentPluginPrimaryAction = OutcastBridge.HumanActions.UseBinocular;
        Update(Status());
        Assert.Same(Hud.BinolularsSprite, Hud.ScopeImage.sprite);
        // The zoom readout moves from the scope's place at (-290, -30) to (0, -450) under the
        // binoculars, and the binoculars' info panel appears.
        Near(new Vector3(0, -450), Hud.ZoomGameObject.transform.localPosition);
        Assert.True(Hud.BinocularsInfo.activeSelf);
        var xRayCamera = Cameraman.Instance.XRayCamera;
        Assert.Same(Hud.XRayShader, xRayCamera.replacementShader);

        // The visible count comes from Actor.NumberSoldiersRendered and the total from the
        // command's totalGuards; lockedId 4 shows the lock and -1 hides it.
        Actor.NumberSoldiersRendered = 3;
        var update = new OutcastBridge.cmdBinocularesUpdate { xRay = true, lockedId = 4, totalGuards = 7 };
        Hud.UpdateBinoculars(ref update);
        Assert.True(xRayCamera.enabled && xRayCamera.gameObject.activeSelf);
        Assert.True(Hud.LockActivated.activeSelf);
        Assert.Equal("3", Hud.VisibleCount.text);
        Assert.Equal("7", Hud.TotalCount.text);

        // A fresh command leaves xRay false, which turns the X-ray camera and its object off, and
        // with no lock the lock text fades to half alpha.
        update = new OutcastBridge.cmdBinocularesUpdate { lockedId = -1 };
        Hud.UpdateBinoculars(ref update);
        Assert.False(xRayCamera.enabled || xRayCamera.gameObject.activeSelf);
        Assert.False(Hud.LockActivated.activeSelf);
        Near(0.5f, Hud.LockText.color.a);
    }

    [Fact]
    public void HudFollowsTheCameraCloseUpWeights()
    {
        // Y is expected back unchanged as 5, while x, expected as 250 halved, depends on the four
        // X values and the four close-up weights set on the camera below.
        var follow = Scene.Add<HUDFollowPlayer>(f =>
        {
            f.Y = 5;
            f.XDefault = 100;
            f.XIndoor = 200;
            f.XAiming = 300;
            f.XNearObstacle = 400;
        });
        var cameraman = Cameraman.Instance;
        cameraman.FrameCoherentCloseUpWeight = 0.8f;
        cameraman.FrameCoherentAimingCloseupWeight = 1;
        cameraman.FrameCoherentIndoorCloseupWeight = 0.5f;
        cameraman.FrameCoherentSafeCloseupWeight = 0.25f;
        GUIManager.Instance.ReferenceResolution = new Vector2(960, 540);
        Engine.Frame();
        var place = ((RectTransform)follow.transform).anchoredPosition;
        Near(250 / 2f, place.x);
        Near(5, place.y);
    }
}
