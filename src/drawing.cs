/*
 * Draws a line in immediate-mode GUI by scaling and rotating the GUI matrix around a 1x1 texture,
 * then putting the matrix and colour back. It is meant for calls made while GUI is being drawn.
 */
using UnityEngine;

public class Drawing
{
    // usage: DrawLine (rect (0, 0, 100, 100), Color.red, 10);

    public static Texture2D lineTex;

    public static void DrawLine (Rect rect) { DrawLine (rect, GUI.contentColor, 1.0f); }
    public static void DrawLine (Rect rect, Color color) { DrawLine (rect, color, 1.0f); }
    public static void DrawLine (Rect rect, float width) { DrawLine (rect, GUI.contentColor, width); }
    public static void DrawLine (Rect rect, Color color, float width)
    {
        // A rect is drawn as its diagonal, from (x, y) to the opposite corner.
        DrawLine (new Vector2 (rect.x, rect.y), new Vector2 (rect.x + rect.width, rect.y + rect.height), color, width);
    }

    public static void DrawLine (Vector2 pointA, Vector2 pointB) { DrawLine (pointA, pointB, GUI.contentColor, 1.0f); }
    public static void DrawLine (Vector2 pointA, Vector2 pointB, Color color) { DrawLine (pointA, pointB, color, 1.0f); }
    public static void DrawLine (Vector2 pointA, Vector2 pointB, float width) { DrawLine (pointA, pointB, GUI.contentColor, width); }
    public static void DrawLine (Vector2 pointA, Vector2 pointB, Color color, float width)
    {
        Matrix4x4 matrix = GUI.matrix;

        // Created on first use and shared by all later calls.
        if ( !lineTex ) 
        { 
            lineTex = new Texture2D (1, 1);
        }

        Color savedColor = GUI.color;
        GUI.color = color;

        // The angle is unsigned, 0 to 180. GUI y grows downward, so it is negated when A is below
        // B on screen; for example A(0,10) and B(10,0) give -45.
        float angle = Vector3.Angle (pointB - pointA, Vector2.right);

        if (pointA.y > pointB.y) { angle = -angle; }

        // The unit square is stretched to the line's length and width, with the pivot half a unit
        // below A, then rotated about A.
        GUIUtility.ScaleAroundPivot (new Vector2 ((pointB - pointA).magnitude, width), new Vector2 (pointA.x, pointA.y + 0.5f));
        GUIUtility.RotateAroundPivot (angle, pointA);
        GUI.DrawTexture (new Rect (pointA.x, pointA.y, 1, 1), lineTex);
        // Restoring the matrix and colour keeps later GUI calls unaffected.
        GUI.matrix = matrix;

        GUI.color = savedColor;
    }

}
