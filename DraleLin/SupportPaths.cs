/*
 * Holds one run's support paths and names as public fields, all set to empty strings so none is
 * null before assignment. The capture steps build script and archive paths from basePath,
 * basePathDir and runDirectory.
 */
using System;
using System.Management;
using Microsoft.Win32;


namespace DraleLin
{
    /// <summary>
    /// Full paths for support logging
    /// </summary>
    public class SupportPaths
    {
        public string basePath = String.Empty;
        public string basePathDir = String.Empty;
        public string basePrefix = String.Empty;
        public string runDirectory = string.Empty;
        public string tempDirectory = string.Empty;
        /// <summary>
        /// Read once, when the object is created.
        /// </summary>
        public string hostMachine = Environment.MachineName;
        public string userName = Environment.UserName;

        // DVT: default-settings
        public TdpsFeatures features = new TdpsFeatures();
    }

}
