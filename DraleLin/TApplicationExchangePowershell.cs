/*
 * Extends the generic PowerShell session with Exchange support: it records the installed Exchange
 * version from the store service's executable and, for major version 8, opens a runspace with the
 * Exchange admin snap-in loaded. IsInitialized treats the -1 version markers and a null runspace
 * or invoker as not ready, so callers check it after InitializeRunSpace instead of relying on the
 * bool that method returns.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace DraleLin
{
    public class TApplicationExchangePowershell: TPowershell
    {
        /// <summary>
        /// Both start at -1, meaning not yet read; InitializeRunSpace overwrites them from the
        /// store executable's file version.
        /// </summary>
        public int majorVersionExchange;
        public int minorVersionExchange;
        public String exchangeServerSvcImagePath;

        private String powershellUri;
        private Uri serverUri;

        public TApplicationExchangePowershell()
        {
            bool retValue = false;
            try
            {
                majorVersionExchange = -1;
                minorVersionExchange = -1;
                powershellUri = string.Empty;
                serverUri = null;
                exchangeServerSvcImagePath = string.Empty;
                // retValue turns true only after every assignment has run; otherwise the finally
                // calls Dispose, which resets the base session.
                retValue = true;
            }
            finally
            {
                if (!retValue) 
                {
                    Dispose(true);
                };
            }
        }

        public static bool IsInitialized(TApplicationExchangePowershell powershell)
        {
            if (null == powershell)
            {
                return false;
            }

            // All four pieces must be present, the invoker, the runspace and both version numbers
            // other than -1; any missing piece gives false.
            if (null != powershell.invoker && null != powershell.runSpace)
            {
                if (-1 != powershell.majorVersionExchange && -1 != powershell.minorVersionExchange)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The parameterless override always targets the local machine.
        /// </summary>
        public override bool InitializeRunSpace()
        {
            return InitializeRunSpace(Environment.MachineName);
        }

        public virtual bool InitializeRunSpace(String hostMachine)
        {
            Runspace iPowershellRunspace;
            RunspaceConfiguration iPowershellRunspaceConfig;
            int version;

            bool success = false; 
            PSSnapInException pPsException = null;
            // A completed setup is reused as is. The invoker a failed setup's version query left
            // behind does not count.
            if (IsInitialized(this))
            {
                return true;
            }

            int powershellMajorVersion = 0;
            int minorVersion = 0;
            PSSnapInInfo psInfo = null;
            try
            {
                // Only the major part is used below. If the query fails it stays at the default of
                // 1.
                this.GetPowershellVersion(ref powershellMajorVersion, ref minorVersion);

                // 8 is only a starting value; GetInstalledExchangeVersion replaces it or fails,
                // and failure throws here.
                version = 8;
                minorVersion = 0;
                if (!TApplicationExchange.GetInstalledExchangeVersion(ref version, ref minorVersion))
                {
                    throw new Exception("Failed to get exchange version propably not installed");
                }
                majorVersionExchange = version;
                minorVersionExchange = minorVersion;
                
                // A snap-in runspace is built only when the version is 8; for any other version
                // success is still true, but runSpace stays null, so IsInitialized reports false.
                if (powershellMajorVersion < 2 || version < 14)
                {
                    if (8 == version)
                    {
                        iPowershellRunspaceConfig = RunspaceConfiguration.Create();
                        runSpaceConfig = iPowershellRunspaceConfig;

                        pPsException = null;
                        psInfo = iPowershellRunspaceConfig.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.Admin", out pPsException);

                        // Create a new runspace using the default configuration.
                        iPowershellRunspace = RunspaceFactory.CreateRunspace(runSpaceConfig);
                        runSpace = iPowershellRunspace;

                        // Finished with the initial configuration, so open the Runspace.
                        iPowershellRunspace.Open();

                        // Create an invoker so that we can issue commands easily, in place of the
                        // one the version query made on its own runspace.
                        if (null != invoker)
                        {
                            invoker.Dispose();
                        }
                        invoker = new RunspaceInvoke(runSpace);
                    }
                }

                success = true;
            }
            catch (Exception e)
            {
                // Any failure, including a missing Exchange installation, prints the message and
                // returns false, leaving whatever was already assigned in place.
                Console.WriteLine("Failed to initialize run space: {0}\n", e.Message);
            }

            return success;
        }
    }
}
