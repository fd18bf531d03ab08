using System.Collections.Generic;
using System.Management;
using System.Text.RegularExpressions;

namespace DraleLin
{
    /// <summary>
    /// Capture the cluster diagnostic report and health
    /// </summary>
    public class CaptureClusterState : ICaptureState
    {
        /// <summary>
        /// Cluster capture. It writes a script only on cluster nodes.
        /// </summary>
        private bool isMyOutputLast;
        private BatchScriptAction script = new BatchScriptAction();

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
            get { return "Collect cluster state"; }
        }

        /// <summary>
        /// DVT: simple name
        /// </summary>
        public string ShortName
        {
            get { return "Cluster state"; }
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

            // Is this cluster node?  bypass if not.  DVT try running cluster 
            // commands on systems without clusters
            if ( !SupportConfig.IsClusterNode() ) { return; }

            List<BatchScriptAction> commandsBatch = new List<BatchScriptAction>();
            // /c keeps copying past errors, and /y avoids overwrite prompts that would hang the
            // hidden script.
            string cmd = string.Format("xcopy /y /c /f \"%windir%\\cluster\\Reports\\*\" \"{0}_clusterReport\\*\"",
                supportPaths.basePath);
            commandsBatch.Add( new BatchScriptAction( cmd ) );

            //Collect a few parameters not found in the xcopy transfer
            cmd = "SupportConsole.exe -ClusterResources";
            commandsBatch.Add( new BatchScriptAction( cmd ) );

            // cluster.exe fails on Windows 2012 and later, so it is added only up to 2008 R2.
            if ( SupportConfig.IsWindows2008r2OrBefore() )
            {
                // Get scrip-based report for backward compatibility to windows 2008
                // cccred301 You can only run this command in 2008 and earlier, it fails in 2012
                cmd = "cluster.exe resource /prop /priv /check /status";
                commandsBatch.Add( new BatchScriptAction( cmd ) );
            }

            // Write and save the script to run.  
            string batchPath = supportPaths.basePath + "_cluster.cmd";
            this.script.WriteScript( batchPath, commandsBatch );
        }

        /// <summary>
        /// Finish all capture states
        /// </summary>
        /// <param name="opContext"></param>
        /// <returns>true on success</returns>
        public bool CaptureState( ref SupportOpContext opContext )
        {
            //---------------------------------------------------------------------
            // Collect files and diagnostic output from clusters into batch file commands
            // cccred9 doesn't get alot here

            // Collect the windows cluster storage details
            this.script.RunScript( ref opContext.progress, this );

            // Always true. Failures show only in the script output and progress messages.
            return true;
        }
    }
}
