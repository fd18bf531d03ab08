/*
 * A final step that deletes the intermediate collection files after they have been zipped and then
 * prints where the archive is. Unlike the other collectors, it writes no batch script.
 * PrepareCapture does nothing, and CaptureState does the work directly through SupportConfig and
 * the progress sink.
 */
using System;

using System.Security.Principal;
using System.IO;


namespace DraleLin
{   
    public class CaptureLogCleanup : ICaptureState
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
                return("Removing logs and script output that was compressed into a zip file");
            }            
        }
        
        public string ShortName
        {
            get
            {
                return("Cleanup temporary files");
            }            
        }
        
        public bool IsDataCollected()
        {
            // False because this step removes files rather than adding data to the archive.
            return false;
        }
    
        //===========================================================
        //===========================================================                
        
        public void PrepareCapture(ref SupportOpContext context)
        {
            SupportPaths paths = context.supportPaths;
            // Nothing to do here, options may be transmitted via command line args
        }
            
        public bool CaptureState(ref SupportOpContext opContext)
        {
            SupportConfig.ShowProgressTaskStart(ref opContext.progress, this.Description);
            
            // basePath is a file-name prefix, so its directory part is the folder to clean, e.g.
            // "C:\s\run\sup" gives "C:\s\run".
            string basePath = Path.GetDirectoryName(opContext.supportPaths.basePath);
            SupportConfig.CleanupDirectory(ref opContext, basePath, false);
            
            opContext.progress.ShowProgressMessage("");
            opContext.progress.ShowProgressMessage("Removed temporary collected log files");
            opContext.progress.ShowProgressMessage("");
            opContext.progress.ShowProgressMessage("-------------------------");
            // End of task, complete
            string supportZipPath = string.Format("Collected data is now in the compressed file: {0}", "support\\" + opContext.compressedFileName);
            // The path shown is "support\" followed by the archive name; it is not the full path
            // stored in compressedFilePath.
            opContext.progress.ShowProgressMessage(supportZipPath);
            opContext.progress.ShowProgressMessage("");

            // Returns true whatever CleanupDirectory did.
            return(true); // success
        }                        
        
        
        BatchScriptAction script = new BatchScriptAction();
    }
}
