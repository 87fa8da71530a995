/*
 * Keeps the clips a character makes when moving and using weapons and plays them through two
 * AudioSources: one on this object and one on the child WeaponAudioSources, both found in Awake.
 * Clips come in through the setters, grouped by Init for movement and InitWeapon for weapons. Each
 * Play method assigns its clip to a source and calls PlayOneShot with it, so repeated sounds
 * overlap instead of cutting each other off. Only footsteps use the object's own source; shots,
 * reload, switch, no-ammo, jump and landing all go through the weapon source. Awake must run
 * before any Play method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
    public class CharAudio : MonoBehaviour
    {
        private AudioSource weaponAudioSource;
        private AudioSource audioSource;
        private List<AudioClip> stepSounds;
        private AudioClip jumpSound;
        private AudioClip groundSound;

        //weapons
        private AudioClip shotSound;
        private AudioClip shotSilencerSound;
        private AudioClip reloadSound;
        private AudioClip switchSound;
        private AudioClip noAmmoSound;

        public Action throwGrenadeAction;

        public void SetStepSounds(List<AudioClip> val)
        {
            stepSounds = val;
        }

        public void SetJumpSound(AudioClip val)
        {
            jumpSound = val;
        }

        public void SetGroundSound(AudioClip val)
        {
            groundSound = val;
        }

        public void SetShotSound(AudioClip val)
        {
            shotSound = val;
        }

        public void SetShotSilencerSound(AudioClip val)
        {
            shotSilencerSound = val;
        }

        public void SetReloadSound(AudioClip val)
        {
            reloadSound = val;
        }

        public void SetSwitchSound(AudioClip val)
        {
            switchSound = val;
        }

        public void SetNoAmmoSound(AudioClip val)
        {
            noAmmoSound = val;
        }

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            // Fixed volume for the object's own source; PlayOneShot is scaled by it, so it applies
            // only to footsteps, the one sound played on this source.
            audioSource.volume = 0.85f;
            // Requires a child named WeaponAudioSources with an AudioSource; if the child is
            // missing, Find returns null and the GetComponent call throws.
            weaponAudioSource = transform.Find("WeaponAudioSources").GetComponent<AudioSource>();
        }

        public void Init(List<AudioClip> charStepSound, AudioClip charJumpSound, AudioClip charGroundSound)
        {
            SetStepSounds(charStepSound);
            SetJumpSound(charJumpSound);
            SetGroundSound(charGroundSound);
        }

        public void InitWeapon(AudioClip charShotSound, AudioClip charReloadSound, AudioClip charSwitchSound, AudioClip charNoAmmoSound, AudioClip charShotSilencerSound)
        {
            SetShotSound(charShotSound);
            SetReloadSound(charReloadSound);
            SetSwitchSound(charSwitchSound);
            SetNoAmmoSound(charNoAmmoSound);
            SetShotSilencerSound(charShotSilencerSound);
        }

        public void PlayFootStepAudio()
        {
            // With no footstep list assigned yet, nothing plays and no error is raised.
            if (stepSounds == null)
            {
                return;
            }

            // pick & play a random footstep sound from the array,
            // excluding sound at index 0
            int n = UnityEngine.Random.Range(1, stepSounds.Count);
            // Integer Random.Range excludes its upper bound, so with four clips n is 1, 2 or 3;
            // the list needs at least two entries for index n to exist.
            audioSource.clip = stepSounds[n];
            audioSource.PlayOneShot(audioSource.clip);
        }

        //weapons
        public void PlayShotAudio()
        {
            weaponAudioSource.clip = shotSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlayShotSilencerAudio()
        {
            weaponAudioSource.clip = shotSilencerSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlayReloadAudio()
        {
            weaponAudioSource.clip = reloadSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlayNoAmmoAudio()
        {
            weaponAudioSource.clip = noAmmoSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlaySwitchWeaponAudio()
        {
            weaponAudioSource.clip = switchSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlayJumpAudio()
        {
            weaponAudioSource.clip = jumpSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlayGroundAudio()
        {
            weaponAudioSource.clip = groundSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void GrenadeThrowAction()
        {
            // Invoking an unassigned delegate throws, so a handler must be set on
            // throwGrenadeAction before this runs.
            throwGrenadeAction.Invoke();
        }
    }
}
