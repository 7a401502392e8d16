/*
 * Tweens one Transform's position, local position, world or local Euler angles, or local scale
 * from its current value to To over timeLength seconds, shaping each axis with its own curve. A
 * caller fills the public fields and calls InitAnimation. That method disables the component,
 * builds scaled copies of the curves and schedules InitAnimationDelay after Delay, which reads the
 * start value and enables the component so Update runs. Update writes one frame of the tween and
 * snaps to the target when a leg ends. It then either hands the component back through
 * DeactivateAndAddToPool or, with Repeat, turns round and heads back the other way.
 */
using DG.Tweening;
using UnityEngine;

public class TweenController : MonoBehaviour
{
    /// <summary>
    /// Per-axis distance of the current leg; each curve's value scales it into an offset from
    /// _TheStartPos.
    /// </summary>
    private Vector3 animationStepXYZ = Vector3.zero;
    private bool isAnimationGoingReverse;
    /// <summary>
    /// Number of completed legs; the elapsed fraction minus this gives progress within the current
    /// leg.
    /// </summary>
    private float Loops;
    private Vector3 StartPosition;
    /// <summary>
    /// Original target, kept because To is overwritten on every repeat.
    /// </summary>
    private Vector3 ActualTo;
    private float Inverse_timeLength;
    private Vector3 _TheStartPos;
    /// <summary>
    /// Rewritten every frame with the last computed value, so a direction flip starts the new leg
    /// where the object really is.
    /// </summary>
    private Vector3 ActualFrom;
    private float timeAnimationStarted;

    [HideInInspector]
    public OBTATIA.Animation2D.AnimationMode animationMode;
    [HideInInspector]
    public bool Repeat;
    [HideInInspector]
    public Transform objTransform;
    [HideInInspector]
    public Vector3 To;
    [HideInInspector]
    public float Delay;
    [HideInInspector]
    public OBTATIA.OBTATIAAnimationCurve aisAnimationCurve;
    OBTATIA.OBTATIAAnimationCurve _aisAnimationCurve;
    [HideInInspector]
    public float timeLength;
    [HideInInspector]
    public Vector3 DeviationOfEachCoordinate;

    Vector3 ChangeToMyFormat(Vector3 angleOnly)
    {
        angleOnly.x = ChangeToMyFormatFloat(angleOnly.x);
        angleOnly.y = ChangeToMyFormatFloat(angleOnly.y);
        angleOnly.z = ChangeToMyFormatFloat(angleOnly.z);
        return angleOnly;
    }

    /// <summary>
    /// Moves angles above 180.9 into a negative range, e.g. 350 becomes -10 while 90 stays 90, so a
    /// tween from 350 to 10 crosses 0 instead of sweeping back 340 degrees.
    /// </summary>
    float ChangeToMyFormatFloat(float angleOnly)
    {
        if (angleOnly > 180.9f)
        {
            angleOnly -= 360;
        }
        return angleOnly;
    }

    void FindAnimationStep(Vector3 _from, Vector3 _to)
    {
        ActualFrom = _from;
        _TheStartPos = ActualFrom;
        animationStepXYZ.x = _to.x - _from.x;
        animationStepXYZ.y = _to.y - _from.y;
        animationStepXYZ.z = _to.z - _from.z;
    }

    public void InitAnimation()
    {
        // Stays disabled until InitAnimationDelay has captured the start, so Update never runs on
        // stale leg data.
        this.enabled = false;
        if (_aisAnimationCurve == null)
        {
            _aisAnimationCurve = new OBTATIA.OBTATIAAnimationCurve();
        }
        _aisAnimationCurve.Curve_X = null;
        _aisAnimationCurve.Curve_Y = null;
        _aisAnimationCurve.Curve_Z = null;
        // Curves are rebuilt from aisAnimationCurve on every call, so repeated calls do not
        // compound the deviation.
        _aisAnimationCurve.Curve_X = SpeedCurve(aisAnimationCurve.Curve_X, DeviationOfEachCoordinate.x);
        _aisAnimationCurve.Curve_Y = SpeedCurve(aisAnimationCurve.Curve_Y, DeviationOfEachCoordinate.y);
        _aisAnimationCurve.Curve_Z = SpeedCurve(aisAnimationCurve.Curve_Z, DeviationOfEachCoordinate.z);
        // Multiplying elapsed seconds by this gives the fraction of a leg, e.g. timeLength 2 gives
        // 0.5.
        Inverse_timeLength = 1 / timeLength;
        // Invoked by name, so renaming InitAnimationDelay stops the tween from ever starting.
        Invoke("InitAnimationDelay", Delay);
    }

    void InitAnimationDelay()
    {
        if (!objTransform)
        {
            OBTATIA.Animation2D.DeactivateAndAddToPool(this);
            return;
        }
        Vector3 startNumbers = Vector3.zero;
        Loops = 0;
        isAnimationGoingReverse = false;
        switch (animationMode)
        {
            case OBTATIA.Animation2D.AnimationMode.Position:
                startNumbers = objTransform.position;
                break;
            case OBTATIA.Animation2D.AnimationMode.LocalPosition:
                startNumbers = objTransform.localPosition;
                break;
            case OBTATIA.Animation2D.AnimationMode.EulerAngles:
                startNumbers = ChangeToMyFormat(objTransform.eulerAngles);
                break;
            case OBTATIA.Animation2D.AnimationMode.LocalEulerAngles:
                startNumbers = ChangeToMyFormat(objTransform.localEulerAngles);
                break;
            case OBTATIA.Animation2D.AnimationMode.LocalScale:
                startNumbers = objTransform.localScale;
                break;
        }
        // The target is normalised the same way as the start, so both ends share one angle range.
        if (animationMode == OBTATIA.Animation2D.AnimationMode.EulerAngles || animationMode == OBTATIA.Animation2D.AnimationMode.LocalEulerAngles)
            To = ChangeToMyFormat(To);
        StartPosition = startNumbers;
        ActualTo = To;
        FindAnimationStep(startNumbers, To);
        this.enabled = true;
        timeAnimationStarted = Time.time;
    }

    /// <summary>
    /// Copies the curve's keys and multiplies the value of every key except the first and last by
    /// deviation. For example, keys 0, 1, 1 with deviation 1.5 become 0, 1.5, 1, so the tween
    /// overshoots midway but still starts and ends in place. Curves with two or fewer keys come
    /// back unchanged.
    /// </summary>
    public AnimationCurve SpeedCurve(AnimationCurve curve, float deviation)
    {
        AnimationCurve newCurve = new AnimationCurve();
        Keyframe[] keyFrames = curve.keys;
        int max = keyFrames.Length;
        Keyframe[] deviatedKeys = new Keyframe[max];
        for (int i = 0; i < max; i++)
        {
            deviatedKeys[i] = keyFrames[i];
            if (i < max - 1 && i >= 1)
            {
                deviatedKeys[i].value = keyFrames[i].value * deviation;
            }
        }
        newCurve.keys = deviatedKeys;

        return newCurve;
    }

    void Update()
    {
        if (!objTransform)
        {
            OBTATIA.Animation2D.DeactivateAndAddToPool(this);
            return;
        }
        Vector3 outputNumbers = Vector3.zero;
        switch (animationMode)
        {
            case OBTATIA.Animation2D.AnimationMode.Position:
                outputNumbers = objTransform.position;
                break;
            case OBTATIA.Animation2D.AnimationMode.LocalPosition:
                outputNumbers = objTransform.localPosition;
                break;
            case OBTATIA.Animation2D.AnimationMode.EulerAngles:
                outputNumbers = ChangeToMyFormat(objTransform.eulerAngles);
                break;
            case OBTATIA.Animation2D.AnimationMode.LocalEulerAngles:
                outputNumbers = ChangeToMyFormat(objTransform.localEulerAngles);
                break;
            case OBTATIA.Animation2D.AnimationMode.LocalScale:
                outputNumbers = objTransform.localScale;
                break;
        }
        // Example: 3 s after start with timeLength 2, valueTime is 1.5; with Loops at 1 the
        // current leg is at 0.5.
        float valueTime = (Time.time - timeAnimationStarted) * Inverse_timeLength;
        // At most one leg can end per frame, because Loops grows by one each time.
        if (valueTime - Loops > 1.0f)
        {
            switch (animationMode)
            {
                case OBTATIA.Animation2D.AnimationMode.Position:
                    objTransform.position = To;
                    break;
                case OBTATIA.Animation2D.AnimationMode.LocalPosition:
                    objTransform.localPosition = To;
                    break;
                case OBTATIA.Animation2D.AnimationMode.EulerAngles:
                    objTransform.eulerAngles = To;
                    break;
                case OBTATIA.Animation2D.AnimationMode.LocalEulerAngles:
                    objTransform.localEulerAngles = To;
                    break;
                case OBTATIA.Animation2D.AnimationMode.LocalScale:
                    objTransform.localScale = To;
                    break;
            }
            if (!Repeat)
            {
                OBTATIA.Animation2D.DeactivateAndAddToPool(this);
                return;
            }
            // Flip direction: the new leg runs from the last computed value back to StartPosition,
            // or forward again to ActualTo.
            Loops++;
            if (!isAnimationGoingReverse)
            {
                isAnimationGoingReverse = true;
                To = StartPosition;
                FindAnimationStep(ActualFrom, To);
            }
            else
            {
                isAnimationGoingReverse = false;
                To = ActualTo;
                FindAnimationStep(ActualFrom, To);
            }
        }
        float time = (valueTime - Loops);
        if (_aisAnimationCurve != null)
        {
            // Example: start x 0, target x 10 and a curve value of 0.4 give x 4; the value is also
            // saved in ActualFrom.
            ActualFrom.x = outputNumbers.x = _TheStartPos.x + (animationStepXYZ.x) * _aisAnimationCurve.Curve_X.Evaluate(time);
            ActualFrom.y = outputNumbers.y = _TheStartPos.y + (animationStepXYZ.y) * _aisAnimationCurve.Curve_Y.Evaluate(time);
            ActualFrom.z = outputNumbers.z = _TheStartPos.z + (animationStepXYZ.z) * _aisAnimationCurve.Curve_Z.Evaluate(time);
            switch (animationMode)
            {
                case OBTATIA.Animation2D.AnimationMode.Position:
                    objTransform.position = outputNumbers;
                    break;
                case OBTATIA.Animation2D.AnimationMode.LocalPosition:
                    objTransform.localPosition = outputNumbers;
                    break;
                case OBTATIA.Animation2D.AnimationMode.EulerAngles:
                    objTransform.eulerAngles = outputNumbers;
                    break;
                case OBTATIA.Animation2D.AnimationMode.LocalEulerAngles:
                    objTransform.localEulerAngles = outputNumbers;
                    break;
                case OBTATIA.Animation2D.AnimationMode.LocalScale:
                    objTransform.localScale = outputNumbers;
                    break;
            }
        }
        else
        {
            print("Animation Curve : _aisAnimationCurve is null at " + objTransform.name);
            OBTATIA.Animation2D.DeactivateAndAddToPool(this);
        }
    }
}
