using UnityEngine;

/// <summary>
/// A platforming area: while the Cutter is inside, it is the Cutter's LinkedPlatformingArea.
/// </summary>
public class PlatformingArea : AreaChecker
{
    public bool ForceHealthBar;     // keeps the health bar shown in the area

    protected override void Update()
    {
        if (Actor.Cutter == null)
            return;

        TransformToCheck = Actor.Cutter.transform;
        base.Update();

        if (InArea)
            Actor.Cutter.LinkedPlatformingArea = this;
        else if (Actor.Cutter.LinkedPlatformingArea == this)
            Actor.Cutter.LinkedPlatformingArea = null;
    }
}
