/*
 * Starts a reproduction tracing phase. CaptureState first enables logging in the registry through
 * the features object, then runs a script that stops VSS, the software provider, the agent and the
 * hardware provider, starts the agent and hardware provider again, and opens a vssdiag event trace
 * session writing to basePath_vss.etl. PrepareCapture writes the script that CaptureState runs, so
 * it has to come first.
 */
using System.Collections.Generic;

namespace DraleLin
{
    public class StartVssTdpTracingPhase : ICaptureState
    {
        bool isLastToRun = false;
        public bool IsLastToRun
        {
            get { return isLastToRun; }
            set { isLastToRun = value; }
        }

        BatchScriptAction script = new BatchScriptAction();

        public string Description
        {
            get
            {
                return "Restarting VSS and Data Protection services, starting tracing";
            }
        }

        public string ShortName
        {
            get
            {
                return "Start VSS-DPS service tracing";
            }
        }


        public bool IsDataCollected()
        {
            return false;
        }

        public void PrepareCapture(ref SupportOpContext opContext)
        {
            SupportPaths paths = opContext.supportPaths;

            List<BatchScriptAction> batch = new List<BatchScriptAction>();

            // First stop services in the correct order.
            batch.Add(new BatchScriptAction("net stop vss  1> NUL 2>&1"));
            batch.Add(new BatchScriptAction("net stop swprv  1> NUL 2>&1"));
            batch.Add(new BatchScriptAction("net stop MivenorDataProtectionAgent 1> NUL 2>&1"));
            batch.Add(new BatchScriptAction("net stop MivenorVssHwProvider 1> NUL 2>&1"));

            // Now start the services in the correct order.
            batch.Add(new BatchScriptAction("net start MivenorDataProtectionAgent"));
            batch.Add(new BatchScriptAction("net start MivenorVssHwProvider"));

            // Lastly, start tracing for COM activity.
            string collert = string.Format(
                "logman start vssdiag -o \"{0}_vss.etl\" -ets" +
                " -p {{9138500E-3648-4EDB-AA4C-859E9F7B7C38}} {1} {2}",
                paths.basePath, "0x00000fff", "255");
            // The doubled braces in the format string produce single literal braces around the
            // provider GUID; the trace file is basePath_vss.etl, e.g. C:\out\sup_vss.etl.
            batch.Add(new BatchScriptAction(collert));

            string scriptFileName = paths.basePath + "_startVssReproTracing.cmd";
            script.WriteScript(scriptFileName, batch);
        }

        public bool CaptureState(ref SupportOpContext opContext)
        {
            // Logging is enabled before the script restarts the services.
            opContext.supportPaths.features.EnableTdpsLogging();

            script.RunScript(ref opContext.progress, this);
            return true;
        }
    };
}
