namespace CustomEvents
{
    /// <summary>
    /// Id of a custom event; it travels as the Photon event code, so every value fits in a byte
    /// below 200.
    /// </summary>
    public enum EventName : byte
    {
        DeathLog = 1,
        NetHit,
        NetHitExplode,
        NetMiss,
        RpcFire,
        RpcHealth,
        UseGrenade
    }
}
