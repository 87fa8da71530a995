/*
 * Vibrate accepts a duration in milliseconds and does nothing.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class IOSVibrator : IVibrator
    {
        public void Vibrate(long milliseconds)
        {
        }
    }
}
