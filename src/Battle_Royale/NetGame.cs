/*
 * Drives a Photon PUN match session. It connects with a packed app version and matchmakes through
 * the lobby into a room of the same mode and version, or creates one. It then loads the battle
 * map, spawns the local character and returns to the menu on leave or disconnect. Spawned
 * characters are registered as players, looked up by owner or view ID, and wait in a common list
 * until their group IDs let UpdateCharacterArray sort them into allies or enemies. Those two
 * counts feed the match HUD and decide the round: a living local character with no enemies left
 * wins, and its death is a defeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.StructWrapping;
using PaperPlaneTools;
using Photon;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Battle_Royale
{
    /// <summary>
    /// Serves as the Photon callback target for connection, lobby, room and player events; several
    /// of these callbacks only log or do nothing.
    /// </summary>
    public class NetGame : BaseObj, IPunCallbacks, INetGame
    {
        /// <summary>
        /// Custom room property keys. Mode and version are exposed to the lobby for matching, while
        /// the creation timestamp is only readable once inside the room.
        /// </summary>
        private const string VERSION_KEY = "v";
        private const string TIMESTAMP_KEY = "t";
        private const string MODE_KEY = "m";
        
        
        /// <summary>
        /// players holds every registered player, the local one included; otherPlayers holds only
        /// remote humans and bots. byId maps the owner ID (humans) or view ID (bots) to the player.
        /// </summary>
        private readonly List<Player> players = new List<Player>();
        private readonly List<Player> otherPlayers = new List<Player>();
        private readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

        /// <summary>
        /// Every spawned character enters common first; UpdateCharacterArray later moves it into
        /// allies (same group as the local character) or enemies. Targets and AlliesCount are the
        /// sizes of enemies and allies.
        /// </summary>
        private readonly List<Character> common = new List<Character>();
        private readonly List<Character> enemies = new List<Character>();
        private readonly List<Character> allies = new List<Character>();
        private bool _isInitedID = false;

        private IGroupIDCreator _idCreator = new GroupIDCreatorSquad(2);
        private readonly List<Character> queue = new List<Character>();

        private PlayerSelf selfPlayer;

        public event EventHandler Disconnected;
        public PlayerSelf SelfPlayer { get { return selfPlayer; } }
        public List<Player> Players{get{return players;}}
        public List<Player> OtherPlayers{get{return otherPlayers;}}

        /// <summary>
        /// Returns null for an unknown ID. Keys are owner IDs for humans and view IDs for bots, as
        /// registered in OnCharSpawned.
        /// </summary>
        public Player Get(int ownerId)
        {
            if(byId.ContainsKey(ownerId))
            {
                return byId[ownerId];
            }
            return null;
        }

        public int Targets
        {
            get{return enemies.Count;}
        }

        public int AlliesCount
        {
            get { return allies.Count; }
        }
        
        /// <summary>
        /// Latest lobby room list, replaced on each OnReceivedRoomListUpdate. It starts empty so
        /// JoinOrCreateRoom can count it before any update arrives.
        /// </summary>
        private RoomInfo[] _rooms = new RoomInfo[0];

        /// <summary>
        /// canStart lets only the first room list update after a lobby join trigger matchmaking.
        /// victoryShown stops DoReward from running again after a win.
        /// </summary>
        private bool canStart = true;
        private bool victoryShown = false;

        public bool IsOfflineBotGame{get{return _isOfflineBotGame;}}

        /// <summary>
        /// Turns off automatic lobby joining so the lobby is entered only from StartGame. Connects
        /// with the packed version as the Photon game version, so only clients of the same version
        /// meet. Keeps the Photon player name in step with profile nick changes.
        /// </summary>
        public void Go()
        {
            PhotonNetwork.autoJoinLobby = false;
            PhotonNetwork.ConnectUsingSettings(GetVersion().ToString());
            UpdateNick();
            Boot.Data.OnNickChanged += () => { UpdateNick(); };
            LoadMapMenu(false);
        }

        /// <summary>
        /// Packs major and minor into one int: Application.version 2.15 gives 2 * 1000000 + 15 =
        /// 2000015. Build and revision parts are dropped, so 2.15.1 and 2.15.9 see the same rooms.
        /// </summary>
        private static int GetVersion()
        {
            var appVersion = new Version(Application.version);
            return appVersion.Major * 1000000 + appVersion.Minor;
        }

        /// <summary>
        /// Subscribes to death log events so kills reach the kill feed.
        /// </summary>
        protected override void OnSpawn()
        {
            CustomEvents.EventDispatcher.Subscribe(CustomEvents.EventName.DeathLog, OnDeathMessage);
        }

        /// <summary>
        /// Argument 0 is the killer ID and 1 the victim ID, both shorts; 2 is the weapon and 3 the
        /// body limb, both bytes. IDs resolve through Get, so an unregistered ID reaches the kill
        /// log as a null player.
        /// </summary>
        private void OnDeathMessage(CustomEvents.BBParams args)
        {
            int killer = args.Get<short>(0);
            
            int death = args.Get<short>(1);
            int weapon = args.Get<byte>(2);
            var bodyLimb = (BodyLimb) args.Get<byte>(3);
            
            Player deadPlayer = Boot.NetGame.Get(death);
            Player killerPlayer = Boot.NetGame.Get(killer);

            Boot.UIRoot.KillLog.SetKill(killerPlayer, deadPlayer, weapon, bodyLimb);
        }

        /// <summary>
        /// Appends ## and a fresh GUID to the nick. Every call therefore yields a new Photon player
        /// name, even when two players share a nick.
        /// </summary>
        private void UpdateNick()
        {
            PhotonNetwork.playerName = Boot.Data.Profile.nick + "##" + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Once the menu map has loaded, this hides hints and flushes analytics. It also eases the
        /// camera FOV. It may show a periodic ad, unless ads are off in the profile or isShowAds is
        /// false.
        /// </summary>
        private void LoadMapMenu(bool isShowAds = true)
        {
            Boot.LoadMapMenu((map) =>
                             {
                                 Boot.UIRoot.BlackHideHints();
                                 if(!Boot.Data.Profile.adsOff && isShowAds)
                                 {
                                     Boot.Get<PeriodicAdShower>().CheckShow();
                                 }
                                 Boot.Analytics.Flush();
                                 Boot.CamMain.ResetFovSmoothly(10);
                             });
        }

        public void OnPhotonMaxCccuReached()
        {
            Debug.LogError("Photon Max Cccu Reached");
        }

        public void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            Debug.LogError("Failed To Connect To Photon " + cause);
        }

        public void OnConnectedToPhoton()
        {
            Debug.Log("Connected To Photon");
        }

        public void OnConnectionFail(DisconnectCause cause)
        {
            Debug.LogError("Photon Connection Failed " + cause);
        }

        /// <summary>
        /// Cleans up the session, then reconnects straight away with the same packed version.
        /// </summary>
        public void OnDisconnectedFromPhoton()
        {
            Disconnect();
            PhotonNetwork.ConnectUsingSettings(GetVersion().ToString());
        }

        /// <summary>
        /// Re-arms matchmaking so the next room list update can trigger JoinOrCreateRoom.
        /// </summary>
        public void OnJoinedLobby()
        {
            canStart = true;
        }

        /// <summary>
        /// Runs once per lobby join from OnReceivedRoomListUpdate. It joins the best room in _rooms
        /// or creates a new one, then leaves the lobby.
        /// </summary>
        private void JoinOrCreateRoom()
        {
            RoomInfo bestRoom = null;
            var version = GetVersion();
            
            var roomsCount = _rooms.Count();
            if(roomsCount > 0)
            {
                // A room only matches when it is visible, open, not full, and has the same mode and
                // packed version as this client. Both keys must be published in
                // CustomRoomPropertiesForLobby, or the lobby list will not carry them.
                var matching = from room in _rooms
                where room.IsVisible && room.IsOpen && room.PlayerCount < room.MaxPlayers &&
                      room.CustomProperties.ContainsKey(MODE_KEY) &&
                      (int)room.CustomProperties[MODE_KEY] == (int)Boot.GameModeHandler.GameMode &&
                      room.CustomProperties.ContainsKey(VERSION_KEY) &&
                      (int)room.CustomProperties[VERSION_KEY] == version
                select room;
                
                if(matching.Count() > 0)
                {
                    // Keeps the fullest matching room. On a tie the later room wins because the
                    // comparison is strict: player counts 3, 5, 5 select the third room.
                    bestRoom = matching.Aggregate((room, nextRoom) => room.PlayerCount > nextRoom.PlayerCount ? room : nextRoom);
                }
            }

            // With no open matching room that has a free place, a new room is created.
            if(bestRoom == null || bestRoom.PlayerCount >= bestRoom.MaxPlayers || !bestRoom.IsOpen)
            {
                CreateRoom();
            }
            else
            {
                PhotonNetwork.JoinRoom(bestRoom.Name);
            }
            
            // Leaving the lobby stops further room list updates. canStart only resets in
            // OnJoinedLobby, so JoinOrCreateRoom runs once per lobby join.
            PhotonNetwork.LeaveLobby();
        }

        public void OnLeftLobby()
        {
            Debug.Log("Photon Left Lobby");
        }

        public void OnLeftRoom()
        {
            Debug.Log("Photon Left Room");
        }

        public void OnCreatedRoom()
        {
            Debug.Log("Photon Created Room " + PhotonNetwork.room.Name);
        }

        public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            Debug.LogError("Photon Create Room Failed " + codeAndMsg[0] + " " + codeAndMsg[1]);
        }

        public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            Debug.LogError("Photon Join Room Failed " + codeAndMsg[0] + " " + codeAndMsg[1]);
        }
        
        /// <summary>
        /// Refreshes the group display of every allied character.
        /// </summary>
        public void UpdateAllianceUI()
        {
            for(int i = 0; i < allies.Count; i++)
            {
                var character = allies[i];
                
                character.UpdateGroup();
            }
        }
        
        /// <summary>
        /// Marks the UI online. It goes straight into matchmaking when the starter skips the menu,
        /// and shows the main menu otherwise.
        /// </summary>
        public void OnConnectedToMaster()
        {
            Debug.Log("Photon Connected to Master " + PhotonNetwork.CloudRegion);
            Boot.UIRoot.SetOffline(false);
            
            if(Boot.Starter.SkipMenu)
            {
                StartGame();
            }
            else
            {
                Boot.UIRoot.SetMenuMain();
            }
        }
        
        /// <summary>
        /// Sets peer timing first: a 25000 ms disconnect timeout and 3 quick resends. playAlone
        /// creates a private room at once. Otherwise the lobby join leads to
        /// OnReceivedRoomListUpdate and then to JoinOrCreateRoom.
        /// </summary>
        public void StartGame()
        {
            PhotonNetwork.networkingPeer.DisconnectTimeout = 25000;
            PhotonNetwork.networkingPeer.QuickResendAttempts = 3;
            PhotonNetwork.networkingPeer.SentCountAllowance = 10;
            
            _isOfflineBotGame = false;
            Boot.UIRoot.SetBlack(true);
            UpdateGroup();
            if(Boot.Starter.playAlone)
            {
                CreateRoom();
            }
            else
            {
                PhotonNetwork.JoinLobby();
            }
        }

        /// <summary>
        /// Falls back to creating a new room with the current group settings.
        /// </summary>
        public void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            Debug.Log("Photon Random Join Failed " + codeAndMsg[0] + " " + codeAndMsg[1]);
            UpdateGroup();
            CreateRoom();
        }

        /// <summary>
        /// Creates an unnamed room, so the server assigns the name. Mode, creation timestamp and
        /// version are stored as room properties, but only mode and version are listed in the
        /// lobby. OnJoinedRoom reads the timestamp back. PlayerTtl and EmptyRoomTtl are
        /// milliseconds in PUN.
        /// </summary>
        private void CreateRoom()
        {
            int timestamp = TimeUtil.GetUnixTimeStamp();
            int version = GetVersion();
            
            var roomOptions = new RoomOptions
                              {
                                  MaxPlayers = Boot.Starter.maxPlayers,
                                  PlayerTtl = 500,
                                  EmptyRoomTtl = 100
                              };

            roomOptions.CustomRoomPropertiesForLobby = new string[] {MODE_KEY, VERSION_KEY};
            roomOptions.CustomRoomProperties = new Hashtable() {{MODE_KEY, (int) Boot.GameModeHandler.GameMode},
                                                                  {TIMESTAMP_KEY, timestamp},
                                                                  {VERSION_KEY, version}};
            
            PhotonNetwork.CreateRoom(null, roomOptions, null);
        }

        /// <summary>
        /// Closes the Photon connection of the owner of each enemy character.
        /// </summary>
        public void KickAll()
        {
            for(int i = 0; i < enemies.Count; i++)
            {
                var c = enemies[i];
                PhotonPlayer pp = c.GetPhotonPlayer();
                PhotonNetwork.CloseConnection(pp);
            }
        }

        /// <summary>
        /// In playAlone mode the room is hidden and closed on join, so nobody else can enter it.
        /// </summary>
        public void OnJoinedRoom()
        {
            Debug.Log("Joined Room " + PhotonNetwork.room.Name);
            if(Boot.Starter.playAlone)
            {
                PhotonNetwork.room.IsVisible = false;
                PhotonNetwork.room.IsOpen = false;
            }
            
            // Once the battle map is loaded, the room's age decides between spawning the local
            // character and abandoning the room. A room without a timestamp always spawns.
            Boot.LoadMapBattle((map) =>
            {
                if(PhotonNetwork.room.CustomProperties.ContainsKey(TIMESTAMP_KEY))
                {
                    int timestampCreated = (int)PhotonNetwork.room.CustomProperties[TIMESTAMP_KEY];
                    int timestamp = TimeUtil.GetUnixTimeStamp();
                    int delta = timestamp - timestampCreated;
                    // The age is measured in the units TimeUtil.GetUnixTimeStamp returns. Created
                    // at 1000 and checked at 1150 gives delta 150, which is over 120. The room is
                    // then closed and hidden, and this client leaves after 3 seconds. Matchmaking
                    // restarts 2 seconds after that, and no character is spawned.
                    if (delta > 120)
                    {
                        PhotonNetwork.room.IsVisible = false;
                        PhotonNetwork.room.IsOpen = false;
                        Debug.Log("##################  timestamp  " + PhotonNetwork.room.Name + " " + timestamp + " " + delta);
                        Boot.WaitTime(3f, () =>
                                         {
                                             Boot.UIRoot.LeaveGame();
                                             Debug.Log("##################  10 sec ");
                                             
                                             Boot.WaitTime(2, () =>
                                                            {
                                                                StartGame();
                                                            });
                                         });

                        return;
                    }
                }
                
                SpawnChar();
            });
        }

        /// <summary>
        /// Marks the match as an offline bot game and starts the bot spawning coroutine;
        /// StopAddBots clears the flag and stops it.
        /// </summary>
        public void StartAddBots()
        {
            _isOfflineBotGame = true;
            addBotsCoroutine = StartCoroutine(AddBots());
        }
        
        public void StopAddBots()
        {
            _isOfflineBotGame = false;
            if(addBotsCoroutine != null)
            {
                StopCoroutine(addBotsCoroutine);
            }
        }

        

         private bool _isOfflineBotGame = false;
        private Coroutine addBotsCoroutine;

        /// <summary>
        /// Spawns bots as scene objects. Devices with more than 1024 MB get a random count from
        /// minBots to maxBots inclusive; the +1 is needed because int Random.Range excludes its
        /// upper bound. Other devices get 10.
        /// </summary>
        private System.Collections.IEnumerator AddBots()
        {
            int count = 0;
            var maxCount = 1;

            if(SystemInfo.systemMemorySize > 1024)
            {
                maxCount = Random.Range(Boot.Starter.minBots, Boot.Starter.maxBots + 1);
            }
            else
            {
                maxCount = 10;
            }

        
            // The check runs before every bot. Spawning stops once the stage reaches Lose or
            // beyond, returns to Idle, or maxCount bots have been placed.
            while (true)
            {
                if(Boot.Stager.Stage >= BattleStage.Lose || Boot.Stager.Stage == BattleStage.Idle)
                {
                    break;
                }
                if(count >= maxCount)
                {
                    break;
                }
                
                // Bots take the spawn points after the human ones. With 2 players in the room, the
                // first bot uses index 2 and the next index 3, so the map needs spawn points for
                // players plus maxCount.
                PlayerSpawn spawnPoint = Boot.MapBattle.PlayerSpawns[count + PhotonNetwork.playerList.Length];
                Vector3 pos = spawnPoint.transform.position + (Vector3)Random.insideUnitCircle * 3;
                PhotonNetwork.InstantiateSceneObject("BotCharacter", pos, spawnPoint.transform.rotation, 0, null);
                count++;
                // Waits botAddPeriod plus a random offset in [-1, 1] seconds; a period of 5 gives
                // 4 to 6 seconds between bots.
                float period = Boot.Data.Game.botSystem.botAddPeriod;
                period += Random.Range(-1f, 1f);
                yield return new WaitForSeconds(period);
            }
        }

        /// <summary>
        /// The spawn index is the room's player count minus one, so with 3 players the local
        /// character uses spawn point 2. The position is jittered within radius 3 on X and Z.
        /// </summary>
        private void SpawnChar()
        {
            
            
            int indexSpawn = PhotonNetwork.playerList.Length - 1;
            PlayerSpawn spawnPoint = Boot.MapBattle.PlayerSpawns[indexSpawn];
            Vector2 rXZ = Random.insideUnitCircle * 3f;
            // The character starts 5 units above the spawn point.
            Vector3 pos = spawnPoint.transform.position + new Vector3(rXZ.x, 5, rXZ.y);

            PhotonNetwork.Instantiate("Character", pos, spawnPoint.transform.rotation, 0);
           
        }

        /// <summary>
        /// Called for every spawned character. The local character's first spawn creates the
        /// PlayerSelf and registers it by owner ID. That spawn also lifts the black screen 10
        /// frames later. Later local spawns only attach the new character to the existing
        /// PlayerSelf.
        /// </summary>
        public void OnCharSpawned(Character character)
        {
            if(character.IsMine)
            {
  
                if(selfPlayer == null)
                {
                    var player = Boot.Get<PlayerSelf>();
                    players.Add(player);

                    if(!byId.ContainsKey(character.OwnerId))
                    {
                        byId.Add(character.OwnerId, player);
                    }

                    selfPlayer = player;

                    player.SetChar(character);
                    Boot.WaitFrames(10, () => { Boot.Get<UIBlack>().Deactivate(); } );
                }
                else
                {
                    selfPlayer.SetChar(character);
                }
            }
            else
            {
                var player = character.IsBot ? Boot.Spawn<BotPlayer>() : Boot.Spawn<Player>();
                players.Add(player);
                
                // Bots are keyed by view ID and humans by owner ID. If the key already exists, the
                // earlier registration is kept and the new player is not stored in byId.
                int key = character.IsBot ? character.ViewId : character.OwnerId; 
                
                if(!byId.ContainsKey(key))
                {
                    byId.Add(key, player);
                }
                
                otherPlayers.Add(player);
                
                player.SetChar(character);
                
                UpdateGroup();
            }
            
            // Every character goes to common first; UpdateCharacterArray sorts it once group IDs
            // are known.
            AddCharacter(character);
            UpdateGroup();
        }
        
        /// <summary>
        /// Pays out with no killer (-1) when no enemies remain.
        /// </summary>
        public void Reincarnation(Character character)
        {
            if(Targets == 0)
            {
                DoReward(-1);
            }
        }
        
        void AddCharacter(Character character)
        {
                common.Add(character);
        }

        /// <summary>
        /// Ignored until the local player and character exist. The local player's death settles the
        /// round as a defeat, naming the killer ID. Any other death removes that character from
        /// both lists. If the local character is then alive with no enemies left, the round ends as
        /// a win.
        /// </summary>
        public void OnCharDeath(Character character, int killer)
        {
            if(character == null || character.Player == null || selfPlayer == null || selfPlayer.Character == null)
            {
                return;
            }
            
            if(character.IsMine)
            {
                Boot.UIRoot.HideSniperAim();
            }

            if (character.Player.IsSelf)
            {
                DoReward(killer);
            }

            else
            {
                enemies.Remove(character);
                allies.Remove(character);

                UpdateGroup();

                if(selfPlayer == null)
                {
                    return;
                }
                
                if(selfPlayer.Character != null && selfPlayer.Character.NotDead && Targets == 0)
                {
                    DoReward(killer);
                }
            }
        }
        
        /// <summary>
        /// Destroys the local character's network object and spawns a fresh one at a spawn point.
        /// </summary>
        private void Respawn()
        {
            RemoveBody();
            SpawnChar();
        }

        /// <summary>
        /// Sets the group ID of the matching character in common only; characters already sorted
        /// into allies or enemies keep their group. Null entries and invalid views are skipped.
        /// </summary>
        public void UpdateGroupID(int requesterID, int group)
        {
            for(int i = common.Count - 1; i >= 0; i--)
            {
                var character = common[i];

                if(character == null)
                {
                    continue;
                }

                if(!character.IsValidView())
                {
                    continue;
                }
                
                if(character.ViewId == requesterID)
                {
                    character.GroupID = group;
                }
            }
        }

        /// <summary>
        /// Rebuilds allies and enemies from scratch. The requester's group is updated first, then
        /// each character is placed by comparing its group with the local character's.
        /// SelfPlayer.Character is dereferenced without a check, so it must exist.
        /// </summary>
        public void SwitchSide(int requesterID, int group)
        {
            var temp = new List<Character>();
            temp.AddRange(allies);
            temp.AddRange(enemies);
            allies.Clear();
            enemies.Clear();
            
            for(int i = 0; i < temp.Count; i++)
            {
                var character = temp[i];
                if(character.ViewId == requesterID)
                {
                    character.GroupID = group;
                }
                
                if(SelfPlayer.Character.GroupID == character.GroupID)
                {
                    allies.Add(character);
                }
                else
                {
                    enemies.Add(character);
                }
                
                character.UpdateGroup();
            }
            
            
            
            UpdateGroup();
        }

        /// <summary>
        /// Moves characters out of common once they can be classified. A character with group -1
        /// stays, and so does one that is not inited. Every character stays while the local
        /// character is missing or has group -1. The local character matches its own group and so
        /// counts in allies. Iterating backwards keeps indices valid after RemoveAt.
        /// </summary>
        public void UpdateCharacterArray()
        {
            for(int i = common.Count - 1; i >= 0; i--)
            {
                var character = common[i];

                if(character.GroupID == -1)
                {
                    continue;
                }

                character.UpdateGroup();

                if(selfPlayer == null || selfPlayer.Character == null || !character.Inited)
                {
                    continue;
                }
                
                if(selfPlayer.Character.GroupID == -1)
                {
                    continue;
                }
                
                if(character.GroupID == selfPlayer.Character.GroupID)
                {
                    allies.Add(character);
                }
                else
                {
                    enemies.Add(character);
                }
                common.RemoveAt(i);
            }
            UpdateGroup();
        }

        /// <summary>
        /// Pushes counts to the match HUD. PlayAlone shows enemies only; Group and Zombies show
        /// enemies and allies; other modes leave the HUD unchanged.
        /// </summary>
        public void UpdateGroup()
        {
            if(Boot.GameModeHandler.GameMode == GameMode.PlayAlone)
            {
                Boot.UIRoot.Match.SetTargets(Targets);

            }
            if(Boot.GameModeHandler.GameMode == GameMode.Group)
            {
                Boot.UIRoot.Match.SetGroup(Targets, AlliesCount);
  
            }
            if(Boot.GameModeHandler.GameMode == GameMode.Zombies)
            {
                Boot.UIRoot.Match.SetGroup(Targets, AlliesCount);
            }
            
        }

        
        
        /// <summary>
        /// Runs only during Battle or Idle. It counts a played round and computes the reward:
        /// kill-based for a zombie, otherwise from remaining enemies, allies and kills. It then
        /// adds money and disables the stager. selfPlayer and its character must exist.
        /// </summary>
        public void DoReward(int killer)
             {
                 if(Boot.Stager.Stage != BattleStage.Battle && Boot.Stager.Stage != BattleStage.Idle)
                 {
                     return;
                 }
                 
                 // victoryShown is set only on a win, so a defeat result could be shown again.
                 // The flag is cleared in Leave and Disconnect.
                 if(victoryShown)
                 {
                     return;
                 }

                 

                 int reward = 0;
                 
                 IncrementSelfRoundsPlayed();
                 if(selfPlayer.Character.IsZombi)
                 {
                     reward = Boot.GameModeHandler.GetRewardByKill(GetSelfPlayerKills());
                 }
                 else
                 {
                     reward = Boot.GameModeHandler.GetReward(Targets, AlliesCount, GetSelfPlayerKills());
                 }
                 
                 
                 Boot.Data.AddMoney(reward);
                 
                 Boot.Achievements.IncrementAchievement(AchievementType.Rounds);
                 
                 Debug.Log("NotDead " + selfPlayer.Character.NotDead);

                 Boot.Stager.gameObject.SetActive(false);

                 // A living local character wins. Otherwise defeat shows the killer's name, empty
                 // when killer is negative (-1 means no killer), with allies plus enemies as the
                 // remaining count.
                 if (selfPlayer.Character.NotDead)
                 {
                     Boot.Achievements.IncrementAchievement(AchievementType.Wins);
                     Boot.LeaderboardManager.UpdatePlayerStatistics(1, "winners");
                     ShowVictory(reward);
                     victoryShown = true;
                 }
                 else
                 {
                     string killerName = string.Empty;
                     if(killer >= 0)
                     {
                         killerName = Boot.NetGame.Get(killer).PlayerName;
                     }
                     
                     int trueTargets = AlliesCount + Targets;

                     Boot.UIRoot.Defeat.Show(killerName, trueTargets, reward, selfPlayer.Kills);
                     if(Boot.CommonCamera != null)
                     {
                         Boot.CommonCamera.DeactivatePseudoFog();
                     }
                 }
             }
        /// <summary>
        /// Shows the victory screen with the local kills and clears the pseudo fog when a common
        /// camera exists.
        /// </summary>
        public void ShowVictory(int reward)
        {
            Boot.UIRoot.Victory.Show(reward, selfPlayer.Kills, 1);
            if(Boot.CommonCamera != null)
            {
                Boot.CommonCamera.DeactivatePseudoFog();
            }
        }

        /// <summary>
        /// Ignored until the local player and character exist. A departing enemy is removed. If
        /// that leaves no enemies while the local character lives and the stage is not Created,
        /// then Countdown or Wait sends the player out with no reward; other stages pay out.
        /// Finally the character is detached from its player.
        /// </summary>
        public void OnCharDespawned(Character character)
        {
            if(character == null || character.Player == null || selfPlayer == null || selfPlayer.Character == null)
            {
                return;
            }
            
            allies.Remove(character);

            if(!character.Player.IsSelf)
            {
                if(enemies.Contains(character))
                {
                    enemies.Remove(character);
                    
                    if(selfPlayer.Character != null && selfPlayer.Character.NotDead && Targets == 0 && Boot.Stager.Stage != BattleStage.Created)
                    {
                        if(Boot.Stager.Stage == BattleStage.Countdown || Boot.Stager.Stage == BattleStage.Wait)
                        {
                            Boot.UIRoot.LeaveGame();
                        }
                        else
                        {
                            DoReward(-1);
                        }
                        
                    }
                }
                otherPlayers.Remove(character.Player);
            }
          
            

            UpdateGroup();
            character.Player.DropChar();
        }

        public void RemoveBody(Character character)
        {
            if(character != null)
            {
                PhotonNetwork.Destroy(character.gameObject);
            }
        }
        
        /// <summary>
        /// Requires the local player's character to exist.
        /// </summary>
        public void RemoveBody()
        {
            PhotonNetwork.Destroy(selfPlayer.Character.gameObject);
        }

        System.Collections.IEnumerator RateUs(PlayerData data)
        {
            PaperPlaneTools.RateBoxConditions ratings = new PaperPlaneTools.RateBoxConditions();
            PaperPlaneTools.RateBoxTextSettings messages = new PaperPlaneTools.RateBoxTextSettings();
            PaperPlaneTools.RateBoxSettings settings = new PaperPlaneTools.RateBoxSettings();
            Application.OpenURL(PaperPlaneTools.RateBox.GetStoreUrl("YOUR_APP_STORE_ID", "YOUR_PACKAGE_NAME"));
            data.IsShowRateUs = false;
            yield break;
        }

        /// <summary>
        /// Ends the session from inside a room. After more than one played round with IsShowRateUs
        /// set, a rate dialog is queued for 2 seconds later. The flag is cleared first so the
        /// dialog is not queued again. Declining opens the low-rate dialog.
        /// </summary>
        public void Leave()
        {
            Debug.Log("HERE");
            Boot.UIRoot.HideSniperAim();
            Boot.IDCreator.Reset();
            
            if((selfPlayer != null) && (selfPlayer.Character != null) && (selfPlayer.Character.Data != null))
            {
                int count = selfPlayer.Character.Data.CountPlay;

                int countRate = 1;
                
                bool rateDialogQueued = false;
                if(count > countRate && selfPlayer.Character.Data.IsShowRateUs)
                {
                    rateDialogQueued = true;
                    var data = selfPlayer.Character.Data;
                    
                    Boot.WaitTime(2f, () =>
                    {
                        data.IsShowRateUs = false;
                        var rateUsDialog = Boot.Create<UIMessageBoxRateUs>();
                        Boot.UIRoot.AssignParent(rateUsDialog.transform);
                        rateUsDialog.ShowQuestion(Boot.Localization.Get("rate_us_msg_title"), Boot.Localization.Get("rate_us_msg_message"),
                                                  () =>
                                                  {
                                                      Application.OpenURL(PaperPlaneTools.RateBox.GetStoreUrl("YOUR_APP_STORE_ID", "YOUR_PACKAGE_NAME"));
                                                  },
                                                  () =>
                                                  {
                                                      data.IsShowRateUs = false;   
                                                      ShowLowRateUSDialog(data);

                                                  }
                        );
                        
                    });
                    
                }
                
                // Without the rate dialog, LeavesForOffer alternates. At 0 it becomes 1 with no
                // offer; at 1 the special offer is shown 2 seconds later and the counter returns
                // to 0. So every second such leave shows the offer.
                if(!rateDialogQueued)
                {
                    var currentCountLeaves = Settings.LeavesForOffer;
                    if(currentCountLeaves == 1)
                    {
                        Boot.WaitTime(2, () => { Boot.UIRoot.ShowSpecialOffer(); });
                        Settings.LeavesForOffer = 0;
                    }
                    else
                    {
                        Settings.LeavesForOffer = currentCountLeaves + 1;
                    }
                }
            }


            
            // Resets round state and stager helpers. It despawns remote players and deinitializes
            // the local one before the Photon room is left.
            victoryShown = false;
            if(Boot.Stager != null)
            {
                Boot.Stager.DeInitHeli();
                Boot.Stager.StopBotCoroutine();
                Boot.Stager.StopRandomRadioDropCountdown();
            }

            foreach(var player in otherPlayers)
            {
                player.Despawn();
            }

            otherPlayers.Clear();
            players.Clear();

            Boot.CommonCamera.DeactivatePseudoFog();
             

            if(selfPlayer != null)
            {
                selfPlayer.Deinit();
            }

            Boot.UIRoot.Rotate.ResetTarget();

            Debug.Log("##### LEAVE LOG " + StackTraceUtility.ExtractStackTrace());
            if(PhotonNetwork.room != null)
            {
                PhotonNetwork.LeaveRoom();
            }

            // byId and selfPlayer are cleared before the menu loads; the character lists are
            // cleared after LoadMapMenu is called.
            byId.Clear();
            selfPlayer = null;

            LoadMapMenu();


            enemies.Clear();
            allies.Clear();
            common.Clear();
        }

        private void ResetUI()
        {
            Boot.UIRoot.Match.SetTargets(0);
            Boot.UIRoot.Match.SetGroup(0, 0);
        }

        private void ShowLowRateUSDialog(PlayerData data)
        {
            var rateLowDialog = Boot.Create<UIMessageBoxRateUsLow>();
            Boot.UIRoot.AssignParent(rateLowDialog.transform);
            rateLowDialog.ShowQuestion();
        }

        /// <summary>
        /// Cleans up like Leave, minus the rate and offer prompts. It marks the UI offline, loads
        /// the menu without ads, raises Disconnected and zeroes the HUD counts.
        /// OnDisconnectedFromPhoton calls it before reconnecting.
        /// </summary>
        public void Disconnect()
        {
            Debug.LogWarning("Disconnect");

            

            if(Boot.CommonCamera != null)
            {
                Boot.CommonCamera.DeactivatePseudoFog();
            }

            victoryShown = false;
            if(Boot.Stager != null)
            {
                Boot.Stager.DeInitHeli();
                Boot.Stager.StopBotCoroutine();
            }

            Boot.UIRoot.SetOffline(true);

            foreach(var player in otherPlayers)
            {
                player.Despawn();
            }

            otherPlayers.Clear();
            players.Clear();
            byId.Clear();
            selfPlayer = null;

            LoadMapMenu(false);

            enemies.Clear();
            allies.Clear();
            
            if(selfPlayer != null && selfPlayer.Character != null && selfPlayer.Character.Skin != null)
            {
                selfPlayer.Character.Skin.SetGrounded(true);
            }
            
            
            if(Disconnected != null)
            {
                Disconnected(this, System.EventArgs.Empty);
            }

            ResetUI();
        }

        /// <summary>
        /// A Photon player ID equals the owner ID under which human players are stored in byId.
        /// Removing their character may leave no enemies, which ends the round as a win for a
        /// living local character.
        /// </summary>
        public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            if(otherPlayer != null)
            {
                Debug.Log("Photon Player Disconnected " + otherPlayer.NickName + " " + otherPlayer.ID);

                Player player = Get(otherPlayer.ID);
                if(player != null && player.Character != null)
                {
                    enemies.Remove(player.Character);
                    allies.Remove(player.Character);
                    UpdateGroup();
                    if(selfPlayer != null && selfPlayer.Character != null && selfPlayer.Character.NotDead && Targets == 0)
                    {
                        DoReward(-1);
                    }
                }
            }
        }

        /// <summary>
        /// Bots are looked up by view ID. The enemy is removed and the win condition checked before
        /// the bot's network object is destroyed. The object is destroyed even when the stored
        /// player has no character.
        /// </summary>
        public void KickBot(BotPlayer bot)
        {
            Player player = Get(bot.Character.ViewId);
            if(player.Character != null)
            {
                enemies.Remove(player.Character);
                players.Remove(player);
                UpdateGroup();

                if(selfPlayer.Character != null && selfPlayer.Character.NotDead && Targets == 0)
                {
                    DoReward(-1);
                }
            }

            PhotonNetwork.Destroy(bot.Character.gameObject);
        }

        public void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            Debug.Log("Photon Master Client Switched " + newMasterClient.NickName);
        }

        public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            Debug.Log("####### Photon Player Connected " + newPlayer.NickName);
        }

        public void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer)
        {
            Debug.Log("Photon Player Activity Changed " + otherPlayer.NickName);
        }

        public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
            Debug.Log("Photon Player Properties Changed " + (playerAndUpdatedProps[0] as PhotonPlayer).NickName);
        }

        public void OnPhotonInstantiate(PhotonMessageInfo info)
        {
        }

        /// <summary>
        /// Caches every room list update. Only the first one after a lobby join, while canStart is
        /// still true, starts matchmaking.
        /// </summary>
        public void OnReceivedRoomListUpdate()
        {
            _rooms = PhotonNetwork.GetRoomList();
            if(canStart)
            {
                canStart = false;
                JoinOrCreateRoom();
            }
            Debug.Log("COUNT ROOMS " + _rooms.Count());
        }

        public void OnLobbyStatisticsUpdate()
        {
        }

        public void OnUpdatedFriendList()
        {
        }

        public void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
        {
        }

        public void OnOwnershipRequest(object[] viewAndPlayer)
        {
        }

        public void OnOwnershipTransfered(object[] viewAndPlayers)
        {
        }

        public void OnCustomAuthenticationFailed(string debugMessage)
        {
        }

        public void OnCustomAuthenticationResponse(Dictionary<string, object> data)
        {
        }

        public void OnWebRpcResponse(OperationResponse response)
        {
        }

        /// <summary>
        /// Returns 0 when there is no local player.
        /// </summary>
        public int GetSelfPlayerKills()
        {
            if(selfPlayer != null)
            {
                return selfPlayer.Kills;
            }
            return 0;
        }

        /// <summary>
        /// Counts a played round in the character data; Leave reads CountPlay to decide on the rate
        /// dialog.
        /// </summary>
        public void IncrementSelfRoundsPlayed()
        {
            if(selfPlayer != null && selfPlayer.Character != null)
            {
                selfPlayer.Character.Data.CountPlay += 1;
            }
        }

        public void ResetSelfKills()
        {
            if(selfPlayer != null)
            {
                selfPlayer.ResetKills();
            }
        }

        /// <summary>
        /// Returns false without a local player; when one exists, its character must not be null.
        /// </summary>
        public bool IsSelfPlayerAlive()
        {
            if(selfPlayer != null)
            {
                return selfPlayer.Character.NotDead;
            }
            return false;
        }
    }

    public class NullTransform : Transform
    {
        public static Transform Transform = new NullTransform();
    }
}
