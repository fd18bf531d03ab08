/*
 * Builds a batch script of iSCSI and multipath query commands, then runs it as one capture step.
 * PrepareCapture writes the commands in order to a file named from basePath, using the shared
 * script field. CaptureState then runs that same field, so PrepareCapture must come first: until
 * WriteScript has stored a path, RunScript returns false.
 */
using System;
using System.Collections.Generic;
using System.Management;

using System.Security.Principal;

namespace DraleLin
{   
    /// <summary>
    /// Lists iSCSI portals, targets, initiators and mappings, then multipath claim state.
    /// </summary>
    public class CaptureIscsiState : ICaptureState
    {
        public bool IsLastToRun { get; set; }
        
        public override String ToString()
        {
            return this.ShortName;
        }
        
        
        public string Description
        {
            get
            {
                return("Collect ISCSI state and connections");
            }            
        }
        
        public string ShortName
        {
            get
            {
                return("ISCSI state");
            }            
        }
        
        public bool IsDataCollected()
        {
            return true;
        }
    
        //===========================================================
        //===========================================================                
        
        public void PrepareCapture(ref SupportOpContext opContext)
        {
            SupportPaths paths = opContext.supportPaths;
            // Commands run in list order within one script, and each gets a banner plus an
            // ERRORLEVEL check that reports a failure and lets the next command run.
            List<BatchScriptAction> stateCaptures = new List<BatchScriptAction>();

            //
            // Iscsi commands
            //
            stateCaptures.Add(new BatchScriptAction("iscsicli ListTargetPortals"));
            stateCaptures.Add(new BatchScriptAction("iscsicli ListPersistentTargets"));
            stateCaptures.Add(new BatchScriptAction("iscsicli ListTargets"));
            stateCaptures.Add(new BatchScriptAction("iscsicli ListInitiators"));
            stateCaptures.Add(new BatchScriptAction("iscsicli ListiSNSServers"));
            stateCaptures.Add(new BatchScriptAction("iscsicli ReportTargetMappings"));
            
            //
            // info about io-path:
            //
            stateCaptures.Add(new BatchScriptAction(string.Format("mpclaim -v \"{0}_{1}_mpioCfg.txt\"", paths.basePath, opContext.timeTag)));
            stateCaptures.Add(new BatchScriptAction("mpclaim -e"));
            stateCaptures.Add(new BatchScriptAction("mpclaim -h"));
        
            // Same prefix convention as the other steps: basePath plus a suffix.
            string scriptPath = paths.basePath + "_iscsi.cmd";
            // WriteScript throws on an empty path or list, and it records the path before writing
            // so CaptureState can find it.
            script.WriteScript(scriptPath, stateCaptures);

        }
            
        public bool CaptureState(ref SupportOpContext opContext)
        {            
            // Running the same object a second time throws, because the launcher records that it
            // has already run.
            return script.RunScript(ref opContext.progress, this);
        }            
        
        /// <summary>
        /// Only this object is run; the actions in the list are just turned into script lines.
        /// </summary>
        BatchScriptAction script = new BatchScriptAction();
    }
}
