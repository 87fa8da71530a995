/*
 * Sends HTTP requests relative to a base domain and reports results through callbacks. Each public
 * method prefixes the domain to the given url and runs the matching coroutine on a
 * CoroutineHandler that the constructor creates, so callers need no MonoBehaviour. Load polls a
 * WWW download with a stall timeout and progress reports. SendPost and SendGet wait for a
 * UnityWebRequest and hand back its download handler.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.Assertions;

public class HttpConnection
{
	private string _domain;
	private CoroutineHandler _coroutineHandler;

	public HttpConnection(string domain = "http://203.0.113.10/api/")
	{
		// Each instance creates its own handler GameObject, which persists across scene loads.
		_coroutineHandler = new GameObject ("CoroutineHandler").AddComponent<CoroutineHandler> ();
		this._domain = domain;
	}

	IEnumerator LoadCycle(string link, System.Action<WWW> successCallback, System.Action<string> failedCallback, System.Action<float> progressCallback)
	{
		// start async download
		var www = new WWW(link);
		var progressBuffer = 0.0f;
		var timeoutCounter = 0.0f;
		var timeout = false;
		
		// wait until done, failed or stalled
		while(!www.isDone && www.error == null) {
			yield return new WaitForSeconds(Time.deltaTime);

			if(www.progress > progressBuffer) {
				progressBuffer = www.progress;
				timeoutCounter = 0.0f;
				if(progressCallback != null)
					progressCallback(www.progress);
			}
			else {
				timeoutCounter += Time.deltaTime;
			}
			
			// Three seconds with no rise in progress ends the wait. For example, if progress stays
			// at 0.4, deltaTime accumulates until the counter reaches 3 and the load fails as
			// timed-out.
			if(timeoutCounter >= 3f) {
				timeout = true;
				break;
			}
		}

		// On success the WWW object goes to successCallback undisposed; on an error or a timeout
		// it is disposed after failedCallback runs.
		if(string.IsNullOrEmpty(www.error)) {
			if(!timeout) {
				successCallback(www);
			}
			else {
				failedCallback("timed-out");
				www.Dispose();
			}
		}
		else {
			failedCallback(www.error);
			www.Dispose();
		}
	}

	IEnumerator SendPostCycle(string link, WWWForm data, System.Action<UnityEngine.Networking.DownloadHandler> successCallback, System.Action<string> failedCallback)
	{
		UnityWebRequest www = UnityWebRequest.Post (link, data);
		www.downloadHandler = new DownloadHandlerBuffer ();

		yield return www.Send();

		// The request is disposed right after either callback returns, so the download handler
		// should be read within successCallback.
		if (www.error != null) {
			failedCallback (www.error);
		} else {
			successCallback (www.downloadHandler);
		}
		www.Dispose();
	}
	
	IEnumerator SendGetCycle(string link, string header, string headerValue, System.Action<UnityEngine.Networking.DownloadHandler> successCallback, System.Action<string> failedCallback)
	{
		var www = UnityWebRequest.Get (link);
		if (!string.IsNullOrEmpty (header)) {
			www.SetRequestHeader(header, headerValue);
		}
		www.downloadHandler = new DownloadHandlerBuffer ();
		
		yield return www.Send();
		
		if (www.error != null) {
			failedCallback (www.error);
		} else {
			successCallback (www.downloadHandler);
		}
		www.Dispose();
	}

	public void Load(string url, System.Action<WWW> successCallback, System.Action<string> failedCallback, System.Action<float> progressCallback)
	{
		_coroutineHandler.StartProxyCoroutine (LoadCycle (this._domain + url, successCallback, failedCallback, progressCallback));
	}

	public void SendPost(string url, WWWForm formData, System.Action<UnityEngine.Networking.DownloadHandler> successCallback, System.Action<string> failedCallback)
	{
		_coroutineHandler.StartProxyCoroutine (this.SendPostCycle (this._domain + url, formData, successCallback, failedCallback));
	}

	public void SendGet(string url, string header, string headerValue, System.Action<UnityEngine.Networking.DownloadHandler> successCallback, System.Action<string> failedCallback)
	{
		_coroutineHandler.StartProxyCoroutine (this.SendGetCycle (this._domain + url, header, headerValue, successCallback, failedCallback));
	}
}
