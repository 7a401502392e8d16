/*
 * Plays a sprite sequence on a SpriteRenderer by chaining Invoke calls to AnimationProcess, each
 * showing one frame and scheduling the next. currentAnimationState gates the public calls: Start
 * acts only from NONE, Pause only from PLAYING, Resume only from PAUSED, and Stop returns to NONE.
 * Instance holds the first copy to wake.
 */
using UnityEngine;

public class FramesAnimation : MonoBehaviour
{
    public static FramesAnimation Instance;
    public Sprite[] textureArray;
    public SpriteRenderer rendererDelegate;
    public bool doLoopAnimation = true;
    public bool useSharedMaterial = true;
    public bool DoAutoStart = false;
    private float idealFrameRate = 1.0f / 24.0f;
    public float AnimationSpeed = 5.0f;
    [HideInInspector]
    public AnimationState currentAnimationState;
    private int indexOfTexture = 0;
    private float delayBetweenAnimation = 0.0f;
    public float delayBetweenLoop;

    
    // Use this for initialization
    void Awake () {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void OnEnable()
    {
        // textureArray needs at least one sprite, since frame 0 is shown on every enable and
        // disable.
        rendererDelegate.sprite = textureArray[0];
        if (DoAutoStart)
        {
            StartAnimation();
        }
    }

    void OnDisable()
    {
        rendererDelegate.sprite = textureArray[0];
        StopAnimation();
    }

    private void AnimationProcess()
    {
        SetTextureOfIndex();

        indexOfTexture += 1;

        // After the last frame the index wraps to 0; without looping no further call is scheduled,
        // yet the state stays PLAYING, so StopAnimation must run before StartAnimation acts again.
        if (indexOfTexture == textureArray.Length)
        {
            indexOfTexture = 0;
            if (doLoopAnimation)
            {
                Invoke("AnimationProcess", (delayBetweenAnimation + delayBetweenLoop));
            }
        }
        else
        {
            Invoke("AnimationProcess", delayBetweenAnimation);
        }
    }

    public void StartAnimation()
    {
        // Reset even while playing, so a repeat call makes the running sequence continue from
        // frame 0.
        indexOfTexture = 0;
        if (currentAnimationState == AnimationState.NONE)
        {
            RevertToInitialState();
            // The per-frame delay grows with the frame count: 12 frames at speed 5 give (12 / 24)
            // / 5 = 0.1 s.
            delayBetweenAnimation = (idealFrameRate * textureArray.Length) / AnimationSpeed;
            currentAnimationState = FramesAnimation.AnimationState.PLAYING;
            Invoke("AnimationProcess", delayBetweenAnimation);
        }
    }

    public void PauseAnimation()
    {
        if (currentAnimationState == AnimationState.PLAYING)
        {
            CancelInvoke("AnimationProcess");
            currentAnimationState = AnimationState.PAUSED;
        }
    }

    public void ResumeAnimation()
    {
        if (currentAnimationState == AnimationState.PAUSED && !IsInvoking("AnimationProcess"))
        {
            // Continues with the frame after the last one shown, since indexOfTexture was kept
            // while paused.
            Invoke("AnimationProcess", delayBetweenAnimation);
            currentAnimationState = AnimationState.PLAYING;
        }
    }

    public void StopAnimation()
    {
        if (currentAnimationState != FramesAnimation.AnimationState.NONE)
        {
            CancelInvoke("AnimationProcess");
            currentAnimationState = AnimationState.NONE;
        }
    }

    public void RevertToInitialState()
    {
        indexOfTexture = 0;
        SetTextureOfIndex();
    }

    private void SetTextureOfIndex()
    {
        if (useSharedMaterial)
        {
            rendererDelegate.sprite = textureArray[indexOfTexture];
        }
        else
        {
            rendererDelegate.sprite = textureArray[indexOfTexture];
        }
    }
    public enum AnimationState
    {
        NONE = 0,     //this means the animation is not running
        PLAYING = 1,  //the animation is playing
        PAUSED = 2   //the animation is paused
    }
}
