namespace DraleLin
{
    /// <summary>
    /// Outcome of a storage array command; the native layer names the same values Success and
    /// Failure.
    /// </summary>
    public enum ZebiCmdStatus
    {
        ZebiSuccess = 0,
        ZebiFail = 1,
        Success = ZebiSuccess,
        Failure = ZebiFail
    }

    public enum ZebiCleanupStatus
    {
        ZebiCleanupStatusCompleted = 0
    }

    public enum ZebiOverwriteStatus
    {
        ZebiOverwriteStatusCompleted = 0
    }

    public enum StmfStatus
    {
        StmfStatusOnline = 0
    }

    public enum StmfLuAccessState
    {
        StmfLuAccessStateActiveOptimized = 0
    }
}
