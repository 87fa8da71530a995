using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// The stages of a match on the battle map it belongs to: bots join from the wait on (late ones
	/// board the helicopter in flight or come down from a point of its way), the players wait,
	/// a countdown, then the helicopter carries everyone across the map and the zone closes in on
	/// the map's centre. Random radio drops come during the battle.
	/// </summary>
	public class Stager : BaseObj
	{
		[SerializeField] private float waitTime = 10;
		[SerializeField] private int countdownTime = 5;
		[SerializeField] private Transform heli;
		[SerializeField] private Transform heliSeat;
		[SerializeField] private Transform heliDrop;
		/// <summary>
		/// Seconds of flight before the own character may jump.
		/// </summary>
		[SerializeField] private float jumpDelay = 2;
		[SerializeField] private int zoneDamage = 5;
		[SerializeField] private float radioDropPeriod = 60;
		[SerializeField] private RandomRadioDropPlaceFinder radioDropPlaceFinder;

		private readonly List<Character> ready = new List<Character>();
		private readonly List<Character> boarded = new List<Character>();
		private float zoneRadius;
		private Coroutine radioDrops;
		private bool rideOver;
		private Vector3 start, dir;
		private float length;

		public BattleStage Stage { get; private set; }

		/// <summary>
		/// Damage the zone deals outside it.
		/// </summary>
		public int ZoneDamage { get { return zoneDamage; } }

		private void Awake()
		{
			zoneRadius = Boot.Starter.zoneRadius;
			heli.gameObject.SetActive(false);
			Boot.UIRoot.Battle.BtnParachute.OnClick += OnParachute;
		}

		private void OnDestroy()
		{
			Boot.UIRoot.Battle.BtnParachute.OnClick -= OnParachute;
		}

		/// <summary>
		/// A result shown (NetGame.DoReward turns the stager off) or the map left ends the match.
		/// </summary>
		private void OnDisable()
		{
			Stage = BattleStage.Lose;
			Boot.UIRoot.Ready.Deactivate();
		}

		public bool IsInZone(Vector3 position)
		{
			return Utils.PlaneDistSquared(position, transform.position) <= zoneRadius * zoneRadius;
		}

		/// <summary>
		/// Every character says it is ready once it is set up; the first one opens the match.
		/// </summary>
		public void OnCharacterReady(Character character)
		{
			ready.Add(character);
			if (Stage == BattleStage.Idle)
			{
				StartCoroutine(Stages());
			}
			else if (rideOver)
			{
				// A bot that joins after the ride comes down from a point of the helicopter's way, as a rider jumps.
				heli.position = start + dir * Random.Range(0.1f, 0.9f) * length;
				Drop(character);
			}
		}

		private IEnumerator Stages()
		{
			Stage = BattleStage.Created;
			Boot.NetGame.StartAddBots();
			while (Boot.NetGame.Targets == 0)
			{
				yield return null;
			}

			Stage = BattleStage.Wait;
			Boot.UIRoot.Ready.ShowWait();
			yield return new WaitForSeconds(waitTime);

			Stage = BattleStage.Countdown;
			for (int i = countdownTime; i > 0; i--)
			{
				Boot.UIRoot.Ready.ShowCountdown(i);
				yield return new WaitForSeconds(1);
			}
			Boot.UIRoot.Ready.Deactivate();

			Stage = BattleStage.Battle;
			radioDrops = StartCoroutine(RandomRadioDrops());
			yield return HeliRide();

			yield return new WaitForSeconds(Boot.Starter.zoneSpawn);
			while (zoneRadius > 0)
			{
				zoneRadius -= (zoneRadius > Boot.Starter.zoneUpSpeedRadius ? Boot.Starter.zoneSpeed : Boot.Starter.zoneUpSpeed) * Time.deltaTime;
				yield return null;
			}
			zoneRadius = 0;
		}

		/// <summary>
		/// The helicopter flies across the zone at heliHeight and heliSpeed, through its centre in
		/// a random direction. Bots jump at random points of the way, the own character when its
		/// player taps the parachute button, and whoever is left at its end.
		/// </summary>
		private IEnumerator HeliRide()
		{
			dir = Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.forward;
			start = transform.position - dir * Boot.Starter.zoneRadius + Vector3.up * Boot.Starter.heliHeight;
			length = 2f * Boot.Starter.zoneRadius;
			heli.SetPositionAndRotation(start, Quaternion.LookRotation(dir));
			heli.gameObject.SetActive(true);

			var jumps = new Dictionary<Character, float>();
			int seen = 0;
			for (float way = 0; way < length; way += Boot.Starter.heliSpeed * Time.deltaTime)
			{
				heli.position = start + dir * way;
				// Whoever is ready boards, also a bot that joins during the ride.
				for (; seen < ready.Count; seen++)
				{
					Character character = ready[seen];
					if (character == null || character.Player == null || character.IsDead)
					{
						continue;
					}
					boarded.Add(character);
					if (character.Player.IsSelf)
					{
						((PlayerSelf)character.Player).EnterHeli(heli, heliSeat);
					}
					else
					{
						character.EnterHeli(heliSeat);
						jumps[character] = Random.Range(0.1f, 0.9f) * length;
					}
					character.Player.OnHeliLaunched();
				}
				if (way >= jumpDelay * Boot.Starter.heliSpeed && Boot.UIRoot.GetGameState == UIRoot.GameState.Chopper)
				{
					Boot.UIRoot.SetParachute();
				}
				foreach (Character character in boarded.ToArray())
				{
					if (jumps.ContainsKey(character) && way >= jumps[character])
					{
						Drop(character);
					}
				}
				yield return null;
			}

			foreach (Character character in boarded.ToArray())
			{
				Drop(character);
			}
			rideOver = true;
			heli.gameObject.SetActive(false);
		}

		private void OnParachute(ButtonAdvanced button)
		{
			Character self = Boot.NetGame.SelfPlayer.Character;
			if (boarded.Contains(self))
			{
				Drop(self);
			}
		}

		private void Drop(Character character)
		{
			boarded.Remove(character);
			if (character.Player != null && character.Player.IsSelf)
			{
				Boot.UIRoot.SetDrop();
				((PlayerSelf)character.Player).HeliDrop(heliDrop);
			}
			else
			{
				character.HeliDrop(heliDrop);
			}
		}

		private IEnumerator RandomRadioDrops()
		{
			while (true)
			{
				yield return new WaitForSeconds(radioDropPeriod);
				Vector3 place = radioDropPlaceFinder.FindFreePlaceByCircle(zoneRadius, new Vector2(transform.position.x, transform.position.z));
				GameObject obj = PhotonNetwork.InstantiateSceneObject("RandomRadioDrop", place + Vector3.up * 10000, Quaternion.identity, 0, null);
				RandomRadioDrop drop = obj.GetComponent<RandomRadioDrop>();
				drop.NetWorldItemData(DataUtils.ItemsDataToRaw(Boot.Data.Game.radioDrop));
				drop.NetRadioDrop(place);
			}
		}

		/// <summary>
		/// Whoever still rides is put down where the helicopter is, out of the map that is about
		/// to go.
		/// </summary>
		public void DeInitHeli()
		{
			foreach (Character character in boarded)
			{
				if (character != null)
				{
					character.transform.SetParent(Boot.Transform, true);
				}
			}
			boarded.Clear();
			heli.gameObject.SetActive(false);
		}

		public void StopBotCoroutine()
		{
			Boot.NetGame.StopAddBots();
		}

		public void StopRandomRadioDropCountdown()
		{
			if (radioDrops != null)
			{
				StopCoroutine(radioDrops);
				radioDrops = null;
			}
		}
	}
}
