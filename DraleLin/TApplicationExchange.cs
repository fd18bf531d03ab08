/*
 * Works out, through an Exchange management PowerShell session on the local machine, whether this
 * host belongs to a clustered Exchange mailbox setup and which Exchange version is installed. The
 * static LoadMachinesServer and CheckIsCcrMemberNode each build a throwaway instance, run cmdlets
 * through its TApplicationExchangePowershell and walk the returned objects, matching server and
 * host names against the local machine name without regard to case. The instance methods
 * GetCluster and GetVersion query the server named in exchangeServerName. The installed version
 * comes from the registry: the store service's ImagePath names an executable whose file version
 * gives the major and minor numbers, and the eseutil path is derived from the same directory. Most
 * methods catch every exception and report failure through a return code or a bool instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Management.Automation;
using Microsoft.Win32;


namespace DraleLin
{
    /// <summary>
    /// Holds one Exchange server name and the PowerShell session used to query it; an instance only
    /// exists once that session passes IsInitialized, which the constructor enforces.
    /// </summary>
    public class TApplicationExchange
    {
        /// <summary>
        /// Identity passed to -id or -identity in GetCluster and GetVersion; LoadMachinesServer
        /// replaces it with the clustered mailbox server whose replication hosts include this
        /// machine.
        /// </summary>
        private String exchangeServerName;
        /// <summary>
        /// Local machine name captured at construction; compared without regard to case with
        /// replication host names, and searched for after upper-casing within operational machine
        /// entries.
        /// </summary>
        private String hostMachine;
        private TApplicationExchangePowershell powershell;
        /// <summary>
        /// Set to true only by LoadMachinesServer, when the matched server's ClusteredStorageType
        /// is NonShared; read back through IsMachineMemberOfCcr.
        /// </summary>
        private bool machineMemberOfCcr;


        /// <summary>
        ///  Create a new Exchange.
        /// </summary>
        /// <param name="exchangeServerName">
        /// A valid IP address of Exchange server names
        /// </param>
        public TApplicationExchange(String exchangeServerName)
        {
            this.exchangeServerName = exchangeServerName;
            this.hostMachine = System.Environment.MachineName;
            TApplicationExchangePowershell powershell;
            machineMemberOfCcr = false;

            powershell = new TApplicationExchangePowershell();
            // The session is always built for the local machine, whatever exchangeServerName
            // holds; the bool result is not checked, and IsInitialized below decides whether
            // construction succeeds.
            powershell.InitializeRunSpace(Environment.MachineName);
            this.powershell = powershell;
            // IsInitialized needs a runspace, an invoker and a known Exchange version;
            // InitializeRunSpace opens a runspace only when the installed major version is 8, so
            // construction throws on any other version.
            if (!TApplicationExchangePowershell.IsInitialized(powershell))
            {
                throw new Exception("Failed to initialize the exchange powershell");
            }
        }

        /// <summary>
        /// Get the exchange servers on the current machine
        /// </summary>
        /// <param name="exchangeServer"></param>
        /// <returns></returns>
         public static int LoadMachinesServer(ref TApplicationExchange exchangeServer)
        {
            // Returns 0 and hands back a new instance through exchangeServer when a clustered
            // mailbox server lists this machine among its operational replication hosts. Any
            // exception yields the fixed failure code.
            TApplicationExchange nodeTemp;
            IEnumerator<PSObject> iEnum;
            PSObject internalPsObject;
            IEnumerator<PSObject> serverEnum;
            bool isMailboxServer, isClustered;

            // Powershell member variables
            String nameMember, currentExHostMember, query;
            PSObject objectExchange;
            List<PSObject> mailboxServers;
            Collection<PSObject> psObjectExchange;
            Collection<PSObject> exchangeServers;
            mailboxServers = null;
            String error;
            String member;
            PSObject hostOwningReplication;

            int success;
            // Cleared before the try, so a caller sees null whenever the failure code is returned.
            exchangeServer = null;

            try
            {
                success = 0;
                nodeTemp = null;
                nodeTemp = new TApplicationExchange(String.Empty);
                // Requires Exchange major version 8, the only version for which the session
                // carries the Exchange admin snap-in.
                if (TApplicationExchangePowershell.IsInitialized(nodeTemp.powershell) && 8 == nodeTemp.powershell.majorVersionExchange)
                {
                    objectExchange = null;
                    mailboxServers = new List<PSObject>();
                    exchangeServers = null;
                    query = String.Empty;
                    error = string.Empty;
                    // Step one: list every Exchange server and keep those that are both mailbox
                    // servers and cluster members.
                    if (nodeTemp.powershell.RunCmdLine(ref exchangeServers, ref error, "get-exchangeserver"))
                    {
                        serverEnum = exchangeServers.GetEnumerator();
                        try
                        {
                            while (serverEnum.MoveNext())
                            {
                                internalPsObject = serverEnum.Current;
                                isMailboxServer = false;
                                isClustered = false;
                                try
                                {
                                    // Reading the three properties first makes a missing property
                                    // throw here; that object is then caught below and skipped,
                                    // with both flags still false.
                                    _ = internalPsObject.Properties["Name"].Value;
                                    _ = internalPsObject.Properties["IsMailboxServer"].Value;
                                    _ = internalPsObject.Properties["IsMemberOfCluster"].Value;
                                    // IsMemberOfCluster is compared with "Yes" and IsMailboxServer
                                    // with "True", both ignoring case, so values such as "yes" or
                                    // "TRUE" also count.
                                    if (0 == String.Compare(internalPsObject.Properties["IsMemberOfCluster"].Value.ToString(), "Yes", true))
                                    {
                                        isClustered = true;
                                    }
                                    if (0 == String.Compare(internalPsObject.Properties["IsMailboxServer"].Value.ToString(), "True", true))
                                    {
                                        isMailboxServer = true;
                                    }
                                }
                                catch (Exception e)
                                {
                                    _ = e.Message;
                                }

                                // Only servers that pass both tests go on to the replication-host
                                // check.
                                if (isMailboxServer && isClustered)
                                {
                                    mailboxServers.Add(internalPsObject);
                                }
                            }
                        }
                        finally
                        {
                            serverEnum.Dispose();
                        }

                        // loop for each mail box server and collect 
                        foreach (PSObject iterValue in mailboxServers)
                        {
                            // Step two: for each candidate, ask its clustered status for the
                            // operational replication host names and look for this machine among
                            // them.
                            nameMember = iterValue.Properties["Name"].Value.ToString();
                            bool isReplication = false;
            
                            // for each Mail box server
                            psObjectExchange = null;
                            currentExHostMember = "(get-clusteredmailboxserverstatus -id {0}).OperationalReplicationHostNames";
                            // For a server named MBX1 the query becomes
                            // (get-clusteredmailboxserverstatus -id
                            // MBX1).OperationalReplicationHostNames.
                            query = String.Format(currentExHostMember, nameMember);
                            if (nodeTemp.powershell.RunCmdLine(ref psObjectExchange, ref error, query))
                            {
                                iEnum = psObjectExchange.GetEnumerator();
                                try
                                {
                                    while (iEnum.MoveNext())
                                    {
                                        hostOwningReplication = iEnum.Current;
                                        // this machine is one of the replication hosts
                                        if (0 == String.Compare(hostOwningReplication.ToString(), nodeTemp.hostMachine, true))
                                        {
                                            isReplication = true;
                                            break;
                                        }
                                    }
                                }
                                finally
                                {
                                    iEnum.Dispose();                                      
                                }

                                // Found our CCR CCR node
                                if (isReplication)
                                {
                                    // The machine is a member of the Cluster
                                    objectExchange = iterValue;
                                    // The first matching server wins: its name becomes the
                                    // instance's exchangeServerName, and later candidates are not
                                    // checked.
                                    nodeTemp.exchangeServerName = nameMember;
                                    break;
                                }
                            }
                        }
                    }
                    member = string.Empty;

                    // Step three: read the matched server's ClusteredStorageType; this query
                    // relies on objectExchange having been set in step two.
                    query = String.Format("(get-mailboxServer -id {0}).ClusteredStorageType", objectExchange.Properties["Name"].Value.ToString());
                    // GetCmdLineProperty succeeds only when exactly one object comes back;
                    // otherwise machineMemberOfCcr stays false but the method still returns 0.
                    if (nodeTemp.powershell.GetCmdLineProperty(ref member, ref error, query))
                    {
                        Console.WriteLine("Storage: {0}", member);
                        // Only NonShared, compared ignoring case, marks the machine as a CCR
                        // member.
                        if (0 == String.Compare(member, "NonShared", true))
                        {
                            nodeTemp.machineMemberOfCcr = true;
                        }
                    }

                    exchangeServer = nodeTemp;
                }
                else
                {
                   throw new Exception("Invalid state for loading exchange server need powershell setup");
                }
            }
            catch (Exception except)
            {
                _ = except.Message;
                // Every exception, including one thrown by the constructor above, ends here and
                // returns this fixed failure code instead of propagating.
                success = unchecked((int)(-2147286787L));
            }

            return success;
        }

        /// <summary>
        /// Sets pCcrMemberNode when this machine appears in any clustered mailbox server's
        /// replication host lists or operational machines, and sets pCcrPassiveNode when it appears
        /// among the operational machines without the active quorum owner tag. The flags are only
        /// ever set to true, never cleared, so callers must pass them in as false. Returns 0 once a
        /// match is found, a separate not-found code when none matches, and the fixed failure code
        /// on any exception.
        /// </summary>
        public static int CheckIsCcrMemberNode(ref bool pCcrMemberNode, ref bool pCcrPassiveNode)
        {
            TApplicationExchange nodeTemp = null;
            IEnumerator<PSObject> iEnum;
            PSObject internalPsObject;
            
            string[] iActiveReplicationHosts, iOperationalReplicationHosts, iOperationalMachines ;
            string iActiveReplicationHost, iOperationalReplicationHost, iOperationalMachine;
            String machineToUpper, machineOperationalOwner;
            Exception iException;
            int success = 0;
            
            try 
            {
                nodeTemp = new TApplicationExchange(String.Empty);
                if (TApplicationExchangePowershell.IsInitialized(nodeTemp.powershell) && 8 == nodeTemp.powershell.majorVersionExchange)
                {
                    Collection<PSObject> iPsObjects = null;
                    String error = string.Empty;

                    // Assume no match: this code is returned unless a status object below lists
                    // this machine, and also when the cmdlet fails to run.
                    success = unchecked((int)(-2147023728L));

                    if (nodeTemp.powershell.RunCmdLine(ref iPsObjects, ref error, "Get-ClusteredMailboxServerStatus"))
                    {
                        iEnum = iPsObjects.GetEnumerator();
                        try 
                        {
                            while (iEnum.MoveNext())
                            { 
                                internalPsObject = iEnum.Current;
                                // Each property is cast to string[]; a null value makes its
                                // foreach below throw and a value of another type makes the cast
                                // throw, both ending in the failure code.
                                iActiveReplicationHosts = (string[])internalPsObject.Properties["InUseReplicationHostNames"].Value;
                                iOperationalReplicationHosts = (String[])internalPsObject.Properties["OperationalReplicationHostNames"].Value;
                                iOperationalMachines = (String[])internalPsObject.Properties["OperationalMachines"].Value;

                                foreach (string host in iActiveReplicationHosts)
                                {
                                    iActiveReplicationHost = host;
                                    // Replication host names must equal the machine name in full,
                                    // ignoring case.
                                    if (0 == String.Compare(nodeTemp.hostMachine, iActiveReplicationHost, true))
                                    {
                                        pCcrMemberNode = true;
                                    }
                                }
                                foreach (string host in iOperationalReplicationHosts)
                                {
                                    iOperationalReplicationHost = host;
                                    if (0 == String.Compare(nodeTemp.hostMachine, iOperationalReplicationHost, true))
                                    {
                                        pCcrMemberNode = true;
                                    }
                                }
                                foreach (string host in iOperationalMachines)
                                {
                                    iOperationalMachine = host;
                                    // Operational machine entries are matched by substring after
                                    // upper-casing both sides, so an entry such as "NODE1 <ACTIVE,
                                    // QUORUM OWNER>" matches a host named node1.
                                    machineOperationalOwner = iOperationalMachine.ToUpper();
                                    machineToUpper = nodeTemp.hostMachine.ToUpper();
                                    if (machineOperationalOwner.Contains(machineToUpper))
                                    {
                                        // A matching entry without the <ACTIVE, QUORUM OWNER> tag
                                        // also marks this machine as passive; with the tag it
                                        // counts only as a member.
                                        pCcrMemberNode = true;
                                        // Operational owner
                                        if (!machineOperationalOwner.Contains("<ACTIVE, QUORUM OWNER>"))
                                        {
                                            // Found a passive node in a CCR environment
                                            pCcrPassiveNode = true;
                                        }
                                    }
                                }

                                // if found finish the query
                                if (pCcrMemberNode)
                                {
                                    // Once any status object matches, success stays 0 for the rest
                                    // of the loop, because pCcrMemberNode is never reset.
                                    success = 0;
                                }
                            }
                        }
                        finally
                        {
                            iEnum.Dispose();
                        }
                    }
                }
                else
                {
                    throw new Exception("Invalid state for loading exchange server need powershell setup");
                }
            }
            catch (Exception e)
            {
                iException = e;
                _ = iException.Message;
                success = unchecked((int)(-2147286787L));
            }
            return success;
        }

        /// <summary>
        /// Reports the flag LoadMachinesServer sets; on an instance made directly through the
        /// constructor it is always false.
        /// </summary>
        public bool IsMachineMemberOfCcr()
        {
            return machineMemberOfCcr;
        }

        /// <summary>
        /// Declared unsafe because results are written through raw bool pointers; both must point
        /// to writable bools that stay in place for the call.
        /// </summary>
        public unsafe int GetCluster(bool* pIsClustered, bool* pIsSharedCluster)
        {
            // Reports through the pointers whether exchangeServerName is clustered and whether its
            // storage is shared; both start false. Returns 0 for a non-clustered server, 1 for a
            // clustered one, and the fixed failure code for caught errors, which leave the
            // pointers as set so far.
            String query = null;
            String error;
            PSPropertyInfo processState;
            Exception exception = null;
            Collection<PSObject> operationState;
            String message;
            Collection<PSObject> results = null;

            int local = 1;
            try
            {
                *pIsSharedCluster = false;
                *pIsClustered = false;
                error = string.Empty;
                results = null;
                // If the cmdlet returns no objects, results[0] throws and the catch returns the
                // failure code.
                query = String.Format("get-exchangeServer -id {0}", exchangeServerName);
                if (!powershell.RunCmdLine(ref results, ref error, query))
                {
                    message = String.Format("Unable to get exchange server {0} error:{1}", exchangeServerName, error);
                    throw new Exception(message);
                }

                // was the exchange server member of a cluster ?
                if (0 != String.Compare(results[0].Properties["IsMemberOfCluster"].Value.ToString(), "Yes", true))
                {
                    // Not a clustered Exchange server
                    return 0;
                }

                *pIsClustered = true;

                // if clustered get the whether clustered ccr or scc
                operationState = null;
                // This second query runs only for clustered servers; its ClusteredStorageType
                // decides between shared and non-shared storage.
                query = String.Format("Get-Mailboxserver -Identity {0}", exchangeServerName);
                if (!powershell.RunCmdLine(ref operationState, ref error, query))
                {
                    message = String.Format("Failed To get the exchange cluster (mailbox server) attributes: {0}", error);
                    throw new Exception(message);
                }
                processState = operationState[0].Properties["ClusteredStorageType"];
                // Only NonShared, ignoring case, counts as non-shared; a missing property or any
                // other value, such as Shared, sets *pIsSharedCluster to true.
                if (null != processState && 0 == String.Compare(processState.Value.ToString(), "NonShared", true))
                {
                    *pIsSharedCluster = false;
                }
                else
                {
                    *pIsSharedCluster = true;
                }
            }
            catch (Exception except)
            {
                exception = except;
                message = String.Format("Failed to get the exchange server cluster information, error:{0}", exception.Message);
                local = unchecked((int)(-2147286787L));
            }
		    return local;
        }

        /// <summary>
        /// Get the Exchange version for this particular store instance
        /// </summary>
        /// <param name="pVersion">
        /// The version associated with the name.
        /// </param>
        /// <returns>
        /// If the function has succeed then 0 is returned.  Otherwise
        /// and error specific code idicates failure
        /// </returns>
        public int GetVersion(ref Int32 pMajorVersion, ref Int32 pMinorVersion, ref string pVersion)
        {
            Collection<PSObject> psDataCollection = null;
            Exception exception;
            String queryString;

            string error = null;
            queryString = null;
            exception = null;
            int hr = 0;
            try
            {
                // Initialize the resulting version
                pMajorVersion = 0;
                pMinorVersion = 0;

                psDataCollection = null;
                error = string.Empty;
                // AdminDisplayVersion is taken from the first returned object: its string form
                // fills pVersion, and its Major and Minor properties fill the two numbers.
                queryString = String.Format("(get-exchangeserver -identity {0}).AdminDisplayVersion", exchangeServerName);
                // When the cmdlet cannot run, 0 is still returned, with both numbers at 0 and
                // pVersion unchanged; only exceptions produce the failure code.
                if (powershell.RunCmdLine(ref psDataCollection, ref error, queryString))
                {
                    pVersion = psDataCollection[0].ToString();
                    // The (int) cast unboxes the property value and throws if it is not a boxed
                    // int, which lands in the catch.
                    pMajorVersion = (int)psDataCollection[0].Properties["Major"].Value;
                    pMinorVersion = (int)psDataCollection[0].Properties["Minor"].Value;
                }
            }
            catch (Exception e)
            {
                exception = e;
                _ = exception.Message;
                hr = unchecked((int)(-2147286787L));
            }
            return hr;
        }

        /// <summary>
        /// Returns the version record of the file at exchangeImagePath after printing its version
        /// fields, timestamps and size to the console. Returns null when the file cannot be read;
        /// for example, a missing file makes GetVersionInfo throw, and the error is only printed.
        /// </summary>
        public static FileVersionInfo GetImageVersion(String exchangeImagePath)
        {
            // Prepare the version to send back
            FileVersionInfo versionInfo = null;
            char[] charsToTrim;
            
            try
            {
                // Strip quotes and blanks around the image path
                charsToTrim = new[] { '"' };
                exchangeImagePath = exchangeImagePath.Trim(charsToTrim);
                exchangeImagePath = exchangeImagePath.Trim();

                // Get the current version from the image
                versionInfo = FileVersionInfo.GetVersionInfo(exchangeImagePath);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error getting version for image:{0}, error:{1}", exchangeImagePath, e.ToString());

            }
            
            // Get the version to send back
            if (null != versionInfo)
            {
                // Printing errors are caught separately, so versionInfo is still returned even if
                // reading the FileInfo details fails.
                try
                {

                    Console.WriteLine("File: {0}", exchangeImagePath);
                    Console.WriteLine("  FileVersion:      {0}", versionInfo.FileVersion);
                    Console.WriteLine("  ProductVersion:   {0}", versionInfo.ProductVersion);
                    Console.WriteLine("  Company:          {0}", versionInfo.CompanyName);
                    Console.WriteLine("  Comments:         {0}", versionInfo.Comments);

                    var fileInfo = new FileInfo(exchangeImagePath);
                    if (null != fileInfo)
                    {
                        DateTime timeModified;
                        DateTime timeCreated;

                        // Both variables take LastWriteTime, so the Modified Time line shows the
                        // last write date and time.
                        timeModified = fileInfo.LastWriteTime;
                        timeCreated = fileInfo.LastWriteTime;
                        Console.WriteLine("  Modified Time:    {0}", timeCreated.ToLongDateString() + " " + timeModified.ToLongTimeString());

                        // The Create Time line likewise shows CreationTime for both its date and
                        // time parts.
                        timeCreated = fileInfo.CreationTime;
                        timeModified = fileInfo.CreationTime;
                        Console.WriteLine("  Create Time:      {0}", timeCreated.ToLongDateString() + " " + timeCreated.ToLongTimeString());

                        Console.WriteLine("  Size:             {0}", fileInfo.Length);
                    }
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("Error displaying the version for image:{0}, error:{1}", exchangeImagePath, e.Message);
                }
            }

            return versionInfo;
        }

        /// <summary>
        /// Reads the ImagePath value of the MSExchangeIS service key under HKEY_LOCAL_MACHINE into
        /// exchangeImagePath, with surrounding quotes trimmed. Returns true whenever the key
        /// exists, even if ImagePath is absent, in which case the path is the empty string. Returns
        /// false, with the path emptied, when the key is missing or the read fails.
        /// </summary>
        public static bool GetExchangeImagePath(ref String exchangeImagePath)
        {
            RegistryKey registrySubKey;
            char[] charsToTrim;
            const string registrySubKeyPath = "SYSTEM\\CurrentControlSet\\services\\MSExchangeIS";
            String temp;
            Exception exception;
            
            temp = null;
            exception = null;
            bool success = false;

            registrySubKey = null;
            try
            {
                exchangeImagePath = string.Empty;
                var registryLocalMachine = Registry.LocalMachine;
                temp = registrySubKeyPath;
                registrySubKey = registryLocalMachine.OpenSubKey(temp);
                if (null == registrySubKey)
                {
                    throw new Exception("Exchange store service not found" );
                }

                // GetValue's default of string.Empty covers a missing value; the cast to String
                // throws for a value that is not a string, which lands in the catch.
                exchangeImagePath = (String)registrySubKey.GetValue("ImagePath",string.Empty);
                charsToTrim = new[] { '"' };
                exchangeImagePath = exchangeImagePath.Trim(charsToTrim);
                success = true;
            }
            catch (Exception e)
            {
                exception = e;
                Console.WriteLine("Failed to get exchange version: {0}", exception.Message);
            }
            // The key is closed after the try, so it is released on both the success and the
            // failure path.
            if (null != registrySubKey)
            {
                registrySubKey.Close();
            }
            return success;
        }

        /// <summary>
        /// Convenience overload; the empty path it passes is overwritten by the registry lookup in
        /// the other overload.
        /// </summary>
        public static bool GetInstalledExchangeVersion(
                         ref int pMajorVersionExchange,
                         ref int pMinorVersionExchange)
        { 
            String exchangeImagePath = string.Empty;
            return GetInstalledExchangeVersion(ref pMajorVersionExchange, ref pMinorVersionExchange, exchangeImagePath);
        }

        /// <summary>
        /// Provides the exchange server version in registry
        /// </summary>
        /// <param name="pMajorVersionExchange">
        /// The major version of the exchange server.
        /// </param>
        /// <param name="pMinorVersionExchange">
        /// The minor version of the exchange server
        /// </param>
        /// <returns></returns>
        public static bool GetInstalledExchangeVersion(
                        ref int pMajorVersionExchange, ref int pMinorVersionExchange, String exchangeImagePath)
        {
            FileVersionInfo versionInfo;
            bool success = false;
            try
            {
                if (!GetExchangeImagePath(ref exchangeImagePath))
                {
                    throw new Exception("Unable to read exchange service image path from registry");
                }
                versionInfo = GetImageVersion(exchangeImagePath);
                if (null == versionInfo)
                {
                    throw new Exception("Unable to read exchange store service version from file");
                }
                pMajorVersionExchange = versionInfo.FileMajorPart;
                pMinorVersionExchange = versionInfo.FileMinorPart;
                success = true; 
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to get exchange version: {0}", e.Message);
            }
            return success;
        }

        /// <summary>
        /// Builds the path of eseutil.exe in the store executable's directory; for example, an
        /// image path C:\Exchange\Bin\store.exe gives C:\Exchange\Bin\eseutil.exe. Exceptions are
        /// swallowed, so an empty string comes back when the registry lookup fails.
        /// </summary>
        public static String GetExchangeEseutilPath()
        {
            String exchangeImagePath = null;
            String eseutilPath;

            eseutilPath = "";

            try
            {
                exchangeImagePath = String.Empty;
                if (!GetExchangeImagePath(ref exchangeImagePath))
                {
                    throw new Exception(String.Format("Failed to get the exchange image path from the registry: {0}", exchangeImagePath));
                }
                eseutilPath = Path.GetDirectoryName(exchangeImagePath);
                eseutilPath = Path.Combine(eseutilPath, "eseutil.exe");
                if (!File.Exists(eseutilPath))
                {
                    throw new Exception(String.Format("Failed to find the exchange eseutil file {0}", eseutilPath));
                }
            }
            catch (Exception)
            {
            }
            return eseutilPath;
        }

        /// <summary>
        /// Returns a new session for the local machine without checking InitializeRunSpace's
        /// result; the caller owns the instance and must dispose it.
        /// </summary>
        private TApplicationExchangePowershell GetPowershellInstance()
        {
            TApplicationExchangePowershell powershell = new TApplicationExchangePowershell();
            powershell.InitializeRunSpace(Environment.MachineName);
            return powershell;
        }
    }
}
