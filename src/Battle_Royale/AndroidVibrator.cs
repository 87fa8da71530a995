/*
 * Drives the Android device vibrator through JNI. The static fields resolve Unity's current
 * activity and its "vibrator" system service once, when the class is first used, and both methods
 * call that Java object.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class AndroidVibrator : IVibrator
    {
        public static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        public static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        public static AndroidJavaObject vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");

        public void Vibrate(long milliseconds)
        {
            // Calls the Java vibrate(long) method with the duration in milliseconds.
            vibrator.Call("vibrate", milliseconds);
        }

        public void Cancel()
        {
            vibrator.Call("cancel");
        }
    }
}
