/*
 * Sends progress and prompt output to the console instead of a window: messages are printed,
 * prompts wait for the user to confirm at the console, and progress-bar calls do nothing.
 */
using System;

namespace DraleLin
{
    public class SupportProgressConsole : ISupportProgress
    {
        public AppendTextBoxCallback TextBoxAppend
        {
            get
            {
                // Each get returns a new delegate bound to ShowProgressMessage, so appended text
                // is printed as a line.
                return new AppendTextBoxCallback(ShowProgressMessage);
            }
        }

        public bool ShowProgressMessage(string line)
        {
            Console.WriteLine(line);
            return true;
        }

        public SupDialogResult PromptErrorMessageBox(string message, string errorDetail)
        {
            // Kept as the printed text if formatting throws.
            string errorLog = "Unknown error";
            try
            {
                errorLog = string.Format("{0}\n\n Error: {1}", message, errorDetail);
            }
            catch
            {
                // Not fatal.  No need to propagate exceptions to caller.
            }

            Console.WriteLine(errorLog);
            // An empty answer is in the accepted list, so pressing Enter alone continues; the
            // result is OK either way.
            SupportConfig.ReadConsole(new string[] { "", "Y", "OK", "YES" },
                "  Press 'ENTER' to continue:");
            return SupDialogResult.OK;
        }

        public SupDialogResult PromptMessageBox(string message)
        {
            Console.WriteLine(message);
            SupportConfig.ReadConsole(new string[] { "", "Y", "OK", "YES" },
                "  Press 'ENTER' to continue:");
            return SupDialogResult.OK;
        }

        public void StepProgressBar(int step)
        {
        }

        public void FinishProgressBar()
        {
        }

        public void ResetProgressBar()
        {
        }
    }
}
