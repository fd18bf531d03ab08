/*
 * Ends a reproduction tracing phase. CaptureState restores logging through ResetTdpsLogging, then
 * runs a script that stops the agent, hardware provider, VSS and software provider services, stops
 * the vssdiag trace session and starts the agent again. It gathers no output, so IsDataCollected
 * is false. PrepareCapture must write the script before CaptureState runs it.
 */
using System.Collections.Generic;

namespace DraleLin
{
    class CaptureVssTdpReproTracing : ICaptureState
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
                return "Reset original Volume Shadow Copy and Data Protection Services tracing " +
                    "after problem reproduction";
            }
        }

        public string ShortName
        {
            get
            {
                return "Reproduction TDP-VSS tracing";
            }
        }


        public bool IsDataCollected()
        {
            return false;
        }

        public void PrepareCapture(ref SupportOpContext context)
        {
            SupportPaths paths = context.supportPaths;

            List<BatchScriptAction> batch = new List<BatchScriptAction>();

            // first stop services in the correct order
            batch.Add(new BatchScriptAction("net stop MivenorDataProtectionAgent  1> NUL 2>&1"));
            batch.Add(new BatchScriptAction("net stop MivenorVssHwProvider  1> NUL 2>&1"));
            batch.Add(new BatchScriptAction("net stop vss  1> NUL 2>&1"));
            batch.Add(new BatchScriptAction("net stop swprv  1> NUL 2>&1"));

            // Finally, stop COM tracing session that was started
            batch.Add(new BatchScriptAction("logman -stop vssdiag -ets"));

            // Now restart services in the correct order
            batch.Add(new BatchScriptAction("net start MivenorDataProtectionAgent"));


            string scriptPath = paths.basePath + "_CaptureVssReproEnd.cmd";
            script.WriteScript(scriptPath, batch);
        }

        public bool CaptureState(ref SupportOpContext opContext)
        {

            bool captured = false;
            try
            {
                // Restore original COM and TDP tracing settings
                opContext.supportPaths.features.ResetTdpsLogging();
                script.RunScript(ref opContext.progress, this);
                // captured becomes true only when both calls return without throwing; the value
                // RunScript returns is not consulted.
                captured = true;
            }
            catch
            {
                // Not fatal.  No need to propagate exception to caller.
            }
            return captured;
        }
    }
}
