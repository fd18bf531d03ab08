/*
 * Drives TdpsUpdater through its update steps from the command line, outside PowerShell. A bare
 * PSCmdlet is given a console-backed ICommandRuntime, so whatever the updater writes through that
 * cmdlet goes to the console, and its confirmation prompts are answered by typing. Main then calls
 * StartUpdate, InitiateSSLTrust, CheckForUpdate, DownloadImage and VerifyImage in that order on
 * one updater instance.
 */
using System;
using System.Collections;
using System.Management.Automation;
using System.Management.Automation.Host;

namespace DraleLin
{
    /// <summary>
    /// TDPS updater command line tester
    /// </summary>
    class Program
    {
        // The tester runs the updater outside PowerShell: its cmdlet writes through the console
        // runtime below.
        class ConsoleCmdlet : PSCmdlet { }

        /// <summary>
        /// Writes what the updater's cmdlet writes to the console and answers its prompts from the
        /// console.
        /// </summary>
        class ConsoleRuntime : ICommandRuntime
        {
            /// <summary>
            /// Host returns null and no transaction is ever available, so the cmdlet runs with no
            /// PowerShell host or transaction behind it.
            /// </summary>
            public PSHost Host { get { return null; } }
            public PSTransactionContext CurrentPSTransaction { get { return null; } }
            public bool TransactionAvailable() { return false; }
            public void WriteObject(object sendToPipeline) { Console.WriteLine(sendToPipeline); }
            /// <summary>
            /// Only the exception's message reaches standard error; the record's category and
            /// target are dropped.
            /// </summary>
            public void WriteError(ErrorRecord errorRecord) { Console.Error.WriteLine("ERROR: {0}", errorRecord.Exception.Message); }
            public void WriteWarning(string text) { Console.WriteLine("WARNING: {0}", text); }
            public void WriteVerbose(string text) { Console.WriteLine("VERBOSE: {0}", text); }
            public void WriteDebug(string text) { Console.WriteLine("DEBUG: {0}", text); }
            /// <summary>
            /// Command detail and both progress overloads discard what they are given.
            /// </summary>
            public void WriteCommandDetail(string text) { }
            public void WriteProgress(ProgressRecord progressRecord) { }
            public void WriteProgress(long sourceId, ProgressRecord progressRecord) { }
            /// <summary>
            /// Throws the record's own exception, so a terminating error ends Main with that
            /// exception unless the updater catches it.
            /// </summary>
            public void ThrowTerminatingError(ErrorRecord errorRecord) { throw errorRecord.Exception; }

            public void WriteObject(object sendToPipeline, bool enumerateCollection)
            {
                IEnumerable items = sendToPipeline as IEnumerable;
                // A string is enumerable but is still written as one line. Any other collection is
                // written item by item only when enumerateCollection is true: a string[] of two
                // names gives two lines with true, and one line from its ToString with false.
                foreach (object item in enumerateCollection && null != items && !(sendToPipeline is string) ? items : new[] { sendToPipeline })
                {
                    Console.WriteLine(item);
                }
            }

            /// <summary>
            /// Every ShouldProcess overload ends in a console prompt through ShouldContinue. The
            /// verbose description is never shown.
            /// </summary>
            public bool ShouldProcess(string target) { return ShouldProcess(target, "TdpsUpdaterTester"); }
            public bool ShouldProcess(string target, string action) { return ShouldContinue(string.Format("Performing the operation \"{0}\" on target \"{1}\".", action, target), "Confirm"); }
            public bool ShouldProcess(string verboseDescription, string verboseWarning, string caption) { return ShouldContinue(verboseWarning, caption); }

            public bool ShouldProcess(string verboseDescription, string verboseWarning, string caption, out ShouldProcessReason shouldProcessReason)
            {
                // The reason is always None, since this runtime has no WhatIf mode.
                shouldProcessReason = ShouldProcessReason.None;
                return ShouldContinue(verboseWarning, caption);
            }

            public bool ShouldContinue(string query, string caption)
            {
                // These flags are local, so an A or L typed at this prompt does not carry over to
                // later calls.
                bool yesToAll = false, noToAll = false;
                return ShouldContinue(query, caption, ref yesToAll, ref noToAll);
            }

            /// <summary>
            /// Y or an empty line goes ahead, A and L answer every later question too.
            /// </summary>
            public bool ShouldContinue(string query, string caption, ref bool yesToAll, ref bool noToAll)
            {
                // Once an earlier A or L has set one of the caller's flags, that answer is
                // repeated without prompting.
                if (yesToAll || noToAll)
                {
                    return yesToAll;
                }
                Console.WriteLine(caption);
                Console.Write("{0} [Y] Yes  [A] Yes to All  [N] No  [L] No to All (default is \"Y\"): ", query);
                // End of input counts as N, so a closed console declines. The answer is trimmed
                // and upper-cased: an empty line, "y", "yes" or anything else starting with Y goes
                // ahead, while "L" declines and sets noToAll.
                string answer = (Console.ReadLine() ?? "N").Trim().ToUpperInvariant();
                yesToAll = "A" == answer;
                noToAll = "L" == answer;
                return yesToAll || "" == answer || answer.StartsWith("Y");
            }
        }

        static void Main(string[] args)
        {
            bool updateAvailable = false;
            string updateVersion = string.Empty;
            
            // The runtime is attached before the updater gets the cmdlet, so everything the
            // updater writes through it reaches the console.
            PSCmdlet cmdlet = new ConsoleCmdlet();
            cmdlet.CommandRuntime = new ConsoleRuntime();
            TdpsUpdater tdpsUpdater = new TdpsUpdater(cmdlet, true);

            // Any step that throws ends Main and skips the steps after it.
            tdpsUpdater.StartUpdate();

            tdpsUpdater.InitiateSSLTrust();

            // The two locals are passed by reference, so CheckForUpdate can set them.
            tdpsUpdater.CheckForUpdate(ref updateAvailable, ref updateVersion);

            tdpsUpdater.DownloadImage();

            tdpsUpdater.VerifyImage();
        }
    }
}
