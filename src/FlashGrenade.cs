/*
 * Flash grenade. Collisions do nothing here; StartGrenadeCountdown starts the fuse instead. On
 * explosion it affects only the local player's own character, and only if one of the sight points
 * is visible from both the grenade and the camera. It then blinds that player with a strength
 * based on distance and on whether the camera faces the grenade. No explosion effect is spawned
 * and no network event is sent.
 */
using Battle_Royale;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class FlashGrenade : Grenade
{
    /// <summary>
    /// Its child transforms are the sight points tested against the camera.
    /// </summary>
    [SerializeField]
    private GameObject viewTargets;

    private Coroutine waitTimeCoroutine;

    /// <summary>
    /// Stops this class's own fuse timer, since the countdown here is not the base collision timer.
    /// </summary>
    public override void Deinit()
    {
        if (waitTimeCoroutine != null)
        {
            Boot.Instance.StopCoroutine(waitTimeCoroutine);
        }
        waitTimeCoroutine = null;
        _character.GrenadeModule.OnCharDespawn -= Deinit;
        Despawn();
    }

    /// <summary>
    /// The fuse runs for the weapon's shot time from this call, whatever the grenade hits.
    /// </summary>
    public override void StartGrenadeCountdown()
    {
        waitTimeCoroutine = Boot.WaitTime(weaponData.shotTime, () =>
        {
            Explode();
        });
    }

    protected override void OnCollisionEnter(Collision col)
    {
    }

    protected override void Explode()
    {
        var colliders = Physics.OverlapSphere(gameObject.transform.position, weaponData.effectiveRange);
        var targets = new List<ITarget>();
        foreach (var col in colliders)
        {
            var target = col.GetComponent<ITarget>();

            if (target == null)
            {
                continue;
            }

            if (targets.Contains(target))
            {
                continue;
            }

            // Only the local player's character is processed; every other target is skipped.
            if (target.ViewId != Boot.NetGame.SelfPlayer.Character.ViewId)
            {
                continue;
            }

            // Turning the sight points toward the camera before testing makes them face the
            // viewer. GetComponentsInChildren also returns the root transform itself.
            viewTargets.transform.LookAt(Boot.CamMain.Cam.transform.position);
            var checkSpheres = new List<Transform>(viewTargets.GetComponentsInChildren<Transform>());
            var hitMask = 1 << LayerMask.NameToLayer("weapon");

            var isHit = false;

            Vector3 cameraPosition = Boot.CamMain.Cam.transform.position;

            if (!isHit)
                foreach (var s in checkSpheres)
                {
                    // A point counts as seen when nothing on the weapon layer blocks the
                    // grenade-to-point ray or the point-to-camera ray. One such point is enough.
                    if (!Physics.Raycast(transform.position, s.position - transform.position, Vector3.Distance(transform.position, s.position), hitMask) &&
                        !Physics.Raycast(s.position, cameraPosition - s.position, Vector3.Distance(cameraPosition, s.position), hitMask))
                        isHit = true;
                }

            if (isHit)
            {
                // Strength 3 to 0 uses the same bands as the base damage falloff: with range 12,
                // below 6 gives 3, 6 to 8 gives 2, 8 to 10 gives 1, and beyond gives 0.
                int strength = 3;
                float distance = Vector3.Distance(transform.position, target.transform.position);
                float fullDamageDistance = weaponData.effectiveRange / 2f;
                if (distance >= fullDamageDistance)
                {
                    float damageOffset = fullDamageDistance / 3f;
                    if (distance <= fullDamageDistance + damageOffset) //half large
                    {
                        strength = 2;
                    }
                    else if (distance <= fullDamageDistance + damageOffset * 2f) //half middle
                    {
                        strength = 1;
                    }
                    else //half small
                    {
                        strength = 0;
                    }
                }

                // This angle is between the target-to-grenade direction and the camera's forward
                // direction. Below 70 degrees the grenade is roughly in view, and the call uses 3
                // regardless of distance. Otherwise strength 0 uses 0 and any higher strength uses
                // 1.
                var angle = Vector3.Angle(transform.position - target.transform.position, Boot.CamMain.Cam.transform.forward);
                if (angle >= 70f)
                {
                    if (strength < 1)
                    {
                        target.Blind(0f, 3f);
                    }
                    else
                    {
                        target.Blind(1f, 3f);
                    }

                }
                else
                {
                    target.Blind(3f, 3f);
                }

            }

        }
        Despawn();
        _character.GrenadeModule.OnCharDespawn -= Deinit;
    }
}
