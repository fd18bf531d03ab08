/*
 * Builds and runs a batch script that exports recent Windows event log entries as text.
 * PrepareCapture first calls PrepareCaptureInput, which writes one XML structured-query file per
 * event channel and collects their paths in order. It always writes files for Application and
 * System. It adds five Hyper-V channels only on a cluster node with CSVs enabled. PrepareCapture
 * then turns each query file into a wevtutil command and writes them into one "_queryeventlog.cmd"
 * script held by the script field. CaptureState can only run that script after PrepareCapture has
 * written it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

using System.Security.Principal;
using System.IO;

namespace DraleLin
{   
    public class CaptureEventlog : ICaptureState
    {
        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public bool IsLastToRun { get; set; }
        
        public override String ToString()
        {
            return this.ShortName;
        }
        
        
        public string Description
        {
            get
            {
                return("Collect event log entries");
            }            
        }
        
        public string ShortName
        {
            get
            {
                return("Event log");
            }            
        }
        
        /// <summary>
        /// Always true, so this collection counts as producing output, unlike the cleanup step.
        /// </summary>
        public bool IsDataCollected()
        {
            return true;
        }
    
        //===========================================================
        //===========================================================                
        public void PrepareCaptureInput(ref List<string> listScriptPaths, ref SupportOpContext opContext)
        {
            //
            // application event logs
            //
            List<string> applicationEventInputList = new List<string>();
            // Each query file is a complete QueryList with one Query and one Select on the same
            // channel, written one list item per line; the time filter keeps events whose age is
            // at most 604800000 ms.
            applicationEventInputList.Add("<QueryList>");
            applicationEventInputList.Add("<Query Id=\"0\" Path=\"Application\">");
            // 604800000 milliseconds is 7 days; the "&lt;" is the XML escape needed for the
            // less-than sign in the query file.
            applicationEventInputList.Add("<Select Path=\"Application\">*[System[TimeCreated[timediff(@SystemTime) &lt;= 604800000]]]</Select>");
            applicationEventInputList.Add("</Query>");
            applicationEventInputList.Add("</QueryList>");
            
            // This instance is used only for its WriteLines file writer; the runnable script is
            // the separate script field.
            BatchScriptAction applicationEventFileAction = new BatchScriptAction();
            
            // basePath acts as a file-name prefix rather than a directory, e.g. basePath
            // "C:\s\sup" gives "C:\s\sup_evApp_Input.txt".
            string appInputPathStr = string.Format("{0}_evApp_Input.txt", opContext.supportPaths.basePath);
            // The order of the Add calls fixes the list indexes that PrepareCapture relies on: [0]
            // is Application and [1] is System.
            listScriptPaths.Add(appInputPathStr);
            
            // WriteLines has finished and closed the file before the list is cleared and reused
            // below, so clearing does not affect what was written.
            applicationEventFileAction.WriteLines(appInputPathStr, applicationEventInputList);
            
            //
            // system event logs
            //            
            applicationEventInputList.Clear();
            applicationEventInputList.Add("<QueryList>");
            applicationEventInputList.Add("<Query Id=\"0\" Path=\"System\">");
            applicationEventInputList.Add("<Select Path=\"System\">*[System[TimeCreated[timediff(@SystemTime) &lt;= 604800000]]]</Select>");
            applicationEventInputList.Add("</Query>");
            applicationEventInputList.Add("</QueryList>");
            
            applicationEventFileAction = new BatchScriptAction();
            
            string sysInputPathStr = string.Format("{0}_evSys_Input.txt", opContext.supportPaths.basePath);
            listScriptPaths.Add(sysInputPathStr);
            
            applicationEventFileAction.WriteLines(sysInputPathStr, applicationEventInputList);

            // Early return if not a cluster or CSV enabled config - We don't need extra logs
            //
            if(!SupportConfig.IsClusterNode() || !SupportConfig.IsCsvsEnabled())
            {
                // Leaving here means the caller's list holds exactly two paths, and PrepareCapture
                // emits only the Application and System commands.
                return;
            }
            
            //
            // Hyper-V/VM individual event logs
            //            
            applicationEventInputList.Clear();
            // From here on, each block repeats the same five-line query for one Hyper-V channel
            // and only changes the channel path and the output file suffix.
            applicationEventInputList.Add("<QueryList>");
            applicationEventInputList.Add("<Query Id=\"0\" Path=\"Microsoft-Windows-Hyper-V-Config-Admin\">");
            applicationEventInputList.Add("<Select Path=\"Microsoft-Windows-Hyper-V-Config-Admin\">*[System[TimeCreated[timediff(@SystemTime) &lt;= 604800000]]]</Select>");
            applicationEventInputList.Add("</Query>");
            applicationEventInputList.Add("</QueryList>");
            
            applicationEventFileAction = new BatchScriptAction();
            
            // Each channel gets its own distinct suffix, so the input files sitting beside
            // basePath never overwrite one another.
            string hyperConfigPathStr = string.Format("{0}_evHypervConfig_Input.txt", opContext.supportPaths.basePath);
            listScriptPaths.Add(hyperConfigPathStr);
            
            applicationEventFileAction.WriteLines(hyperConfigPathStr, applicationEventInputList);


            applicationEventInputList.Clear();
            applicationEventInputList.Add("<QueryList>");
            applicationEventInputList.Add("<Query Id=\"0\" Path=\"Microsoft-Windows-Hyper-V-High-Availability-Admin\">");
            applicationEventInputList.Add("<Select Path=\"Microsoft-Windows-Hyper-V-High-Availability-Admin\">*[System[TimeCreated[timediff(@SystemTime) &lt;= 604800000]]]</Select>");
            applicationEventInputList.Add("</Query>");
            applicationEventInputList.Add("</QueryList>");
            
            applicationEventFileAction = new BatchScriptAction();
            
            // Paths are appended after [0] and [1] in this order, and PrepareCapture emits their
            // commands in the same order.
            string hyperAvailPathStr = string.Format("{0}_evHypervAvail_Input.txt", opContext.supportPaths.basePath);
            listScriptPaths.Add(hyperAvailPathStr);
            
            applicationEventFileAction.WriteLines(hyperAvailPathStr, applicationEventInputList);
            

            applicationEventInputList.Clear();
            applicationEventInputList.Add("<QueryList>");
            applicationEventInputList.Add("<Query Id=\"0\" Path=\"Microsoft-Windows-Hyper-V-Integration-Admin\">");
            applicationEventInputList.Add("<Select Path=\"Microsoft-Windows-Hyper-V-Integration-Admin\">*[System[TimeCreated[timediff(@SystemTime) &lt;= 604800000]]]</Select>");
            applicationEventInputList.Add("</Query>");
            applicationEventInputList.Add("</QueryList>");
            
            applicationEventFileAction = new BatchScriptAction();
            
            string hyperIntPathStr = string.Format("{0}_evHypervInt_Input.txt", opContext.supportPaths.basePath);
            listScriptPaths.Add(hyperIntPathStr);
            
            applicationEventFileAction.WriteLines(hyperIntPathStr, applicationEventInputList);


            applicationEventInputList.Clear();
            applicationEventInputList.Add("<QueryList>");
            applicationEventInputList.Add("<Query Id=\"0\" Path=\"Microsoft-Windows-Hyper-V-VMMS-Storage\">");
            applicationEventInputList.Add("<Select Path=\"Microsoft-Windows-Hyper-V-VMMS-Storage\">*[System[TimeCreated[timediff(@SystemTime) &lt;= 604800000]]]</Select>");
            applicationEventInputList.Add("</Query>");
            applicationEventInputList.Add("</QueryList>");
            
            applicationEventFileAction = new BatchScriptAction();
            
            string hyperVmmStgPathStr = string.Format("{0}_evHypervVmmStg_Input.txt", opContext.supportPaths.basePath);
            listScriptPaths.Add(hyperVmmStgPathStr);
            
            applicationEventFileAction.WriteLines(hyperVmmStgPathStr, applicationEventInputList);
            
            applicationEventInputList.Clear();
            applicationEventInputList.Add("<QueryList>");
            applicationEventInputList.Add("<Query Id=\"0\" Path=\"Microsoft-Windows-Hyper-V-VMMS-Admin\">");
            applicationEventInputList.Add("<Select Path=\"Microsoft-Windows-Hyper-V-VMMS-Admin\">*[System[TimeCreated[timediff(@SystemTime) &lt;= 604800000]]]</Select>");
            applicationEventInputList.Add("</Query>");
            applicationEventInputList.Add("</QueryList>");
            
            applicationEventFileAction = new BatchScriptAction();
            
            string hyperVmmAdminPathStr = string.Format("{0}_evHypervVmmAdmin_Input.txt", opContext.supportPaths.basePath);
            listScriptPaths.Add(hyperVmmAdminPathStr);
            
            applicationEventFileAction.WriteLines(hyperVmmAdminPathStr, applicationEventInputList);
            
      
        }
        
        /// <summary>
        /// Produces the script only; nothing is queried until CaptureState runs it, and it must be
        /// called before CaptureState or RunScript returns false.
        /// </summary>
        public void PrepareCapture(ref SupportOpContext opContext)
        {
            SupportPaths paths = opContext.supportPaths;
            
            //
            // Create event log input files
            //
            List<string> eventFilePathList = new List<string>();
            // The list comes back holding either 2 paths or 7 paths, depending on the cluster and
            // CSV check.
            PrepareCaptureInput(ref eventFilePathList, ref opContext);
            
            //
            // start collection
            //            
            List<BatchScriptAction> stateCaptures = new List<BatchScriptAction>();
            
            // wevtutil qe /sq reads the query from the file, /f:text writes readable text,
            // /c:50000 caps the number of events returned, and /rd:true returns newest events
            // first.
            string eventApplicationShow = string.Format("wevtutil qe /sq \"{0}\" /f:text /c:50000 /rd:true", eventFilePathList[0]);
            stateCaptures.Add(new BatchScriptAction(eventApplicationShow));  
            
            string eventSystemShow = string.Format("wevtutil qe /sq \"{0}\" /f:text /c:50000 /rd:true", eventFilePathList[1]);
            stateCaptures.Add(new BatchScriptAction(eventSystemShow));  
            
            // The count is above 2 only when the cluster branch ran; in that case the loop adds
            // the five Hyper-V commands in list order.
            if(eventFilePathList.Count() > 2)
            {
                // Shift of 2 *skips* the two top level converged collections: [0] event app and [1] event system
                for(int listIndex = 2; listIndex < eventFilePathList.Count(); listIndex ++)
                {
                    string eventScriptPath = eventFilePathList[listIndex];
                    string eventScriptShow = string.Format("wevtutil qe /sq \"{0}\" /f:text /c:50000 /rd:true", eventScriptPath);
                    stateCaptures.Add(new BatchScriptAction(eventScriptShow));  
                }
                
            }
          

            // WriteScript records this path inside script; that recorded path is what RunScript
            // launches later.
            string scriptPath = string.Format("{0}_queryeventlog.cmd", paths.basePath);
            script.WriteScript(scriptPath, stateCaptures);
        }
            
        /// <summary>
        /// Returns RunScript's result: false if no script was written, and RunScript throws if this
        /// same script has already run once.
        /// </summary>
        public bool CaptureState(ref SupportOpContext opContext)
        {
            return(script.RunScript(ref opContext.progress, this));
        }        
        
        /// <summary>
        /// Holds the written script path and its launcher across the prepare and capture calls.
        /// </summary>
        BatchScriptAction script = new BatchScriptAction();
    }
}
