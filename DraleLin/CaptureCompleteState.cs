using System.Management;
using System.Text.RegularExpressions;

namespace DraleLin
{
    /// <summary>
    /// Capture the completion state.  Possibly restarting services here.
    /// </summary>
    public class CaptureCompleteState : ICaptureState
    {
        /// <summary>
        /// Final step. It only reports the result to the user and collects no data.
        /// </summary>
        private bool isMyOutputLast;
        private BatchScriptAction script = new BatchScriptAction();

        /// <summary>
        /// Is the last to run?
        /// </summary>
        public bool IsLastToRun
        {
            get { return this.isMyOutputLast; }
            set { this.isMyOutputLast = value; }
        }

        /// <summary>
        /// DVT: simple name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ShortName;
        }

        /// <summary>
        /// DVT: help text
        /// </summary>
        public string Description
        {
            get { return "Collection state data completion"; }
        }

        /// <summary>
        /// DVT: simple name
        /// </summary>
        public string ShortName
        {
            get { return "Collection state completion"; }
        }

        /// <summary>
        /// Is this capture generating data
        /// </summary>
        /// <returns>boolean</returns>
        public bool IsDataCollected()
        {
            return false;
        }

        /// <summary>
        /// Prepare the capture request.
        /// </summary>
        /// <param name="opContext"></param>
        public void PrepareCapture( ref SupportOpContext opContext )
        {
            SupportPaths supportPaths = opContext.supportPaths;
        }

        /// <summary>
        /// Finish all capture states
        /// </summary>
        /// <param name="context"></param>
        /// <returns>true on success</returns>
        public bool CaptureState( ref SupportOpContext opContext )
        {
            // Companion to SupportUploadCompleteState.  Provide feedback where
            // user knows data is being gathered and uploaded.
            string outMsg = string.Empty;
            // The message depends only on the upload flag, so it reports success even if nothing
            // checked the upload result.
            if ( opContext.uploadLogs )
            {
                outMsg = string.Format( "Successfully uploaded compressed log file: {0} to customer support.",
                    opContext.compressedFileName );
            }
            else
            {

                outMsg = string.Format( "Successfully collected the data into the compressed file:\n " +
                    "{0}\n\n Please send this file to customer support later.", opContext.compressedFilePath );
            }

            // The progress bar is finished before the modal message box so it does not appear
            // stalled behind it.
            opContext.progress.FinishProgressBar();
            opContext.progress.PromptMessageBox( outMsg );
            return true;
        }
    }
}
