/*
 * Vibrator for other platforms; Vibrate ignores every request.
 */
namespace Battle_Royale
{
    public class OtherPlatformsVibrator : IVibrator
    {
        public void Vibrate(long milliseconds)
        {
            // ignore
        }
    }
}
