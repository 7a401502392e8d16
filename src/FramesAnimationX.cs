/*
 * Plays a frame-by-frame animation by swapping the main texture of one renderer's material through
 * an array of textures. StartAnimation computes a per-frame delay and schedules AnimationProcess
 * with Invoke. Each call shows the current frame, advances the index and schedules itself again,
 * so the Invoke chain acts as the timer. Pause, Resume and Stop cancel or restart that chain and
 * keep currentAnimationState in step with it. Enabling or disabling the object starts or stops the
 * animation.
 */
using UnityEngine;

public class FramesAnimationX : MonoBehaviour
{
    public enum AnimationState
    {
        NONE,
        PLAYING,
        PAUSED
    }
    // Singleton instance.
    public static FramesAnimationX Instance;

    public bool useSharedMaterial = true;
    public bool doLoopAnimation = true;
    private float idealFrameRate = 0.041666668f;
    public float AnimationSpeed = 5f;

    public Texture2D[] textureArray;

    public Renderer rendererDelegate;

    public bool DoAutoStart = false;

    [HideInInspector]
    public AnimationState currentAnimationState;
    private int indexOfTexture;
    private float delayBetweenAnimation;
    public float delayBetweenLoop;

    private void Awake()
    {
        // Only the first instance to wake is stored; later instances still animate but cannot be
        // reached through Instance.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void OnEnable()
    {
        if (DoAutoStart)
            StartAnimation();
    }

    private void OnDisable()
    {
        StopAnimation();
    }
    private void AnimationProcess()
    {
        SetTextureOfIndex();

        indexOfTexture++;
        //check if we have animated all of frames from array 
        if (indexOfTexture == textureArray.Length)
        {
            indexOfTexture = 0;

            if (doLoopAnimation)
            {
                // The restart waits delayBetweenLoop on top of the normal per-frame delay.
                Invoke("AnimationProcess", delayBetweenAnimation + this.delayBetweenLoop);
            }
        }
        else
        {
            Invoke("AnimationProcess", delayBetweenAnimation);
        }
    }
    /// <summary>
    /// Start rendering of the frame by frame texture array animation
    /// </summary>
    public void StartAnimation()
    {
        indexOfTexture = 0;

        if (currentAnimationState == AnimationState.NONE)
        {
            // Frame 0 is shown at once, and the first AnimationProcess shows it again because the
            // index is still 0, so frame 0 stays up for two delays.
            RevertToInitialState();
            // Example: 24 textures at speed 5 give 0.041666668 * 24 / 5 = 0.2 s per frame. More
            // textures make every frame slower; a higher speed makes them faster.
            delayBetweenAnimation = idealFrameRate * textureArray.Length / AnimationSpeed;
            currentAnimationState = AnimationState.PLAYING;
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
        // The IsInvoking check keeps a second, parallel Invoke chain from starting.
        if (currentAnimationState == AnimationState.PAUSED && IsInvoking("AnimationProcess") == false)
        {
            Invoke("AnimationProcess", delayBetweenAnimation);
            currentAnimationState = AnimationState.PLAYING;
        }
    }
    public void StopAnimation()
    {
        if (currentAnimationState != AnimationState.NONE)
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

    void SetTextureOfIndex()
    {
        // Changing sharedMaterial affects every renderer that uses that material, while material
        // gives this renderer its own copy.
        if(useSharedMaterial)
            rendererDelegate.sharedMaterial.mainTexture = textureArray[indexOfTexture];
        else
            rendererDelegate.material.mainTexture = textureArray[indexOfTexture];
    }
}
