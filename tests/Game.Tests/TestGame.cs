using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Starts the game as the host does (the start object with Boot in a data folder) and drives it by clicks and
	// frames. One game at a time: a new start first quits the one before, as the app would.
	public static class TestGame
	{
		public static string NewFolder() => Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

		// Runs the steps as on a device whose numbers take a decimal comma.
		public static void OnACommaLocale(Action steps)
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				steps();
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		public static void Start(string folder)
		{
			Quit();
			EngineHost.EchoLog = false;
			EngineHost.Reset(folder);
			new GameObject("Boot").AddComponent<Boot>();
			Frames(30);
		}

		public static string Screen => UIHost.PrintScreen();

		public static void Frames(int n) => EngineHost.RunFrames(n);

		public static void Click(string pathOrName)
		{
			Assert.True(UIHost.Click(pathOrName), "no active, interactable " + pathOrName);
			Frames(10);
		}

		// Types a text into the active input field of that name.
		public static void Type(string name, string text)
		{
			UnityEngine.Object.FindObjectsOfType<InputField>().Single(f => f.name == name && f.isActiveAndEnabled).text = text;
			Frames(10);
		}

		public static IEnumerable<string> Errors => EngineHost.Log.Where(l => l.StartsWith("Error: ") || l.StartsWith("Exception: "));

		public static void NoErrors() => Assert.False(Errors.Any(), string.Join("\n", Errors.Take(3)));

		// The own character in a match.
		public static Character Self => Boot.NetGame.SelfPlayer.Character;

		// The bots of a match that have their character.
		public static IEnumerable<BotPlayer> Bots => Boot.NetGame.OtherPlayers.OfType<BotPlayer>().Where(b => b.Character != null);

		// Runs frames, step at a time, till the condition holds and every bot is down, each bot stopped where it lands,
		// before it could fire: then nothing but the test's own hits and the zone touches anyone.
		public static void StopBotsTill(Func<bool> condition, int step = 10)
		{
			Until(() =>
			{
				foreach (BotPlayer bot in Bots.Where(b => b.BotState == BotState.Active))
					bot.SetState(BotState.Disabled);
				return condition() && Bots.All(b => b.Character.Landed || b.Character.IsDead);
			}, step: step);
		}

		// The stick's drag that walks the own character that way, as the view is turned.
		public static Vector2 StickTowards(Vector3 way)
		{
			float angle = (float)Math.Atan2(way.x, way.z) - Boot.CommonCamera.Horizontal * Mathf.Deg2Rad;
			return new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 100;
		}

		// Runs frames, step at a time, until the condition holds (or fails the test after max frames).
		public static void Until(Func<bool> condition, int max = 3000, int step = 10)
		{
			for (int n = 0; n < max && !condition(); n += step)
				Frames(step);
			Assert.True(condition(), "not reached in " + max + " frames");
		}

		// An app that quits destroys its objects (OnDestroy runs) and leaves no static state behind.
		static void Quit()
		{
			foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
				UnityEngine.Object.DestroyImmediate(root.gameObject);
			foreach (PropertyInfo p in typeof(Boot).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.CanWrite))
				p.SetValue(null, null);
			typeof(Settings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}
}
