using UnityEngine;

/// <summary>
/// An area in which the HUD prompts for an action: while the Cutter is inside, ActionHUDType is the
/// area's Type, and Nothing again once the Cutter leaves.
/// </summary>
public class ContextualActionHUDArea : AreaChecker
{
    public enum Types
    {
        Nothing,
        Jump,
        Crouch,
        Shoot
    }

    public static Types ActionHUDType;

    public Types Type;

    protected override void Update()
    {
        if (Actor.Cutter == null)
            return;

        TransformToCheck = Actor.Cutter.transform;
        bool wasInArea = InArea;
        base.Update();

        if (InArea)
            ActionHUDType = Type;
        else if (wasInArea)
            ActionHUDType = Types.Nothing;
    }
}
