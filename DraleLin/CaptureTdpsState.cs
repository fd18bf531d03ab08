/*
 * Builds and runs a script that copies the product's log, report and metadata files into
 * per-category folders beside the output, then records ticket details, machine and OS, and exports
 * three registry keys. File selection happens while preparing: the source folders are listed at
 * that moment, and each chosen file becomes a literal copy command. For each category,
 * PrepareCaptureTdpsFilesEx keeps files newest first, stops adding once the copied bytes exceed a
 * cap, and, after a file-count threshold, skips files older than a week. User-supplied text passes
 * through EscapeBatchEcho before it is placed on an echo line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Security.Principal;
using System.IO;

namespace DraleLin
{   
    public class CaptureTdpsState : ICaptureState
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
                return("Collect Data Protection log files");
            }            
        }
        
        public string ShortName
        {
            get
            {
                return("DPS log files");
            }            
        }
        
        public bool IsDataCollected()
        {
            return true;
        }
        
        //===========================================================
        //===========================================================                
        public void PrepareCaptureTdpsFilesEx(ref SupportOpContext opContext, 
                                              ref List<BatchScriptAction> stateCaptures, 
                                              string subDirectorySource,
                                              string subDirectoryTarget,
                                              string sourceExtension)
        {
            // Sources are resolved under runDirectory and targets under basePathDir, so the copies
            // land inside the folder that gets zipped.
            SupportPaths paths = opContext.supportPaths;


            //Apply restrictions to data collection
            //- Copy .txt files from logs 
            //- Copy the oldest log files last
            //- Limit the collection to 1 week old or 300 files
            //- Limit the collected data to 5 GB
            //
            try
            {
                // Generate source directory and target directory path patterns
                //
                string dirSource = System.IO.Path.Combine(paths.runDirectory, subDirectorySource);
                // subDirectoryTarget already starts with basePrefix, e.g. prefix "sup" and
                // category "_tdpsLogs" give "<basePathDir>\sup_tdpsLogs".
                string dirTarget = System.IO.Path.Combine(paths.basePathDir, subDirectoryTarget);
                
                // List all logs from the source directory
                //
                DirectoryInfo srcDir = new DirectoryInfo(dirSource);
                
                // Case-1: No logs in the old name directory
                //
                if(!srcDir.Exists)
                {
                    // Case 1 emits a copy of a path named "MissingTdpsDirectory", so the script
                    // output, including its banner and any error line, shows that the source
                    // folder was absent; no md is emitted.
                    string missingCmd = string.Format("xcopy /y /c /f /d \"{0}\" \"{1}\\*\"", 
                                                      System.IO.Path.Combine(srcDir.FullName, "MissingTdpsDirectory"), 
                                                      dirTarget);
                    stateCaptures.Add(new BatchScriptAction(missingCmd));
                    return;
                }
                
                // Case-2: No logs in the directory
                //
                FileInfo[] collectedFiles = srcDir.GetFiles(sourceExtension, SearchOption.TopDirectoryOnly);
                // Case 2 does the same with "MissingTdpsFiles" when the folder exists but has no
                // files matching sourceExtension at its top level.
                if(collectedFiles == null || collectedFiles.Count() <= 0)
                {
                    string missingCmd = string.Format("xcopy /y /c /f /d \"{0}\" \"{1}\\*\"", 
                                                      System.IO.Path.Combine(srcDir.FullName, "MissingTdpsFiles"), 
                                                      dirTarget);
                    stateCaptures.Add(new BatchScriptAction(missingCmd));
                    return;
                }
                
                // Case-3: Found some logs!
                
                // Create a log target collection directory
                //
                string makedirCmd = string.Format("md \"{0}\"", dirTarget);
                // The target folder must exist before the copies run, because they copy into
                // "<target>\*".
                stateCaptures.Add(new BatchScriptAction(makedirCmd));

                // Sort files by last write time, oldest log files first
                //
                var sortedFiles =  from file in srcDir.GetFiles(sourceExtension, SearchOption.TopDirectoryOnly)
                                   orderby file.LastWriteTime
                                   select file;
                                   
                
                // The one-week cutoff is computed once from local time as now minus 7 days and is
                // compared against each file's local LastWriteTime.
                DateTime now = DateTime.Now;
                TimeSpan lastOneWeek = new TimeSpan(7,0,0,0);
                DateTime logsOlderThan = now.Subtract(lastOneWeek);
                 
                long bytesCopied = 0;
                // Byte cap for a single category; each category gets its own counters.
                long bytesMaxToCopy = SupConst.kFiveGigaBytes;
                
                long numberOfFilesCopied = 0;
                // Below this count, old files are still copied; once it is reached, only files
                // newer than the cutoff are added.
                long numberOfFilesMaxToCopy = SupConst.kMinTdpsLogFiles;
                
                // Copy files one at a time, latest to oldest
                //                
                for(int aFile = sortedFiles.Count() - 1; aFile >= 0 ; aFile--)
                {
                    // The index runs from the last element down to 0, and because the sort is
                    // oldest first, this visits the newest file first.
                    FileInfo logFile = sortedFiles.ElementAt(aFile);
                    
                    // The cap is checked before each file is added, so the file that crosses it is
                    // still included: with a cap of 10 and files of 6, 6 and 6 bytes, the first
                    // two are added (total 12) and the loop stops at the third.
                    if(bytesCopied > bytesMaxToCopy)
                    {
                        break; // skip this collection item, captured data is already over size!
                    }
                    
                    // Files are visited newest first, so once one older-than-a-week file is
                    // skipped, every remaining file is older too and is skipped as well, unless
                    // the byte check breaks first.
                    if(numberOfFilesCopied >= numberOfFilesMaxToCopy && logFile.LastWriteTime < logsOlderThan)
                    {
                        continue; // Skip old files once the file limit is reached
                    }
                    
                    // Each file becomes its own copy command with /y, so an existing file in the
                    // target folder is overwritten without a prompt.
                    string copyCmd = string.Format("copy /y \"{0}\" \"{1}\\*\"", logFile.FullName, dirTarget);
                    stateCaptures.Add(new BatchScriptAction(copyCmd));
                    // Sizes are counted from the source at prepare time, not from what is actually
                    // copied when the script runs.
                    bytesCopied += logFile.Length;
                    numberOfFilesCopied++;
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, which leaves the actions added so far in the caller's list.
                throw;
            }
        }
        
        public void PrepareCaptureTdpsLog(ref SupportOpContext opContext, ref List<BatchScriptAction> stateCaptures)
        {
            try
            {
                // Change over to _tdpsLog to _tdpsLogs 
                //
                string newTdpsLogSubFolder = opContext.supportPaths.basePrefix + "_tdpsLogs";
                
                // Top-level .txt files from the "log" subfolder go to "<basePrefix>_tdpsLogs".
                PrepareCaptureTdpsFilesEx(ref opContext, 
                                          ref stateCaptures, 
                                          "log", 
                                          newTdpsLogSubFolder, 
                                          "*.txt");
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        public void PrepareCaptureTdpsReport(ref SupportOpContext opContext, ref List<BatchScriptAction> stateCaptures)
        {
            try
            {
                // Change over to _tdpsReport to _tdpsReports 
                //
                string newTdpsReportSubFolder = opContext.supportPaths.basePrefix + "_tdpsReports";
                
                // The same rules applied to .txt files in the "report" subfolder, copied into
                // "<basePrefix>_tdpsReports".
                PrepareCaptureTdpsFilesEx(ref opContext, 
                                          ref stateCaptures, 
                                          "report", 
                                          newTdpsReportSubFolder, 
                                          "*.txt");
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        public void PrepareCaptureTdpsMetadata(ref SupportOpContext opContext, ref List<BatchScriptAction> stateCaptures)
        {
            try
            {
                // Metadata target folder _tdpsMetadata 
                //
                string newTdpsReportSubFolder = opContext.supportPaths.basePrefix + "_tdpsMetadata";
                
                // Metadata uses the .bcd pattern; the target folder is
                // "<basePrefix>_tdpsMetadata".
                PrepareCaptureTdpsFilesEx(ref opContext, 
                                          ref stateCaptures, 
                                          "metadata", 
                                          newTdpsReportSubFolder, 
                                          "*.bcd");
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        //===========================================================
        //===========================================================                
        
        public void PrepareCapture(ref SupportOpContext opContext)
        {
            SupportPaths paths = opContext.supportPaths;
            
            // The three categories append to this one list in order, logs, then reports, then
            // metadata, ahead of the echo lines and registry exports.
            List<BatchScriptAction> stateCaptures = new List<BatchScriptAction>();

            try
            {
                // Add log file directory collection
                //
                PrepareCaptureTdpsLog(ref opContext, ref stateCaptures);
                
                // Add report log file directory collection
                //
                PrepareCaptureTdpsReport(ref opContext, ref stateCaptures);
                
                // Add metadata log file directory collection
                //
                PrepareCaptureTdpsMetadata(ref opContext, ref stateCaptures);
                
                // Sort of an annotation, adding support ticket, ..., etc
                //
                string echoSupportTix = string.Format("echo Suppport Ticket:  {0}", EscapeBatchEcho(opContext.supportTicket));
                // The ticket, company, description and contact fields come from the user, so each
                // is escaped before being placed after echo; an empty value prints only the label.
                stateCaptures.Add(new BatchScriptAction(echoSupportTix));
                
                string echoSupportTag = string.Format("echo Company Name:      {0}", EscapeBatchEcho(opContext.companyName));
                stateCaptures.Add(new BatchScriptAction(echoSupportTag));
                
                string echoFailureDesc = string.Format("echo Error description: {0}", EscapeBatchEcho(opContext.problemDescription));
                stateCaptures.Add(new BatchScriptAction(echoFailureDesc));
                
                string echoUserName = string.Format("echo User:              {0}", EscapeBatchEcho(opContext.contactEmail));
                stateCaptures.Add(new BatchScriptAction(echoUserName));
                
                // Machine name and OS version come from the runtime environment, not from user
                // input.
                string echoMachine = string.Format("echo Machine:           {0}", Environment.MachineName);
                stateCaptures.Add(new BatchScriptAction(echoMachine));
                
                // Environment.OSVersion is formatted through its ToString, which yields the
                // platform name and version number.
                string echoOS = string.Format("echo OS:                {0}", Environment.OSVersion);
                stateCaptures.Add(new BatchScriptAction(echoOS));
                
                //================================
                // Softare/environmental collections
                //
                string regMivenorCmd = string.Format("REG.EXE export HKEY_LOCAL_MACHINE\\SOFTWARE\\Mivenor \"{0}_softMivenor_reg_{1}_out.txt\" /y", paths.basePath, opContext.timeTag);
                
                // REG.EXE export writes the key tree to a text file, and /y overwrites an existing
                // file; timeTag keeps names distinct between runs.
                stateCaptures.Add(new BatchScriptAction(regMivenorCmd));
                
                //================================
                // Data Protection Service
                // 
                string regTdpaCmd = string.Format("REG.EXE export HKLM\\SYSTEM\\CurrentControlSet\\Services\\MivenorDataProtectionAgent \"{0}_tdpa_reg_{1}_out.txt\" /y", paths.basePath, opContext.timeTag);
                
                // Exports the service configuration key of the data protection agent.
                stateCaptures.Add(new BatchScriptAction(regTdpaCmd));
                
                
                string regTdphwpCmd = string.Format("REG.EXE export HKLM\\SYSTEM\\CurrentControlSet\\Services\\MivenorVssHwProvider \"{0}_thwp_reg_{1}_out.txt\" /y", paths.basePath, opContext.timeTag);
                
                // Exports the service key of the hardware VSS provider.
                stateCaptures.Add(new BatchScriptAction(regTdphwpCmd));

                string scriptPath = string.Format("{0}_tdpsState.cmd", paths.basePath);
                // This runs only if every step above succeeded; any exception rethrown above means
                // no script is written.
                script.WriteScript(scriptPath, stateCaptures);
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        public bool CaptureState(ref SupportOpContext opContext)
        {
            // The result is ignored, so this collector always reports success unless RunScript
            // throws.
            script.RunScript(ref opContext.progress, this);
            
            return(true); // success
        }                    
        
        BatchScriptAction script = new BatchScriptAction();
        
        //------------------------------------------------------------------
        // Neutralize batch metacharacters in user supplied text before echoing it
        //
        private static string EscapeBatchEcho(string valueIn)
        {
            // Null and empty inputs both become an empty string, so the echo line shows only its
            // label.
            if (string.IsNullOrEmpty(valueIn))
            {
                return string.Empty;
            }
            
            // The caret is doubled first so that carets added by later replacements are not
            // doubled again; for example, "A&B 50%" becomes "A^&B 50%%", quotes turn into
            // apostrophes, and CR/LF turn into spaces so the text stays on one echo line.
            return valueIn.Replace("^", "^^")
                          .Replace("&", "^&")
                          .Replace("|", "^|")
                          .Replace("<", "^<")
                          .Replace(">", "^>")
                          .Replace("%", "%%")
                          .Replace("\"", "'")
                          .Replace("\r", " ")
                          .Replace("\n", " ");
        }
    }
}
