/*
 * Holds shared constants: the product and service names, the archive extension, size limits, log
 * and snapshot settings, registry key paths and value names, and a map from security protocol
 * codes to display labels. Every member is const or static, so callers read them without an
 * instance. Registry paths come in two forms, one that starts with the hive name and one relative
 * to it.
 */
using System.Collections.Generic;
using System.Management;

using Microsoft.Win32;

namespace DraleLin
{
    /// <summary>
    /// Micro-class for constant strings that can be translated later.
    /// </summary>
    public class SupConst
    {
        // Product names
        public const string kProductName = "IntelliFlash Data Protection Services";
        public const string kStorageOs = "IntelliFlash";
        public const string kDataProtectionServiceName = "MivenorDataProtectionAgent";
        public const string kDataProtectionProviderName = "MivenorVssHwProvider";

        /// <summary>
        /// The compress step uses this both as the archive name suffix and in the 7za exclude
        /// pattern (-x!*.zip), so archives already in the folder are not packed into the new one.
        /// </summary>
        public const string kCompressExtension = ".zip";

        // Message window caption common to all operations
        public const string kMessageCaption = kProductName;

        /// <summary>
        /// The 5L literal makes the product long; with int literals, 5*1024*1024*1024 =
        /// 5,368,709,120 would overflow int.MaxValue (2,147,483,647).
        /// </summary>
        public const long kFiveGigaBytes = 5L * 1024 * 1024 * 1024;
        public const long kTenGigaBytes = 10L * 1024 * 1024 * 1024;
        public const long kMinTdpsLogFiles = 300L;
        public const int kTdpsMaxLogFiles = 365;
        /// <summary>
        /// This is int.MaxValue, with every bit below the sign bit set.
        /// </summary>
        public const int kTdpsLogFlags = 0x7FFFFFFF;
        /// <summary>
        /// The $(TargetDir) token is stored as literal text; C# does not expand it.
        /// </summary>
        public const string kTdpsLogPath = "$(TargetDir)Log";

        /// <summary>
        /// The default equals the maximum, so the default sits at the top of the allowed 5 to 64
        /// range.
        /// </summary>
        public const int kTdpsSnapshotDatasetMaxDefault = 64;
        public const int kTdpsSnapshotDatasetMaxMaximum = 64;
        public const int kTdpsSnapshotDatasetMaxMinimum = 5;

        // Timestamp format for support tags
        public const string kTimeFmt_YmdHms = "yyyyMMdd-HHmmss-fff";

        // Registry
        public const string kRegKey_HKLM = @"HKEY_LOCAL_MACHINE";
        /// <summary>
        /// These keys carry the hive name in the path, so they suit APIs that take a full key name
        /// in one string.
        /// </summary>
        public const string kRegKey_SYSTEM = @"HKEY_LOCAL_MACHINE\SYSTEM";
        public const string kRegKey_CurrentControlSet = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet";
        public const string kRegKey_HklmServices = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services";
        public const string kRegKey_ServicesNoHklm = @"SYSTEM\CurrentControlSet\Services";

        // Registry: services
        public const string kRegKey_HklmTdpaService = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent";
        public const string kRegKey_HklmThwpService = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\MivenorVssHwProvider";
        public const string kRegKey_HklmTdpaServiceLog = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent\Parameters\Log";
        public const string kRegKey_HklmThwpServiceLog = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\MivenorVssHwProvider\Parameters\Log";
        public const string kRegKey_HklmTdpaSupport = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent\Parameters\Support";
        public const string kRegKey_HklmThwpSupport = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\MivenorVssHwProvider\Parameters\Support";

        /// <summary>
        /// These keys have no hive prefix, so they are opened under a hive chosen separately, such
        /// as HKEY_LOCAL_MACHINE.
        /// </summary>
        public const string kRegKey_TdpaService = @"SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent";
        public const string kRegKey_ThwpService = @"SYSTEM\CurrentControlSet\Services\MivenorVssHwProvider";
        public const string kRegKey_TdpaServiceParam = @"SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent\Parameters";
        public const string kRegKey_TdpaServiceLog = @"SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent\Parameters\Log";
        public const string kRegKey_ThwpServiceLog = @"SYSTEM\CurrentControlSet\Services\MivenorVssHwProvider\Parameters\Log";
        public const string kRegKey_TdpaSupport = @"SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent\Parameters\Support";
        public const string kRegKey_ThwpSupport = @"SYSTEM\CurrentControlSet\Services\MivenorVssHwProvider\Parameters\Support";

        // Registry values
        public const string kRegValue_TdpsLog_Dir = "directory";
        public const string kRegValue_TdpsLog_maxFiles = "maxFiles";
        public const string kRegValue_TdpsLog_flags = "flags";

        public const string kRegValue_maximumVolumesPerSnapshot = "SnapshotVolumeMax";
        public const bool kTdpsMaxDatasetsPerSnapshotEnabledDefault = false;
        /// <summary>
        /// This is the integer form of the boolean default above: false maps to 0.
        /// </summary>
        public const int kTdpsMaxDatasetsPerSnapshotEnabledDefaultInt = 0;
        public const string kRegValue_enableComponentGrouping = "EnableComponentGrouping";

        /// <summary>
        /// The field is static but not readonly, so the map can be replaced or edited at runtime.
        /// If any two HostConfiguration codes were equal, the initializer would throw when the type
        /// is first used.
        /// </summary>
        public static Dictionary<int, string> kTlsMap = new Dictionary<int, string>() {
            { HostConfiguration.SECURITYPROTOCOL_TLS_12,  "TLS 1.2" },
            { HostConfiguration.SECURITYPROTOCOL_TLS_10,  "TLS 1.0" },
            { HostConfiguration.SECURITYPROTOCOL_TLS_1012,  "TLS 1.2 & TLS 1.0" },
        };      

    }
}
