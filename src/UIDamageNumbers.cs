/*
 * Pools damage numbers under one root. OnShow gathers every UIDamageNumber child into the pool and
 * hides them. ShowNumber takes one from the pool, or clones the template if the pool is empty, and
 * starts it. Each number rejoins the pool through OnDamageNumberDespawn when its animation ends.
 */
using System.Collections.Generic;
using System.Linq;
using Battle_Royale;
using UnityEngine;

public class UIDamageNumbers : BaseUI
{
    /// <summary>
    /// Holds idle numbers. GetDamageNumber removes a number while it plays, and despawn adds it
    /// back.
    /// </summary>
    [SerializeField] private List<UIDamageNumber> damageNumbers;

    [SerializeField] private Transform damageNumbersRoot;
    [SerializeField] private UIDamageNumber damageNumberTemplate;

    [SerializeField] private Color simpleColor;
    [SerializeField] private Color armorColor;
    [SerializeField] private Color headshotColor;

    protected override void OnShow()
    {
        base.OnShow();

        damageNumbers = damageNumbersRoot.GetComponentsInChildren<UIDamageNumber>(true).ToList();

        foreach (var number in damageNumbers)
        {
            number.gameObject.SetActive(false);
        }
    }

    public void ShowNumber(Vector3 worldPosition, int number, DamageNumberType type)
    {
        var damageNumber = GetDamageNumber();

        damageNumber.gameObject.SetActive(true);

        // Unsubscribing first keeps one handler on a reused number, so each despawn adds it to the
        // pool once.
        damageNumber.OnDamageNumberDespawn -= OnDamageNumberDespawn;
        damageNumber.OnDamageNumberDespawn += OnDamageNumberDespawn;

        damageNumber.SetPosition(worldPosition);
        damageNumber.ActivateNumber(number, type);
    }

    private void OnDamageNumberDespawn(UIDamageNumber damageNumber)
    {
        damageNumbers.Add(damageNumber);
    }

    private Color GetColorByType(DamageNumberType type)
    {
        switch (type)
        {
            case DamageNumberType.Armor:
                return armorColor;
            case DamageNumberType.Simple:
                return simpleColor;
            case DamageNumberType.Headshot:
                return headshotColor;
            case DamageNumberType.Unknown:
                Debug.LogError("Unknown color");
                return new Color();
            default:
                Debug.LogError("Unknown color");
                return new Color();
        }
    }

    private UIDamageNumber GetDamageNumber()
    {
        if (damageNumbers.Count > 0)
        {
            // Takes the first idle number in the list.
            var number = damageNumbers[0];
            damageNumbers.RemoveAt(0);
            return number;
        }

        var newNumber = Instantiate(damageNumberTemplate);
        // Clones are parented to the root, so a later OnShow collects them too.
        newNumber.transform.SetParent(damageNumbersRoot);

        return newNumber;
    }


}
