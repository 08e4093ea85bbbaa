/*
 * Helpers for drawing screen-space rectangles, either in immediate mode or as meshes. MVP builds a
 * model-view-projection matrix for shaders, the DrawQuad overloads emit one textured quad through
 * the GL API between Begin and End, and the mesh builders return reusable two-triangle quads. All
 * quad vertices lie at z 0.1.
 */
using UnityEngine;

public static class GLExt 
{
    public static Matrix4x4 MVP (Camera cam, Transform tr)
    {
        // Direct3D is detected from the device version string, and its projection differs from the
        // OpenGL-style one Unity reports.
        bool d3d = SystemInfo.graphicsDeviceVersion.IndexOf ("Direct3D") > -1;
        
        Matrix4x4 M = tr.localToWorldMatrix;
        Matrix4x4 V = cam.worldToCameraMatrix; 
        Matrix4x4 P = cam.projectionMatrix;
        
        if (d3d)
        {
            for (int i = 0; i < 4; i++)
            {
                // Negates the Y row to flip the image vertically.
                P [1, i] = -P [1, i];
            }
            // Scale and bias from OpenGL -> D3D depth range
            for (int i = 0; i < 4; i++) {
                // Maps clip depth from -w..w to 0..w with z' = 0.5z + 0.5w, so z = -w gives 0 and
                // z = w gives w.
                P [2, i] = P [2, i] * 0.5f + P [3, i] * 0.5f;
            }
        }
        
        // This product order applies the model matrix first, then view, then projection.
        return P * V * M;
    }
    
    public static void DrawQuad (Rect srcRect, Rect dstRect)
    {

        GL.Begin (7);

        // Each texture coordinate is set before its vertex, which takes the current coordinate;
        // the corners go top-left, top-right, bottom-right, bottom-left.
        GL.TexCoord2 (srcRect.xMin, srcRect.yMax);
        GL.Vertex3 (dstRect.xMin, dstRect.yMax, 0.1f);
        
        GL.TexCoord2 (srcRect.xMax, srcRect.yMax);
        GL.Vertex3 (dstRect.xMax, dstRect.yMax, 0.1f);
        
        GL.TexCoord2 (srcRect.xMax, srcRect.yMin);
        GL.Vertex3 (dstRect.xMax, dstRect.yMin, 0.1f);
        
        GL.TexCoord2 (srcRect.xMin, srcRect.yMin);
        GL.Vertex3 (dstRect.xMin, dstRect.yMin, 0.1f);
        
        GL.End ();
    }
    
    public static void DrawQuad (Rect srcRect1, Rect srcRect2, Rect dstRect)
    {

        GL.Begin (7);

        // Texture unit 0 samples srcRect1 and unit 1 samples srcRect2 at the same corner.
        GL.MultiTexCoord2 (0, srcRect1.xMin, srcRect1.yMax);
        GL.MultiTexCoord2 (1, srcRect2.xMin, srcRect2.yMax);
        GL.Vertex3 (dstRect.xMin, dstRect.yMax, 0.1f);

        GL.MultiTexCoord2 (0, srcRect1.xMax, srcRect1.yMax);
        GL.MultiTexCoord2 (1, srcRect2.xMax, srcRect2.yMax);
        GL.Vertex3 (dstRect.xMax, dstRect.yMax, 0.1f);

        GL.MultiTexCoord2 (0, srcRect1.xMax, srcRect1.yMin);
        GL.MultiTexCoord2 (1, srcRect2.xMax, srcRect2.yMin);
        GL.Vertex3 (dstRect.xMax, dstRect.yMin, 0.1f);

        GL.MultiTexCoord2 (0, srcRect1.xMin, srcRect1.yMin);
        GL.MultiTexCoord2 (1, srcRect2.xMin, srcRect2.yMin);
        GL.Vertex3 (dstRect.xMin, dstRect.yMin, 0.1f);

        GL.End ();
    }

    public static void DrawQuad (Rect dstRect)
    {
        GL.Begin (7);

        GL.TexCoord2 (0.0f, 1.0f);
        GL.Vertex3 (dstRect.xMin, dstRect.yMax, 0.1f);

        GL.TexCoord2 (1.0f, 1.0f);
        GL.Vertex3 (dstRect.xMax, dstRect.yMax, 0.1f);

        GL.TexCoord2 (1.0f, 0.0f);
        GL.Vertex3 (dstRect.xMax, dstRect.yMin, 0.1f);

        GL.TexCoord2 (0.0f, 0.0f);
        GL.Vertex3 (dstRect.xMin, dstRect.yMin, 0.1f);

        GL.End ();
    }

    public static Mesh CreateQuadMesh(Rect dstRect)
    {
        Mesh quad = new Mesh();
        quad.vertices = new []
        {
            new Vector3 (dstRect.xMin, dstRect.yMin, 0.1f),
            new Vector3 (dstRect.xMin, dstRect.yMax, 0.1f),
            new Vector3 (dstRect.xMax, dstRect.yMin, 0.1f),
            new Vector3 (dstRect.xMax, dstRect.yMax, 0.1f)
        };
        // Vertices are ordered (min,min), (min,max), (max,min), (max,max), so the two triangles
        // share the edge between vertices 1 and 2, and each UV matches its corner of the 0..1
        // square.
        quad.triangles = new [] {0, 1, 2, 2, 1, 3};
        quad.uv = new [] {new Vector2 (0.0f, 0.0f), new Vector2 (0.0f, 1.0f), new Vector2 (1.0f, 0.0f), new Vector2 (1.0f, 1.0f)};
        
        return quad;
    }

    public static Mesh CreateIdentityQuadMesh()
    {
        Mesh quad = new Mesh();
        quad.vertices = new []
        {
            new Vector3 (0f, 0f, 0.1f),
            new Vector3 (0f, 1f, 0.1f),
            new Vector3 (1f, 0f, 0.1f),
            new Vector3 (1f, 1f, 0.1f)
        };
        quad.triangles = new [] {0, 1, 2, 2, 1, 3};
        quad.uv = new [] {new Vector2 (0.0f, 0.0f), new Vector2 (0.0f, 1.0f), new Vector2 (1.0f, 0.0f), new Vector2 (1.0f, 1.0f)};
        
        return quad;
    }

    /// <summary>
    /// Rounds each field separately and in place, so x 2.6 and width 10.4 become 3 and 10. The
    /// right edge is therefore the sum of rounded values, not the rounded original edge.
    /// </summary>
    public static void RoundToInt(this ref Rect rect)
    {
        rect.x = Mathf.RoundToInt(rect.x);
        rect.y = Mathf.RoundToInt(rect.y);
        rect.width = Mathf.RoundToInt(rect.width);
        rect.height = Mathf.RoundToInt(rect.height);
    }
}
