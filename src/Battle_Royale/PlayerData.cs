/*
 * Holds one player's match state: health, med kits and jacket kept in ObscuredInt fields but read
 * as plain ints, plus the weapon slot list. Play count and the rate-us flag are stored in
 * PlayerPrefs, not in this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Battle_Royale
{ 
    [Serializable]
public class PlayerData
{
    public int maxHealth;
    public List<PlayerSlot> slots;

    ObscuredInt health;
    ObscuredInt medKits;
    ObscuredInt _jacket;

    public int Health
    {
        get{ return health; }
    }

    public void SetHealth(int val)
    {
        health = val;
    }

    public int MedKits
    {
        get{ return medKits; }
    }

    public void SetMedKits(int val)
    {
        medKits = val;
    }

    public int Jacket
    {
        get{ return _jacket; }
    }

    public void SetJacket(int val)
    {
        _jacket = val;
    }

	/// <summary>
	/// The slot at index (int)slotType is used, so slots must be ordered by SlotType value. Returns
	/// the sight the slot displaced, or WeaponModule.Unknown.
	/// </summary>
	public WeaponModule SetModule (SlotType slotType, WeaponModule module)
    {
        return slots[(int)slotType].AddModule(module);
    }

    public List<PlayerSlot> GetEquipmentSlots()
    {
        return slots.Where(s => (s.type == SlotType.Pistols || s.type == SlotType.Shotguns || s.type == SlotType.Automatics || s.type == SlotType.Rifles || s.type == SlotType.Heavy)).ToList();
    }


    public int CountPlay
    {
        get { return PlayerPrefs.GetInt("COUNT_PLAY", 0); }
        // Each set saves PlayerPrefs at once, so the count outlives this object.
        set { PlayerPrefs.SetInt("COUNT_PLAY", value); PlayerPrefs.Save(); }
    }
    public bool IsShowRateUs
    {
        // A missing key reads as 1, so the prompt stays on until set to false.
        get { return PlayerPrefs.GetInt("IS_SHOW_RATEUS", 1) == 1; }
        set { PlayerPrefs.SetInt("IS_SHOW_RATEUS", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    }
}
