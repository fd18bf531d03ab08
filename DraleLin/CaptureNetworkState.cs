/*
 * Writes a fixed set of ipconfig, route and netsh commands into a "_network.cmd" script beside
 * basePath, and CaptureState runs that script. Nothing on the machine is inspected while
 * preparing. Only the base path from the context is used, and the capture result is what RunScript
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Management;

using System.Security.Principal;

namespace DraleLin
{   
    public class CaptureNetworkState : ICaptureState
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
                return("Collect network state");
            }            
        }
        
        public string ShortName
        {
            get
            {
                return("Network state");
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
            // Each action's description is the command itself, so the generated script prints a
            // banner naming each command before its output.
            List<BatchScriptAction> stateCaptures = new List<BatchScriptAction>();

            // defalt route state
            //
            stateCaptures.Add(new BatchScriptAction("ipconfig /all"));
            // Dumps the IPv4 and IPv6 routing tables and interface list.
            stateCaptures.Add(new BatchScriptAction("route print"));
            //
            // Behaviors and switches
            //
            stateCaptures.Add(new BatchScriptAction("netsh interface ip show config"));
            // The netsh "interface ip show" family lists per-interface configuration, addresses
            // and DNS servers, followed by protocol statistics and open TCP and UDP endpoints.
            stateCaptures.Add(new BatchScriptAction("netsh interface ip show addresses"));
            stateCaptures.Add(new BatchScriptAction("netsh interface ip show dnsservers"));
            
            stateCaptures.Add(new BatchScriptAction("netsh interface ip show ipstats"));
            stateCaptures.Add(new BatchScriptAction("netsh interface ip show tcpconnections"));
            stateCaptures.Add(new BatchScriptAction("netsh interface ip show tcpstats"));
            stateCaptures.Add(new BatchScriptAction("netsh interface ip show udpconnections"));
            stateCaptures.Add(new BatchScriptAction("netsh interface ip show udpstats"));
            
            // Every collector writes its own suffix beside basePath, so the scripts do not
            // collide.
            string scriptPath = string.Format("{0}_network.cmd", paths.basePath);
            script.WriteScript(scriptPath, stateCaptures);
            
        }
            
        public bool CaptureState(ref SupportOpContext opContext)
        {
            // Unlike the system and VSS collectors, this passes RunScript's result straight back
            // to the caller.
            return( script.RunScript(ref opContext.progress, this) );
        }
        
        BatchScriptAction script = new BatchScriptAction();
    }
}
