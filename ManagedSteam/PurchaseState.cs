namespace ManagedSteam
{
    /// <summary>
    /// Purchase sets WaitingForService, then Succeeded or Failed before it returns. None holds only
    /// before the first purchase.
    /// </summary>
    public enum PurchaseState
    {
        None,
        WaitingForService,
        Succeeded,
        Failed,
    }
}
