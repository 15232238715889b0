/*
 * Drives the in-game HUD from status snapshots passed to UpdateStatus. It stores each snapshot and
 * exposes its fields as scaled or typed properties. It combines them with the player actor, camera
 * and input state to show or hide the right panel, the life, sprint and oxygen bars, the weapon
 * info, the zoom gauge and the contextual action prompt with its buttons. Some elements keep their
 * previous state in fields, so they can linger briefly after hiding or be refreshed only when a
 * value changes. ShowScope and ShowBinoculars share one overlay and zoom gauge, and
 * UpdateBinoculars keeps the X-ray camera and indicators in step.
 */
using UnityEngine;

using UnityEngine.UI;

using I2.Loc;

/// <summary>
/// The game HUD: lifebar, sprint bar, what action can we switch to?
/// </summary>
public class HUD : MonoBehaviour
{

    /// <summary>
    /// Preferred width in layout units; UpdateStatus picks between this and LifeBarEnphasiedWith
    /// from the snapshot's life emphasis flag on each visible update.
    /// </summary>
    public const float LifeBarWith = 200;               // width of the life bar
    public const float LifeBarEnphasiedWith = 260;      // width of the life bar, used for 'large' life
    /// <summary>
    /// Also used for the oxygen bar. For example, life 20 gives 0.2, which is below it, so the life
    /// bar blinks and the life frame is shown.
    /// </summary>
    public const float BarsAlertTreshold = 0.25f;       // (normalized life, 0 to 1) below this threshold, life bar will start to blink
    /// <summary>
    /// Multiplies the weapon sprite's texture size, so a texture 200 pixels wide gets a preferred
    /// width of 170.
    /// </summary>
    private const float WeaponIconeToLayoutScale = 0.85f;	// used to make weapon icon smaller in the HUD
    
    public GameObject StatusGameObject;                 // to enable or disable to hide the HUD

    public Image ContextualActionBackground;
    public Image ContextualActionImage;                 // image changing according the action
    /// <summary>
    /// Awake overwrites this with the InOutAnimation found on ContextualActionBackground, so any
    /// value set in the inspector is replaced.
    /// </summary>
    public InOutAnimation ContextualActionInOutAnimation;
    public GameObject ContextualActionMainButton;
    public GameObject ContextualActionJumpButton;
    public GameObject ContextualActionSwimDownButton;
    public GameObject ContextualActionSelectWeaponButton;
    public GameObject ShootButton;
    public GameObject CrouchButton;

    public InOutAnimation ScopeInOutAnimation;          // to animate the in / out
    public InOutAnimation RightPanelInOutAnimation;
    public GameObject RightPanelBackgroundGameObject;   // has to follow the panel layout
    public Image LifeBarFrameImage;
    public LayoutElement LifeBarFrameLayoutElement;
    public Image LifeBarImage;                          // fillAmount
    public BlinkImagesColor LifeBarBlinkImagesColor;    // blinking when life gets low
    public GameObject O2Bar;
    public Image O2BarFrameImage;
    public Image O2BarImage;                            // fillAmount
    public BlinkImagesColor O2BarBlinkImagesColor;      // blinking when oxygen gets low
    public GameObject O2Bottle;
    public Text O2BottleText;
    public Image WeaponImage;                           // to switch to gun icones
    public LayoutElement WeaponLayoutElement;
    public GameObject WeaponInfoGameObject;             // weapon level and ammo
    public Text WeaponLevelText;                        // updated when changing weapon level
    public Text AmmoText;                               // updated with ammo number
    public Image ScopeImage;                            // to switch between scope sprite and binoculars
    public Sprite ScopeSprite;
    public Sprite BinolularsSprite;
    public GameObject ZoomGameObject;
    public Image ZoomBarImage;
    public Text ZoomText;

    /// <summary>
    /// Indexed by the integer value of the icon id; a null entry means that id alone does not make
    /// the prompt visible.
    /// </summary>
    public Sprite[] ContextualActionSprites;            // indexed by contextual action icone id
    /// <summary>
    /// Indexed by weapon type minus AssaultGun, so the order must follow the ObjectTypes enum from
    /// AssaultGun up to PistolGun.
    /// </summary>
    public Sprite[] WeaponSprites;                      // the icones of all weapons : assault, sniper, pistol etc.

    public GameObject BinocularsInfo;
    public GameObject LockInfo;
    public GameObject XRayActivated;
    public GameObject LockActivated;
    public Text XRayText;
    public Text LockText;
    public Text VisibleCount;                           // number of visible fighters
    public Text InvisibleCount;                         // unused
    public Text TotalCount;                             // number of fighters
    public Shader XRayShader;
    public AimingTarget LinkedAimingTarget;

    public Sprite CrouchIcon;
    public Sprite JumpIcon;
    public Sprite AimIcon;
    public Sprite ShootIcon;

    public GameObject SprintBar;
    public Image SprintBarImage;
    public BlinkImagesColor SprintBarBlinkImagesColor;

    [HideInInspector]
    public bool ActorBadlyPositionedForContextualHUD;
    [HideInInspector]
    public GameObject ContextualActionTargetGameObject;

    public static HUD Instance;

    /// <summary>
    /// Last snapshot stored by UpdateStatus; every status property reads from it, and UpdateStatus
    /// may clear its contextual action fields after storing it.
    /// </summary>
    private OutcastBridge.cmdHUDStatusUpdate mStatus;

    /// <summary>
    /// Caches of the last displayed values. Starting at -1 makes the first comparison differ for
    /// any non-negative level or ammo count, so the texts are written then and afterwards only on
    /// change.
    /// </summary>
    private int mCurrentWeaponLevelNumber = -1;
    private int mCurrentAmmoNumber = -1;
    private OutcastBridge.ObjectTypes mCurrentWeaponType;

    private bool mBinocularVisible;
    private bool mSprintBarVisible;
    /// <summary>
    /// Time.time when exhaustion last dropped to zero; the sprint bar stays up for one second after
    /// that.
    /// </summary>
    private float mSprintBarInvisibleTime;
    private bool mContextualActionVisibile;
    /// <summary>
    /// Time.time when the contextual prompt stopped qualifying; its animation stays visible for 0.5
    /// seconds after that.
    /// </summary>
    private float mContextualActionHideTime;

    /// <summary>
    /// The snapshot holds a percentage, so 75 gives 0.75; AirLevel uses the same scale.
    /// </summary>
    public float Life { get { return mStatus.life / 100.0f; } } // normalized between 0 and 1
    public OutcastBridge.ContextualActions ContextualAction { get { return mStatus.contextualAction; } }
    public OutcastBridge.ContextualActionIconeIDs ContextualActionIconeId { get { return mStatus.contextualActionIconeId; } }
    public OutcastBridge.ObjectTypes WeaponType { get { return mStatus.weaponType; } }
    public int AmmoNumber { get { return mStatus.ammoNumber; } }
    public int WeaponLevelNumber { get { return mStatus.weaponLevelNumber; } }
    public float AirLevel { get { return mStatus.airLevel / 100.0f; } }
    public bool EnphasisLife { get { return mStatus.enphasisLife != 0; } }
    public bool EnphasisAirLevel { get { return mStatus.enphasisAirLevel != 0; } }
    public float CutterReputation { get { return mStatus.cutterReputation; } }
    public float ArmyMoney { get { return mStatus.armyMoney; } }
    public float ArmyFood { get { return mStatus.armyFood; } }
    public float ArmyIridium { get { return mStatus.armyIridium; } }
    public float MainProgression { get { return mStatus.mainProgression; } }
    public float SubProgression { get { return mStatus.subProgression; } }
    public OutcastBridge.cmdHUDStatusUpdate.ArmyFlags ArmyFlags { get { return mStatus.armyFlags; } }

    /// <summary>
    /// Relies on the gun types being contiguous in ObjectTypes; the same range bounds the
    /// WeaponSprites index.
    /// </summary>
    public bool HasWeapon { get { return WeaponType >= OutcastBridge.ObjectTypes.AssaultGun && WeaponType <= OutcastBridge.ObjectTypes.PistolGun; } }

    public bool IsVisible
    {
        get
        {
            // Scope mode shows the HUD even when the snapshot says hidden. Each following
            // condition can hide it; the last one hides it while InactiveTillQuietInput is set and
            // the actor has a ground move state.
            return (mStatus.isVisible || Cameraman.Instance.IsInScopeMode)
                    && !WarmUp.Instance.WarmingUp
                    && !Cameraman.Instance.IsInFlyMode
                    && !Map.Instance.FullScreenMapVisible
                    && Actor.Cutter != null && !Actor.Cutter.IsDead
                    && !OutcastBridge.paused
                    && !OutcastBridge.Instance.IsChangingWorld
                    && !PieMenu.Instance.IsActive
                    && (!StateMoveBase.InactiveTillQuietInput || Actor.Cutter.CurrentStateMoveOnGround == null);
        }
    }

    //--------------------------------------------------------------------------------
    void Awake()
    {
        Instance = this;
        ContextualActionInOutAnimation = ContextualActionBackground.GetComponent<InOutAnimation>();
        // Starts hidden; the first UpdateStatus with a player actor decides whether it is shown.
        StatusGameObject.SetActive(false);
    }
    public void UpdateStatus(ref OutcastBridge.cmdHUDStatusUpdate hudStatus, GameObject contextualActionTargetGameObject)
    {
        // Without a player actor the snapshot is not stored, so the properties keep returning the
        // previous one.
        if (Actor.Cutter == null)
        {
            StatusGameObject.SetActive(false);
            return;
        }

        mStatus = hudStatus;

        ContextualActionTargetGameObject = contextualActionTargetGameObject;

        bool isAiming = (Actor.Cutter && Actor.Cutter.IsAimingIntention);

        // The finished-game flag only affects the root object; the element updates below still
        // follow IsVisible alone.
        StatusGameObject.SetActive(IsVisible && !TheEnd.GameCompletlyFinished);

        if (IsVisible)
        {
            bool isSwiming = (Actor.Cutter.CurrentUnityPrimaryAction == OutcastBridge.HumanActions.Swim);
            bool isSwimingUnderWater = (ContextualAction == OutcastBridge.ContextualActions.SwimUnderWater);
            // The inner test reduces to aiming, holding a gun or being in scope mode; swimming or
            // holding the crossbow always hides weapon info.
            bool displayWeaponInfo = !isSwiming && (isAiming || (!isAiming && HasWeapon || Cameraman.Instance.IsInScopeMode)) && WeaponType != OutcastBridge.ObjectTypes.CrossbowGun;
            // display air level if swiming underwater
            bool displayAirLevel = isSwimingUnderWater && (hudStatus.o2Number > 0);

            // Any of these shows the life bar frame and brings in the right panel, for example a
            // hit within the last 10 seconds, holding sprint, crouching, or a platforming area
            // that forces the health bar.
            bool enhance = displayWeaponInfo
                        || Life < BarsAlertTreshold
                        || Actor.Cutter.IsBareHandFighting
                        || Actor.Cutter.IsBurning
                        || (Time.time - Actor.Cutter.LastHitTime) < 10.0f // Hit Life animation
                        || InputControler.Instance.GetButton(InputControler.ButtonId.Sprint) // Sprint animation
                        || Actor.Cutter.Exhaustion > 0 // Exhaustion
                        || Actor.Cutter.CurrentUnityPrimaryAction == OutcastBridge.HumanActions.Crouch
                        || Actor.Cutter.LinkedPlatformingArea != null && Actor.Cutter.LinkedPlatformingArea.ForceHealthBar;

            // The right panel stays out while using binoculars or acting as a sniper, even if
            // weapon info or low life would otherwise bring it in.
            RightPanelInOutAnimation.MustBeVisible
                    = (displayWeaponInfo || isSwimingUnderWater || enhance || Actor.Cutter.Exhaustion > 0)
                    && Actor.Cutter.CurrentPluginPrimaryAction != OutcastBridge.HumanActions.UseBinocular
                    && Actor.Cutter.CurrentPluginPrimaryAction != OutcastBridge.HumanActions.BeSniper;
                        
            RightPanelBackgroundGameObject.SetActive(displayWeaponInfo || displayAirLevel || isSwimingUnderWater || Actor.Cutter.Exhaustion > 0);

            LifeBarFrameImage.gameObject.SetActive(enhance);
            LifeBarFrameLayoutElement.preferredWidth = (hudStatus.enphasisLife != 0) ? LifeBarEnphasiedWith : LifeBarWith;
            LifeBarImage.fillAmount = Life;
            LifeBarBlinkImagesColor.enabled = Life < BarsAlertTreshold;

            // Comparing with the previous value catches the moment exhaustion reaches zero. For
            // example, if exhaustion goes from 0.1 to 0 at Time.time 50, the bar stays shown,
            // full, until 51.
            bool oldSprintBarVisible = mSprintBarVisible;

            mSprintBarVisible = (Actor.Cutter.Exhaustion > 0);
            if (oldSprintBarVisible && !mSprintBarVisible)
            {
                mSprintBarInvisibleTime = Time.time;
            }

            if (Actor.Cutter.Exhaustion > 0 || (Time.time - mSprintBarInvisibleTime) < 1.0f)
            {
                SprintBar.SetActive(true);
                // Fill is the remaining stamina, so exhaustion 0.3 gives 0.7; blinking follows the
                // actor's Exhausted flag instead of a threshold.
                SprintBarImage.fillAmount = (1.0f - Actor.Cutter.Exhaustion);
                SprintBarBlinkImagesColor.enabled = Actor.Cutter.Exhausted;
            }
            else
            {
                SprintBar.SetActive(false);
            }

            // The oxygen bar shows whenever the actor is under water, but the bottle count only
            // when at least one bottle is held.
            O2Bar.SetActive(isSwimingUnderWater);
            O2Bottle.SetActive(displayAirLevel);
            if (isSwimingUnderWater)
            {
                O2BarImage.fillAmount = AirLevel;
                O2BottleText.text = hudStatus.o2Number.ToString();

                O2BarBlinkImagesColor.enabled = AirLevel < BarsAlertTreshold;
            }

            // Objects are toggled only when their active state differs, and texts and the sprite
            // only when the value differs from the cache, so the UI is touched only on change.
            if (displayWeaponInfo && HasWeapon && !isSwiming)
            {
                if (!WeaponImage.gameObject.activeSelf)
                {
                    WeaponImage.gameObject.SetActive(true);
                    WeaponInfoGameObject.gameObject.SetActive(true);
                }

                if (WeaponLevelNumber != mCurrentWeaponLevelNumber)
                {
                    // Localized short label for the I2 term WeaponLevelShort, followed by the
                    // level number.
                    WeaponLevelText.text = " " + LocalizationManager.GetTermTranslation("WeaponLevelShort") + " " + WeaponLevelNumber;
                    mCurrentWeaponLevelNumber = WeaponLevelNumber;
                }

                if (AmmoNumber != mCurrentAmmoNumber)
                {
                    AmmoText.text = AmmoNumber.ToString();
                    mCurrentAmmoNumber = AmmoNumber;
                }

                if (WeaponType != mCurrentWeaponType)
                {
                    mCurrentWeaponType = WeaponType;
                    // HasWeapon holds here, so the offset from AssaultGun ranges from 0 to
                    // PistolGun minus AssaultGun, and WeaponSprites must have that many entries.
                    Sprite sprite = WeaponSprites[mCurrentWeaponType - OutcastBridge.ObjectTypes.AssaultGun];
                    WeaponImage.sprite = sprite; // weapon icones
                    WeaponLayoutElement.preferredWidth = sprite.texture.width * WeaponIconeToLayoutScale; // preferred size
                    WeaponLayoutElement.preferredHeight = sprite.texture.height * WeaponIconeToLayoutScale;
                }
            }
            else if (WeaponImage.gameObject.activeSelf)
            {
                // Hidden only if currently shown; the caches are kept, so the texts are not
                // rewritten when the same weapon comes back.
                WeaponImage.gameObject.SetActive(false);
                WeaponInfoGameObject.gameObject.SetActive(false);
            }
            // Makes the right panel layout recompute positions after its children were toggled or
            // resized.
            LayoutRebuilder.MarkLayoutForRebuild(RightPanelBackgroundGameObject.transform as RectTransform); // set layout to recalculate positions

            LayoutRebuilder.MarkLayoutForRebuild(RightPanelBackgroundGameObject.transform as RectTransform);
            
            if (ZoomBarImage.isActiveAndEnabled)
            {
                // Maps the camera scale factor to a fill. ScaleFactor 1 gives (1-0.1)^2-0.81 = 0,
                // shown as x1. As ScaleFactor grows, the squared term tends to 1, giving about
                // 0.19*5.78 ≈ 1.1 fill and x11 at the limit.
                float num = (Mathf.Pow(1.0f - 1.0f / Cameraman.Instance.ScaleFactor * 0.1f, 2.0f) - 0.81f) * 5.78f;
                ZoomBarImage.fillAmount = num;
                ZoomText.text = "x" + (int)(num * 10 + 1);
            }

            if (ContextualActionIconeId == OutcastBridge.ContextualActionIconeIDs.Jump)
            {
                // Clears a Jump icon in the stored copy, so the checks below and later reads of
                // ContextualAction see no action; jump prompts then come only through the HUD area
                // type.
                mStatus.contextualAction = OutcastBridge.ContextualActions.None;
                mStatus.contextualActionIconeId = OutcastBridge.ContextualActionIconeIDs.None1;
            }

            bool oldContextualActionVisibile = mContextualActionVisibile;

            // The prompt is visible either from a known icon id that has a sprite (the Under
            // prompt only while the aim axis is below 0.1), or from a HUD area type. The area type
            // is suppressed for Under, while crouching, and while aiming unless the aim state has
            // a plugin target.
            mContextualActionVisibile =
                ((int)ContextualActionIconeId >= 0
                    && ContextualActionSprites[(int)ContextualActionIconeId] != null
                    && (ContextualActionIconeId != OutcastBridge.ContextualActionIconeIDs.Under || InputControler.Instance.GetAxis(InputControler.AxisId.Aim) < 0.1f)
                 )
                 || ((ContextualActionHUDArea.ActionHUDType != ContextualActionHUDArea.Types.Nothing)
                    && ContextualActionIconeId != OutcastBridge.ContextualActionIconeIDs.Under
                    && Actor.Cutter.CurrentUnityPrimaryAction != OutcastBridge.HumanActions.Crouch
                    && (!Actor.Cutter.IsAimingIntention || (Actor.Cutter.CurrentStateAim != null && Actor.Cutter.CurrentStateAim.TargetedObjectInstanceFromPlugin != null))
                 );

            // For example, a prompt lost at 12.0 keeps its animation visible until 12.5.
            if (oldContextualActionVisibile && !mContextualActionVisibile)
            {
                mContextualActionHideTime = Time.time;
            }

            ContextualActionInOutAnimation.MustBeVisible = mContextualActionVisibile || (Time.time - mContextualActionHideTime) < 0.5f;

            if (mContextualActionVisibile)
            {
                bool overrided = false;

                // Only in the Ranzaar world do HUD area types replace the icon. Jump and Crouch
                // use fixed icons; Shoot shows the shoot icon when no gun is held or a target is
                // aimed at, otherwise the aim icon.
                if (OutcastBridge.Instance.worldId == OutcastBridge.WorldId.Ranzaar)
                {
                    if (ContextualActionHUDArea.ActionHUDType == ContextualActionHUDArea.Types.Jump)
                    {
                        ContextualActionImage.sprite = JumpIcon;
                        overrided = true;
                    }
                    else if (ContextualActionHUDArea.ActionHUDType == ContextualActionHUDArea.Types.Crouch)
                    {
                        ContextualActionImage.sprite = CrouchIcon;
                        overrided = true;
                    }
                    else if (ContextualActionHUDArea.ActionHUDType == ContextualActionHUDArea.Types.Shoot)
                    {
                        ContextualActionImage.sprite = Actor.Cutter.CurrentGun == null || (Actor.Cutter.IsAimingIntention && Actor.Cutter.CurrentStateAim != null && Actor.Cutter.CurrentStateAim.TargetedObjectInstanceFromPlugin != null) ? ShootIcon : AimIcon;
                        overrided = true;
                    }
                }

                // The index check is needed because the prompt can be visible from a HUD area
                // alone while the icon id is negative.
                if (!overrided && (int)ContextualActionIconeId >= 0)
                {
                    ContextualActionImage.sprite = ContextualActionSprites[(int)ContextualActionIconeId];
                }

                // Each button hint follows the icon id and area type; these must be set before the
                // main button, which shows only when none of the others is active.
                ContextualActionJumpButton.SetActive(ContextualActionIconeId == OutcastBridge.ContextualActionIconeIDs.Dive || (ContextualActionHUDArea.ActionHUDType == ContextualActionHUDArea.Types.Jump && ContextualActionIconeId != OutcastBridge.ContextualActionIconeIDs.Under));
                ContextualActionSwimDownButton.SetActive(ContextualActionIconeId == OutcastBridge.ContextualActionIconeIDs.Under || (ContextualActionHUDArea.ActionHUDType == ContextualActionHUDArea.Types.Shoot && !Actor.Cutter.IsAimingIntention && Actor.Cutter.CurrentGun != null));
                ShootButton.SetActive(ContextualActionHUDArea.ActionHUDType == ContextualActionHUDArea.Types.Shoot && Actor.Cutter.IsAimingIntention);
                ContextualActionSelectWeaponButton.SetActive(ContextualActionHUDArea.ActionHUDType == ContextualActionHUDArea.Types.Shoot && Actor.Cutter.CurrentGun == null);
                CrouchButton.SetActive(ContextualActionHUDArea.ActionHUDType == ContextualActionHUDArea.Types.Crouch);
                ContextualActionMainButton.SetActive(!ContextualActionJumpButton.activeSelf && !ContextualActionSwimDownButton.activeSelf && !CrouchButton.activeSelf && !ShootButton.activeSelf && !ContextualActionSelectWeaponButton.activeSelf);
            }

            bool oldBinocularVisible = mBinocularVisible;
            // ShowBinoculars is called only when binocular use changes, so its camera and shader
            // setup runs once per transition.
            mBinocularVisible = Actor.Cutter.CurrentPluginPrimaryAction == OutcastBridge.HumanActions.UseBinocular;
            if (oldBinocularVisible != mBinocularVisible)
            {
                ShowBinoculars(mBinocularVisible);
            }

        }
        else
        {
            // When hidden, the linger timers and flags reset, so no linger period carries over
            // when the HUD returns. The prompt object is deactivated directly instead of animated
            // out.
            mSprintBarInvisibleTime = mContextualActionHideTime = 0.0f;
            mSprintBarVisible = mContextualActionVisibile = false;
            ContextualActionInOutAnimation.gameObject.SetActive(false);
        }
    }
    //--------------------------------------------------------------------------------
    public void ShowScope(bool visible)
    {
        // Only showing sets the scope sprite and the gauge position; hiding just animates the
        // shared overlay out and turns off the gauge.
        ScopeInOutAnimation.MustBeVisible = visible;
        ZoomGameObject.SetActive(visible);
        if (visible)
        {
            ScopeImage.sprite = ScopeSprite;
            ZoomGameObject.transform.localPosition = new Vector3(-290.0f, -30.0f);
            BinocularsInfo.SetActive(false);
        }
    }
    //--------------------------------------------------------------------------------
    public void ShowBinoculars(bool visible)
    {
        // Showing installs the X-ray replacement shader on the X-ray camera, which
        // UpdateBinoculars then switches on or off; hiding turns that camera off and ends X-ray if
        // its indicator was active.
        ScopeInOutAnimation.MustBeVisible = visible;
        ZoomGameObject.SetActive(visible);
        if (visible)
        {
            ScopeImage.sprite = BinolularsSprite;
            ZoomGameObject.transform.localPosition = new Vector3(0.0f, -450.0f); // ie hide zoom gauge
            BinocularsInfo.SetActive(true);

            Cameraman.Instance.XRayCamera.SetReplacementShader(XRayShader, string.Empty);
        }
        else
        {
            Cameraman.Instance.XRayCamera.gameObject.SetActive(false);
            if (XRayActivated.activeSelf)
            {
                Cameraman.Instance.OnXRayDesactivation();
            }
        }
    }
    //--------------------------------------------------------------------------------
    public void UpdateBinoculars(ref OutcastBridge.cmdBinocularesUpdate update)
    {
        // A half-transparent copy of the visible count's colour, used for inactive X-ray and lock
        // labels.
        var inactiveColor = VisibleCount.color;
        inactiveColor.a = 0.5f;

        // The indicator's active state serves as the previous X-ray state, so the Cameraman
        // callbacks fire only on change; they must run before the indicator is updated.
        if (XRayActivated.activeSelf != update.xRay)
        {
            if (update.xRay)
            {
                Cameraman.Instance.OnXRayActivation();
            }
            else
            {
                Cameraman.Instance.OnXRayDesactivation();
            }
        }

        XRayActivated.SetActive(update.xRay);
        XRayText.color = update.xRay ? VisibleCount.color : inactiveColor;

        LockInfo.SetActive(update.xRay);
        // A lockedId of -1 means nothing is locked.
        LockActivated.SetActive(update.lockedId != -1);
        LockText.color = update.lockedId != -1 ? VisibleCount.color : inactiveColor;
        
        VisibleCount.gameObject.SetActive(update.xRay);
        VisibleCount.text = Actor.NumberSoldiersRendered.ToString();
        
        TotalCount.gameObject.SetActive(update.xRay);
        TotalCount.text = update.totalGuards.ToString();

        // the XRay camera follows the XRay state
        Cameraman.Instance.XRayCamera.gameObject.SetActive(update.xRay);
    }

}
