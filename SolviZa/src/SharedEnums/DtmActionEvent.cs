namespace SharedEnums
{
    /// <summary>
    /// Lifecycle events of one DTM action, from started through progress to an ending.
    /// </summary>
    internal enum DtmActionEvent
    {
        Started = 0,
        Cancelled = 1,
        Succeeded = 2,
        Failed = 3,
        Progress = 4,
    }
}
