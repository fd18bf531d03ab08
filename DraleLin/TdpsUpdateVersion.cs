/*
 * Describes one installable build: its version, the web API names it supports and the storage
 * system address it came from. Instances are checked with CheckValid or IsValid and then compared,
 * through ConvertWebApi, by highest web API number, by a shared API number, or by version string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraleLin
{
    /// <summary>
    /// Mivenor Zebi installable params from server 
    /// </summary>
    class TdpsUpdateVersion : TDPSInstallableVersion
    {
        /// <summary>
        /// Each entry is one prefix character followed by a decimal number, such as v1.
        /// </summary>
        private List<string> webApiVersions = new List<string>();
        public string storageSystemAddress = string.Empty; 

        public TdpsUpdateVersion(TDPSInstallableVersion versionIn, string storageSystemAddressIn)
        {
            Initialize(versionIn, storageSystemAddressIn); 
        }

        /// <summary>
        /// Builds the local side of a comparison with the loopback address; the first entry becomes
        /// apiversion, so an empty list throws before anything is set.
        /// </summary>
        public TdpsUpdateVersion(List<string> webApiVersionsIn, string tdpsVersionIn)
        {
            TDPSInstallableVersion version = new TDPSInstallableVersion();
            version.version = tdpsVersionIn;
            version.apiversion = webApiVersionsIn[0]; 
            Initialize(version, "127.0.0.1");
            // Replaces the list that Initialize just filled, so it ends up holding exactly the
            // given entries.
            webApiVersions = new List<string>(webApiVersionsIn);
        }

        private void Initialize(TDPSInstallableVersion versionIn, string storageSystemAddressIn)
        {
            storageSystemAddress = storageSystemAddressIn;

            if (!string.IsNullOrEmpty(versionIn.apiversion))
            {
                webApiVersions.Add(versionIn.apiversion);
            }

            //Get parent attributes
            base.Initialize(versionIn); 
        }

        /// <summary>
        /// Check if this version is valid
        /// </summary>
        public void CheckValid()
        {
            //try to parse version triplet
	        //Check if api is valid
		    try
		    {
                // Runs first, so a bad apiversion fails before the other checks; Version needs two
                // to four numeric parts, so 1 throws while 1.2 passes.
                ConvertWebApi(apiversion);
                Version v = new Version(version);
                if (null == webApiVersions || 0 >= webApiVersions.Count)
		        {
			        throw new Exception("Invalid empty web api version list "); 
		        }
                if (string.IsNullOrEmpty(storageSystemAddress))
                {
                    throw new Exception("Invalid empty storage system address detected");
                }
            }
		    catch(Exception ex)
		    {
			    throw new Exception(string.Format("Invalid TDPS update version attributes detected. {0}", ex.Message)); 
		    }
        }

        /// <summary>
        /// Wrapper to check validity without throwing
        /// </summary>
        internal bool IsValid(out string msg)
        {
            msg = string.Empty;
	        bool isValid = false; 
	        try
	        {
		        CheckValid();
		        isValid = true; 
	        }
	        catch(Exception ex)
	        {
                msg = ex.Message;  
		        isValid = false; 
	        }
	        return isValid; 
        }

        /// <summary>
        /// Convert web api version number from a string (e.g. 'v1') to a decimal number (e.g. 1)
        /// </summary>
        internal static int ConvertWebApi(string webApiVersionIn)
        {
            // Drops exactly one leading character: v1 gives 1 and v12 gives 12, while 1 leaves an
            // empty string and null throws, so both raise an exception.
            string apiVersion = webApiVersionIn.Substring(1);
            return Convert.ToInt32(apiVersion, 10);
        }

        /// <summary>
        /// Assume highest web api is latest/greatest
        /// </summary>
        internal int GetHighestWebApi()
        {
            // Stays -1 for an empty list, so a side without API versions ranks below any side that
            // has one.
            int webApi = -1; 
            foreach(string item in webApiVersions)
            {
                int newApi = ConvertWebApi(item); 
                if (newApi > webApi)
                {
                    webApi = newApi; 
                }
            }
            return webApi;
        }

        internal bool IsNewerOrEqualWebApi(TdpsUpdateVersion versionIn)
        {
            bool retVal = false;
            int highestApi = GetHighestWebApi();
            int incomingHighestApi = versionIn.GetHighestWebApi();
            // Ours {v1} and incoming {v1, v2} give 2 >= 1, true; equal highest values also pass.
            retVal = incomingHighestApi >= highestApi ? true : false;
            return retVal;
	    }

        internal bool IsCompatibleWebApi(TdpsUpdateVersion versionIn)
        {
            foreach (string apiVersionFull in webApiVersions)
            {
                foreach (string incomingApiVersionFull in versionIn.webApiVersions)
                {
                    // Compares numbers, not strings, and one matching pair anywhere is enough.
                    if (ConvertWebApi(incomingApiVersionFull) == ConvertWebApi(apiVersionFull))
                    {
                        return true; 
                    }
                }
            }

            return false; 
        }

        internal bool IsNewerTdpsVersion(TdpsUpdateVersion versionIn)
        {
            Version incomingVersion = new Version(versionIn.version); 
            Version ourVersion = new Version(this.version); 
	        // Strictly newer only. Version treats a missing part as lower, so 2.1.0 is newer than
	        // 2.1.
	        return incomingVersion > ourVersion ? true : false; 
	    }
    }
}
