/*
 * Plays a sprite-sheet animation by moving the sprite's UV window across frames laid out in rows.
 * StartAnimation resets the clock, and Update maps elapsed time to a frame. After the last frame
 * it resets to the first cell and stops; when autoStart is set, it waits TimePause seconds and
 * then starts again.
 */
using UnityEngine;
using Evrerel.Interface;

public class AnimatedSprite : Sprite {
    public int framesCount = 0;
    public int currentFrame = 0;
    float startTime;
    public float TimeLength = 1;
    public float TimePause = 3;

    public bool autoStart = false;
    bool animated;
    float currentPauseTime;
    
    // Use this for initialization
	void Start () {
        if (autoStart) StartAnimation();
    }
    
    public void StartAnimation()
    {
        currentFrame = 0;
        startTime = Time.time;
        animated = true;
    }
    
    // Update is called once per frame
	void Update () {
        if (!animated)
        {
            if (autoStart)
            {
                currentPauseTime += Time.deltaTime;
                if (currentPauseTime > TimePause)
                {
                    StartAnimation();
                }
            }
            return;
        }

        // Each frame lasts TimeLength / framesCount seconds. For example, TimeLength 1 with 4
        // frames gives 0.25 s per frame, so 0.6 s after the start is frame 2.
        currentFrame = (int)((Time.time - startTime) / (TimeLength / framesCount));

        if (currentFrame >= framesCount)
        {
            currentFrame = 0;
            startTime = Time.time;
            uv_left = 0.0f;
            uv_top = 0.0f;
            animated = false;
            if (autoStart) currentPauseTime = 0.0f;
        }
        else
        { 
            var inscreen = ScaledUVSize()/ uvScale;
            // Frames per row is how many uv_width cells fit in the visible scaled UV width, with a
            // minimum of one. With 3 per row, frame 4 sits at column 1 of row 1.
            var count = Mathf.Max((int)(inscreen.x / uv_width), 1);
            uv_left = (currentFrame % count) * uv_width;
            uv_top  = (currentFrame / count) * uv_height;
        }
        UpdateMesh();
    }
}
