using System;
using System.Collections.Generic;
using System.IO;
using System.Management;

namespace DraleLin
{
    /// <summary>
    /// Capture the compressed log state.
    /// </summary>
    public class CaptureCompressedLogs : ICaptureState
    {
        /// <summary>
        /// Capture step that writes a header script plus a 7za command zipping the whole collection
        /// directory.
        /// </summary>
        private bool isMyOutputLast;
        private BatchScriptAction script = new BatchScriptAction();

        /// <summary>
        /// Is this my output is the last to run?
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
            get { return "Create compressed file with collected data and logs"; }
        }

        /// <summary>
        /// DVT: simple name
        /// </summary>
        public string ShortName
        {
            get { return "Compress collected data"; }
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
        /// Escape text so that it is echoed literally by a batch script.
        /// </summary>
        private static string EscapeEchoText( string text )
        {
            // Null or empty input is passed through unchanged.
            if ( string.IsNullOrEmpty( text ) ) return text;
            // Line breaks become spaces so user text cannot start a new batch command. Caret is
            // doubled first so the carets added afterwards are not doubled again.
            return text.Replace( "\r", " " ).Replace( "\n", " " )
                .Replace( "^", "^^" ).Replace( "&", "^&" ).Replace( "|", "^|" )
                .Replace( "<", "^<" ).Replace( ">", "^>" ).Replace( "%", "%%" );
        }

        /// <summary>
        /// Prepare the capture request.
        /// </summary>
        /// <param name="opContext"></param>
        public void PrepareCapture( ref SupportOpContext opContext )
        {
            SupportPaths supportPaths = opContext.supportPaths;

            List<BatchScriptAction> commandsBatch = new List<BatchScriptAction>();
            string cmd = string.Format( "echo Suppport Ticket:  {0}", EscapeEchoText( opContext.supportTicket ) );
            commandsBatch.Add( new BatchScriptAction( cmd ) );
            cmd = string.Format( "echo Company Name:      {0}", EscapeEchoText( opContext.companyName ) );
            commandsBatch.Add( new BatchScriptAction( cmd ) );
            cmd = string.Format( "echo Error description: {0}", EscapeEchoText( opContext.problemDescription ) );
            commandsBatch.Add( new BatchScriptAction( cmd ) );
            cmd = string.Format( "echo User:              {0}", EscapeEchoText( opContext.contactEmail ) );
            commandsBatch.Add( new BatchScriptAction( cmd ) );
            // Machine name and OS version are not escaped.
            cmd = string.Format( "echo Machine:           {0}", Environment.MachineName );
            commandsBatch.Add( new BatchScriptAction( cmd ) );
            cmd = string.Format( "echo OS:                {0}", Environment.OSVersion );
            commandsBatch.Add( new BatchScriptAction( cmd ) );

            // File name for collected items
            string timeTag = DateTime.Now.ToString( "yyyyMMdd-HHmmss-fff" );
            // Example name: basePathDir\tag_ticket_20240101-120000-000_host_problem.zip. The
            // ticket is used raw here, not escaped.
            opContext.compressedFilePath = string.Format( "{0}\\{1}_{2}_{3}_{4}_{5}{6}",
                supportPaths.basePathDir, opContext.companyTag, opContext.supportTicket, 
                timeTag, opContext.hostMachineTag, 
                opContext.problemTag, SupConst.kCompressExtension );
            
            // file name for upload
            opContext.compressedFileName = Path.GetFileName( opContext.compressedFilePath );

            // -x!*.zip excludes earlier archives, and the new one, from being zipped into itself.
            string compressCmd = "\"{0}\\scripts\\7za.exe\" a -tzip -r \"{1}\"  \"{2}\\*\" -x!*{3}";
            
            compressCmd = string.Format( compressCmd, supportPaths.runDirectory,
                opContext.compressedFilePath, supportPaths.basePathDir, SupConst.kCompressExtension );
            
            commandsBatch.Add( new BatchScriptAction( compressCmd ) );

            // Write and save the script to run.  
            string batchPath = supportPaths.basePath + "_compress.cmd";
            this.script.WriteScript( batchPath, commandsBatch );
        }

        /// <summary>
        /// Attempt to save the log files collected to a single compressed ZIP named with the current time stamp.
        /// </summary>
        /// <param name="opContext"></param>
        /// <returns></returns>
        public bool CaptureState( ref SupportOpContext opContext )
        {
            // Fails only when the script reports an error and no archive exists, so a warning from
            // 7za with a written zip still counts as success.
            if ( !script.RunScript( ref opContext.progress, this ) &&
                !File.Exists( opContext.compressedFilePath ) ) return false;

            return true;
        }


    }
}
