using UnityEngine;

/// <summary>
/// Lines are drawn by scaling and rotating the GUI matrix around a 1x1 texture, so calls belong in
/// OnGUI. For example, (0,0) to (3,4) is scaled to length 5 and rotated about 53 degrees. GUI y
/// points down, so that line slopes downward. (0,10) to (10,0) gives -45 degrees and rises to the
/// right.
/// </summary>
public class GUIDraw : MonoBehaviour
{
    /// <summary>
    /// Shared by every call and created on the first draw, so all lines tint this one texture
    /// through GUI.color.
    /// </summary>
    public static Texture2D lineTex;

    /// <summary>
    /// Draw a line using GUI.DrawTexture with the current contentColor from GUI.contentColor.
    /// </summary>
    /// <param name="rect">Start (x,y) and End (x+width, y+height) point.</param>
    public static void DrawLine(Rect rect) { DrawLine(rect, GUI.contentColor, 1.0f); }

    /// <summary>
    /// Draw a line using GUI.DrawTexture with a specific color.
    /// </summary>
    /// <param name="rect">Start (x,y) and End (x+width, y+height) point.</param>
    /// <param name="color">Color to tint the line.</param>
    public static void DrawLine(Rect rect, Color color) { DrawLine(rect, color, 1.0f); }

    /// <summary>
    /// Draw a line using GUI.DrawTexture with a specific width.
    /// </summary>
    /// <param name="rect">Start (x,y) and End (x+width, y+height) point.</param>
    /// <param name="width">Width of the line.</param>
    public static void DrawLine(Rect rect, float width) { DrawLine(rect, GUI.contentColor, width); }

    /// <summary>
    /// Draw a line using GUI.DrawTexture with a specific color and width.
    /// </summary>
    /// <param name="rect">Start (x,y) and End (x+width, y+height) point.</param>
    /// <param name="color">Color to tint the line.</param>
    /// <param name="width">Width of the line.</param>
    public static void DrawLine(Rect rect, Color color, float width)
    { DrawLine(new Vector2(rect.x, rect.y), new Vector2(rect.x + rect.width, rect.y + rect.height), color, width); }

    /// <summary>
    /// Draw a line using GUI.DrawTexture from (x1,y1) to (x2,y2) with the current contentColor from GUI.contentColor.
    /// </summary>
    /// <param name="pointA">Start point (x1,y1).</param>
    /// <param name="pointB">End point (x2,y2).</param>
    public static void DrawLine(Vector2 pointA, Vector2 pointB) { DrawLine(pointA, pointB, GUI.contentColor, 1.0f); }

    /// <summary>
    /// Draw a line using GUI.DrawTexture from (x1,y1) to (x2,y2) with a specific color.
    /// </summary>
    /// <param name="pointA">Start point (x1,y1).</param>
    /// <param name="pointB">End point (x2,y2).</param>
    /// <param name="color">Color to tint the line.</param>
    public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color) { DrawLine(pointA, pointB, color, 1.0f); }

    /// <summary>
    /// Draw a line using GUI.DrawTexture from (x1,y1) to (x2,y2) with a specific width.
    /// </summary>
    /// <param name="pointA">Start point (x1,y1).</param>
    /// <param name="pointB">End point (x2,y2).</param>
    /// <param name="width">Width of the line.</param>
    public static void DrawLine(Vector2 pointA, Vector2 pointB, float width) { DrawLine(pointA, pointB, GUI.contentColor, width); }

    /// <summary>
    /// Draw a line using GUI.DrawTexture from (x1,y1) to (x2,y2) with a specific color.
    /// </summary>
    /// <param name="pointA">Start point (x1,y1).</param>
    /// <param name="pointB">End point (x2,y2).</param>
    /// <param name="color">Color to tint the line.</param>
    /// <param name="width">Width of the line.</param>
    public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width)
    {
        // Save the current GUI matrix, since we're going to make changes to it.
        Matrix4x4 matrix = GUI.matrix;

        // Generate a single pixel texture if it doesn't exist
        if (!lineTex) { lineTex = new Texture2D(1, 1); }

        // Store current GUI color, so we can switch it back later,
        // and set the GUI color to the color parameter
        Color savedColor = GUI.color;
        // The tint applies to the 1x1 texture drawn below. Width comes from the matrix, not from
        // the rect.
        GUI.color = color;

        // Determine the angle of the line.
        float angle = Vector3.Angle(pointB - pointA, Vector2.right);

        // Vector3.Angle always returns a positive number.
        // If pointB is above pointA, then angle needs to be negative.
        if (pointA.y > pointB.y) { angle = -angle; }

        // Use ScaleAroundPivot to adjust the size of the line.
        // We could do this when we draw the texture, but by scaling it here we can use
        //  non-integer values for the width and length (such as sub 1 pixel widths).
        // Note that the pivot point is at +.5 from pointA.y, this is so that the width of the line
        //  is centered on the origin at pointA.
        GUIUtility.ScaleAroundPivot(new Vector2((pointB - pointA).magnitude, width), new Vector2(pointA.x, pointA.y + 0.5f));

        // Rotate the line around pointA.
        GUIUtility.RotateAroundPivot(angle, pointA);

        // Finally, draw the actual line.
        // We're really only drawing a 1x1 texture from pointA.
        // The matrix operations done with ScaleAroundPivot and RotateAroundPivot will make this
        //  render with the proper width, length, and angle.
        GUI.DrawTexture(new Rect(pointA.x, pointA.y, 1, 1), lineTex);

        // We're done.  Restore the GUI matrix and GUI color to whatever they were before.
        GUI.matrix = matrix;
        // Restoring both keeps later GUI calls in the same pass from being rotated, scaled or
        // tinted by this line.
        GUI.color = savedColor;
    }
}
