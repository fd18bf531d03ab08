/*
 * Gathers installer output logs into a folder named after the base path by writing a command
 * script that creates the folder and copies the logs into it. The same four log names are copied
 * first from the support temp directory and then from the user's local temp folder, followed by
 * setup.log from the run directory. PrepareCapture writes the script and CaptureState runs it
 * through the shared script object, so they must be called in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DraleLin
{
    public class CaptureInstallerState : ICaptureState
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
                return "Collect Installer state and logs";
            }
        }

        public string ShortName
        {
            get
            {
                return "Installer state";
            }
        }


        public bool IsDataCollected()
        {
            return true;
        }

        public void PrepareCapture(ref SupportOpContext context)
        {
            SupportPaths paths = context.supportPaths;

            List<BatchScriptAction> batch = new List<BatchScriptAction>();

            String tempDir = paths.tempDirectory;

            // create temporary directory
            batch.Add(new BatchScriptAction(string.Format(@"md ""{0}_installLog""", paths.basePath)));

            // Installer local log
            batch.Add(new BatchScriptAction(string.Format(
                @"copy /y ""{0}""  ""{1}_installLog\*""", Path.Combine(tempDir, "install-tvsshwprovider_out.txt"), paths.basePath)));
            batch.Add(new BatchScriptAction(string.Format(
                @"copy /y ""{0}""  ""{1}_installLog\*""", Path.Combine(tempDir, "MivenorInstallUtilCmdline_Out.txt"), paths.basePath)));
            batch.Add(new BatchScriptAction(string.Format(
                @"copy /y ""{0}""  ""{1}_installLog\*""", Path.Combine(tempDir, "MivenorInstallUtil_Out.txt"), paths.basePath)));
            batch.Add(new BatchScriptAction(string.Format(
                @"copy /y ""{0}""  ""{1}_installLog\*""", Path.Combine(tempDir, "uninstall-tvsshwprovider_out.txt"), paths.basePath)));

            // LocalApplicationData plus temp gives the per-user temp folder, e.g.
            // ...\AppData\Local\temp, which may differ from paths.tempDirectory, so both folders
            // are searched.
            string userTemp = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            userTemp = Path.Combine(userTemp, "temp");

            // copy /y overwrites without prompting, so when a log of the same name exists in both
            // temp folders, the copy from the user temp folder runs later and is the one left in
            // the _installLog folder.
            batch.Add(new BatchScriptAction(string.Format(
                @"copy /y  ""{0}\install-tvsshwprovider_out.txt""  ""{1}_installLog\*""", userTemp, paths.basePath)));
            batch.Add(new BatchScriptAction(string.Format(
                @"copy /y  ""{0}\MivenorInstallUtilCmdline_Out.txt""  ""{1}_installLog\*""", userTemp, paths.basePath)));
            batch.Add(new BatchScriptAction(string.Format(
                @"copy /y  ""{0}\MivenorInstallUtil_Out.txt""  ""{1}_installLog\*""", userTemp, paths.basePath)));
            batch.Add(new BatchScriptAction(string.Format(
                @"copy /y  ""{0}\uninstall-tvsshwprovider_out.txt""  ""{1}_installLog\*""", userTemp, paths.basePath)));

            // Multiple InstallShield log files are used in the guides.  different builds seem to use different versions.
            batch.Add(new BatchScriptAction(string.Format(
                @"copy /y  ""{0}\setup.log""  ""{1}_installLog\*""", paths.runDirectory, paths.basePath)));

            // The script file is basePath plus _install.cmd, next to the _installLog folder it
            // fills.
            string scriptPath = paths.basePath + "_install.cmd";
            script.WriteScript(scriptPath, batch);
        }

        public bool CaptureState(ref SupportOpContext opContext)
        {
            // Runs the script written by PrepareCapture; its result is the step's result.
            return script.RunScript(ref opContext.progress, this);
        }
    }
}
