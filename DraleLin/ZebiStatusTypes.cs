/*
 * Status enumerations for storage array replies. Success, and each completed, online or active
 * state, is zero, so a default value of any of these types reads as that state.
 */
namespace DraleLin
{
    /// <summary>
    /// Outcome of a storage array command.
    /// </summary>
    public enum ZebiCmdStatus
    {
        ZebiSuccess = 0,
        ZebiFail = 1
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
