/*
 * Collects per-frame rectangles grouped by effect name for rendering code to read. AddRect and
 * AddRangeRect append to the named list and GetRects returns it. OnPostRender empties every list
 * after the camera renders, so the rectangles must be added again each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class RectsManager : MonoBehaviour
{
    public class RectInfo
    {
        public float x, y, width, height;
        public float intensity;

        public RectInfo(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;

            intensity = 1;
        }

        public RectInfo(float x, float y, float width, float height, float intensity)
            : this(x, y, width, height)
        {
            this.intensity = intensity;
        }

        /// <summary>
        /// Compares all five fields with exact float equality.
        /// </summary>
        public bool Equals(RectInfo rect)
        {
            if (rect == null)
                return false;
            return x == rect.x && y == rect.y && width == rect.width && height == rect.height && intensity == rect.intensity;
        }

        /// <summary>
        /// The conversion keeps position and size and drops intensity.
        /// </summary>
        public static implicit operator Rect(RectInfo r)
        {
            return new Rect(r.x, r.y, r.width, r.height);
        }
    }

    protected Dictionary<string, List<RectInfo>> effectRects = new Dictionary<string, List<RectInfo>>();

    public void AddRect(string effect, Rect rect, float intensity)
    {
        List<RectInfo> rects;
        if (!effectRects.ContainsKey(effect))
        {
            rects = new List<RectInfo>();
            effectRects[effect] = rects;
        }
        else
        {
            rects = effectRects[effect];
        }

        rects.Add(new RectInfo(rect.x, rect.y, rect.width, rect.height, intensity));
    }

    public void AddRangeRect(string effect, RectInfo[] r)
    {
        List<RectInfo> rects;
        if (!effectRects.ContainsKey(effect))
        {
            rects = new List<RectInfo>();
            effectRects[effect] = rects;
        }
        else
        {
            rects = effectRects[effect];
        }
        // The array's RectInfo objects are added by reference, so later changes to them show in
        // the list.
        rects.AddRange(r);
    }

    void Start()
    {
    }

    public List<RectInfo> GetRects(string name)
    {
        // Unknown effects give null; a known effect returns the live list, which is cleared after
        // the next render.
        if (!effectRects.ContainsKey(name))
            return null;
        return effectRects[name];
    }

    void OnPostRender()
    {
        // The lists are cleared rather than removed, so the keys stay and GetRects then returns an
        // empty list.
        foreach (var kv in effectRects)
            kv.Value.Clear();
    }
}
