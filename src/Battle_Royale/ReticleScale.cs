/*
 * Drives the crosshair UI. Scale plays a one-shot spread that pushes the four reticle bars outward
 * and back, and SetColor tints the bars red or white. The other methods choose which reticle
 * object is visible. UpdateByModules and SetReticleType rewrite the same three reticle objects, so
 * whichever is called last decides which one shows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class ReticleScale : MonoBehaviour, IReticleScale
    {
        [SerializeField]
        private Image elementTop;
        [SerializeField]
        private Image elementBottom;
        [SerializeField]
        private Image elementLeft;
        [SerializeField]
        private Image elementRight;
        [SerializeField]
        private GameObject reticle;
        [SerializeField]
        private GameObject collimatorReticle;
        [SerializeField]
        private GameObject acogReticle;
        [SerializeField]
        private GameObject simpleReticle;
        [SerializeField]
        private GameObject laserReticle;

        [SerializeField]
        private float speed = 0.2f;
        [SerializeField]
        private float scaleCoeff = 1f;
        [SerializeField]
        private AnimationCurve _curve;
        /// <summary>
        /// _active is true from the start of ChangeScale until its end, so a Scale call made during
        /// the spread is ignored rather than stacked.
        /// </summary>
        private bool _active;
        private bool isRedColor = false;

        public void Scale()
        {
            if (!_active)
            {
                StartCoroutine(ChangeScale());
            }
        }

        IEnumerator ChangeScale()
        {
            _active = true;
            // Progress dt goes from 0 toward 1 over speed seconds. With speed 0.2, each phase
            // lasts about 0.2 s, and the loop exits after the first frame where dt reaches 1.
            float time = Time.time;
            float dt = 0f;

            var topPos = elementTop.transform.localPosition;
            var bottomPos = elementBottom.transform.localPosition;
            var rightPos = elementRight.transform.localPosition;
            var leftPos = elementLeft.transform.localPosition;

            while (dt < 1f)
            {
                dt = (Time.time - time) / speed;
                // The offset is added to the bar's current position every frame. The distance a
                // bar travels is therefore the sum of all per-frame offsets in the phase, not a
                // single curve value.
                float offset = _curve.Evaluate(dt) * scaleCoeff;
                elementTop.transform.localPosition += new Vector3(0, offset, 0);
                elementBottom.transform.localPosition += new Vector3(0, -offset, 0);
                elementRight.transform.localPosition += new Vector3(offset, 0, 0);
                elementLeft.transform.localPosition += new Vector3(-offset, 0, 0);
                yield return null;
            }

            // The return phase subtracts offsets in the same way, but it can run a different
            // number of frames, so the bars need not land exactly where they started.
            time = Time.time;
            dt = 0f;
            while (dt < 1f)
            {
                dt = (Time.time - time) / speed;
                float offset = _curve.Evaluate(dt) * scaleCoeff;
                elementTop.transform.localPosition += new Vector3(0, -offset, 0);
                elementBottom.transform.localPosition += new Vector3(0, offset, 0);
                elementRight.transform.localPosition += new Vector3(-offset, 0, 0);
                elementLeft.transform.localPosition += new Vector3(offset, 0, 0);
                yield return null;
            }

            // Restoring the saved positions snaps the bars back exactly, whatever the two phases
            // added up to.
            elementTop.transform.localPosition = topPos;
            elementBottom.transform.localPosition = bottomPos;
            elementRight.transform.localPosition = rightPos;
            elementLeft.transform.localPosition = leftPos;

            _active = false;
        }

        internal void SetColor(bool isRed)
        {
            // isRedColor starts as false, so the first call with false leaves the inspector
            // colours unchanged.
            if (isRedColor != isRed)
            {
                isRedColor = isRed;
                var target = isRed ? Color.red : Color.white;
                elementTop.color = target;
                elementBottom.color = target;
                elementLeft.color = target;
                elementRight.color = target;
            }
        }

        public void SetLaser(bool val)
        {
            reticle.SetActive(!val);
            laserReticle.SetActive(val);
        }
        /// <summary>
        /// All three reticles are cleared first so that exactly one ends up active. Collimator wins
        /// over optic: a list holding both modules shows only the collimator reticle, and a list
        /// holding neither shows the simple one.
        /// </summary>
        public void UpdateByModules(List<WeaponModule> modules)
        {
            collimatorReticle.SetActive(false);
            acogReticle.SetActive(false);
            simpleReticle.SetActive(false);
            if (modules.Contains(Battle_Royale.WeaponModule.ColimatorAim))
            {
                collimatorReticle.SetActive(true);
            }
            else if (modules.Contains(Battle_Royale.WeaponModule.OpticAim))
            {
                acogReticle.SetActive(true);
            }
            else
            {
                simpleReticle.SetActive(true);
            }
        }

        /// <summary>
        /// Collimator and Acog each map to their own reticle, and every other value maps to the
        /// simple one, so exactly one of the three is active.
        /// </summary>
        public void SetReticleType(SniperAimType type)
        {
            collimatorReticle.SetActive(type == SniperAimType.Collimator);
            acogReticle.SetActive(type == SniperAimType.Acog);
            simpleReticle.SetActive(type != SniperAimType.Collimator && type != SniperAimType.Acog);
        }
    }
}
