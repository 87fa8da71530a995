/*
 * A trigger volume that follows a character and calls Point on targets from other groups: once as
 * they enter, on every Update while they stay alive and attackable, and once more as they leave.
 * Init activates it and moves it under the character's parent, so Update places it at the
 * character's position with no rotation; Deinit deactivates it and parents it back under the
 * character.
 */
using System.Collections.Generic;
using Battle_Royale;using UnityEngine;

public class PlayerHealthbarChecker : MonoBehaviour
{
    [SerializeField]
    private Character _character;

    private List<ITarget> targets = new List<ITarget>();

    public void Init(Character character)
    {
        _character = character;
        targets.Clear();
        gameObject.SetActive(true);
        transform.SetParent(_character.transform.parent);
    }

    public void Deinit()
    {
        if (_character == null)
            return;
        targets.Clear();
        gameObject.SetActive(false);
        transform.SetParent(_character.transform);
        _character = null;
    }

    private void OnTriggerEnter(Collider col)
    {
        if(_character == null)
            return;

        var target = Utils.FindTarget(_character.ViewId, col);

        if(target == null)
            return;

        // Members of the character's own group are never tracked.
        if (target.GroupId == _character.GroupID)
            return;

        targets.Add(target);

        target.Point(_character);
    }

    private void OnTriggerExit(Collider col)
    {
        if (_character == null)
            return;

        var target = Utils.FindTarget(_character.ViewId, col);

        if (target == null)
            return;

        if(targets.Contains(target))
            targets.Remove(target);

        target.Point(_character);
    }

    private void Update()
    {
        if (_character == null)
        {
            return;
        }

        transform.SetPositionAndRotation(_character.transform.position, Quaternion.identity);

        for (int i = 0; i < targets.Count; i++)
        {
            // Targets that are dead or can no longer be attacked stop being tracked.
            if (targets[i].IsDead || !targets[i].CanBeAttacked(_character))
            {
                targets.Remove(targets[i]);
            }
            else
            {
                targets[i].Point(_character);
            }
        }
    }
}
