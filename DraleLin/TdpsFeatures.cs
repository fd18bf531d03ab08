using System;
using System.Management;
using Microsoft.Win32;
using System.Diagnostics;

namespace DraleLin
{
    /// <summary>
    /// Holds the logging and snapshot grouping settings read from the registry when constructed, so
    /// logging can later be put back to that state.
    /// </summary>
    public class TdpsFeatures
    {
        string imagePathTdpa = string.Empty;

        bool tdpaLoggingEnabled = false;
        bool thwpLoggingEnabled = false;
        /// <summary>
        /// The setter accepts only 5 through 64, and 64 is also the value used when nothing is
        /// configured.
        /// </summary>
        int tdpaMaximumDatasetsPerSnapshot = SupConst.kTdpsSnapshotDatasetMaxDefault; // Like UI allowed range of 5 through 64.  
        bool tdpaMaxDatasetsPerSnapshotEnabled = false;    // If false, default is tdpaMaximumDatasetsPerSnapshot.
        int tdpaLogFlags = SupConst.kTdpsLogFlags;
        int tdpaLogFilesMax = SupConst.kTdpsMaxLogFiles;
        string tdpaLogPath = SupConst.kTdpsLogPath;

        int thwpLogFlags = SupConst.kTdpsLogFlags;
        int thwpLogFilesMax = SupConst.kTdpsMaxLogFiles;
        string thwpLogPath = SupConst.kTdpsLogPath;

        /// <summary>
        /// Reading the logging state here records the starting state that ResetTdpsLogging
        /// restores, so it must run before anything enables or disables logging.
        /// </summary>
        public TdpsFeatures()
        {
            try
            {
                GetTdpLoggingEnabled();
                tdpaMaximumDatasetsPerSnapshot = GetMaximumVolumesPerSnapshot();
                tdpaMaxDatasetsPerSnapshotEnabled = GetMaximumVolumesPerSnapshotEnabled();
            }
            catch
            {
                // Not fatal.  No need to propagate exceptions to caller.
            }          
        }

        private void ReadTdpsLoggingConfig(string defaultLogPath)
        {
            // set TDPS default values
            try
            {
                // Registry.GetValue returns the default only when the value is missing; it returns
                // null when the key itself is missing, and the cast then throws and the catch
                // keeps the defaults.
                tdpaLogFlags = (int)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                    @"\MivenorDataProtectionAgent\Parameters\Log", "flags", SupConst.kTdpsLogFlags);

                tdpaLogPath = (string)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                    @"\MivenorDataProtectionAgent\Parameters\Log", "directory", defaultLogPath);

                tdpaLogFilesMax = (int)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                    @"\MivenorDataProtectionAgent\Parameters\Log", "maxFiles", SupConst.kTdpsMaxLogFiles);
            }
            catch (Exception e)
            {
                // no need to propagate this error, log it and continue
                Console.WriteLine("Error getting tdps attributes, error:{0}", e.ToString());
            }

            // set TDPS-HWP default values
            try
            {
                // The provider is read separately from the agent, so a failure reading the agent's
                // settings still lets the provider's settings load.
                thwpLogFlags = (int)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                    @"\MivenorVssHwProvider\Parameters\Log", "flags", SupConst.kTdpsLogFlags);

                thwpLogPath = (string)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                    @"\MivenorVssHwProvider\Parameters\Log", "directory", defaultLogPath);

                thwpLogFilesMax = (int)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                    @"\MivenorVssHwProvider\Parameters\Log", "maxFiles", SupConst.kTdpsMaxLogFiles);
            }
            catch (Exception e)
            {
                // no need to propagate this error, log it and continue
                Console.WriteLine("Error getting tdps attributes, error:{0}", e.ToString());
            }
        }

        /// <summary>
        /// Returns true only when both the agent and the provider log. If the version cannot be
        /// read, the last cached flags are returned and nothing is reread.
        /// </summary>
        public bool GetTdpLoggingEnabled()
        {
            try
            {
                FileVersionInfo info = GetTdpaVersion();
                if (null == info)
                {
                    // failed to get version, return cached/default values
                    return tdpaLoggingEnabled && thwpLoggingEnabled;
                }

                // initialize to default values
                this.tdpaLoggingEnabled = true;
                this.thwpLoggingEnabled = true;
                tdpaLogFlags = SupConst.kTdpsLogFlags;
                tdpaLogPath = SupConst.kTdpsLogPath;
                tdpaLogFilesMax = SupConst.kTdpsMaxLogFiles;
                thwpLogFlags = SupConst.kTdpsLogFlags;
                thwpLogPath = SupConst.kTdpsLogPath;
                thwpLogFilesMax = SupConst.kTdpsMaxLogFiles;

                // From major version 2 on, logging is switched by the flags value, where zero
                // means off. Before version 2 it is switched by the directory value, where an
                // empty directory means off.
                if (info.FileMajorPart >= 2)
                {
                    // microsoft expects log-path to be valid for tdp2.x, otherwise logging is not enabled
                    ReadTdpsLoggingConfig(SupConst.kTdpsLogPath);
                    this.tdpaLoggingEnabled = (0 != this.tdpaLogFlags);
                    this.thwpLoggingEnabled = (0 != this.thwpLogFlags);
                }
                else
                {
                    // microsoft expects log-path to be set to null ("") for tdp1.x versions
                    this.tdpaLoggingEnabled = false;
                    this.thwpLoggingEnabled = false;
                    // The paths are cleared before the read so that a failed read leaves logging
                    // marked as disabled instead of pointing at a default path.
                    this.tdpaLogPath = string.Empty;
                    this.thwpLogPath = string.Empty;
                    ReadTdpsLoggingConfig(string.Empty);
                    // verify if log-path is valid ("")
                    this.tdpaLoggingEnabled = (false == string.IsNullOrEmpty(tdpaLogPath));
                    this.thwpLoggingEnabled = (false == string.IsNullOrEmpty(thwpLogPath));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error getting tdps attributes, error:{0}", e.ToString());
            }

            return tdpaLoggingEnabled && thwpLoggingEnabled;
        }


        /// <summary>
        /// Returns null instead of throwing when the service image path or its version cannot be
        /// read. Callers treat null as "leave logging untouched".
        /// </summary>
        public FileVersionInfo GetTdpaVersion()
        {
            FileVersionInfo info = null;
            string imagePath = string.Empty;
            // check TDPA version and toggle logging based on that
            try
            {
                imagePath = SupportConfig.GetTdpaServiceImagePath();
                info = SupportConfig.GetImageFileVersion(imagePath, false);
            }
            catch (Exception e)
            {
                // no need to propage this error, log it and continue
                Console.WriteLine("Error getting version for image:{0}, error:{1}", imagePath, e.ToString());
            }
            return info;
        }

        /// <summary>
        /// Creates the log key if it is missing and writes all three values, putting back usable
        /// defaults for an empty directory or zero flags so that enabling always ends with logging
        /// switched on.
        /// </summary>
        public void EnableThwpLogging()
        {
            RegistryKey rootKey = null;
            // enable logging for TDPS-TVSSHWP
            try
            {
                using (rootKey = Registry.LocalMachine.CreateSubKey(
                    @"SYSTEM\CurrentControlSet\Services\MivenorVssHwProvider\Parameters\Log"))
                {
                    if (null == rootKey)
                    {
                        throw new Exception(string.Format(
                            "Unable to open key: {0}", @"SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent\Parameters\Log"));
                    }

                    // An empty directory would leave pre-2.x logging switched off, and zero flags
                    // would leave 2.x logging switched off, so both are replaced with defaults
                    // before writing.
                    if (string.IsNullOrEmpty(this.thwpLogPath))
                    {
                        this.thwpLogPath = SupConst.kTdpsLogPath;
                    }
                    if (0 == this.thwpLogFlags)
                    {
                        this.thwpLogFlags = SupConst.kTdpsLogFlags;
                    }

                    rootKey.SetValue(@"directory", this.thwpLogPath, RegistryValueKind.String);
                    rootKey.SetValue(@"maxFiles", this.thwpLogFilesMax, RegistryValueKind.DWord);
                    rootKey.SetValue(@"flags", this.thwpLogFlags, RegistryValueKind.DWord);
                }
            }
            catch (Exception e)
            {
                // no need to propagate logging enablement error, log it and continue
                Console.WriteLine("Error enabling logging for TDPA error:{0}", e.ToString());
            }
        }

        /// <summary>
        /// If paths not set, empty, and default cannot be obtained, then logging
        /// will fail to start thereafter and TDPA will not run at all.
        /// </summary>
        public void EnableTdpaLogging()
        {
            RegistryKey rootKey = null;
            // enable logging for TDPA
            try
            {
                // Enabling writes under this service key, while reading and disabling use the
                // MivenorDataProtectionAgent key, so these writes do not change what
                // GetTdpLoggingEnabled reads.
                string subKey = @"SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent\Parameters\Log";
                using (rootKey = Registry.LocalMachine.CreateSubKey(subKey))
                {
                    if (null == rootKey)
                    {
                        throw new Exception(string.Format(
                            "Unable to open key: {0}", subKey));
                    }

                    if (string.IsNullOrEmpty(this.tdpaLogPath))
                    {
                        this.tdpaLogPath = SupConst.kTdpsLogPath;
                    }
                    if (0 == this.tdpaLogFlags)
                    {
                        this.tdpaLogFlags = SupConst.kTdpsLogFlags;
                    }
                    
                    rootKey.SetValue(@"directory", this.tdpaLogPath, RegistryValueKind.String);
                    rootKey.SetValue(@"maxFiles", this.tdpaLogFilesMax, RegistryValueKind.DWord);
                    rootKey.SetValue(@"flags", this.tdpaLogFlags, RegistryValueKind.DWord);
                }
            }
            catch (Exception e)
            {
                // no need to propagate logging enablement error, log it and continue
                Console.WriteLine("Error enabling logging for TDPA error:{0}", e.ToString());
            }
        }

        /// <summary>
        /// Each part catches its own errors, so a failure in the agent does not stop the provider
        /// from being enabled.
        /// </summary>
        public void EnableTdpsLogging()
        {
            try
            {
                EnableTdpaLogging();
                EnableThwpLogging();
            }
            catch (Exception e)
            {
                // no need to propagate logging enablement error, log it and continue
                Console.WriteLine("Error enabling logging for Data Protection Services, error:{0}", e.ToString());
            }
        }

        /// <summary>
        /// Resets logging to the original state at the time this class constructor executed.
        /// </summary>
        public void ResetTdpsLogging()
        {
            // Uses the enabled flags as they were last computed. That is the constructor's
            // snapshot only if GetTdpLoggingEnabled has not been called since.
            try
            {
                // Reset TDPA to be disabled if originally disabled.
                if (this.tdpaLoggingEnabled)
                    EnableTdpaLogging();
                else
                    DisableTdpaLogging();

                // Reset VSS HW Provider to be disabled if originally disabled.
                if (this.thwpLoggingEnabled)
                    EnableThwpLogging();
                else
                    DisableThwpLogging();
            }
            catch (Exception e)
            {
                // Not fatal.  No need to propagate exceptions to caller.
                Console.WriteLine("Failed to reset logging to its original state, error:{0}", e.ToString());
            }
       }


        public void DisableTdpsLogging()
        {
            try
            {
                DisableTdpaLogging();
                DisableThwpLogging();
            }
            catch (Exception e)
            {
                // no need to propagate logging enablement error, log it and continue
                Console.WriteLine("Error disabling logging error:{0}", e.ToString());
            }
        }

        public void DisableTdpaLogging()
        {
            try
            {
                // The version decides which registry value switches logging off, so nothing is
                // written when the version is unknown.
                FileVersionInfo info = GetTdpaVersion();
                if (null == info)
                {
                    return;
                }

                if (info.FileMajorPart >= 2)
                {
                    // For 2.x, only flags is zeroed and the directory is kept, so enabling again
                    // keeps the same path.
                    Registry.SetValue(
                        @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                        @"\MivenorDataProtectionAgent\Parameters\Log", "flags", 0, RegistryValueKind.DWord);
                }
                else
                {
                    // Before 2.x, an empty directory is what switches logging off.
                    Registry.SetValue(
                        @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                        @"\MivenorDataProtectionAgent\Parameters\Log", "directory", string.Empty, RegistryValueKind.String);
                }
            }
            catch (Exception e)
            {
                // no need to propagate this error, log it and continue
                Console.WriteLine("Error disabling logging for TDPA error:{0}", e.ToString());
            }

        }

        public void DisableThwpLogging()
        {
            try
            {
                FileVersionInfo info = GetTdpaVersion();
                if (null == info)
                {
                    return;
                }

                if (info.FileMajorPart >= 2)
                {
                    Registry.SetValue(
                        @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                        @"\MivenorVssHwProvider\Parameters\Log", "flags", 0, RegistryValueKind.DWord);
                }
                else
                {
                    Registry.SetValue(
                        @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services" +
                        @"\MivenorVssHwProvider\Parameters\Log", "directory", string.Empty, RegistryValueKind.String);
                }
            }
            catch (Exception e)
            {
                // no need to propagate this error, log it and continue
                Console.WriteLine("Error disabling logging for THWP error:{0}", e.ToString());
            }
        }


        #region TDPA global max LUNs per snapshot configuration parameter

        // The default maximum number of LUNS(aka datasets) per snapshot(also called snapshot components).
        // Volume Shadow Copy Serivce(VSS) sub-job is passed a component group list.
        // VSS limit is 64 and cannot be changed.  Grouping reduces the number of VSS sub-job calls.
        // By default, the TDPA uses 64 unless the snapshot settings are configured.
        public int GetMaximumVolumesPerSnapshot()
        {
            try
            {
                // Correct to default when needed, such as there was an exception.
                tdpaMaximumDatasetsPerSnapshot = SupConst.kTdpsSnapshotDatasetMaxDefault;

                // The value is cast to int, so a non-DWORD value throws and the method returns 64.
                object maxValue = Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\" +
                    @"MivenorDataProtectionAgent\Parameters\Support", "SnapshotVolumeMax", SupConst.kTdpsSnapshotDatasetMaxDefault);
                if (null != maxValue)
                {
                    // The stored value is not range-checked here. Only the setter enforces 5 to
                    // 64.
                    tdpaMaximumDatasetsPerSnapshot = (int)maxValue;
                }
            }
            catch (Exception e)
            {
                // no need to propage this error, log it and continue
                Console.WriteLine("Error reading maximum LUNs(datasets) per snapshot, error:{0}", e.ToString());
            }

            return tdpaMaximumDatasetsPerSnapshot;
        }


        // When Disabled, TDPS uses default for maximumdatasets per VSS sub-job call, provided
        // The TDPA UI use to properly set and save the configuration.
        public bool GetMaximumVolumesPerSnapshotEnabled()
        {
            try
            {
                // Correct to default when needed, such as there was an exception.
                tdpaMaxDatasetsPerSnapshotEnabled = false;

                object maxValue = Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\" +
                    @"MivenorDataProtectionAgent\Parameters\Support", "EnableComponentGrouping", SupConst.kTdpsMaxDatasetsPerSnapshotEnabledDefaultInt);
                if (null != maxValue)
                {
                    // Any nonzero DWORD counts as enabled.
                    tdpaMaxDatasetsPerSnapshotEnabled = ((int)maxValue == 0) ? false : true;
                }
            }
            catch (Exception e)
            {
                // no need to propage this error, log it and continue
                Console.WriteLine("Error reading maximum LUNs(datasets) per snapshot configuration enabled, error:{0}", e.ToString());
            }

            return tdpaMaxDatasetsPerSnapshotEnabled;
        }

        // Set the maximum datasets per snapshot.
        public void SetMaximumVolumesPerSnapshot(int maxSnapshotDatasets)
        {
            try
            {
                // Cannot write to the registry unless this is enabled.
                if (!tdpaMaxDatasetsPerSnapshotEnabled)
                    return;

                if (maxSnapshotDatasets < SupConst.kTdpsSnapshotDatasetMaxMinimum)
                {
                    throw new Exception(string.Format(
                        "Maximum volumes per snapshot sub-job pass must be at least {0}.", SupConst.kTdpsSnapshotDatasetMaxMinimum));
                }

                if (maxSnapshotDatasets > SupConst.kTdpsSnapshotDatasetMaxMaximum)
                {
                    throw new Exception(string.Format(
                        "Maximum volumes per snapshot sub-job pass must not be greater than {0}.", SupConst.kTdpsSnapshotDatasetMaxMaximum));
                }

                RegistryKey rootKey = null;
                string regPath = @"SYSTEM\CurrentControlSet\Services\MivenorDataProtectionAgent\Parameters\Support";

                // open registry folder where to write settings
                using (rootKey = Registry.LocalMachine.CreateSubKey(regPath))
                {
                    if (null == rootKey)
                    {
                        throw new Exception(string.Format(
                            "Unable to open registry key: {0}", regPath));
                    }

                    rootKey.SetValue("SnapshotVolumeMax", maxSnapshotDatasets, RegistryValueKind.DWord);
                }

                // The cached value is updated only after the registry write succeeds.
                tdpaMaximumDatasetsPerSnapshot = maxSnapshotDatasets;
            }
            catch (Exception e)
            {
                // no need to propage this error, log it and continue
                Console.WriteLine("Error reading maximum LUNs(datasets) per snapshot, error:{0}", e.ToString());
                throw;
            }

            return;
        }

        #endregion TDPA global max LUNs per snapshot configuration parameter
    }
}
