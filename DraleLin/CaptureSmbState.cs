/*
 * Records NetBIOS and SMB sharing state by writing a command script of nbtstat and net queries and
 * running it as one capture step. The nbtstat calls list local names, the name cache, resolution
 * statistics and sessions; the net calls list shares, sessions, workstation and server
 * configuration, mapped drives, open files and statistics. PrepareCapture writes the script and
 * CaptureState runs it through the same script object, so the write must happen first.
 */
using System.Collections.Generic;

namespace DraleLin
{
    public class CaptureSmbState : ICaptureState
    {
        bool isLastToRun = false;
        public bool IsLastToRun
        {
            get { return isLastToRun; }
            set { isLastToRun = value; }
        }

        public override string ToString()
        {
            return this.ShortName;
        }

        BatchScriptAction script = new BatchScriptAction();

        public string Description
        {
            get
            {
                return "Collect SMB-Cifs state";
            }
        }

        public string ShortName
        {
            get
            {
                return "SMB state";
            }
        }


        public bool IsDataCollected()
        {
            return true;
        }

        public void PrepareCapture(ref SupportOpContext opContext)
        {
            SupportPaths paths = opContext.supportPaths;

            List<BatchScriptAction> batch = new List<BatchScriptAction>();

            // smb
            batch.Add(new BatchScriptAction("nbtstat -n"));
            batch.Add(new BatchScriptAction("nbtstat -c"));
            batch.Add(new BatchScriptAction("nbtstat -r"));
            batch.Add(new BatchScriptAction("nbtstat -s"));
            // Both -s and -S list sessions; the lowercase form shows remote names and the
            // uppercase form shows remote addresses.
            batch.Add(new BatchScriptAction("nbtstat -S"));

            batch.Add(new BatchScriptAction("net share"));
            batch.Add(new BatchScriptAction("net session"));
            batch.Add(new BatchScriptAction("net config workstation"));
            batch.Add(new BatchScriptAction("net config server"));
            batch.Add(new BatchScriptAction("net use"));
            batch.Add(new BatchScriptAction("net file"));

            batch.Add(new BatchScriptAction("net statistics workstation"));
            batch.Add(new BatchScriptAction("net statistics server"));

            // write script commands
            string scriptPath = string.Format("{0}_smb.cmd", paths.basePath);
            // Written as basePath_smb.cmd, e.g. C:\out\sup_smb.cmd for basePath C:\out\sup.
            script.WriteScript(scriptPath, batch);
        }

        public bool CaptureState(ref SupportOpContext opContext)
        {
            return script.RunScript(ref opContext.progress, this);
        }
    }
}
