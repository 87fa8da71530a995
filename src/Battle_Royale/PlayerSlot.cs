/*
 * Describes one weapon slot: lock state, equipped weapon name, capped ammo reserve and attached
 * modules. clip and active are private without SerializeField, so Unity serialization skips them
 * and they only hold runtime state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Battle_Royale
{
    [Serializable]
public class PlayerSlot 
{
    public string name;
    public bool locked;
    public SlotType type;
    public string weapon;
     int clip; // current magazin ammo
    public int ammo; // all ammo
    public int ammoMax = 999;
    public List<WeaponModule> modules;
    bool active;

    public bool Locked
    {
        get{ return locked; }
    }

    public bool Unlocked
    {
        get{ return !Locked; }
    }

    public bool LackWeapon
    {
        get{ return string.IsNullOrEmpty (weapon); }
    }
        
    public bool HasWeapon
    {
        get{ return !LackWeapon; }
    }

    public int Ammo
    {
        get{ return ammo; }
    }

    public void SetAmmo(int val)
    {
        ammo = val;
    }

    /// <summary>
    /// Clamps at ammoMax and returns what did not fit: ammo 990, ammoMax 999 and val 20 give 1010,
    /// so ammo becomes 999 and 11 is returned.
    /// </summary>
    public int AddAmmo(int val)
    {
        ammo += val;
        if (ammo  > ammoMax)
        {
            int overflow = ammo - ammoMax;
            ammo = ammoMax;
            return overflow;
        }
        return 0;
    }

    public WeaponModule AddModule(WeaponModule module)
    {
        var replacedModule = WeaponModule.Unknown;
        // Each pair names two sights that cannot be fitted together; adding either one removes the
        // other.
        var exclusiveSights = new Dictionary<WeaponModule, WeaponModule>
        {
            { WeaponModule.ColimatorAim,WeaponModule.OpticAim }
        };
        foreach (var pair in exclusiveSights)
        {
            if (module == pair.Key && modules.Contains(pair.Value))
            {
                modules.Remove(pair.Value);
                replacedModule = pair.Value;
            }

            if (module == pair.Value && modules.Contains(pair.Key))
            {
                modules.Remove(pair.Key);
                replacedModule = pair.Key;
            }
        }

        // A module already present is not added again, so the list keeps one entry per module.
        if (!modules.Contains(module))
        {
            modules.Add(module);
        }

        // Adding ColimatorAim to [OpticAim] leaves [ColimatorAim] and returns OpticAim; Unknown
        // means nothing was displaced.
        return replacedModule;
    }

    public bool ContainsModule(WeaponModule module)
    {
        return modules.Contains(module);
    }

    public int Clip
    {
        get{ return clip; }
    }

    public void SetClip(int val)
    {
        clip = val;
    }

    public bool Active
    {
        get{ return active; }
    }

    public void SetActive(bool val)
    {
        active = val;
    }
}
}
