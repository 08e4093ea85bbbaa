/*
 * Game object helpers: one projects a renderer's bounding box to a bordered, clamped screen
 * rectangle; the other sets a layer on an object and all its descendants.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static Rect GetObjectScreenRect(this GameObject go, Camera cam, float border)
    {
        Bounds bounds = go.renderer.bounds;
        Vector3 center = go.renderer.bounds.center;
        float ex = bounds.extents.x;
        float ey = bounds.extents.y;
        float ez = bounds.extents.z;

        // All eight box corners are projected, since under perspective any of them can be
        // outermost on screen.
        Vector2 uppermostLeftCorner = cam.WorldToScreenPoint(center + new Vector3(-ex, ey, ez));
        Vector2 uppermostRightCorner = cam.WorldToScreenPoint(center + new Vector3(ex, ey, ez));
        Vector2 lowermostRightCorner = cam.WorldToScreenPoint(center + new Vector3(ex, -ey, ez));
        Vector2 lowermostLeftCorner = cam.WorldToScreenPoint(center + new Vector3(-ex, -ey, ez));

        Vector2 uppermostLeftCornerFar = cam.WorldToScreenPoint(center + new Vector3(-ex, ey, -ez));
        Vector2 uppermostRightCornerFar = cam.WorldToScreenPoint(center + new Vector3(ex, ey, -ez));
        Vector2 lowermostRightCornerFar = cam.WorldToScreenPoint(center + new Vector3(ex, -ey, -ez));
        Vector2 lowermostLeftCornerFar = cam.WorldToScreenPoint(center + new Vector3(-ex, -ey, -ez));

        Vector2[] points = new Vector2[] {
            uppermostLeftCorner, uppermostRightCorner,  lowermostLeftCorner, lowermostRightCorner,
            uppermostLeftCornerFar, uppermostRightCornerFar,  lowermostLeftCornerFar,  lowermostRightCornerFar,
        };

        // Bounds start at the opposite screen edges, so projected points push them outward; points
        // all off the left leave right at 0 and a zero-width rect.
        float left = cam.pixelWidth;
        float right = 0;
        float top = 0;
        float bottom = cam.pixelHeight;
        foreach (Vector2 point in points)
        {
            left = Mathf.Min(left, point.x);
            right = Mathf.Max(right, point.x);
            top = Mathf.Max(top, point.y);
            bottom = Mathf.Min(bottom, point.y);
        }

        // Border widens each side in pixels, then clamping keeps it on screen; right 790 plus
        // border 20 on an 800-px camera becomes 800.
        left = Mathf.Clamp(left - border, 0, cam.pixelWidth);
        top = Mathf.Clamp(top + border, 0, cam.pixelHeight);
        right = Mathf.Clamp(right + border, 0, cam.pixelWidth);
        bottom = Mathf.Clamp(bottom - border, 0, cam.pixelHeight);


        // Screen y from WorldToScreenPoint grows upward, so bottom is the rect's origin.
        Rect rect = new Rect(left, bottom,
            right - left, top - bottom);
        return rect;
    }
	
	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		
		// Recurses through each child transform, so the whole subtree gets the layer.
		foreach (Transform child in gameObject.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
	}
}
