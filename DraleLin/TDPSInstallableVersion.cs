/*
 * Holds one installable update's version, API version, file path, flag and reserved text, together
 * with the status and error of the command that fetched it. The copy constructor and Initialize
 * copy the descriptive fields, and SetError marks the result as failed.
 */
#pragma warning disable 1591

using System;

namespace DraleLin
{
    public class TDPSInstallableVersion
    {
        public ZebiCmdStatus commandStatus;
        public ZebiExceptionJson commandException;
        public String version;
        public String apiversion;
        public String filepath;
        public int flag;
        public String reserved;

        public TDPSInstallableVersion(TDPSInstallableVersion versionIn)
        {
            Initialize(versionIn);
        }

        public TDPSInstallableVersion()
        {
            version = String.Empty;
            apiversion = String.Empty;
            filepath = String.Empty;
            flag = 0;
            reserved = String.Empty;
        }

        /// <summary>
        /// Copies only the five descriptive fields and leaves commandStatus and commandException as
        /// they are. A null versionIn throws a NullReferenceException.
        /// </summary>
        public void Initialize(TDPSInstallableVersion versionIn)
        {
            version     = versionIn.version;
            apiversion  = versionIn.apiversion;
            filepath    = versionIn.filepath;
            flag        = versionIn.flag;
            reserved    = versionIn.reserved;
        }

        /// <summary>
        /// When ex is null, the error keeps the default "Unknown error" message.
        /// </summary>
        public void SetError(Exception ex)
        {
            commandStatus = ZebiCmdStatus.ZebiFail;
            commandException = new ZebiExceptionJson();
            if (null != ex)
            {
                commandException = new ZebiExceptionJson(ex.Message);
            }
        }
    }
}
