/*
 * Pooled sprite animation that shows a list of frames at a fixed interval and returns itself to
 * its pool after the last frame. The interval is 1/fps, scaled by ModifyPlaySpeed, which must run
 * after init because init resets it.
 */
using System.Collections.Generic;
using UnityEngine;
public class SpriteEffectObject : EffectPooledObject
{
    #region variable
    public List<Sprite> frames;
    
    private int currentFrame;
    public float frameTime;
    private float frameTimer;
    #endregion
    #region Editor variable

    public float fps = 60f;
    #endregion

    #region Component variable
    private SpriteRenderer spriteRenderer;
    #endregion
    #region variable

    public Quaternion _orign_rotation;
    #endregion

    #region method

    /// <summary>
    /// Captures the starting rotation so init can undo turns that an earlier use of this pooled
    /// object applied.
    /// </summary>
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        _orign_rotation = this.transform.rotation;
    }

    public void init(List<Sprite> p_list_sprite)
    {
        this.transform.rotation = _orign_rotation;
        frames = p_list_sprite;
        frameTime = 1f / fps;
        frameTimer = 0f;
        currentFrame = 0;

        spriteRenderer.sprite = frames[0];
    }
    public void ModifyPlaySpeed(float PlayScale)
    {
        // Divides the frame time by PlayScale: at 60 fps, a scale of 2 turns about 0.0167 s into
        // 0.0083 s per frame.
        float orign_speed = 1/ PlayScale;
        frameTime = frameTime * orign_speed;
    }
    void Update()
    {
        // At most one frame advances per Update and the timer restarts at zero, so playback cannot
        // run faster than the game's frame rate.
        if (frameTimer >= frameTime)
        {
            spriteRenderer.sprite = frames[currentFrame++];
            
            if (currentFrame >= frames.Count)
            {
                ReturnToPool();
            }

            frameTimer = 0;
        }
        else
        {
            frameTimer += Time.deltaTime;
        }
    }
    #endregion
}
