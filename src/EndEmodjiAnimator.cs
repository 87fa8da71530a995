/*
 * Calls OnEndEmodji on the Battle_Royale.Character found in the animator's parents on each state
 * entry, but only after the first state exit has cleared _lock.
 */
using UnityEngine;

public class EndEmodjiAnimator : StateMachineBehaviour {

	private bool _lock = true;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		if(_lock)
			return;
		var character = animator.transform.GetComponentInParent<Battle_Royale.Character>();
		if(character != null)
			character.OnEndEmodji();
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(_lock)
			_lock = false;
	}
}
