/*
 * Drives the locally controlled player: it keeps the kill count shown in the match UI, tracks
 * first or third person view, and switches camera and UI state as the character is set, rides the
 * helicopter, drops and dies. The firstPerson flag outlives the character, so SetPersonController
 * reapplies the chosen view after a character is set or after a helicopter drop. Spawn and deinit
 * reset both the count and the flag.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class PlayerSelf : Player
    {
        private int kills = 0;
        /// <summary>
        /// False means third person. The view setters change it even when there is no character or
        /// skin, so the mode still takes effect once SetPersonController runs.
        /// </summary>
        private bool firstPerson;

        public PlayerSelf() { }

        public override bool IsSelf { get { return true; } }

        public int Kills { get { return kills; } }

        public bool IsFirstPersonMode { get { return firstPerson; } }

        public void ResetKills()
        {
            kills = 0;
        }

        protected override void OnSpawn()
        {
            ResetKills();
            // Shows the reset count of 0 in the match UI.
            Boot.UIRoot.Match.SetVictims(kills);

            firstPerson = false;
        }

        protected override void OnSetChar()
        {
            SetPersonController();

            // With quickTesting on, the battle UI opens at once instead of the wait screen; ready
            // is sent only after the view and the UI are set.
            if (Boot.Starter.quickTesting)
            {
                Boot.UIRoot.SetBattle();
            }
            else
            {
                Boot.UIRoot.SetWait();
            }

            _character.SendReady();
        }

        public void SetFirstPerson()
        {
            if ((_character != null) && (_character.Skin != null))
            {
                Boot.CameraSetTarget(_character.transform, Boot.CameraFPConfig);
                _character.SetFirstPerson();

                _character.Skin.SetFP(true);

                if (_character.Skin.Jacket != null)
                {
                    _character.Skin.Jacket.gameObject.SetActive(false);
                }
            }

            firstPerson = true;
        }

        /// <summary>
        /// Uses the first-person camera and hides every view of the skin, but leaves the
        /// firstPerson flag and the character's own mode unchanged.
        /// </summary>
        public void HideModel()
        {
            if ((_character != null) && (_character.Skin != null))
            {
                Boot.CameraSetTarget(_character.transform, Boot.CameraFPConfig);

                _character.Skin.View.GetComponent<SwitchPersonView>().HideAll();

                _character.Skin.SetFP(true);

                if (_character.Skin.Jacket != null)
                {
                    if (_character.Skin.Jacket.IsActive())
                    {
                        _character.Skin.Jacket.gameObject.SetActive(false);
                    }
                }
            }
        }

        public void SetThirdPerson()
        {
            if ((_character != null) && (_character.Skin != null))
            {
                Boot.CameraSetTarget(_character.transform, Boot.CameraCharConfig);
                _character.SetThirdPerson();

                _character.Skin.SetFP(false);

                if (_character.Skin.Jacket != null)
                {
                    // The jacket is shown again only when its IsActive check passes.
                    if (_character.Skin.Jacket.IsActive())
                    {
                        _character.Skin.Jacket.gameObject.SetActive(true);
                    }
                }
            }

            firstPerson = false;
        }

        public void SetPerson(bool firstPerson)
        {
            if (firstPerson)
            {
                SetFirstPerson();
            }
            else
            {
                SetThirdPerson();
            }
        }

        public void SetPersonController()
        {
            if (firstPerson)
            {
                SetFirstPerson();
            }
            else
            {
                SetThirdPerson();
            }
        }

        /// <summary>
        /// Toggles the view; after spawn the flag is false, so the first call switches to first
        /// person.
        /// </summary>
        public void ChangePersonController()
        {
            if (firstPerson)
            {
                SetThirdPerson();
            }
            else
            {
                SetFirstPerson();
            }
        }

        public void EnterHeli(Transform heli, Transform seat)
        {
            _character.EnterHeli(seat);
            // While seated, the camera follows the helicopter, not the character.
            Boot.CameraSetTarget(heli, Boot.CameraHeliConfig);

            Boot.UIRoot.SetChopper();
        }

        public void HeliDrop(Transform drop)
        {
            _character.HeliDrop(drop);
            SetPersonController();

            // A zombie gets the drop UI, has all weapons locked and has Melees slot 0 set to
            // "Zombi".
            if (Character.IsZombi)
            {
                Boot.UIRoot.SetDrop();
                Character.LockAllWeapon();

                Character.SetWeapon(SlotType.Melees, 0, "Zombi");

            }
        }

        protected override void OnDropChar()
        {
            Boot.CommonCamera.SetTarget(NullTransform.Transform, null);
        }

        protected override void OnDeinit()
        {
            ResetKills();
            Boot.UIRoot.Match.SetVictims(kills);

            firstPerson = false;
        }

        protected override void OnDeath(int killer)
        {
            // A negative killer id keeps the current camera target; otherwise the camera follows
            // the killer's character. The observer UI opens either way.
            if (killer >= 0)
            {
                Character ch = Boot.NetGame.Get(killer).Character;
                Boot.CommonCamera.SetTarget(ch.transform, Boot.CameraCharConfig);
            }


            Boot.UIRoot.SetObserver();
        }

        public void IncreaseKills()
        {
            // The leaderboard statistic goes up by 1 before the local count does, and then the UI
            // shows the new total.
            Boot.LeaderboardManager.UpdatePlayerStatistics(1, "kills");
            kills++;
            Boot.UIRoot.Match.SetVictims(kills);
        }


        protected override void OnFrameUpdate()
        {
            Boot.UIRoot.Battle.UpdateInput();
            Boot.UIRoot.Equipment.UpdateInput();

            if (Boot.CommonCamera != null)
            {
                Boot.CommonCamera.UpdateCam();
            }

            _character.FrameUpdateChar();
        }
    }
}
