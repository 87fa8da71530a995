/*
 * Component that only holds a public LODGroup reference; it has no behavior.
 */
using UnityEngine;

public class IosLodGroupDisable : MonoBehaviour {

	public LODGroup lodGroup;
}
