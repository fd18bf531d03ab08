/*
 * Declares the uint-backed flag enums that snapshot requests and storage identifiers carry on the
 * wire: backup, application and consistency kinds for v1 and v2 requests, and the kind of name a
 * v2 request id holds.
 */
using System;
using System.ServiceModel;

namespace DraleLin
{
    // for V1
    [Flags]
    public enum ZebiBackupType : uint
    {
        BACKUP_TYPE_UNKNOWN = 0x00000000,
        BACKUP_TYPE_FULL = 0x00000001,
        /// <summary>
        /// 0x5 contains the FULL bit 0x1, so HasFlag(BACKUP_TYPE_FULL) is also true for a COPY
        /// value.
        /// </summary>
        BACKUP_TYPE_COPY = 0x00000005,
        BACKUP_TYPE_WINDOWSTOWINDOWS = 0x80000000,
    }

    [Flags]
    public enum ZebiApplicationType : uint
    {
        APPLICATION_TYPE_UNKNOWN = 0x00000000,
        APPLICATION_TYPE_EXCHANGE = 0x00000001,
        APPLICATION_TYPE_MSSQL = 0x00000002,
        APPLICATION_TYPE_HYPERV = 0x00000004,
        APPLICATION_TYPE_OTHER = 0x40000000,
    }

    [Flags]
    public enum ZebiConsistencyType : uint
    {
        CONSISTENCY_TYPE_UNKNOWN = 0x00000000,
        CONSISTENCY_TYPE_DEFAULT = 0x00000001,
        CONSISTENCY_TYPE_TRANSACTION = 0x00000002,
        CONSISTENCY_TYPE_VERIFIEDDATA = 0x00000004,
    }

    // for V2
    [Flags]
    public enum ZebiIdType : uint
    {
        ZEBI_ID_TYPE_UNKNOWN = 0,
        ZEBI_ID_LUNID = 1,
        ZEBI_ID_UNCPATH = 2,
        /// <summary>
        /// 3 equals LUNID | UNCPATH bitwise, so HasFlag(ZEBI_ID_LUNID) is true here too;
        /// ZebiRequestId.IsValid only compares against UNKNOWN with ==.
        /// </summary>
        ZEBI_ID_VSS_SHADOWID = 3,
    }
}
