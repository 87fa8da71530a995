/*
 * Turns drag input on a UI panel into a per-frame camera rotation and adds aim assist toward a
 * target under the crosshair. OnDrag records the latest pointer delta. When the local player holds
 * a weapon, it also raycasts from the camera to pick a hostile target and store where on it the
 * ray hit. LateUpdate combines that delta with AddDrag input and scales it by the sensitivity
 * setting and sniper mode. After the drag is released, it adds a fading pull toward the stored hit
 * point. Other code reads the result through Rotate, and the reticle colour shows whether the pull
 * is active.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIRotate : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private RectTransform rectTransform;

        private Vector3 targetPrev = Vector3.zero;

        /// <summary>
        /// Last pointer position in world space; each drag delta is measured from it.
        /// </summary>
        private Vector3 prev;
        private Vector2 drag;
        private Vector2 rotate;
        /// <summary>
        /// Extra input summed from AddDrag between frames; LateUpdate adds it to the drag delta and
        /// clears it.
        /// </summary>
        private Vector2 addDrag;

        private SettingVar sensVar;
        [SerializeField] private float maxSens = 1f;
        /// <summary>
        /// Copy of the sensitivity setting's value; LateUpdate clamps it to 0..1 before scaling.
        /// </summary>
        private float sensVal;


        /// <summary>
        /// Hostile picked by FindDragTargets; cleared by ResetTarget, by a raycast with hits but no
        /// usable target, or by the local character dying after release.
        /// </summary>
        private ITarget _target;
        /// <summary>
        /// Fixed buffer, so RaycastNonAlloc reports at most 8 hits per ray without allocating.
        /// </summary>
        private RaycastHit[] _hits = new RaycastHit[8];


        /// <summary>
        /// Offset from the target's position to the point the ray hit, so the aim point moves along
        /// with the target.
        /// </summary>
        private Vector3 lastTargetHitPointDirection;
        private float lastTargetHitPointMagnitude;
        private Quaternion lastTargetHitDirectionRotation;
        private Vector3 characterPosition = Vector3.zero;
        private Vector3 _pos = Vector3.zero;


        /// <summary>
        /// Rotation for the current frame, valid after LateUpdate; it is rebuilt each frame, not
        /// accumulated.
        /// </summary>
        public Vector2 Rotate { get { return rotate; } }

        /// <summary>
        /// True between the start and end of a drag; decides whether LateUpdate damps the input or
        /// applies the pull.
        /// </summary>
        private bool isDrag;

        /// <summary>
        /// Full yaw (x) and pitch (y) correction toward the aim point in degrees, recomputed each
        /// frame after release.
        /// </summary>
        private Vector2 maxTweakingRotate;
        /// <summary>
        /// Fraction of that correction added per frame; held at 1 while dragging and lowered by
        /// deltaTime after release, so the pull fades within about a second.
        /// </summary>
        private float tweakingCoeff = 1f;



        /// <summary>
        /// Several calls in one frame add up; the sum is used and cleared in the next LateUpdate.
        /// </summary>
        public void AddDrag(Vector2 delta) {
            addDrag += delta;
        }

        protected override void OnSpawn()
        {
            rectTransform = transform as RectTransform;
            sensVar = Settings.Inst.Sensitivity;
            // Unsubscribing first keeps a repeated OnSpawn from registering UpdateSens twice; the
            // call after it reads the current value.
            sensVar.OnChanged -= UpdateSens;
            sensVar.OnChanged += UpdateSens;
            UpdateSens();
        }

        private void UpdateSens()
        {
            sensVal = sensVar.Float;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDrag = true;
            // Starting point for the first delta, so the first OnDrag measures from where the
            // press began.
            prev = Utils.GetDragWorldPos(rectTransform, eventData);
            drag = Vector2.zero;
        }

        public void OnDrag(PointerEventData eventData)
        {
            
            Vector3 pos = Utils.GetDragWorldPos(rectTransform, eventData);


            isDrag = true;
            if(Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null && Boot.NetGame.SelfPlayer.Character.Weapon != null && Boot.NetGame.SelfPlayer.Character.Weapon.CurrentWeapon != null)
            {
                // The target search runs only while dragging with a weapon in hand; otherwise the
                // previous target stays.
                FindDragTargets(Boot.NetGame.SelfPlayer.Character);
            }

            _pos = pos;
            // drag is replaced, not summed: if several OnDrag calls come before one LateUpdate,
            // only the last delta is used.
            drag = new Vector2(pos.x - prev.x, pos.y - prev.y);
            prev = pos;
           
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            isDrag = false;
            // Clearing the delta keeps the last movement from being applied again after release.
            drag = Vector2.zero;
        }


        private void OnDrawGizmos()
        {
            if (_target != null)
            {
                Gizmos.DrawRay(_target.transform.position, lastTargetHitPointDirection + _target.transform.position - _target.transform.position);
            }
        }

        /// <summary>
        /// Input scale in sniper mode: 0.45 with the collimator sight, 0.2 with any other sight.
        /// </summary>
        private float SniperModeSens(SniperAimType aimType)
        {
            switch (aimType)
            {
                case SniperAimType.Collimator: { return .45f; }
                default: { return .2f; }
            }
        }

        public void LateUpdate()
        {
            // Example: drag (10, 4), no AddDrag, maxSens 1 and sensitivity 0.5 give (5, 2); in
            // sniper mode with a sight other than the collimator this becomes (1, 0.4).
            rotate = (drag + addDrag) * maxSens * Mathf.Clamp01(sensVal);
            addDrag = Vector2.zero;
            drag = Vector2.zero;
            
            
            var isSniperMode = Boot.UIRoot.Battle.IsSniperMode;
            if (isSniperMode)
            {
                rotate = rotate * SniperModeSens(Boot.UIRoot.Battle.SniperAimType);
            }
           
            
            
            // The pull and the drag damping need a living target and a local character; otherwise
            // input passes through unchanged.
            if (_target != null && _target.IsDead == false && Boot.NetGame.SelfPlayer.Character != null)
            {

                // After release the pull toward the target is added to what AddDrag brought.
                if (isDrag == false)
                {
                    if (Boot.NetGame.SelfPlayer.Character.IsDead)
                    {
                        _target = null;
                        // Returning here also skips the reticle update at the end for this frame.
                        return;
                    }
                    var curDir = Boot.NetGame.SelfPlayer.Character.transform.forward;
                    var curPos = Boot.NetGame.SelfPlayer.Character.transform.position;

                    // In a vehicle, the vehicle's heading and position are the base for the yaw
                    // angle.
                    if (Boot.NetGame.SelfPlayer.Character.InCar && Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
                    {
                        curDir = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.Forward;
                        curPos = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.Transform.position;
                    }

                    // The camera is turned to the aim point only to read the needed pitch, then
                    // restored below, so the frame's camera rotation is unchanged.
                    var rot = Boot.CamMain.transform.rotation;
                    var oldXangles = rot.eulerAngles.x;
                    Boot.CamMain.transform.LookAt(_target.transform.position + lastTargetHitPointDirection);
                    // Euler x runs 0..360; mapping values above 180 to negative makes 350 read as
                    // -10, so an old pitch of 350 and a new one of 5 give a delta of -15 instead
                    // of 345.
                    if (oldXangles > 180) oldXangles -= 360;
                    var newXAngles = Boot.CamMain.transform.rotation.eulerAngles.x;
                    if (newXAngles > 180) newXAngles -= 360;
                    var pitchDelta = oldXangles - newXAngles;
                    
                    
                    Boot.CamMain.transform.rotation = rot;
                    
                    
                    // Both directions are flattened so that Angle measures yaw alone.
                    curDir.y = 0;
                    var targetDir = (_target.transform.position + lastTargetHitPointDirection - curPos).normalized;
                    targetDir.y = 0;

                    float angle = Vector3.Angle(curDir, targetDir);
                                      
                    // Angle is unsigned (0..180); the y of the cross product gives the turning
                    // side, positive when the target is to the right of the heading.
                    var cross = Vector3.Cross(curDir, targetDir);
                    if (cross.y > 0)
                    {
                        maxTweakingRotate.x = angle;
                    }
                    else
                    {
                        maxTweakingRotate.x = -angle;
                    }

                    maxTweakingRotate.y = pitchDelta;
                    

                    // Vector3.Lerp clamps its fraction, so once tweakingCoeff reaches 0 or below
                    // nothing is added; at 1 the whole correction is added in one frame, e.g. 20
                    // degrees of yaw, then a fraction that drops by deltaTime each frame.
                    rotate += (Vector2)Vector3.Lerp(Vector3.zero, maxTweakingRotate, tweakingCoeff);
                    tweakingCoeff -= Time.deltaTime;
                }
                else
                {
                    // While dragging, the pull is kept at full strength for the moment of release.
                    tweakingCoeff = 1f;
                    if (!isSniperMode)
                    {
                        // Outside sniper mode, a target damps the drag: vertical to 40%,
                        // horizontal from 40% to 100% with the stick's x; a stick x of 0.5 gives
                        // 0.7.
                        var dragMask = new Vector2(Mathf.Lerp(0.4f, 1f, Mathf.Abs(Boot.UIRoot.Stick.Input.x)), 0.4f);
                        rotate = rotate * dragMask;
                    }
                }

               
            }

            // Highlighted while a target exists and the pull has not yet faded out.
            Boot.UIRoot.Battle.SetReticleColor(_target != null && tweakingCoeff > 0f);

        }


        private void FindDragTargets(Character character)
        {
            Vector3 fwd = (Boot.CamMain.transform.forward * 10000);
          
            // The ray starts one unit in front of the camera and covers all layers up to 10000
            // units, ignoring triggers; hits come back unordered, hence the sort below.
            int n = Physics.RaycastNonAlloc(Boot.CamMain.transform.position + Boot.CamMain.transform.forward, fwd, _hits, 10000, -1, QueryTriggerInteraction.Ignore);

            if (n > 0)
            {
                ITarget target = null;
                bool targetFound = false;
                Utils.SortHitsByDistance(_hits, n);

                
                // Going from the nearest hit, the search ends at a hit that is not a target, at
                // the own vehicle, or at a target that cannot be attacked; dead or friendly
                // targets, and those behind the vehicle's gun, are skipped so one further along
                // can still be found.
                for (int i = 0; i < n; i++)
                {
                    RaycastHit hit = _hits[i];

                    target = Utils.FindTarget(character.ViewId, hit.collider);

                    if (target == null)
                    {
                        break;
                    }
                    else
                    {

                        if (character.ActiveVehicle == target)
                        {
                            break;
                            
                        }
                        else
                        {
                            if (target.IsDead)
                            {
                                continue;
                            }

                            if (target.IsHostile == false)
                            {
                                continue;
                            }
                            
                            if (target.CanBeAttacked(character) == false)
                            {
                                break;
                            }

                            // GetSide is true on the side the gun points to, so targets behind the
                            // gun are skipped.
                            if(character.ActiveVehicle != null && new Plane(character.ActiveVehicle.GunForward, character.ActiveVehicle.GunPosition).GetSide(target.transform.position) == false)
                            {
                                continue;
                            }

                            if (isDrag)
                            {

                                // Stored relative to the target so that LateUpdate aims at the
                                // same spot as the target moves.
                                lastTargetHitPointDirection = hit.point - target.transform.position;
                                lastTargetHitPointMagnitude = lastTargetHitPointDirection.magnitude;

                            }

                            targetFound = true;
                            break;
                        }
                    }
                }

                // Hits with no acceptable target clear the current one; when the ray hits nothing
                // at all, _target keeps its value.
                if (targetFound)
                {
                    _target = target;
                }
                else
                {
                    _target = null;
                }
                
            }


        }

        /// <summary>
        /// Stops the pull; the reticle changes back on the next LateUpdate.
        /// </summary>
        public void ResetTarget()
        {
            _target = null;
        }
    }
}
