/*
 * Tints every child MeshRenderer of a map item with the color held in r, g, b, a. Each channel is
 * capped by an IlluminatorMaximumColor on the same object when one exists. Start wraps each
 * MeshRenderer in an IlluminatorMeshRenderer, moves it to the "weapon" layer and listens for its
 * visibility changes. CheckVisibility starts a single coroutine when any renderer becomes visible.
 * That coroutine repaints only the visible renderers, once per frame, and ends when none remain
 * visible.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
	public class MapItemIlluminator : MonoBehaviour
	{
		[SerializeField] private List<IlluminatorMeshRenderer> renderers;
		private List<Color> defaultColors = new List<Color>();
		public float r = 1f;
		public float g = 1f;
		public float b = 1f;
		public float a = 1f;

		private int frame = 0;

		private IlluminatorMaximumColor illuminatorMaximumColor;

		private bool isVisible;

		private Coroutine illuminationCoroutine;

		private void Start ()
		{
			List<MeshRenderer> renderersMesh = GetComponentsInChildren<MeshRenderer> ().ToList ();

			renderers = new List<IlluminatorMeshRenderer> ();

			illuminationCoroutine = null;

			foreach ( MeshRenderer mesh in renderersMesh )
			{
				IlluminatorMeshRenderer meshRenderer = mesh.gameObject.GetComponent<IlluminatorMeshRenderer> ();

				if ( meshRenderer == null ) 
				{
					meshRenderer = mesh.gameObject.AddComponent<IlluminatorMeshRenderer> ();
					// The renderer reference is filled in only when the wrapper is created here;
					// an existing wrapper keeps whatever it already holds.
					meshRenderer.renderer = mesh;
				}

				renderers.Add ( meshRenderer );

				// Removing before adding keeps the handler attached once, even when the wrapper
				// already existed and was subscribed before.
				meshRenderer.OnVisibilityChange -= CheckVisibility;
				meshRenderer.OnVisibilityChange += CheckVisibility;

				mesh.gameObject.layer = LayerMask.NameToLayer ( "weapon" );
			}

			illuminatorMaximumColor = gameObject.GetComponent<IlluminatorMaximumColor> ();
		}

		IEnumerator IlluminationCoroutine ()
		{
			while ( isVisible )
			{
				if ( !isVisible ) 
				{
					yield return null;
				}

				// Trace: frame goes from 0 to 1, 1 < 2 yields until the next frame, then it resets
				// to 0 and the renderers are painted. The color is therefore applied once per
				// frame.
				frame++;

				if ( frame < 2 )
					yield return null;

				frame = 0;

				for ( int i = 0; i < renderers.Count; i++ ) 
				{
					if ( !renderers [i].isVisible )
						continue;

					if ( illuminatorMaximumColor != null )
					{
						// Per-channel minimum. For example, r = 1 with a maximum r of 0.6 gives
						// 0.6, while r = 0.3 stays 0.3.
						var newR = r > illuminatorMaximumColor.r ? illuminatorMaximumColor.r : r;
						var newG = g > illuminatorMaximumColor.g ? illuminatorMaximumColor.g : g;
						var newB = b > illuminatorMaximumColor.b ? illuminatorMaximumColor.b : b;
						var newA = a > illuminatorMaximumColor.a ? illuminatorMaximumColor.a : a;

						renderers [i].renderer.material.color = new Color ( newR, newG, newB, newA );
					}
					else 
					{
						renderers [i].renderer.material.color = new Color ( r, g, b, a );
					}
				}
			}

			// Clearing the handle lets the next visibility event start a fresh coroutine.
			illuminationCoroutine = null;
		}

		private void CheckVisibility ( bool visible ) 
		{
			if ( visible ) 
			{
				isVisible = true;

				if ( illuminationCoroutine == null ) 
				{
					illuminationCoroutine = StartCoroutine ( IlluminationCoroutine () );
				}
			}
			else 
			{
				// Stays true while any other renderer is still visible, so the coroutine keeps
				// running for those.
				isVisible = renderers.Any ( x => x.isVisible );
			}
		}
	}
}
