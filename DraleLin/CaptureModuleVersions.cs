/*
 * Builds and runs a batch script that reports file versions through supportConsole -v. It covers
 * three storage drivers under the system drivers folder and five product modules found beside the
 * data protection service image. All paths are resolved while PrepareCapture runs. If the service
 * image path cannot be found, the exception stops PrepareCapture before the script is written. In
 * that case a later CaptureState returns false.
 */
using System;
using System.Collections.Generic;

using System.Security.Principal;
using System.IO;

namespace DraleLin
{   
    public class CaptureModuleVersions : ICaptureState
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
                return("Collect module versions");
            }            
        }
        
        public string ShortName
        {
            get
            {
                return("Module versions");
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
            
            // Driver file versions
            stateCaptures.Add(new BatchScriptAction(GenerateGetDriverVersionCmd("mpio.sys")));
            // Each action's description is its full command, so the script banner shows exactly
            // which file is being queried.
            stateCaptures.Add(new BatchScriptAction(GenerateGetDriverVersionCmd("msdsm.sys")));            
            stateCaptures.Add(new BatchScriptAction(GenerateGetDriverVersionCmd("msiscsi.sys")));
            
            // Mivenor executable versions
            //
            stateCaptures.Add(new BatchScriptAction(GenerateTdpVersionCmd("ConnectSystem.exe")));
            // Each of these calls looks up the service image path again and throws if it is blank,
            // which abandons the whole script.
            stateCaptures.Add(new BatchScriptAction(GenerateTdpVersionCmd("Mivenor.Dp.Agent.Host.exe")));
            stateCaptures.Add(new BatchScriptAction(GenerateTdpVersionCmd("Mivenor.Dp.Agent.VssRequester.dll")));
            stateCaptures.Add(new BatchScriptAction(GenerateTdpVersionCmd("Mivenor.Dp.Powershell.Snapin.dll")));            
            stateCaptures.Add(new BatchScriptAction(GenerateTdpVersionCmd("MivenorVssHwProvider.dll")));
            
            // This is the script file that CaptureState later runs through the same script
            // instance.
            string scriptPath = string.Format("{0}_ModuleVersions.cmd", paths.basePath);
            script.WriteScript(scriptPath, stateCaptures);
            
        }
            
        public bool CaptureState(ref SupportOpContext opContext)
        {
            // Returns false if PrepareCapture never reached WriteScript, for example after the
            // service path lookup failed.
            return script.RunScript(ref opContext.progress, this);
        }            
        
        //-----
        
        BatchScriptAction script = new BatchScriptAction();
        
        //------------------------------------------------------------------
        // Generate return commands based on file name, etc ...
        //
        private string GenerateGetDriverVersionCmd(string driverIn)
        {
            // For example, "mpio.sys" becomes "drivers\mpio.sys", which is then joined onto the
            // system directory, such as "C:\Windows\system32\drivers\mpio.sys".
            string toolPath = string.Format("drivers\\{0}", driverIn);
            string toolFullPath = System.IO.Path.Combine(Environment.SystemDirectory, toolPath);
            
            // The path is quoted so that a directory containing spaces stays a single argument.
            string result =  string.Format("supportConsole -v \"{0}\"", toolFullPath);
            
            return(result);
        }
        
        private string GenerateTdpVersionCmd(string moduleIn)
        {
            string tdpServicesImagePath = SupportConfig.GetTdpaServiceImagePath();
            // Null, empty or whitespace-only paths all throw here; nothing is appended to the
            // action list for this module.
            if (string.IsNullOrWhiteSpace(tdpServicesImagePath))
            {
                throw new Exception("Failed to retrieve the Data Protection Services Path. Please run repair and-or verify that the product is properly installed.");
            }
            
            // Strips the executable name to get its folder, e.g. "C:\Program Files\P\host.exe"
            // gives "C:\Program Files\P".
            string tdpServicesRootPath = System.IO.Path.GetDirectoryName(tdpServicesImagePath);
            
            // The module is expected to sit in the same folder as the service executable.
            string tdpExecutablePath = System.IO.Path.Combine(tdpServicesRootPath, moduleIn);
            
            string result =  string.Format("supportConsole -v \"{0}\"", tdpExecutablePath);
            
            return(result);
        }
        
    }
}
