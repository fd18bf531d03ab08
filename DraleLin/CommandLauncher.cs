using System;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace DraleLin
{
    /// <summary>
    /// Runs one batch script with hidden window and redirected output, mirrors each line to a
    /// timestamped file next to the script and keeps the text for display. One instance holds the
    /// results of its last run only.
    /// </summary>
    public class CommandLauncher
    {
        // Results of command line run
        private StringBuilder cmdOutput = new StringBuilder();
        private StringBuilder cmdErrors = new StringBuilder();
        private int exitCode = 0;
        private bool ranOk = false;
        private System.Exception exLast = null;
        /// <summary>
        /// Console progress is used until RunBatch swaps in the caller's progress sink.
        /// </summary>
        ISupportProgress progress = new SupportProgressConsole();

        // Open event writers
        private StreamWriter resultsFileWriterAsync = null;

        // Query results
        public bool LastResult( ref int numOutputLinesOut, ref int numErrorLinesOut, ref int exitCodeOut )
        {
            // These counts are character lengths of the buffers, so any nonempty output counts as
            // having run.
            numOutputLinesOut = cmdOutput.Length;
            numErrorLinesOut = cmdErrors.Length;
            exitCodeOut = this.exitCode;
            // True once the run completed, produced any text or recorded an exception, so a failed
            // launch still counts as run.
            return ( this.ranOk || (0 != numErrorLinesOut) || (0 != numOutputLinesOut) )
                || ( null != exLast );
        }

        public bool HasRun()
        {
            int numOutputLines = 0;
            int numErrorLines = 0;
            int exitCode = 0;
            if ( LastResult( ref numOutputLines, ref numErrorLines, ref exitCode ) ) { return true; }
            return false;
        }

        /// <summary>
        /// Error means a timeout or exception, any stderr text, or a nonzero exit code. It is false
        /// before any run.
        /// </summary>
        public bool HasError()
        {
            if (!HasRun()) return false;
            return !ranOk || (cmdErrors.Length != 0) || (exitCode != 0)
                || (null != exLast);
        }

        /// <summary>
        /// Writes the buffered results in one pass. Failures are swallowed, so a missing output
        /// file never stops collection.
        /// </summary>
        public void PersistResults( string pathCmdIn )
        {
            StreamWriter writer = null;
            try
            {
                // build the target file name in the same directory as the batch command
                string cmdDir = Path.GetDirectoryName( pathCmdIn );
                string cmdFileName = Path.GetFileNameWithoutExtension( pathCmdIn );
                string pathOutFile = Path.Combine( cmdDir, cmdFileName );
                // The time suffix, for example "_143005-127_out.txt", keeps reruns of the same
                // script within a day from overwriting each other.
                pathOutFile += "_" + DateTime.Now.ToString( "HHmmss-fff" );
                pathOutFile += "_out.txt";

                // open or create the file for write
                writer = new StreamWriter( pathOutFile );

                // write out all results
                writer.WriteLine( this.cmdOutput );
                writer.WriteLine( this.cmdErrors );
            }
            catch ( System.Exception ) { }
            finally { if (null != writer) writer.Close(); }
        }

        /// <summary>
        /// Start log file which will be written to as command executes.
        /// </summary>
        /// <param name="pathCmdIn"></param>
        public void PersistResultsStart( string pathCmdIn )
        {
            // Unlike PersistResults, a failure here is recorded, the writer is reset and the
            // exception is rethrown, so RunBatch reports the launch as failed.
            try
            {
                // build the target file name in the same directory as the batch command
                string cmdDir = Path.GetDirectoryName( pathCmdIn );
                string cmdFileName = Path.GetFileNameWithoutExtension( pathCmdIn );
                string pathOutFile = Path.Combine( cmdDir, cmdFileName );
                pathOutFile += "_" + DateTime.Now.ToString( "HHmmss-fff" );
                pathOutFile += "_out.txt";

                // open or create the file for write
                resultsFileWriterAsync = new StreamWriter( pathOutFile );
            }
            catch ( System.Exception e_ ) 
            { 
                this.exLast = e_;
                PersistResultAsyncClose();
                throw;
            }
            finally
            {  }
        }

        /// <summary>
        /// Called from the output and error event threads, one at a time. A write failure closes
        /// the file, so later lines are dropped from it but still buffered in memory.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void PersistResultLineAsync( string resultLine )
        {

            try
            {
                if ( null == resultsFileWriterAsync || !resultsFileWriterAsync.BaseStream.CanWrite )
                {
                    return;
                }

                resultsFileWriterAsync.WriteLine(resultLine);
            }
            catch ( System.Exception e_ )
            {
                this.exLast = e_;
                PersistResultAsyncClose();
            }
            finally
            {  }
        }

        /// <summary>
        /// Safe to call repeatedly, and never while an event thread writes. The writer field is
        /// always nulled, even when Close throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void PersistResultAsyncClose()
        {
            try
            {
                if ( null == resultsFileWriterAsync ) { return; }
                resultsFileWriterAsync.Close();
            }
            catch ( System.Exception ) { }
            finally { resultsFileWriterAsync = null; }
        }

        /// <summary>
        /// Returns false when HasError finds a timeout, exception, stderr text or nonzero exit
        /// code. Output stays available afterwards through LastResult.
        /// </summary>
        public bool RunBatch( ref ISupportProgress progressMod, 
            string pathCmdIn, string description )
        {
            string logMsg = string.Empty;
            Process process = null;
            bool processExited = false;

            try
            {
                this.progress = progressMod;
                // Fresh buffers and results per run, so results never mix between scripts
                // launched by the same instance.
                cmdOutput = new StringBuilder( string.Empty );
                cmdErrors = new StringBuilder( string.Empty );
                exitCode = 0;
                ranOk = false;
                exLast = null;

                process = new Process();
                // A batch file runs through the command interpreter, as Windows runs it.
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.Arguments = string.Format( "/c \"{0}\"", pathCmdIn );
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.CreateNoWindow = true;
                // UseShellExecute must be false for stream redirection to be allowed.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;

                // Set up event handling
                process.OutputDataReceived += new DataReceivedEventHandler( cmdOutputHandler );
                process.ErrorDataReceived += new DataReceivedEventHandler( cmdErrorHandler );
                process.EnableRaisingEvents = true;
                process.Exited += new EventHandler( cmdExitHandler );

                SupportConfig.ShowProgressTaskStart( ref progressMod, description );
                // The log file must be open before Start so the first event lines are not lost.
                PersistResultsStart( pathCmdIn );

                //---------------------------------------------------------------
                // Launch the command
                process.Start();
                // Asynchronous reads on both streams prevent the child from blocking on a full
                // pipe buffer.
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                //---------------------------------------------------------------
                // monitor events until we lose patience
                DateTime timeStart = DateTime.Now;
                // Overall limit of 30 minutes. Progress is nudged every 10 seconds so long scripts
                // do not look stalled.
                TimeSpan maxTime = new TimeSpan( 0, 0, 30, 0 );
                TimeSpan ts = new TimeSpan( 0 );
                DateTime timeStartStep = DateTime.Now;
                TimeSpan maxTimeStep = new TimeSpan( 0, 0, 0, 10 );
                TimeSpan tsStep = new TimeSpan( 0 );

                do
                {
                    Thread.Sleep(200);
                    processExited = process.WaitForExit((int)maxTimeStep.TotalMilliseconds);
                    // Breaking out leaves ts below maxTime, which is what marks the run as
                    // completed below.
                    if ( processExited && process.HasExited ) { break; }

                    ts = DateTime.Now - timeStart;
                    // Signaling progress so we don't look stalled: CCTFS 1771
                    tsStep = DateTime.Now - timeStartStep;
                    if ( tsStep > maxTimeStep )
                    {
                        timeStartStep = DateTime.Now;
                        // Advance progres by 1 point if we're still running: #1205231
                        progress.StepProgressBar(1);
                    }
                }
                while ( ts < maxTime );

                //---------------------------------------------------------------
                // Validate number of lines by verifying that the process exited
                if ( ts < maxTime ) { this.ranOk = true; }
                else
                {
                    // On timeout the process is killed, so its exit code can be read, and the
                    // launcher moves on.
                    this.exLast = new System.TimeoutException( "Ran command longer then the maximum time allowed, skipping to " +
                        "next data collection command" );
                    process.Kill();
                    process.WaitForExit((int)maxTimeStep.TotalMilliseconds);
                }

                //---------------------------------------------------------------
                // Validate process exited cleanly
                this.exitCode = process.ExitCode;

                // beware of exceptions during close.
                try
                {
                    // wait for the last events: only the wait without a timeout waits for them
                    if ( processExited ) process.WaitForExit();

                    // Turn off  event watching
                    process.CancelErrorRead();
                    process.CancelOutputRead();

                    // close it out
                    process.Close();
                    // Nulled so the finally block does not cancel and close it a second time.
                    process = null;
                }
                catch ( System.Exception ex )
                {
                    this.exLast = ex;
                }

                //---------------------------------------------------------------------
                // If we have something to show, show it
                if ( ( cmdOutput.Length != 0 ) || ( 0 != cmdErrors.Length ) )
                {
                    // MivenorDataProtection 7.10.  Remove potential for format string injection
                    progress.ShowProgressMessage( cmdOutput.ToString() );
                    // Messages are passed as data, not as a format string, so braces in command
                    // output cannot break formatting.
                    progress.ShowProgressMessage( cmdErrors.ToString() );
                }

                // Notify no output was created
                else
                {
                    Console.WriteLine( " No output lines were found." );
                }

                // Show the last error we received
                if ( null != this.exLast )
                {
                    progress.ShowProgressMessage( "" );
                    // MivenorDataProtection 7.10.  Remove potential for format string injection
                    progress.ShowProgressMessage( "Last Script Error:" );
                    progress.ShowProgressMessage( this.exLast.Message );
                    progress.ShowProgressMessage( "" );
                }
            }
            catch ( System.Exception ex )
            {
                // Any launch failure is recorded and shown in a dialog instead of being thrown, so
                // the next capture can still run.
                this.exLast = ex;
                logMsg = string.Format( "Unexpected Error launching script:{0}", pathCmdIn );
                progress.PromptErrorMessageBox( logMsg, ex.Message );
            }
            finally
            {
                // clean up exit dispose resources in finally block. CCT 1337 
                if (null != process)
                {
                    try
                    {
                        process.CancelErrorRead();
                        process.CancelOutputRead();
                    }
                    catch
                    {
                    }

                    try
                    {
                        process.Close();
                    }
                    catch
                    {
                    }

                    process = null;
                }

                // Always closes the live log file, whether the run succeeded, timed out or threw.
                PersistResultAsyncClose();
            }

            bool runOk = true;
            if ( HasError() ) { runOk = false; }
            return runOk;
        }

        void cmdOutputHandler( object sendingProcess, DataReceivedEventArgs outLine )
        {
            try
            {
                // Collect the command output
                if ( !String.IsNullOrEmpty( outLine.Data ) )
                {
                    PersistResultLineAsync( outLine.Data );
                    // Lines that would push the buffer past MaxCapacity are kept out of memory but
                    // are still written to the file.
                    if ( cmdOutput.MaxCapacity > ( outLine.Data.Length + cmdOutput.Length ) )
                        cmdOutput.Append( Environment.NewLine + outLine.Data );
                }
            }
            catch ( System.Exception ex )
            {
                exLast = ex;
            }
        }

        void cmdErrorHandler( object sendingProcess, DataReceivedEventArgs outLine )
        {
            try
            {
                // Collect the command errors
                if ( !String.IsNullOrEmpty( outLine.Data ) )
                {
                    PersistResultLineAsync( outLine.Data );
                    if ( cmdErrors.MaxCapacity > ( outLine.Data.Length + cmdErrors.Length ) )
                        cmdErrors.Append( Environment.NewLine + outLine.Data );
                }
            }
            catch ( System.Exception ex )
            {
                exLast = ex;
            }
        }

        void cmdExitHandler( object sender, System.EventArgs e )
        {
        }
    }
}
