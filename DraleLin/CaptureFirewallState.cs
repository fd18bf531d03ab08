/*
 * Writes a command script of netsh queries covering the firewall configuration, global
 * advanced-firewall settings, the current profile and all profiles, then runs it as one capture
 * step. PrepareCapture builds and writes the script, and CaptureState runs it through the same
 * script object, so PrepareCapture has to be called first.
 */
using System.Collections.Generic;

namespace DraleLin
{
    public class CaptureFirewallState : ICaptureState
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
                return "Collect firewall state";
            }
        }

        public string ShortName
        {
            get
            {
                return "Firewall state";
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

            // firewall
            batch.Add(new BatchScriptAction("netsh firewall show config"));
            batch.Add(new BatchScriptAction("netsh advfirewall show global"));
            batch.Add(new BatchScriptAction("netsh advfirewall show currentprofile"));
            batch.Add(new BatchScriptAction("netsh advfirewall show allprofiles"));

            // write script commands
            string scriptPath = string.Format("{0}_firewall.cmd", paths.basePath);
            // The file name is basePath plus a suffix, e.g. basePath C:\out\sup gives
            // C:\out\sup_firewall.cmd.
            script.WriteScript(scriptPath, batch);
        }

        public bool CaptureState(ref SupportOpContext opContext)
        {
            // RunScript is given no path, so it relies on the script written to this instance in
            // PrepareCapture.
            return script.RunScript(ref opContext.progress, this);
        }
    }
}
