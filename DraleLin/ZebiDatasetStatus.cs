/*
 * Reports the outcome of one dataset operation: the main command plus its cleanup and overwrite
 * steps, each with its own status and error.
 */
#pragma warning disable 1591

using System;

namespace DraleLin
{
    /// <summary>
    /// Zebi status for datasets. Returned from zebi APIs.
    /// </summary>
    public class ZebiDatasetStatus
    {
        public string               datasetPath;
        public ZebiCmdStatus        commandStatus;
        public ZebiExceptionJson    commandException;
        public ZebiCleanupStatus    cleanupStatus;
        public ZebiExceptionJson    cleanupException;
        public ZebiOverwriteStatus  overwriteStatus;
        public ZebiExceptionJson    overwriteException;

        /// <summary>
        /// A new instance reports success for all three steps and has no errors, so code only needs
        /// to set the statuses that fail.
        /// </summary>
        public ZebiDatasetStatus()
        {
            datasetPath = String.Empty;
            commandStatus = ZebiCmdStatus.ZebiSuccess;
            commandException = null;
            cleanupStatus = ZebiCleanupStatus.ZebiCleanupStatusCompleted;
            cleanupException = null;
            overwriteStatus = ZebiOverwriteStatus.ZebiOverwriteStatusCompleted;
            overwriteException = null;
        }

        /// <summary>
        /// Marks only the main command as failed. The cleanup and overwrite fields stay as they
        /// are. The exception must not be null, because its Message is read.
        /// </summary>
        public void SetError(Exception exception)
        {
            commandStatus = ZebiCmdStatus.ZebiFail;
            commandException = new ZebiExceptionJson(exception.Message);
        }
    }
}
