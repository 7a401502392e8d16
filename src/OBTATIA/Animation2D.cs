using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace OBTATIA
{
    public static class Animation2D
    {
        static bool tweenControllerPoolInitiated = false;
        static List<TweenController> pool = new List<TweenController>();
        static List<TweenController> activeAnimationsTweens = new List<TweenController>();
        static int Counter = 0;

        public enum AnimationType
        {
            LERP,
            SLERP,
            MOVETOWARDS,
            CURVE
        }

        public enum AnimationMode
        {
            Position,
            LocalPosition,
            EulerAngles,
            LocalEulerAngles,
            LocalScale
        }

        private static void ActivateTweenController(this TweenController tweenCntrl,
            Transform objTransform, Vector3 to,
            AnimationMode animationMode, bool repeat, float delay, float timeLength, OBTATIAAnimationCurve aisAnimationCurve, Vector3 DeviationOfEachCoordinate)
        {
            tweenCntrl.objTransform = objTransform;
            tweenCntrl.To = to;
            tweenCntrl.animationMode = animationMode;
            tweenCntrl.Repeat = repeat;
            tweenCntrl.Delay = delay;
            tweenCntrl.timeLength = timeLength;
            tweenCntrl.aisAnimationCurve = aisAnimationCurve;
            tweenCntrl.DeviationOfEachCoordinate = DeviationOfEachCoordinate;
            tweenCntrl.InitAnimation();
        }

        /// <summary>
        /// Caching so I minimize the instantiation of animation lerping, so when the animation begins it should already been initiated
        /// forsome game object it is really useful to cache at least 10 animations at the time.
        /// In some cases if you need 40 animations at the same time that is not cached
        /// then the system would need to instantiate to many of these cache components at the same time which even if
        /// it is optimized it will still take some FPS.
        /// I know this discription is a bit techinical but note this comment: If you use lots of UI animation which requires this
        /// And you use animation on a lot gameobject at the same time which is not cached that can cause FPS issue, that's all I need to say :)
        /// </summary>
        public static void CacheAnimation2D(int size)
        {
            if (size > 30)
            {
                size = 30;
            }

            CheckIfTweenControllerInitated_IfNotThenInitiate(size);
        }

        /// <summary>
        /// Fills the pool and loads the animation data, only on the first call.
        /// </summary>
        static void CheckIfTweenControllerInitated_IfNotThenInitiate(int size)
        {
            // Initializes only when cache is requested
            if (!tweenControllerPoolInitiated)
            {
                tweenControllerPoolInitiated = true;
                for (int i = 0; i < size; i++)
                {
                    DeactivateAndAddToPool(CreateNew());
                }

                Init();
            }
        }

        static TweenController CreateNew()
        {
            Counter++;
            GameObject newObj =
                new GameObject("TweenController_" + Counter) {hideFlags = HideFlags.HideInHierarchy};

            GameObject.DontDestroyOnLoad(newObj);

            return newObj.AddComponent<TweenController>();
        }

        public static void DeactivateAndAddToPool(this TweenController tweenCntrlr)
        {
            if (pool.Contains(tweenCntrlr))
            {
                return;
            }
            
            try
            {
                tweenCntrlr.enabled = false;
                pool.Add(tweenCntrlr);

                tweenCntrlr.CancelInvoke("InitAnimationDelay");

                activeAnimationsTweens.Remove(tweenCntrlr);
            }
            catch (Exception)
            {
            }
        }

        public static void DoAnimate(this Transform myTransform, Vector3 to, AnimationMode animationMode, bool repeat,
            float delay, OBTATIAAnimationCurve aisAnimCurve, float LengthOfAnimation, Vector3 DeviationOfEachCoordinate)
        {
            TweenController tweenCntrlr = GetFromPool();
            activeAnimationsTweens.Add(tweenCntrlr);
            tweenCntrlr.ActivateTweenController(myTransform, to, animationMode, repeat, delay, LengthOfAnimation,
                aisAnimCurve, DeviationOfEachCoordinate);
        }


        static Dictionary<string, OBTATIAAnimationCurve> predefinedCurves = new Dictionary<string, OBTATIAAnimationCurve>();

        public static OBTATIAAnimationCurve GetOBTATIAAnimationCurveOfName(string nameOfAnimation)
        {
            return predefinedCurves[nameOfAnimation];
        }

        static TweenController GetFromPool()
        {
            if (pool.Count > 0)
            {
                TweenController pooled = pool[0];
                pool.RemoveAt(0);
                return pooled;
            }

            return CreateNew();
        }

        static void Init()
        {
            var textAssets = Resources.LoadAll<TextAsset>("OBTATIAData/AnimationData");
            for (int i = 0; i < textAssets.Length; i++)
            {
                string curveName = textAssets[i].text;
                Resources.UnloadAsset(textAssets[i]);
            }
        }

        public static void StopAndRemoveAllAnimations(this Transform transform)
        {
            for (int i = activeAnimationsTweens.Count - 1; i >= 0; i--)
            {
                if (activeAnimationsTweens[i].objTransform == transform)
                {
                    DeactivateAndAddToPool(activeAnimationsTweens[i]);
                }
            }
        }
    }

    [Serializable]
    public class OBTATIAAnimationCurve
    {
        public AnimationCurve Curve_Z;
        public AnimationCurve Curve_Y;
        public AnimationCurve Curve_X;

        public OBTATIAAnimationCurve(AnimationCurve curve)
        {
            Curve_X = curve;
            Curve_Y = curve;
            Curve_Z = curve;
        }

        public OBTATIAAnimationCurve()
        {
            Keyframe[] keys = new Keyframe[2];
            keys[0] = new Keyframe(0, 0);
            keys[1] = new Keyframe(1, 1);

            Curve_X = new AnimationCurve(keys);
            Curve_Y = new AnimationCurve(keys);
            Curve_Z = new AnimationCurve(keys);
        }
    }

    [Serializable]
    public class Local_PositionEulersScale
    {
        public Vector3 LocalScale;
        public Vector3 LocalEulers;
        public Vector3 LocalPosition;
    }
}
