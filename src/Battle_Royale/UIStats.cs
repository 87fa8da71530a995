/*
 * Stats panel that hides its four text boxes on spawn and measures frame rate. Update counts
 * frames and computes fps at the end of each fpsPeriod of real time. The UpdateFPS coroutine
 * writes that value to the top-right label once a second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIStats : BaseUI
    {
        [SerializeField]
        private Text textTopLeft;

        [SerializeField]
        private Text textTopRight;

        [SerializeField]
        private Text textBottomLeft;

        [SerializeField]
        private Text textBottomRight;

        private int frames;
        private float nextTime;
        private int fps;
        [SerializeField]
        private float fpsPeriod = 0.5f;
        private StringFast str = new StringFast(32);


        protected override void OnSpawn()
        {
            // Hiding the parents hides each whole box, not only its text.
            textTopLeft.transform.parent.gameObject.SetActive(false);
            textTopRight.transform.parent.gameObject.SetActive(false);
            textBottomLeft.transform.parent.gameObject.SetActive(false);
            textBottomRight.transform.parent.gameObject.SetActive(false);

            frames = 0;
            nextTime = Time.realtimeSinceStartup + fpsPeriod;
            fps = 0;
        }

        /// <summary>
        /// Real time is used so that timeScale changes do not distort the count.
        /// </summary>
        void Update()
        {
            frames++;
            if (Time.realtimeSinceStartup < nextTime)
                return;

            // Example: 30 frames in a 0.5 s period give 60 fps.
            fps = (int)(frames / fpsPeriod);
            frames = 0;
            // The next period starts now, so a long frame does not leave the deadline behind.
            nextTime = Time.realtimeSinceStartup + fpsPeriod;
        }

        private System.Collections.IEnumerator UpdateFPS()
        {
            // One wait object is reused on every loop to avoid allocating.
            WaitForSeconds waitObj = new WaitForSeconds(1);

            // The loop stops once this object itself is inactive.
            while (this.gameObject.activeSelf)
            {
                yield return waitObj;
                textTopRight.text = fps.ToString();
            }
        }
    }
}
