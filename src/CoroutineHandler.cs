/*
 * Host object that runs coroutines for plain classes, survives scene loads and is removed by
 * Close.
 */
using UnityEngine;
using System.Collections;

public class CoroutineHandler : MonoBehaviour {

	void Awake()
	{
		GameObject.DontDestroyOnLoad(gameObject);
	}

	public void StartProxyCoroutine(IEnumerator routine)
	{
		this.StartCoroutine(routine);
	}

	public void Close()
	{
		Destroy(this.gameObject);
	}
}
