/*
 * Converts a transform's world position and scale into a screen-space Rect, centred on the point
 * where the given orthographic camera projects it.
 */
using UnityEngine;

namespace OBTATIA {
    public static class UIX
    {
        /// <summary>
        /// returns the current screen height 
        /// </summary>
        public static float screenHeight => Screen.height;

        /// <summary>
        /// returns the current screen width
        /// </summary>
        public static float screenWidth => Screen.width;

        /// <summary>
        /// if you are using planed gameObject as your rect transform
        /// </summary>
        public static Rect FindRectFromQuad(this Transform transform, Camera cameraAssigned)
        {
            Vector3 scale = transform.lossyScale;

            float OrthographicSize;
            OrthographicSize = cameraAssigned.orthographicSize;

            Vector3 pos = cameraAssigned.WorldToScreenPoint(transform.position);

            Rect r = new Rect(0, 0, 0, 0);

            r.y = pos.y;

            // One world unit spans screenHeight / (2 * orthographicSize) pixels; with scale.x 2,
            // orthographicSize 5 and a 1080-pixel screen, width is 2 / 10 * 1080 = 216.
            r.width = (scale.x / (2 * OrthographicSize) * screenHeight);
            r.height = (scale.y / (2 * OrthographicSize) * screenHeight);

            r.x = (pos.x - r.width * 0.5f);
            r.y = (pos.y - r.height * 0.5f);

            // Any z rotation that is not a multiple of 180 swaps width and height, and the corner
            // is then recentred on pos.
            if (transform.eulerAngles.z % 180 != 0)
            {
                float temp = r.width;
                r.width = r.height;
                r.height = temp;

                r.x = (pos.x - r.width * 0.5f);
                r.y = (pos.y - r.height * 0.5f);
            }

            return r;
        }

    }
}
