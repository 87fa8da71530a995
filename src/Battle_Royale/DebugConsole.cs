/*
 * Shows an on-screen log window. Once spawned, it subscribes to Unity's log callback and stores
 * every message; OnGUI draws a LOG button in the lower-right corner that toggles a scrolling list
 * colored by severity.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Battle_Royale
{
	public class DebugConsole : BaseObj
	{
		bool full = true;
		bool show;
		Vector2 scroll;
		struct Message
		{
			public string text;
			public LogType type;
		}
		List<Message> messages = new List<Message>();

		protected override void OnSpawn()
		{
			Application.logMessageReceived += Application_logMessageReceived;
		}

		void Application_logMessageReceived (string condition, string stackTrace, LogType type)
		{
			// Plain logs and warnings keep only their text; errors, asserts and exceptions also
			// get the stack trace on a new line.
			messages.Add(new Message() {
				type = type,
				text = (type == LogType.Log || type == LogType.Warning) ? condition : condition + Environment.NewLine + stackTrace,
			});
			// Maximum scroll values clamp to the end of the list, so the view jumps to the newest
			// message.
			scroll = new Vector2(float.MaxValue, float.MaxValue);
		}
		
		void OnGUI()
		{
			if (GUI.Button(new Rect(Screen.width - 100, Screen.height - 50, 100, 50), "LOG")) {
				show = !show;
			}

			if (!show)
				return;

			GUI.skin.label.fontSize = Screen.height / 30;
			GUI.skin.verticalScrollbar.fixedWidth = Screen.width / 40;
			GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width / 40;
			// With full set, the area spans the whole screen; unset, it starts halfway down and
			// covers the lower half.
			var y = full ? 0 : Screen.height - Screen.height / 2;
			var height = full ? Screen.height : Screen.height / 2;
			GUILayout.BeginArea(new Rect(0, y, Screen.width, height), string.Empty, "Box");
			scroll = GUILayout.BeginScrollView(scroll);

			foreach(var message in messages) {
				switch(message.type) {
				case LogType.Log: GUI.skin.label.normal.textColor = Color.white; break;
				case LogType.Warning: GUI.skin.label.normal.textColor = Color.yellow; break;
				default: GUI.skin.label.normal.textColor = Color.red; break;
				}
				GUILayout.Label(message.text);
			}
			GUI.skin.label.normal.textColor = Color.white;
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}
	}
}
