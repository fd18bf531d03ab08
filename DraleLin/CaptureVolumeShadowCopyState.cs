/*
 * Captures Volume Shadow Copy state. It writes a diskshadow command file listing writers, shadows
 * and providers, then a "_diskshadow.cmd" script that runs diskshadow on that file and exports the
 * VSS service registry key. CaptureState runs the script and reports success regardless of the
 * result.
 */
using System;
using System.Collections.Generic;

using System.Security.Principal;

namespace DraleLin
{   
    public class CaptureVolumeShadowCopyState : ICaptureState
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
                return("Collect Volume Shadow Copy Writer Provider state");
            }            
        }
        
        public string ShortName
        {
            get
            {
                return("VSS State");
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
            // This separate instance only writes the diskshadow input file; the script field keeps
            // the runnable script path.
            BatchScriptAction scriptWork = new BatchScriptAction();
            
            //
            // Create the diskshadow command input file
            //
            List<string> diskshadowCmdList = new List<string>();
            // These four commands form diskshadow's input, read one per line: writer details and
            // status, all shadow copies, and installed providers.
            diskshadowCmdList.Add("list writers detailed");
            diskshadowCmdList.Add("list writers status");
            diskshadowCmdList.Add("list shadows all");
            diskshadowCmdList.Add("list providers");
            
            // The input file is written while preparing, so it must still exist when CaptureState
            // runs the script.
            string inputPathStr = string.Format("{0}_diskshadowList_Input.txt", paths.basePath);
            
            // Store the command input file
            scriptWork.WriteLines(inputPathStr, diskshadowCmdList);
            
            List<BatchScriptAction> stateCaptures = new List<BatchScriptAction>();
            
            // Gather actions to run diskshadow
            //
            string shadobCmdStr = string.Format("diskshadow -s \"{0}\"", inputPathStr);
            // diskshadow -s runs the commands in the given file non-interactively.
            stateCaptures.Add(new BatchScriptAction(shadobCmdStr));
            
            // Gather registry key Writers, need to check for these on Provider failures
            //
            stateCaptures.Add(new BatchScriptAction(string.Format("REG.EXE export HKLM\\SYSTEM\\CurrentControlSet\\Services\\VSS \"{0}_vss_registry_{1}_out.txt\" /y", paths.basePath, opContext.timeTag)));                        
            
            string scriptPath = string.Format("{0}_diskshadow.cmd", paths.basePath);
            // The script path is recorded in script; CaptureState depends on it.
            script.WriteScript(scriptPath, stateCaptures);            
        }
            
        public bool CaptureState(ref SupportOpContext opContext)
        {            
            // The run result is ignored, so this collector always reports true unless RunScript
            // throws.
            script.RunScript(ref opContext.progress, this);            
            return(true); // success
        }            
        
        BatchScriptAction script = new BatchScriptAction();
    }
}
