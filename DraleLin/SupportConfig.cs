using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace DraleLin
{
    /// <summary>
    /// Configuration and helpers shared by the support console and the support GUI: which
    /// captures run, where the collection goes, console prompts, ticket validation and the
    /// compressed file name.
    /// </summary>
    public static class SupportConfig
    {
        private const string kRegKey_Cluster = @"Cluster";
        private const string kRegKey_ClusterResources = @"Cluster\Resources";

        /// <summary>
        /// The data-collecting capture steps. The ticket summary is appended by the callers.
        /// </summary>
        public static void GetStateCaptures(ref List<ICaptureState> captures)
        {
            captures.Add(new CaptureSystemState());
            captures.Add(new CaptureModuleVersions());
            captures.Add(new CaptureInstallerState());
            captures.Add(new CaptureNetworkState());
            captures.Add(new CaptureFirewallState());
            captures.Add(new CaptureIscsiState());
            captures.Add(new CaptureMpioState());
            captures.Add(new CaptureSmbState());
            captures.Add(new CaptureTaskState());
            captures.Add(new CaptureEventlog());
            captures.Add(new CaptureVolumeShadowCopyState());
            captures.Add(new CaptureClusterState());
            captures.Add(new CaptureTdpsState());
        }

        /// <summary>
        /// The product folder is the folder of the Data Protection service image. The collection
        /// goes to its "support" folder, each file named from the host name.
        /// </summary>
        public static void GetSupportDirectory(ref SupportPaths paths)
        {
            string imagePath = GetTdpaServiceImagePath();
            if (string.IsNullOrWhiteSpace(imagePath))
            {
                throw new Exception("Failed to retrieve the Data Protection Services Path. Please run repair and-or verify that the product is properly installed.");
            }
            paths.runDirectory = Path.GetDirectoryName(imagePath);
            paths.tempDirectory = Path.GetTempPath();
            paths.basePathDir = Path.Combine(paths.runDirectory, "support");
            Directory.CreateDirectory(paths.basePathDir);
            paths.basePrefix = paths.hostMachine;
            paths.basePath = Path.Combine(paths.basePathDir, paths.basePrefix);
        }

        /// <summary>
        /// Null when the version cannot be read; with display the details or the failure are
        /// printed.
        /// </summary>
        public static FileVersionInfo GetImageFileVersion(string path, bool display)
        {
            FileVersionInfo info = Module1.GetFileVersionInfo(path);
            if (display)
            {
                Console.WriteLine(null == info ? string.Format("Unable to read the version information of file: {0}", path) : info.ToString());
            }
            return info;
        }

        /// <summary>
        /// Prints each resource the cluster service records for this node (HKLM\Cluster\Resources),
        /// with its values.
        /// </summary>
        public static void GetClusterResources()
        {
            using (RegistryKey resources = Registry.LocalMachine.OpenSubKey(kRegKey_ClusterResources))
            {
                if (null == resources)
                {
                    Console.WriteLine("This host is not a cluster node, no cluster resources found.");
                    return;
                }
                foreach (string resourceId in resources.GetSubKeyNames())
                {
                    using (RegistryKey resource = resources.OpenSubKey(resourceId))
                    {
                        Console.WriteLine("Resource: {0}", resourceId);
                        foreach (string valueName in resource.GetValueNames())
                        {
                            // A list (REG_MULTI_SZ) prints its strings, a binary value its bytes in hex.
                            object value = resource.GetValue(valueName);
                            string[] list = value as string[];
                            byte[] bytes = value as byte[];
                            Console.WriteLine("  {0}: {1}", valueName, null != list ? string.Join(", ", list) : null != bytes ? Module1.BytesToHexString(bytes) : value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Data Protection service image path, without quotes or arguments.
        /// </summary>
        public static string GetTdpaServiceImagePath()
        {
            string imagePath = Registry.GetValue(SupConst.kRegKey_HklmTdpaService, "ImagePath", string.Empty) as string;
            if (string.IsNullOrEmpty(imagePath))
            {
                return string.Empty;
            }
            imagePath = imagePath.Trim();
            if (imagePath.StartsWith("\""))
            {
                int end = imagePath.IndexOf('"', 1);
                return end < 0 ? imagePath.Substring(1) : imagePath.Substring(1, end - 1);
            }
            return imagePath;
        }

        /// <summary>
        /// Prompts until an accepted answer is typed, ignoring case. A one-letter answer comes
        /// back as its long form (YES, NO, QUIT, SKIP). DIGITS accepts a number, "*" any text and
        /// "" an empty line; those come back as typed.
        /// </summary>
        public static string ReadConsole(string[] accepted, string prompt)
        {
            List<string> answers = new List<string>(accepted);
            string[] longForms = new string[] { "YES", "NO", "QUIT", "SKIP" };
            while (true)
            {
                Console.Write(prompt);
                string line = Console.ReadLine();
                if (null == line)
                {
                    throw new Exception("No more console input, the support operation is canceled");
                }
                string answer = line.Trim();
                string upper = answer.ToUpperInvariant();
                if (upper.Length > 0 && answers.Contains(upper))
                {
                    foreach (string longForm in longForms)
                    {
                        if (upper == longForm.Substring(0, 1))
                        {
                            return longForm;
                        }
                    }
                    return upper;
                }
                if (answers.Contains("DIGITS") && Regex.IsMatch(answer, "^[0-9]+$"))
                {
                    return answer;
                }
                if ((answer.Length > 0 && answers.Contains("*")) || (answer.Length == 0 && answers.Contains("")))
                {
                    return answer;
                }
                Console.WriteLine("  Invalid answer: '{0}', please try again.", answer);
            }
        }

        /// <summary>
        /// A QUIT answer cancels the operation. The ticket must be a number. From user input the
        /// company name is required and the company and problem tags are made from the name and the
        /// description; otherwise the tags parsed from a compressed file name are checked.
        /// </summary>
        public static bool IsValidCustomerTicket(ref SupportOpContext opContext, bool fromUserInput = true)
        {
            if ("QUIT" == opContext.supportTicket || "QUIT" == opContext.companyName || "QUIT" == opContext.problemDescription)
            {
                throw new Exception("User has canceled the support operation");
            }

            int ticket;
            if (!int.TryParse(opContext.supportTicket, NumberStyles.None, CultureInfo.InvariantCulture, out ticket))
            {
                opContext.progress.ShowProgressMessage(string.Format("Invalid customer support ticket number: '{0}'", opContext.supportTicket));
                return false;
            }

            if (fromUserInput)
            {
                opContext.companyTag = MakeTag(opContext.companyName);
                opContext.problemTag = MakeTag(opContext.problemDescription);
            }

            if (string.IsNullOrEmpty(opContext.companyTag))
            {
                opContext.progress.ShowProgressMessage(string.Format("Invalid company name: '{0}'", opContext.companyName));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads {companyTag}_{ticket}_{time}_{host}_{problemTag}.zip back into the context and the
        /// time stamp. False when the name has another form.
        /// </summary>
        public static bool ParseCompressedFile(ref SupportOpContext opContext, ref DateTime timeStamp)
        {
            string name = opContext.compressedFileName;
            if (string.IsNullOrEmpty(name))
            {
                name = Path.GetFileName(opContext.compressedFilePath);
            }
            if (string.IsNullOrEmpty(name) || !name.EndsWith(SupConst.kCompressExtension, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            string[] parts = Path.GetFileNameWithoutExtension(name).Split('_');
            DateTime time;
            if (parts.Length < 5 || !DateTime.TryParseExact(parts[2], SupConst.kTimeFmt_YmdHms, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                return false;
            }

            opContext.compressedFileName = name;
            opContext.companyTag = parts[0];
            opContext.supportTicket = parts[1];
            opContext.hostMachineTag = string.Join("_", parts, 3, parts.Length - 4);
            opContext.problemTag = parts[parts.Length - 1];
            timeStamp = time;
            return true;
        }

        public static string GenerateTimeTag()
        {
            return DateTime.Now.ToString(SupConst.kTimeFmt_YmdHms);
        }

        public static void ShowProgressTaskStart(ref ISupportProgress progress, string description)
        {
            progress.ShowProgressMessage("");
            progress.ShowProgressMessage(string.Format("--- {0} ---", description));
            progress.StepProgressBar(1);
        }

        /// <summary>
        /// Removes what the collection left in the folder. Compressed files stay, since the upload
        /// runs after the cleanup; with removeDirectory an emptied folder goes too.
        /// </summary>
        public static void CleanupDirectory(ref SupportOpContext opContext, string directory, bool removeDirectory)
        {
            foreach (string subDirectory in Directory.GetDirectories(directory))
            {
                Directory.Delete(subDirectory, true);
            }
            foreach (string file in Directory.GetFiles(directory))
            {
                if (!file.EndsWith(SupConst.kCompressExtension, StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete(file);
                }
            }
            if (removeDirectory && 0 == Directory.GetFileSystemEntries(directory).Length)
            {
                Directory.Delete(directory);
            }
        }

        /// <summary>
        /// A cluster node holds the cluster service's configuration under HKLM\Cluster.
        /// </summary>
        public static bool IsClusterNode()
        {
            using (RegistryKey cluster = Registry.LocalMachine.OpenSubKey(kRegKey_Cluster))
            {
                return null != cluster;
            }
        }

        /// <summary>
        /// Cluster shared volumes are on when the cluster's EnableSharedVolumes value is 1.
        /// </summary>
        public static bool IsCsvsEnabled()
        {
            using (RegistryKey cluster = Registry.LocalMachine.OpenSubKey(kRegKey_Cluster))
            {
                return null != cluster && 1 == Convert.ToInt32(cluster.GetValue("EnableSharedVolumes", 0));
            }
        }

        /// <summary>
        /// Windows Server 2008 R2 is Windows version 6.1.
        /// </summary>
        public static bool IsWindows2008r2OrBefore()
        {
            OperatingSystem os = Environment.OSVersion;
            return PlatformID.Win32NT == os.Platform && os.Version < new Version(6, 2);
        }

        /// <summary>
        /// A file name tag: runs of anything but letters and digits become one '-'.
        /// </summary>
        private static string MakeTag(string text)
        {
            return Regex.Replace(text ?? string.Empty, "[^A-Za-z0-9]+", "-").Trim('-');
        }
    }
}
