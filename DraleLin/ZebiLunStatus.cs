#pragma warning disable 1591

using System;

namespace DraleLin
{
    /// <summary>
    /// Zebi status for LUNs. Returned from zebi APIs.
    /// </summary>
    public class ZebiLunStatus
    {
        public ZebiCmdStatus        commandStatus;
        public ZebiExceptionJson    commandException;
        public string               guid;
        public string               alias;
        public string               dataFile;                   // Path to data file if LUN is file based, empty string if LUN is zvol based
        public string               metaFile;                   // Path to LUN metadata file if present, empty string if not
        public string               vendorId;                   // SCSI
        public string               productId;                  // SCSI
        public string               mgmtUrl;
        public string               serialNumber;               // SCSI
        public int                  viewCount;                  // Number of views, ie, number of protocol LUNs
        public string               size;                       // Size in bytes
        public string               blockSize;                  // Block size in bytes
        public bool                 writeProtect;               // SCSI
        public bool                 writeCacheDisable;          // Disable LU level write caching if present
        public StmfStatus           operationalStatus;          // STMF Status of LUN
        public StmfLuAccessState    accessState;                // STMF SCSI Primary/Secondary access state of LUN

        /// <summary>
        /// Defaults describe a healthy LUN: success, online and active-optimized. A failure must be
        /// recorded through SetError.
        /// </summary>
        public ZebiLunStatus()
        {
            commandStatus = ZebiCmdStatus.ZebiSuccess;
            commandException = null;
            guid = String.Empty;
            alias = String.Empty;
            dataFile = String.Empty;
            metaFile = String.Empty;
            vendorId = String.Empty;
            productId = String.Empty;
            mgmtUrl = String.Empty;
            serialNumber = String.Empty;
            viewCount = 0;
            size = String.Empty;
            blockSize = String.Empty;
            writeProtect = false;
            writeCacheDisable = false;
            operationalStatus = StmfStatus.StmfStatusOnline;
            accessState = StmfLuAccessState.StmfLuAccessStateActiveOptimized;
        }

        /// <summary>
        /// A null exception still marks the command failed, with the default "Unknown error"
        /// message. Otherwise the exception message is kept, but not its code or details.
        /// </summary>
        public void SetError(Exception ex)
        {
            commandStatus = ZebiCmdStatus.ZebiFail;
            commandException = new ZebiExceptionJson();
            // The default instance made above is dropped when an exception is supplied.
            if( null != ex )
            {
                commandException = new ZebiExceptionJson(ex.Message);
            }
        }
    }
}
