/*
 * Trigger zone of a Molotov that passes each entering ITarget to Molotov.BurnTarget, which decides
 * whether the target burns.
 */
using UnityEngine;

public class MolotovFire : MonoBehaviour
{
    [SerializeField] private Battle_Royale.Molotov molotov;

    void OnTriggerEnter(Collider col)
    {
        var target = col.GetComponent<Battle_Royale.ITarget>();
        if (target == null)
        {
            return;
        }
        molotov.BurnTarget(target);
    }
}
