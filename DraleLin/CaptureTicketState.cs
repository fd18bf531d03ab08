using System;
using System.Collections.Generic;
using System.Text;

namespace DraleLin
{
    /// <summary>
    ///   Captures the customer support ticket information to be collected 
    ///   into a ticket summary script.
    /// </summary>
    public class CaptureTicketState : ICaptureState
    {
        public bool IsLastToRun { get; set; }

        /// <summary>
        ///   ToString Operator
        /// </summary>
        public override string ToString()
        {
            return this.ShortName;
        }

        /// <summary>
        ///   Description to describe this data capture object
        /// </summary>
        public string Description
        {
            get
            {
                return "Capture ticket summary data";
            }
        }

        /// <summary>
        ///   Short name to list through the UI or support menus
        /// </summary>
        public string ShortName
        {
            get
            {
                return "Collect ticket summary";
            }
        }

        /// <summary>
        ///   Indicate that data is to be collected from the target system.
        /// </summary>
        public bool IsDataCollected()
        {
            return true;
        }

        /// <summary>
        ///   Write the script that echoes the ticket summary data.
        /// </summary>
        public void PrepareCapture(ref SupportOpContext opContext)
        {
            SupportPaths supportPaths = opContext.supportPaths;
            List<BatchScriptAction> batchActions = new List<BatchScriptAction>();

            // Every user-supplied field is escaped because it is written into a cmd script that is
            // run later. Machine name and OS come from the system and are not escaped.
            string action = String.Format("echo Suppport Ticket:  {0}", EscapeForEcho(opContext.supportTicket));
            batchActions.Add(new BatchScriptAction(action));

            action = String.Format("echo Company Name:      {0}", EscapeForEcho(opContext.companyName));
            batchActions.Add(new BatchScriptAction(action));

            action = String.Format("echo Error description: {0}", EscapeForEcho(opContext.problemDescription));
            batchActions.Add(new BatchScriptAction(action));

            action = String.Format("echo User:              {0}", EscapeForEcho(opContext.contactEmail));
            batchActions.Add(new BatchScriptAction(action));

            action = String.Format("echo Machine:           {0}", System.Environment.MachineName);
            batchActions.Add(new BatchScriptAction(action));

            action = String.Format("echo OS:                {0}", System.Environment.OSVersion);
            batchActions.Add(new BatchScriptAction(action));

            // The script file name is derived from supportPaths.basePath, so each run's base path
            // decides where the summary script is written.
            String scriptPath = supportPaths.basePath + "_ticketSummary.cmd";
            script.WriteScript(scriptPath, batchActions);
        }

        /// <summary>
        ///   Run the ticket summary script.
        /// </summary>
        public bool CaptureState(ref SupportOpContext opContext)
        {
            return script.RunScript(ref opContext.progress, this);
        }

        /// <summary>
        ///   Escape text so that a batch echo command prints it literally.
        /// </summary>
        private static string EscapeForEcho(string value)
        {
            if (string.IsNullOrEmpty(value)) {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value) {
                switch (c) {
                    // A percent sign is doubled, since that is how a .cmd file prints a literal
                    // percent sign instead of expanding a variable.
                    case '%':
                        sb.Append("%%");
                        break;
                    // A caret makes cmd take the next character literally, so these characters
                    // cannot start a redirect, pipe or new command. For example, a&b is written as
                    // a^&b.
                    case '^': case '&': case '|': case '<': case '>': case '"':
                        sb.Append('^').Append(c);
                        break;
                    // A line break would end the echo line, and the text after it would run as its
                    // own command, so line breaks are replaced with spaces.
                    case '\r': case '\n':
                        sb.Append(' ');
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        BatchScriptAction script = new BatchScriptAction();
    } // class  CaptureTicket
} // namespace DraleLin
