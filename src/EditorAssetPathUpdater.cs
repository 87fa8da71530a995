/*
 * Component with empty Start and Update; it adds no behavior.
 */
using UnityEngine;

public class EditorAssetPathUpdater : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
