/*
 * Finds, fetches, checks and launches a newer build for the local service, reporting every warning
 * and verbose message through a PowerShell cmdlet. Construction reads the executing assembly's
 * file version and the service's web API list. CheckForUpdate then polls each connected or
 * configured storage system and stores, in fields, the source URL, file name and local install
 * path of the best candidate. DownloadImage, VerifyImage and StartUpdate read those fields, so
 * they are meant to run in that order after a successful CheckForUpdate. Most methods report
 * failure by returning -1 instead of throwing.
 */
using System;
using System.Linq; 
using System.Collections.Generic; 
using System.IO;
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Reflection; 
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Management;
using System.Management.Automation;
using Microsoft.Win32;

using Mivenor.Dp.ControlMgt; 

namespace DraleLin
{
    /// <summary>
    /// Flag enum for client to poll updater at a given stage 
    /// so that if it fails, it will know where it failed
    /// </summary>
    public enum TdpsInstallState : int
    {
        IDLE = 0,
        DOWNLOADING_IMAGE = 1,
        VERIFYING_IMAGE = 2,
        UPDATING_TPDS = 3
    }

    /// <summary>
    /// Updater class to check for TDPS update on from array and download update from array
    /// </summary>
    public class TdpsUpdater
    {
        /// <summary>
        /// Member attributes
        /// </summary>
        private string m_strArch = string.Empty;
        /// <summary>
        /// Base https URL of the update directory on the chosen storage system, using forward
        /// slashes; DownloadImage adds a slash and a file name to it.
        /// </summary>
        private string m_strSourceImagePath = string.Empty;
        private string m_strBinaryName = string.Empty;
        /// <summary>
        /// Install folder read from the registry; file names are appended to it directly, with no
        /// separator added.
        /// </summary>
        private string m_strLocalImagePath = string.Empty;
        private string m_strStorageSystemId = string.Empty;
        private string m_tdpsVersion = string.Empty;
        /// <summary>
        /// Web API names such as v1 reported by the running service. If that query fails the list
        /// stays empty, and CheckForUpdate then fails with -1.
        /// </summary>
        private List<string> m_webApiVersions = new List<string>();
        private TdpsInstallState m_dUpdateStage;
        private bool m_verbose; 
        private bool m_runningAsAdmin;
        private PSCmdlet m_tdpsCmdlet = null;

        /// <summary>
        /// API versions supported by this client
        /// </summary>
        public const string WEB_API_VERSION = "v1";

        /// <summary>
        /// Zebi version supported by client
        /// </summary>
        public const string ZEBI_API_VERSION = "1.2"; 

        /// <summary>
        /// Constructor
        /// </summary>
        public TdpsUpdater(PSCmdlet cmdlet, bool runningAsAdminIn)
        {
            TdpsUpdaterInitialize(cmdlet, runningAsAdminIn);
        }

        /// <summary>
        /// Second constructor to initialize object
        /// </summary>
        public void TdpsUpdaterInitialize(PSCmdlet cmdlet, bool runningAsAdminIn)
        {
            m_runningAsAdmin = runningAsAdminIn;
            m_tdpsCmdlet = cmdlet;

            // True when -Verbose is among the bound parameters at all, even as -Verbose:$false.
            m_verbose = m_tdpsCmdlet.MyInvocation.BoundParameters.ContainsKey("Verbose");

            //Try to get the architecture
            if (Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE").Contains("x86"))
            {
                // Any architecture value containing x86 maps to x86 and everything else to x64.
                // The string is passed to GetTDPSInstallableVersion in CheckForUpdate.
                m_strArch = "x86";
            }
            else
            {
                m_strArch = "x64";
            }

            //Try to get the TDPS build version
            m_tdpsVersion = GetTdpsVersion();

            //Get the apiversion supported by this TDPS service
            try
            {
                // A failure here only warns. Exceptions from GetTdpsVersion above are not caught,
                // so they abort construction.
                MivenorSnapshotServiceMgr tdpsService = new MivenorSnapshotServiceMgr();
                string[] apiVersions = tdpsService.ListSupportedAPI(); 
                m_webApiVersions = apiVersions.ToList();
            }
            catch (Exception ex)
            {
                m_tdpsCmdlet.WriteWarning(string.Format("Failed to get current TDPS service supported webapi versions.\nDetails:{0}\n\n", ex.Message));
            }

            m_dUpdateStage = TdpsInstallState.IDLE; 
        }

        #region Retrieve TDPS/ZeBI version information 

        /// <summary>
        /// Get the location of the running TDPS service to find the executable 
        /// </summary>
        private string GetTdpsInstalledPath()
        {
            string path;
            // Fixed uninstall entry under HKLM; its InstallLocation value gives the install
            // folder.
            string registryStrKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{8A7DA592-7CF5-4B0B-AA4A-86EB99BD08E5}";

            try
            {
                RegistryKey keyHklm = Registry.LocalMachine;

                RegistryKey keyOut = null;

                // Requests write access, which usually needs elevation. Any failure here or below
                // becomes a warning and a null return.
                keyOut = keyHklm.OpenSubKey(registryStrKey, true);
                if (null == keyOut)
                {
                    throw new Exception("Failed to open TDPS registry key for installation information. Please check your TDPS installation (or repair) and verify your account has administrator rights for access.");
                }

                // Null if the value is absent; the cast throws if the value is not a string.
                path = (string)keyOut.GetValue("InstallLocation");
                keyOut.Close();

                return path;
            }
            catch (Exception ex)
            {
                m_tdpsCmdlet.WriteWarning(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Get the running version of this process, or the version of the specificed file 
        /// </summary>
        public FileVersionInfo GetRunningFileVersion(string imagePath)
        {
            FileVersionInfo version = null;

            try
            {
                // Double quotes are trimmed before whitespace, so "C:\x\a.dll" works. A quoted
                // path padded with spaces keeps its quotes, because the quote trim sees a space at
                // each end.
                char[] trimChars = new char[] { '\"' };
                imagePath = imagePath.Trim(trimChars);
                imagePath = imagePath.Trim();
                version = FileVersionInfo.GetVersionInfo(imagePath);
            }
            catch (Exception ex)
            {
                m_tdpsCmdlet.WriteWarning(string.Format("Error getting version for image:{0}, error:{1}", imagePath, ex.ToString()));
                // Rethrows after the warning, so GetTdpsVersion receives the failure.
                throw;
            }

            //Write information about the image 
            if (null != version)
            {
                // Display errors go only to verbose output and never stop the version from being
                // returned.
                try
                {
                    m_tdpsCmdlet.WriteVerbose("\nCurrent version:");
                    m_tdpsCmdlet.WriteVerbose(string.Format("  FileVersion:      {0}", version.FileVersion));
                    m_tdpsCmdlet.WriteVerbose(string.Format("  ProductVersion:   {0}", version.ProductVersion));
                    m_tdpsCmdlet.WriteVerbose(string.Format("  Company:          {0}", version.CompanyName));
                    m_tdpsCmdlet.WriteVerbose(string.Format("  Comments:         {0}", version.Comments));
                    FileInfo fileInfo = new FileInfo(imagePath);
                    if (null != fileInfo)
                    {
                        m_tdpsCmdlet.WriteVerbose(string.Format("  Modified Time:    {0}", fileInfo.LastWriteTime.ToLongDateString() + " " + fileInfo.LastWriteTime.ToLongTimeString()));
                        m_tdpsCmdlet.WriteVerbose(string.Format("  Create Time:      {0}", fileInfo.CreationTime.ToLongDateString() + " " + fileInfo.CreationTime.ToLongTimeString()));
                        m_tdpsCmdlet.WriteVerbose(string.Format("  Size:             {0}", fileInfo.Length));
                    }
                }
                catch (Exception ex)
                {
                    m_tdpsCmdlet.WriteVerbose(string.Format("Error displaying the version for image:{0}, error:{1}", imagePath, ex.Message));
                }
            }
            return version;
        }

        /// <summary>
        /// Get the version of TDPS service. This is the content version for all managed components
        /// </summary>
        private string GetTdpsVersion()
        {
            string tdpsVersion = string.Empty;
            string message = string.Empty; 
            string currentImagePath = string.Empty;

            try
            {
                // The version comes from the file holding the executing assembly, and that file
                // version becomes the local version string.
                currentImagePath = Assembly.GetExecutingAssembly().Location;
                FileVersionInfo fileVersionInfo = this.GetRunningFileVersion(currentImagePath);
                tdpsVersion = fileVersionInfo.FileVersion.ToString();
                message = string.Empty; 
            }
            catch (Exception ex)
            {
                message = string.Format("Failed to get the TDPS version from the executable (path:{0}).\nDetails:{1}. \n", currentImagePath, ex.ToString());
                if (!m_runningAsAdmin)
                {
                    message += "Make sure you are running under an elevated administrator account.";
                }

                m_tdpsCmdlet.WriteWarning(message);
                throw ex; 
            }

            // The admin check runs only after a successful read, so a non-elevated caller gets
            // this exception and construction fails.
            if (!m_runningAsAdmin)
            {
                throw new Exception("This cmdlet must be running under an elevated administrator account. Please re-run powershell as administrator.");
            }

            return tdpsVersion;
        }

        /// <summary>
        /// Public API to get TDPS version as a string
        /// </summary>
        public string GetCurrentTDPSVersion()
        {
            return m_tdpsVersion.ToString();
        }
        #endregion

        #region Trusted SSL connection to services 

        /// <summary>
        /// The callback is set process-wide through ServicePointManager, so it also applies to
        /// every later WebClient or HttpWebRequest in the process.
        /// </summary>
        public void InitiateSSLTrust()
        {
            try
            {
                // A server certificate is accepted only when the framework reports no policy
                // errors, so an untrusted chain or a name mismatch fails the download.
                ServicePointManager.ServerCertificateValidationCallback =
                new System.Net.Security.RemoteCertificateValidationCallback(delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) { return SslPolicyErrors.None == errors; });
            }
            catch (Exception ex)
            {
                m_tdpsCmdlet.WriteWarning(ex.ToString());
            }
        }
        #endregion

        #region Download files from ZeBI service

        /// <summary>
        /// Download the TDPS image
        /// </summary>
        public int DownloadImage()
        {
            int result = 0;

            try
            {
                // Read the installation path for Mivenor data protection
                m_strLocalImagePath = GetTdpsInstalledPath();

                // An empty path is reported as a cmdlet error. A null one raises an exception that
                // the general catch turns into -1.
                if (0 == m_strLocalImagePath.Length)
                {
                    m_tdpsCmdlet.WriteError(new ErrorRecord(new Exception("Failed to get the installation location for Mivenor Data Protection Services."), "Image path not found", ErrorCategory.InvalidResult, m_tdpsCmdlet)); 
                    return -1;
                }

                //Set the SSL trust - always do this just in case
                this.InitiateSSLTrust();

                // Download the update file and upgrade script to the installation path
                WebClient wClient = new WebClient();
                wClient.DownloadFile(m_strSourceImagePath + "/" + m_strBinaryName, m_strLocalImagePath + m_strBinaryName);
                wClient.DownloadFile(m_strSourceImagePath + "/upgrade.iss", m_strLocalImagePath + "upgrade.iss");
            }
            catch (WebException webEx)
            {
                m_tdpsCmdlet.WriteWarning(webEx.ToString()); 
                // ConnectFailure only adds a proxy hint; every web failure returns -1.
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                {
                    m_tdpsCmdlet.WriteWarning("Are you behind a firewall?  If so, go through the proxy server.");
                }
                result = -1; 
            }
            catch (Exception ex)
            {
                m_tdpsCmdlet.WriteWarning(ex.ToString());
                result = -1; 
            }

            return result;
        }

        #endregion

        #region Verify code signature of the downloaded file

        /// <summary>
        /// Verify the digital signature on the binary file that is downloaded is for Mivenor
        /// and the file has not been tampered
        /// </summary>
        public int VerifyImage()
        {
            int result = 0;

            try
            {
                // Reads the signer certificate embedded in the file. A file without one throws and
                // ends in the catch below.
                X509Certificate cert = X509Certificate.CreateFromSignedFile(m_strLocalImagePath + m_strBinaryName);
                // Reference certificate from the Scripts folder of the install path.
                // X509Certificate.Equals compares issuer and serial number, so the image must be
                // signed with this same certificate.
                X509Certificate2 pfxCert = new X509Certificate2(m_strLocalImagePath + @"Scripts\TdpaService.pfx", "<pfx-password>");
                // Both the signer identity and the content hash must hold. A file signed by
                // another certificate, or a modified file, returns -1.
                if (!pfxCert.Equals(cert) || !IsSignedContentIntact(m_strLocalImagePath + m_strBinaryName))
                {
                    m_tdpsCmdlet.WriteWarning("Could not verify the digital signature of the update image");
                    result = -1;
                }
            }
            catch (Exception ex)
            {
                m_tdpsCmdlet.WriteWarning(string.Format("No digital signature found : {0}", ex.Message));
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// The signer's signature over the signed content holds, and the digest that content
        /// carries is the image's own hash: the whole file but its checksum, its certificate table
        /// entry and the certificate table. A bad signature throws.
        /// </summary>
        private static bool IsSignedContentIntact(string imagePath)
        {
            // Walks PE headers by fixed offsets. The dword at 0x3C is the PE header offset, and
            // adding 24 skips the 4-byte signature and the 20-byte COFF header to reach the
            // optional header.
            byte[] image = File.ReadAllBytes(imagePath);
            int optionalHeader = BitConverter.ToInt32(image, 0x3C) + 24;
            // The CheckSum field sits 64 bytes into the optional header.
            int checksum = optionalHeader + 64;
            // Data directories start 96 bytes in for PE32 and 112 for PE32+ (magic 0x20b); the
            // certificate table is the fifth directory, 4 entries of 8 bytes further on. With a PE
            // header at 0x80, the optional header is at 152, the checksum at 216 and the entry at
            // 280 (PE32) or 296 (PE32+).
            int certificateEntry = optionalHeader + (0x20b == BitConverter.ToUInt16(image, optionalHeader) ? 112 : 96) + 4 * 8;
            // The entry holds the table's offset and size; for this directory the offset is a raw
            // file position, not an RVA.
            int certificateTable = BitConverter.ToInt32(image, certificateEntry);
            int certificateTableEnd = certificateTable + BitConverter.ToInt32(image, certificateEntry + 4);

            SignedCms signature = new SignedCms();
            // Skips the 8-byte header of the first certificate record (a 4-byte length and two
            // 2-byte fields) and decodes the rest of that record as PKCS #7 SignedData.
            signature.Decode(image.Skip(certificateTable + 8).Take(BitConverter.ToInt32(image, certificateTable) - 8).ToArray());
            // True checks the signature only, without validating the signer's certificate chain;
            // VerifyImage checks the signer's identity separately.
            signature.CheckSignature(true);
            // Creates the hash from the first signer's digest algorithm friendly name, such as
            // sha256. Any further signers are not checked.
            using (HashAlgorithm hash = HashAlgorithm.Create(signature.SignerInfos[0].DigestAlgorithm.FriendlyName))
            {
                // Hashes the file in order, skipping the 4-byte checksum, the 8-byte certificate
                // entry and the certificate table. This takes the table to lie after the entry.
                hash.TransformBlock(image, 0, checksum, null, 0);
                hash.TransformBlock(image, checksum + 4, certificateEntry - checksum - 4, null, 0);
                hash.TransformBlock(image, certificateEntry + 8, certificateTable - certificateEntry - 8, null, 0);
                hash.TransformFinalBlock(image, certificateTableEnd, image.Length - certificateTableEnd);
                byte[] content = signature.ContentInfo.Content;
                // The signed content ends with the expected digest, so its last hash-length bytes
                // are compared; for SHA-256 that is 32 bytes.
                return content.Skip(content.Length - hash.Hash.Length).SequenceEqual(hash.Hash);
            }
        }
        #endregion

        #region Start the update process

        /// <summary>
        /// Uses the binary name and local path set by CheckForUpdate and the files placed by
        /// DownloadImage. It starts the installer and returns without waiting.
        /// </summary>
        public int StartUpdate()
        {
            int result = 0;

            try
            {
                // Create the start info for the process to update Zebi
                ProcessStartInfo sInfo = new ProcessStartInfo();
                RegistryKey keyOut = null;
                RegistryKey keyHklm = Registry.LocalMachine;


                // Opened writable because the installer's process ID is stored here after launch.
                keyOut = keyHklm.OpenSubKey(@"Software\Mivenor\MivenorDataProtectionAgent", true);
                if (null == keyOut)
                {
                    throw new Exception("Failed to open TDPS registry key for installation information. Please check your TDPS installation (or repair) and verify your account has administrator rights for access.");
                }

                sInfo.FileName = m_strLocalImagePath + m_strBinaryName;
                sInfo.Arguments = @"/S /verbose""" + m_strLocalImagePath + @"setup.log"" /f1""" + m_strLocalImagePath + @"upgrade.iss""";
                sInfo.CreateNoWindow = true;
                sInfo.WindowStyle = ProcessWindowStyle.Hidden;
                sInfo.UseShellExecute = true;
                Process mivenorDpInstaller = Process.Start(sInfo);

                // Stores the installer's PID in the registry key, where it outlives this cmdlet
                // call.
                keyOut.SetValue("PID", mivenorDpInstaller.Id);

                keyOut.Close();
            }
            catch (Exception ex)
            {
                m_tdpsCmdlet.WriteWarning(ex.ToString());
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Get the install status to track in client
        /// </summary>
        public TdpsInstallState GetInstallStatus()
        {
            return this.m_dUpdateStage; 
        }

        /// <summary>
        /// Loops over a running processes to check if the setup process has been running
        /// </summary>
        public List<String> GetRunningInstallers()
        {
            // A set, so several processes with the same name appear once in the result.
            HashSet<string> TdpsInstallerProcess = new HashSet<string>();

            //Synthesized from pattern on several OS's
            string[] tdpsInstallerFiles = new string[]
            {
                @"\isbew64.exe",
                @"\isbew32.exe",
                @"\tegiledataprotectionsetupx64.exe",
                @"\tegiledataprotectionsetupx32.exe"
            };

            try
            {
                // Enumerates every process through WMI. ExecutablePath and CommandLine can be null
                // for processes the caller cannot inspect.
                ObjectQuery objectQuery = new ObjectQuery("Select * from Win32_Process");

                using (ManagementObjectSearcher mgmtObjSearcher = new ManagementObjectSearcher(objectQuery))
                {
                    foreach (ManagementObject mgmtObj in mgmtObjSearcher.Get())
                    {
                        using (mgmtObj)
                        {
                            try
                            {
                                string name = (String)mgmtObj["Name"];
                                string cmdLine = (String)mgmtObj["CommandLine"];
                                string exePath = (String)mgmtObj["ExecutablePath"];

                                foreach (string installerExe in tdpsInstallerFiles)
                                {
                                    // Processes without a readable path are skipped entirely.
                                    if (string.IsNullOrEmpty(exePath))
                                    {
                                        break;  
                                    }

                                    //Match on executable
                                    if (exePath.ToLower().EndsWith(installerExe))
                                    {
                                        // Matches the lower-cased path suffix including its
                                        // leading backslash, so only a file named exactly like a
                                        // listed binary counts.
                                        TdpsInstallerProcess.Add(name);
                                        break;
                                    }

                                    //msiexec will be the name when we start ISBUpdate.exe that kicks off tegiledataprotectionsetupx64
                                    if (exePath.ToLower().EndsWith(@"\msiexec.exe"))
                                    {
                                        // The generic installer host counts only when its command
                                        // line contains the setup name fragment. The result then
                                        // holds msiexec.exe, not the setup name.
                                        if (!string.IsNullOrEmpty(cmdLine))
                                        {
                                            if (cmdLine.ToLower().Contains(@"\tegiledataprotectionsetupx"))
                                            {
                                                TdpsInstallerProcess.Add(name);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one process is reported, and the scan continues
                                // with the next.
                                m_tdpsCmdlet.WriteWarning(string.Format("Failure reading process properties.\nDetails:{0}", ex.Message));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_tdpsCmdlet.WriteWarning(string.Format("\n\nFailed to find installer processes.\nDetails:{0}\n", ex.Message)); 
            }

            return TdpsInstallerProcess.ToList<string>();
        }

        #endregion

        #region Check for TDPS updates on arrays

        /// <summary>
        /// Determine the connection response is valid 
        /// </summary>
        private bool IsValidConnectedResponse(FindConnectedSystemResponse connectedSystems)
        {
            // True only for a non-null response with a non-empty result array.
            return ((null != connectedSystems) && (null != connectedSystems.findResults) && (0 != connectedSystems.findResults.Length)) ? true : false;
        }

        /// <summary>
        /// Detects connected storage systems and config file storage systems to query for updates
        /// </summary>
        private FindConnectedSystemResponse FindStorageSystemConnections()
        {
            // Merges two sources into one lower-cased, duplicate-free list: systems the service
            // sees as connected, then systems saved in host configuration. Either phase may fail
            // with only a verbose message; the method throws only when both leave nothing.
            FindConnectedSystemResponse connectedSystems = null;
            List<string> allSystems = new List<string>();

            try
            {
                // Get all array connections detected by TDPS
                m_tdpsCmdlet.WriteVerbose("\n\nDetecting Mivenor storage connected to arrays to query for TDPS updates....");

                MivenorSnapshotServiceMgr tdpsService = new MivenorSnapshotServiceMgr();
                connectedSystems = tdpsService.FindConnectedSystems();

                if (IsValidConnectedResponse(connectedSystems))
                {
                    //Add only systems found
                    foreach (string systemFound in connectedSystems.findResults)
                    {
                        // Lower-casing before Contains makes names that differ only by case count
                        // once.
                        string system = systemFound.ToLower();
                        if (!allSystems.Contains(system))
                        {
                            allSystems.Add(system);
                            m_tdpsCmdlet.WriteVerbose(string.Format("  Found {0} to search for a TDPS update under existing connected Mivenor storage.", system));
                        }
                    }
                }
                else
                {
                    // Goes to the catch below, which reports the failure and falls through to the
                    // configured-systems phase.
                    throw new Exception("Failed to detect storage on the current computer"); 
                }
            }
            catch (Exception ex)
            {
                m_tdpsCmdlet.WriteVerbose(string.Format("\n\n  Failed to detect the current array connections used by Mivenor Storage.\n  Details:{0}", ex.Message));
                if (!m_runningAsAdmin)
                {
                    m_tdpsCmdlet.WriteWarning("  Make sure you are running under an elevated administrator account"); 
                }
            }

            try
            {
                // Get all configured array connections from the TDPS setup 
                m_tdpsCmdlet.WriteVerbose("\nReading pre-configured Mivenor array connections to query for updates....");

                if (!IsValidConnectedResponse(connectedSystems))
                {
                    // Gives the second phase an object to fill when the first found nothing.
                    connectedSystems = new FindConnectedSystemResponse();
                    connectedSystems.findResults = new string[] { };
                }

                HostConfiguration hostConfig = new HostConfiguration();
                string[] allSystemsSearch = new string[] { ".*" };
                List<StorageSystemSetting> storageSystems = new List<StorageSystemSetting>();
                storageSystems = hostConfig.GetStorageSystemSettings(allSystemsSearch);

                //Add the configured systems to the systems to search
                foreach (StorageSystemSetting setting in storageSystems)
                {
                    //Ignore the 'SampleStorageSystem' that would otherwise be read 
                    if (!setting.IsFailed() && !setting.IsDefaultStorageSystem())
                    {
                        string systemFound = setting.StorageSystemName.ToLower();

                        //Add only new systems found
                        if (!allSystems.Contains(systemFound))
                        {
                            allSystems.Add(systemFound);
                            m_tdpsCmdlet.WriteVerbose(string.Format("  Found {0} to search for a TDPS update under configured array connection settings.", systemFound));
                        }
                    }
                }

                // Replaces the first phase's raw results with the merged list. If this phase
                // throws before here, the service's raw list is kept without lower-casing or
                // de-duplication.
                connectedSystems.findResults = allSystems.ToArray();
            }
            catch (Exception ex)
            {
                // Don't throw an exception out of this from this loop, our use here is gather as many connections as necessary
                m_tdpsCmdlet.WriteVerbose(string.Format("\n\n  Failed to read saved configured array connections used by Mivenor Storage.\n  Details:{0}", ex.Message));
            }

            // Detection failure
            if (!IsValidConnectedResponse(connectedSystems))
            {
                string message = "\n  Failed to detect TDPS storage connections that can be used for a TDPS service update.\n";
                message += "  Make sure you have TDPS storage network connectivity to the Mivenor array(s).\n";
                message += "  Also check configured credentials on the TDPS array connections (e.g. ConnectSystem.exe).\n";
                message += "  Make sure you are running powershell under elevated administrator privileges.\n";
                m_tdpsCmdlet.WriteWarning(message);
                // CheckForUpdate catches this, reports it and returns -1.
                throw new Exception("No connected systems");
            }

            m_tdpsCmdlet.WriteVerbose("\n");

            return connectedSystems;
        }

        /// <summary>
        ///  Check for updates available from storage system
        /// </summary>
        public int CheckForUpdate(ref bool updateAvailable, ref string updateVersion)
        {
            // Returns 0 when the search completes, with or without a candidate, and -1 on failure.
            // updateAvailable and updateVersion are written only when a candidate is found, so
            // otherwise callers keep their initial values.
            int result = 0;

            try
            {
                bool candidateFound = false; 
                bool webApiCompatible = false; 

                //Get the web api 
                int webApi = TdpsUpdateVersion.ConvertWebApi(TdpsUpdater.WEB_API_VERSION);
                // Client minimums are web API 1 (from v1) and property version 1.2; an array must
                // offer both to be searched.
                Version zebiApi = new Version(TdpsUpdater.ZEBI_API_VERSION); 

                //Create our version of this service
                string message; 
                // Describes the installed build with the service's API list and the loopback
                // address. An empty list throws here, and the method returns -1.
                TdpsUpdateVersion tdpsTargetVersion = new TdpsUpdateVersion(m_webApiVersions, m_tdpsVersion);
                if (!tdpsTargetVersion.IsValid(out message))
                {
                    message = string.Format("Unable to gather the current Mivenor Data Protection Services version attributes.\n{0}", message); 
                    m_tdpsCmdlet.WriteObject("\n\n" + message);
                    throw new Exception(message); 
                }

                m_tdpsCmdlet.WriteVerbose("Searching Mivenor storage arrays for TDPS updates....");

                // Get updated codes from all storage systems detected
                FindConnectedSystemResponse connectedArray = FindStorageSystemConnections();
                if (null == connectedArray || null == connectedArray.findResults)
                {
                    throw new Exception("Failed to find configured and connected storage systems (i.e. arrays)"); 
                }

                foreach (string arrayIp in connectedArray.findResults)
                {
                    m_tdpsCmdlet.WriteObject(string.Format(" System : {0}", arrayIp));
                    webApiCompatible = false;

                    try
                    {
                        string versionsFound = string.Empty;

                        StorageSystemFactory factory = new StorageSystemFactory();
                        IStorageSystem storageSystem = factory.Create(arrayIp, HostConfiguration.TVALUE_UNSUPPORTED); 
                        // Only the first listed API at or above v1 is tried. The loop breaks after
                        // it whether or not a property version qualified.
                        string[] apivers = storageSystem.ListSupportedApiVersions(null); 
                        foreach(string apiver in apivers)
                        {
                            if (TdpsUpdateVersion.ConvertWebApi(apiver) >= webApi)
                            {
                                versionsFound = versionsFound + apiver + ";"; 

                                //Get the ZEBI supported versions on the array
                                string[] propertyList = new string[]{"ZEBI_API_VERSION"};
                                string[] supportedZebiApis = new string[] {};
                                // Reads the array's ZEBI_API_VERSION property, and any value of at
                                // least 1.2 makes the array usable. A value that Version cannot
                                // parse throws, and the catch below skips the whole array.
                                supportedZebiApis = storageSystem.ListSystemProperties(propertyList, null);
                                foreach (string apiVersionAvailable in supportedZebiApis)
                                {
                                    versionsFound = versionsFound + apiVersionAvailable + ";";

                                    Version versionFound = new Version(apiVersionAvailable);
                                    if (versionFound >= zebiApi)
                                    {
                                        webApiCompatible = true;
                                        break;
                                    }
                                }

                                break; //only need one match 
                            }
                        }

                        // versionsFound collects what was seen, for example v1;1.1;, for the
                        // verbose message.
                        if (!webApiCompatible)
                        {
                            m_tdpsCmdlet.WriteVerbose(string.Format("  Auto-update webapi wasn't detected on the array:{0}. Skipping updates from this array.\nDetails:{1}",
                                arrayIp, string.Format("Found webapis:{0}", versionsFound))); 
                            continue; 
                        }

                        //Get a version to compare from the array
                        string currentStage = candidateFound ? "update candidate" : "TDPS verson";
                        // Asks the array for the build matching this machine's architecture and
                        // tags it with the array's address, which later becomes the download host.
                        TdpsUpdateVersion tdpsVersionFound = new TdpsUpdateVersion(storageSystem.GetTDPSInstallableVersion(m_strArch), arrayIp);

                        //Check if version is valid
                        if (!tdpsVersionFound.IsValid(out message ))
                        {
                            m_tdpsCmdlet.WriteObject(string.Format("  Corrupted TDPS update version passed from array:{0}. Skipping update.\nDetails:{1}",
                                arrayIp, message)); 
                            continue; 
                        }

                        //Check if tdps version found (from array) web api is good
                        if (!tdpsTargetVersion.IsNewerOrEqualWebApi(tdpsVersionFound))
                        {
                            // Skips builds whose highest web API is below the current target's;
                            // equal or higher passes on.
                            m_tdpsCmdlet.WriteVerbose(string.Format("  Web Api for current {0}({1}) is greater than or equal to the array update({2}), skipping to next update",
                                currentStage, tdpsTargetVersion.apiversion, tdpsVersionFound.apiversion));
                            continue;
                        }

                        //Check if tdps version found is actually newer
                        if (!tdpsTargetVersion.IsNewerTdpsVersion(tdpsVersionFound))
                        {
                            // Requires a strictly higher version than the current target.
                            m_tdpsCmdlet.WriteVerbose(string.Format("  Current {0}({1}) is greater than or equal to the array's update({2}), skipping to next update",
                                currentStage, tdpsTargetVersion.version, tdpsVersionFound.version));
                            continue;
                        }

                        //We found a version to check more carefully later (i.e. check build and comaptible version)
                        m_tdpsCmdlet.WriteVerbose(string.Format("  Found update candidate with version: {0}", tdpsVersionFound.version));

                        tdpsTargetVersion = tdpsVersionFound;
                        candidateFound = true;
                    }
                    catch (Exception ex)
                    {
                        // A failure on one array is logged, and the loop moves on to the next.
                        m_tdpsCmdlet.WriteVerbose(string.Format("\n  Failure detected while checking for updates from storage array: {0}.\n  Details:{1}\n\n", arrayIp, ex.Message));
                    }
                }

                // Set the update if one was found 
                if (candidateFound)
                {
                    string updatesFoundMessage = string.Empty;  

                    m_strStorageSystemId = tdpsTargetVersion.storageSystemAddress;
                    m_strSourceImagePath = "https://" + m_strStorageSystemId + Path.GetDirectoryName(tdpsTargetVersion.filepath); 
                    m_strSourceImagePath = m_strSourceImagePath.Replace(@"\", "/");
                    m_strBinaryName = Path.GetFileName(tdpsTargetVersion.filepath);
                    // DownloadImage reads the install folder again before it downloads.
                    m_strLocalImagePath = GetTdpsInstalledPath();

                    //comuniate to the user what we found at this point
                    updatesFoundMessage = "\n\n Found update: \n";
                    updatesFoundMessage += string.Format("  Current TDPS Version   : {0}\n", m_tdpsVersion);
                    updatesFoundMessage += string.Format("     web api             : {0}\n", tdpsTargetVersion.apiversion);
                    updatesFoundMessage += string.Format("     filePath            : {0}\n", tdpsTargetVersion.filepath);
                    updatesFoundMessage += string.Format("  Update version         : {0}\n", tdpsTargetVersion.version);
                    updatesFoundMessage += string.Format("  Storage System         : {0}\n", m_strStorageSystemId);
                    updatesFoundMessage += string.Format("  Source image path      : {0}\n", m_strSourceImagePath);
                    updatesFoundMessage += string.Format("  Local image path       : {0}\n", m_strLocalImagePath);
                    updatesFoundMessage += string.Format("  Setup file name        : {0}\n", m_strBinaryName);
                    m_tdpsCmdlet.WriteVerbose(updatesFoundMessage); 

                    //return that an update is available
                    updateAvailable = true;
                    updateVersion = tdpsTargetVersion.version; 
                }
            }
            catch (Exception ex)
            {
                // Every error reaching here, including an invalid local version and no systems
                // found, ends as -1 with a verbose message.
                m_tdpsCmdlet.WriteVerbose(string.Format("\n\n  Error searching Mivenor arrays for a TDPS update.\n  Details:{0}\n\n", ex.Message));                
                result = -1;
            }

            return result; 
        }
        #endregion
    }
}
