using UnityEngine;

/// <summary>
/// An object that can be carried or placed in the world, such as a gun or a telepod.
/// </summary>
public class Prop : MonoBehaviour
{
    public ObjectProperty.ObjectTypes ObjectType;
    public bool IsInHand;

    [System.NonSerialized]
    public ObjectInstance ObjectInstance;
}

public class ObjectProperty
{
    // Telepods come in pairs from TelepodWater1.
    public enum ObjectTypes
    {
        None,
        TelepodWater1,
        TelepodWater2,
        TelepodWind1,
        TelepodWind2,
        TelepodFire1,
        TelepodFire2,
        TelepodEarth1,
        TelepodEarth2
    }
}
