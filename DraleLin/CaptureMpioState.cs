/*
 * Gathers MPIO diagnostics in two steps: PrepareCapture writes a batch script of mpclaim commands
 * using the context's base path and time tag, and CaptureState later runs that same script, so
 * preparation must come first.
 */
using System;
using System.Collections.Generic;

namespace DraleLin
{
    /// <summary>
    /// コレクトサポートデータ-MPIO
    /// </summary>
    public class CaptureMpioState : ICaptureState
    {
        /// <summary>
        /// Holds the written script between PrepareCapture and CaptureState.
        /// </summary>
        BatchScriptAction script = new BatchScriptAction();

        private Boolean _IsCapture;
        public Boolean IsLastToRun
        {
            get { return _IsCapture; }
            set { _IsCapture = value; }
        }

	    public override string ToString()
		{
			return ShortName;
		} 

		public string Description
        {
            get { return "Collect MPIO state"; }
        }

        public string ShortName
        {
            get { return "MPIO state"; }
        }

        public Boolean IsDataCollected()
        {
            return true;
        }

        public void PrepareCapture(ref SupportOpContext opContext)
        {
            SupportPaths paths = opContext.supportPaths;
            var cmds = new List<BatchScriptAction>();

            // Only this command names an output file; with basePath C:\out\a and timeTag 1200 it
            // writes C:\out\a_mpclaimv_1200_out.txt.
            string txt = string.Format("mpclaim -v \"{0}_mpclaimv_{1}_out.txt\"", paths.basePath, opContext.timeTag);
            cmds.Add(new BatchScriptAction(txt));

            cmds.Add(new BatchScriptAction("mpclaim -e"));
            cmds.Add(new BatchScriptAction("mpclaim -h"));
            cmds.Add(new BatchScriptAction("mpclaim -s -d"));
            cmds.Add(new BatchScriptAction("mpclaim -s -t"));
            cmds.Add(new BatchScriptAction("mpclaim -s -m"));

            // Saves the script beside that output, e.g. C:\out\a_mpio.cmd.
            string path = string.Format("{0}_mpio.cmd", paths.basePath);
            script.WriteScript(path, cmds);
        }

        public Boolean CaptureState(ref SupportOpContext opContext)
        {
            // Progress is passed by reference so the runner can update the caller's context
            // directly.
            return script.RunScript(ref opContext.progress, this);
        }
    }
}
