/*
 * An inspector-set asset holding ten collider prefabs, one per body part. CharSkin calls GetBone
 * for each bone it covers and spawns the result onto the model's bone, reading the MeshRenderer of
 * the spawned object's first descendant, so each prefab needs such a child. Prespawn passes all
 * ten prefabs to Boot.PreSpawn.
 */
using Battle_Royale;
using UnityEngine;

public class CharacterBodyCollidersConfig : ScriptableObject
{
    [SerializeField]
    private GameObject _head;

    [SerializeField]
    private GameObject _chest;

    [SerializeField]
    private GameObject _lowerLegLeft;

    [SerializeField]
    private GameObject _upperLegLeft;

    [SerializeField]
    private GameObject _lowerLegRight;

    [SerializeField]
    private GameObject _upperLegRight;

    [SerializeField]
    private GameObject _lowerArmLeft;

    [SerializeField]
    private GameObject _lowerArmRight;

    [SerializeField]
    private GameObject _upperArmLeft;

    [SerializeField]
    private GameObject _upperArmRight;

    public GameObject Head => _head;

    public GameObject Chest => _chest;

    public GameObject LowerLegLeft => _lowerLegLeft;

    public GameObject UpperLegLeft => _upperLegLeft;

    public GameObject LowerLegRight => _lowerLegRight;

    public GameObject UpperLegRight => _upperLegRight;

    public GameObject LowerArmLeft => _lowerArmLeft;

    public GameObject LowerArmRight => _lowerArmRight;

    public GameObject UpperArmLeft => _upperArmLeft;

    public GameObject UpperArmRight => _upperArmRight;

    /// <summary>
    /// Covers the same ten prefabs that GetBone can return.
    /// </summary>
    public void Prespawn()
    {
        Boot.PreSpawn(Chest);
        Boot.PreSpawn(Head);
        Boot.PreSpawn(UpperArmLeft);
        Boot.PreSpawn(UpperArmRight);
        Boot.PreSpawn(LowerArmLeft);
        Boot.PreSpawn(LowerArmRight);
        Boot.PreSpawn(UpperLegLeft);
        Boot.PreSpawn(UpperLegRight);
        Boot.PreSpawn(LowerLegLeft);
        Boot.PreSpawn(LowerLegRight);
    }

    /// <summary>
    /// Spine maps to the chest prefab. Any bone not listed, such as Neck or Hips, logs an error and
    /// also gets the chest prefab instead of null.
    /// </summary>
    public GameObject GetBone(HumanBodyBones bone)
    {
        switch (bone)
        {
            case HumanBodyBones.Spine:
                return Chest;
            case HumanBodyBones.Head:
                return Head;
            case HumanBodyBones.LeftUpperArm:
                return UpperArmLeft;
            case HumanBodyBones.RightUpperArm:
                return UpperArmRight;
            case HumanBodyBones.LeftLowerArm:
                return LowerArmLeft;
            case HumanBodyBones.RightLowerArm:
                return LowerArmRight;
            case HumanBodyBones.LeftUpperLeg:
                return UpperLegLeft;
            case HumanBodyBones.RightUpperLeg:
                return UpperLegRight;
            case HumanBodyBones.LeftLowerLeg:
                return LowerLegLeft;
            case HumanBodyBones.RightLowerLeg:
                return LowerLegRight;
            default:
                Debug.LogError("Bone not found ");
                return Chest;
        }
    }
}
