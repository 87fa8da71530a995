/*
 * Shakes the tree with an animation and particle effects when it is tapped on the main menu.
 * ShakeTreeEnd then clears the shaking flag and calls ShowChristmasTreeDaily on the UI root.
 */
using UnityEngine;
using Battle_Royale;
using UnityEngine.EventSystems;
using Battle_Royale.Shop;
using System.Collections.Generic;

public class ChristmasTree : BaseObj
{
	bool isShaking;
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private GameObject effects;
	[SerializeField]
	private List<ParticleSystem> effectsParticleSystems = new List<ParticleSystem>();

	void Start()
	{
		effects.SetActive(false);
	}

	void Update()
	{
		if (Boot.UIRoot.UIMenuState != UIRoot.MenuState.Main)
			return;
		
		if (Input.touchCount <= 0)
			return;
		
		for (int i = 0; i < Input.touchCount; i++)
		{
			var touch = Input.GetTouch(i);
			switch (touch.phase)
			{
			// Only touches that begin in this frame count as taps.
			case TouchPhase.Began:
				CheckTap(touch.position);
				break;
			}
		}
	}

	void CheckTap(Vector3 position)
	{
		var results = new List<RaycastResult>();
		var pointerData = new PointerEventData(EventSystem.current);
		pointerData.position = position;
		EventSystem.current.RaycastAll(pointerData, results);

		bool tapped = false;
		// A tap counts when the tree is the topmost raycast hit, or the second hit directly under
		// the hangar rotator; deeper hits are ignored.
		for (int i = 0; i < results.Count; i++)
		{
			switch (i)
			{
			case 0:
				if (results[i].gameObject.name == this.gameObject.name)
					tapped = true;
				break;

			case 1:
				if (results[i].gameObject.name == this.gameObject.name)
					if (results[i - 1].gameObject.name == Boot.UIRoot.HangarRotator.gameObject.name)
						tapped = true;
				break;
			}
		}
		if (!tapped)
			return;
		
		ShakeTree();
	}

	void ShakeTree()
	{
		// Taps during a running shake are ignored until ShakeTreeEnd resets the flag.
		if (isShaking)
			return;
		isShaking = true;
		effects.SetActive(true);
		foreach (var particle in effectsParticleSystems)
		{
			particle.Play();
		}
		animator.SetTrigger("ShakeTree");
	}

	public void ShakeTreeEnd()
	{
		isShaking = false;
		Boot.UIRoot.ChristmasTree.ShowChristmasTreeDaily();
	}
}
