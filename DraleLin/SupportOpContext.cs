/*
 * Defines the requested support operation and the mutable context passed by ref through every
 * collector. The context holds the user's ticket details, a time tag for file names, the archive
 * name and path, the requested collections, the output paths and the progress sink.
 */
using System;
using System.Collections.Generic;

namespace DraleLin
{   
    //--
    // Support Operations
    //
    public enum SupportOp : int
    {
        /// <summary>
        /// opUndefined is 0, the value a SupportOp has when nothing has been assigned.
        /// </summary>
        opUndefined         = 0,
        opHelp              = 1,
        opReproduce         = 2,
        opVersion           = 3,
        opClusterResource   = 4
    }
    
    //--
    //
    public class SupportOpContext
    {
        //----
        // Command Line inputs
        //
        public bool uploadLogs = true;
        public bool acceptInput = true;
        
        /// <summary>
        /// Text fields default to empty strings rather than null; the echo escaping turns empty
        /// text into a bare label.
        /// </summary>
        public string supportTicket = string.Empty;
        public string companyName = string.Empty;
        public string companyTag = string.Empty;
        public string contactEmail = string.Empty;        
        
        /// <summary>
        /// Embedded in the registry export file names so that repeated runs write different files.
        /// </summary>
        public string timeTag = string.Empty;

        // Problem description from user
        public string problemDescription = string.Empty;    // Support ticket Subject line
        public string problemTag = string.Empty;            // Support ticket Topic (drop-down pick)

        // Diagnose output
        public string hostMachineTag = Environment.MachineName;
        /// <summary>
        /// Read once when the context is constructed, not at capture time.
        /// </summary>
        public string userNameTag = Environment.UserName;
        
        /// <summary>
        /// Only the name is shown to the user by the cleanup step, prefixed with "support\".
        /// </summary>
        public string compressedFileName = string.Empty;
        public string compressedFilePath = string.Empty;
        
        //--
        // State of the work
        //
        public List<ICaptureState> requestedCollections = new List<ICaptureState>();
        public SupportPaths supportPaths = new SupportPaths();
        /// <summary>
        /// Defaults to console output unless a caller replaces it.
        /// </summary>
        public ISupportProgress progress = new SupportProgressConsole();

    }
}
