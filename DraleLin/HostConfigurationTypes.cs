using System;

namespace DraleLin
{
    public enum THostConfigurationSearchType
    {
        SEARCH_BY_ADDRESS,
        SEARCH_BY_GUID
    }

    /// <summary>
    /// The upgrade flags of HostConfiguration, combined into a level.
    /// </summary>
    [Flags]
    public enum THostUpgradeLevel
    {
        ATTEMPTED = 1,
        ENTRIES = 2,
        TESTED = 4
    }

    /// <summary>
    /// Stored as a DWORD; a missing value reads as 1.
    /// </summary>
    public enum ApplicationLoginType
    {
        SqlServer = 1
    }

    /// <summary>
    /// Stored as a DWORD; a missing value reads as 1, Windows authentication.
    /// </summary>
    public enum AuthenticationType
    {
        AUTHTYPE_ERROR = 0,
        AUTHTYPE_WINDOWS = 1,
        AUTHTYPE_MSSQL = 2
    }

    /// <summary>
    /// Progress of a long operation, shown and canceled by the progress dialogs.
    /// </summary>
    public interface ITdpsProgress
    {
        bool WaitForAllDone(int waitTimeout, bool finalWait);
        bool IsCanceled();
        void SetCanceled();
        string GetState();
        int GetErrors();
        Exception GetLastStatus();
        void SetLastStatus(Exception ex);
    }
}
