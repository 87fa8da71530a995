namespace CustomEvents
{
    /// <summary>
    /// Delivery mode of EventDispatcher.Send.
    /// </summary>
    public enum SendingTargets
    {
        Local,
        ToAll,
        ToOthers,
        ToMaster,
        ToSpecific
    }
}
