/*
 * Weapon model view that toggles attachment objects to match a module list and swaps the
 * renderer's material for a skin. SetModules turns on each assigned attachment whose module is in
 * the list and marks the modules as set, after which SetDefault returns without changes. With
 * setDefaultOnEnable, each enable resets the attachments and requests the weapon's default skin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class WeaponPrefab : BaseObj
    {
        [SerializeField] MeshRenderer renderer;
        [SerializeField] bool setDefaultOnEnable;
        [SerializeField] int weaponID;
        [SerializeField] GameObject flashLightModule;
        [SerializeField] GameObject lcuModule;
        [SerializeField] GameObject opticAimModule;
        [SerializeField] GameObject collimatorAimModule;
        [SerializeField] GameObject silencerModule;

        bool modulesInit = false;

        public MeshRenderer Renderer
        {
            get { return renderer; }
        }
        /// <summary>
        /// Null until SetModules is called.
        /// </summary>
        public List<WeaponModule> Modules { get; private set; }
        
        /// <summary>
        /// modules must not be null, since each assigned attachment calls Contains on it.
        /// </summary>
        public void SetModules(List<WeaponModule> modules)
        {
            Modules = modules;

            if (flashLightModule != null)
                flashLightModule.SetActive(modules.Contains(WeaponModule.Flashlight));

            if (lcuModule != null)
                lcuModule.SetActive(modules.Contains(WeaponModule.Lcu));

            if (opticAimModule != null)
                opticAimModule.SetActive(modules.Contains(WeaponModule.OpticAim));

            if (collimatorAimModule != null)
                collimatorAimModule.SetActive(modules.Contains(WeaponModule.ColimatorAim));

            if (silencerModule != null)
                silencerModule.SetActive(modules.Contains(WeaponModule.Silencer));

            modulesInit = true;
        }

        public void SetSkinWeapon(int skinID)
        {
            // The material loads asynchronously under WeaponSkinMaterial and is assigned when the
            // load delivers it, so the previous material stays visible until then.
            Boot.ResourcesManager.GetResourceAsync<Material>(
                Boot.Data.Weapons.GetWeaponSkinData(weaponID, skinID).Path, ResourceCategory.WeaponSkinMaterial).Subscribe(newMaterial =>
                {
                    renderer.material = newMaterial;
                });
        }


        public void SetDefault()
        {
            // Once SetModules has run, enabling the object keeps the configured attachments.
            if (modulesInit)
                return;

            if (flashLightModule != null)
                flashLightModule.SetActive(false);

            if (lcuModule != null)
                lcuModule.SetActive(false);

            if (opticAimModule != null)
                opticAimModule.SetActive(false);

            if (collimatorAimModule != null)
                collimatorAimModule.SetActive(false);

            if (silencerModule != null)
                silencerModule.SetActive(false);

            renderer.material = null;
            renderer.material.color = new Color(0, 0, 0, 0);
        }

        void OnEnable()
        {
            if (setDefaultOnEnable)
            {
                SetDefault();
                WeaponData weaponData = Boot.Data.Weapons.GetWeaponById(weaponID);
                SetSkinWeapon(weaponData.View.defaultSkinID);
            }
        }
    }
}
