using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;

namespace DraleLin
{
    /// <summary>
    /// Capture the running tasks and scheduled tasks lists
    /// </summary>
    public class CaptureTaskState : ICaptureState
    {
        /// <summary>
        /// Uses two scripts, so the CSV task list gets its own output file.
        /// </summary>
        private bool isMyOutputLast;
        private BatchScriptAction script = new BatchScriptAction();
        private BatchScriptAction scriptCsv = new BatchScriptAction();

        /// <summary>
        /// Is the last to run?
        /// </summary>
        public bool IsLastToRun
        {
            get { return this.isMyOutputLast; }
            set { this.isMyOutputLast = value; }
        }

        /// <summary>
        /// DVT: simple name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ShortName;
        }

        /// <summary>
        /// DVT: help text
        /// </summary>
        public string Description
        {
            get { return "Collect running tasks and scheduled tasks list"; }
        }

        /// <summary>
        /// DVT: simple name
        /// </summary>
        public string ShortName
        {
            get { return "Task lists"; }
        }

        /// <summary>
        /// Is this capture generating data
        /// </summary>
        /// <returns>boolean</returns>
        public bool IsDataCollected()
        {
            return true;
        }

        /// <summary>
        /// Prepare the capture request.
        /// </summary>
        /// <param name="context"></param>
        public void PrepareCapture( ref SupportOpContext context )
        {
            SupportPaths supportPaths = context.supportPaths;

            //---------------------------------------------------------------------
            // Collect files and diagnostic output with messages codes or durations in brackets into batch file commands
            //---------------------------------------------------------------------
            // Collect the lists of running tasks
            List<BatchScriptAction> commandsBatch = new List<BatchScriptAction>(); ;
            // The bracketed times are observed run durations that count toward the 30 minute
            // RunBatch limit.
            commandsBatch.Add( new BatchScriptAction("SC queryex") ); // cccell88 [25_secs]
            commandsBatch.Add( new BatchScriptAction("DRIVERQUERY -V") ); // cccell89 [13_secs]
            commandsBatch.Add( new BatchScriptAction("schtasks /query /v /fo list") );

            // Write and save the script to run.  
            string batchPath = supportPaths.basePath + "_taskState.cmd";
            this.script.WriteScript( batchPath, commandsBatch );

            // Try again for comma separated variable version
            List<BatchScriptAction> commandsBatch2 = new List<BatchScriptAction>(); ;
            // CSV output is machine-parsable, unlike the verbose list output above.
            commandsBatch2.Add( new BatchScriptAction( "TASKLIST /V /FO CSV" ) );
            string batchPath2 = supportPaths.basePath + "_taskStateCsv.cmd";
            this.scriptCsv.WriteScript( batchPath2, commandsBatch2 );
        }

        /// <summary>
        /// Finish all capture states
        /// </summary>
        /// <param name="opContext"></param>
        /// <returns>true on success</returns>
        public bool CaptureState( ref SupportOpContext opContext )
        {
            // The results are ignored, and the step always reports success.
            this.script.RunScript( ref opContext.progress, this );
            this.scriptCsv.RunScript( ref opContext.progress, this );
            return true;
        }

    }
}
