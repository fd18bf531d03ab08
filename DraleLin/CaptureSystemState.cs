/*
 * Writes and runs a two-command script that records the host's hardware and OS summary
 * (systeminfo) and the script process's environment variables (set). The script is written to
 * "_hostMachine.cmd" beside basePath. CaptureState reports success whatever RunScript returns.
 */
using System;
using System.Collections.Generic;
using System.Management;

using System.Security.Principal;

namespace DraleLin
{   
    public class CaptureSystemState : ICaptureState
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
                return("Collect host machine hardware and OS data");
            }            
        }
        
        public string ShortName
        {
            get
            {
                return("Host machine OS");
            }            
        }
        
        public bool IsDataCollected()
        {
            return true;
        }
    
        //===========================================================
        //===========================================================                
        
        public void PrepareCapture(ref SupportOpContext context)
        {
            SupportPaths paths = context.supportPaths;
            List<BatchScriptAction> stateCaptures = new List<BatchScriptAction>();
            
            // The command is written as "systemInfo.exe"; cmd resolves command names without
            // regard to case.
            stateCaptures.Add(new BatchScriptAction("systemInfo.exe" ));
            // With no arguments, set lists every environment variable visible to the running
            // script.
            stateCaptures.Add(new BatchScriptAction("set" ));
            
            string scriptPath = string.Format("{0}_hostMachine.cmd", paths.basePath);
            script.WriteScript(scriptPath, stateCaptures);            
        }
            
        public bool CaptureState(ref SupportOpContext opContext)
        {            
            // The result is discarded; RunScript can still throw if this script already ran.
            script.RunScript(ref opContext.progress, this);            
            return(true); // success
        }

        BatchScriptAction script = new BatchScriptAction();
    }
}
