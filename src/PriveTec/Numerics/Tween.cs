/*
 * Easing functions map elapsed time t over duration d to a value that starts at b and moves by the
 * change c, reaching b + c at t = d, with float and Vector3 overloads.
 */
using UnityEngine;

namespace PriveTec.Numerics
{
    /// <summary>
    /// A basic port of common easing equations to C#.
    /// </summary>
    public static class Tween
    {
        #region Public Methods

        public static float Linear( float t, float b, float c, float d )
        {
            return c * t / d + b;
        }

        public static float QuadOut( float t, float b, float c, float d )
        {
            // After normalising, -c*t*(t-2) equals c*t*(2-t), which decelerates: at half time it
            // is already 0.75c, and at t = 1 it is c.
            t /= d;
            return -c * t * (t - 2) + b;
        }

        public static Vector3 Linear( float time, Vector3 startValue, Vector3 changeValue, float duration )
        {
            Vector3 to = startValue;
            to.x = (changeValue.x * time / duration + startValue.x);
            to.y = (changeValue.y * time / duration + startValue.y);
            to.z = (changeValue.z * time / duration + startValue.z);
            return to;
        }

        public static Vector3 QuadOut( float t, Vector3 b, Vector3 c, float d )
        {
            t /= d;
            Vector3 to = -c * t * (t - 2) + b;
            // z is reset to the start value, so this overload eases only x and y.
            to.z = b.z;
            return to;
        }

        /// <summary>
        /// Overshoots the end by about 10% and settles back on b + c at t=d.
        /// </summary>
        public static Vector3 BackOut( float t, Vector3 b, Vector3 c, float d )
        {
            const float s = 1.70158f;
            // Shifting t into the range -1 to 0 makes the bracket equal 1 at the end, which lands
            // exactly on b + c.
            t = t / d - 1;
            return c * (t * t * ((s + 1) * t + s) + 1) + b;
        }

        public static float QuadInOut( float t, float b, float c, float d )
        {
			// t is now counted in half-durations from 0 to 2; the first half accelerates to b +
			// c/2 at t = 1, and the second half decelerates from there to b + c.
			t /= d * 0.5f;
            if( t < 1 ) { return c * 0.5f * t * t + b; }
            t--;
            return -c * 0.5f * (t * (t - 2) - 1) + b;
        }

        #endregion
    }
}
