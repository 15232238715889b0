using UnityEngine;

/// <summary>
/// A character of the game; the state that the native game engine hands over for it.
/// </summary>
public class Actor : MonoBehaviour
{
    public static Actor Cutter;                     // the player's actor, set by whoever spawns it
    public static int NumberSoldiersRendered;

    public bool IsDead;
    public bool IsAimingIntention;
    public bool IsBareHandFighting;
    public bool IsBurning;
    public float LastHitTime = float.NegativeInfinity;  // never hit
    public float Exhaustion;                        // 0 to 1
    public bool Exhausted;
    public OutcastBridge.HumanActions CurrentUnityPrimaryAction;
    public OutcastBridge.HumanActions CurrentPluginPrimaryAction;
    public Vector3 FilteredPhysicsPosition;
    public Prop CurrentGun;
    public Prop LeftHandProp;

    [System.NonSerialized]
    public PlatformingArea LinkedPlatformingArea;   // set by the area the actor stands in
    [System.NonSerialized]
    public StateMoveBase CurrentStateMoveOnGround;
    [System.NonSerialized]
    public StateAim CurrentStateAim;
    [System.NonSerialized]
    public ObjectInstance ObjectInstance;
}

/// <summary>
/// An object of the native game engine, as seen from the scripts.
/// </summary>
public class ObjectInstance
{
    public Transform rootContainer;
}

public class StateMoveBase
{
    public static bool InactiveTillQuietInput;
}

public class StateAim
{
    public ObjectInstance TargetedObjectInstanceFromPlugin;
}
