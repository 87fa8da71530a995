/*
 * Animator state behaviour for the grenade throw. It hides the character's weapon model while the
 * state is active, shows it again on exit, and raises the events GrenadeModule uses to toggle
 * ModuleAvailable.
 */
using System;
using Battle_Royale;
using UnityEngine;

public class GrenadeAnimationBehaviour : StateMachineBehaviour
{
    public event Action OnStateEnterAction;
    public event Action OnStateExitAction;

    private Character _character;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_character.Weapon.View != null)
        {
            _character.Weapon.View.SetActive(false);
        }
        OnStateEnterAction?.Invoke();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_character.Weapon.View != null)
        {
            _character.Weapon.View.SetActive(true);
        }
        OnStateExitAction?.Invoke();
    }

    /// <summary>
    /// Hides the weapon again on each update if something reactivates it during the throw.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_character.Weapon.View != null && _character.Weapon.View.activeInHierarchy)
        {
            _character.Weapon.View.SetActive(false);
        }
    }

    /// <summary>
    /// Must run before any state callback, since those dereference _character. Clearing both events
    /// drops the handlers added after an earlier Init.
    /// </summary>
    public void Init(Character character)
    {
        _character = character;

        OnStateEnterAction = null;
        OnStateExitAction = null;
    }
}
