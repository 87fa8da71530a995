using Battle_Royale;
using UnityEngine;

public class FakeGrenade : IAttacker
{
    public int OwnerId { get; private set; }
    public int ViewId { get; private set; }
    public bool IsBot { get; private set; }
    public Vector3 Pos { get; private set; }
    public Transform transform { get; private set; }
    public int GroupID { get; private set; }
    
    public FakeGrenade(int ownerID, int viewID, bool isBot, Vector3 pos, Transform fakeTransform)
    {
        OwnerId = ownerID;
        ViewId = viewID;
        IsBot = isBot;
        Pos = pos;
        transform = fakeTransform;
        // The group id is taken once, when the object is created, and does not change afterwards.
        GroupID = Boot.IDCreator.GetGrenadeID();
    }
}
