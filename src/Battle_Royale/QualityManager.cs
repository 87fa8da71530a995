/*
 * Picks one of three serialized quality presets and applies it by scaling the screen resolution
 * and setting the main camera's far clip plane, then raises OnUpdateQuality. A preset matching the
 * current one is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
    public class QualityManager : BaseObj
    {
        public EventHandler OnUpdateQuality;

        private Resolution _sourceResolution;

        [SerializeField] private QualityParams LQ;
        [SerializeField] private QualityParams MQ;
        [SerializeField] private QualityParams HQ;

        public QualityParams currentQ;

        public QualityManager()
        {
        }

        protected override void OnSpawn()
        {
            // Captured once, so each divider applies to the original size: 1920x1080 with divider
            // 2 gives 960x540 on every update rather than shrinking again.
            _sourceResolution = Screen.currentResolution;
            UpdateQuality();
        }


        public void UpdateQuality()
        {
            QualityParams q;

            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
            {
                int quality = Settings.Inst.Quality.Int;

                // Quality 2 maps to HQ and 1 to MQ; any other value, including unparsable text
                // read as 0, maps to LQ.
                if (quality == 2) q = HQ;
                else if (quality == 1) q = MQ;
                else q = LQ;
            }
            else
            {
                q = HQ;
            }

            if (q.ViewDistance == currentQ.ViewDistance && q.ResolutionDivider == currentQ.ResolutionDivider) return;

            currentQ = q;
            Screen.SetResolution(_sourceResolution.width / currentQ.ResolutionDivider, _sourceResolution.height / currentQ.ResolutionDivider, true);
           
            Boot.CamMain.Cam.farClipPlane = currentQ.ViewDistance;

            OnUpdateQuality.SafeRaise(this, EventArgs.Empty);
        }
    }
}
