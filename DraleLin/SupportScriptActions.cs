/*
 * Turns lists of command actions into Windows batch files and runs them. ScriptActionBase holds
 * one command, its banner description, an error policy and the lines generated for it.
 * BatchScriptAction plays two roles: instances in a list each describe one command, while a
 * separate owner instance calls WriteScript to emit the .cmd file and remember its path, and then
 * RunScript launches it once through its CommandLauncher.
 */
using System;
using System.Collections.Generic;

using System.IO;

namespace DraleLin
{   
    //--
    // Fundamental class Create, Run and Cleanup scripts
    //
    public enum ScriptErrorHandling
    {
        /// <summary>
        /// Only ErrAction_Continue changes the generated lines; every other value falls to the
        /// default branch and adds no error handling.
        /// </summary>
        ErrAction_Unknown           = 0,
        ErrAction_Continue          = 1,
        ErrAction_Ignore            = 2,
        ErrAction_Inquire           = 3,
        ErrAction_SilentlyContinue  = 4,
        ErrAction_Stop              = 5,
        ErrAction_Benign            = 6
    }    
    

    //-- ================================================================
    //-- ================================================================
    // Base Class Helper - store data and write lines
    //
    //
    public class ScriptActionBase
    {
        //--
        // Long form description of use
        //
        public string description = string.Empty;
        
        //--
        // Encapsulation for certain script actions
        //
        public string scriptAction = string.Empty;

        /// <summary>
        /// Every action gets the error echo and reset unless a constructor supplies a different
        /// policy.
        /// </summary>
        public ScriptErrorHandling errorAction = ScriptErrorHandling.ErrAction_Continue;
        
        /// <summary>
        /// ConvertToScript appends to this list without clearing it, so converting the same action
        /// twice repeats its lines.
        /// </summary>
        public List<string> scriptedLines = new List<string>();
        
        /// <summary>
        /// Each instance owns its own launcher, so the run-once guard applies per script object.
        /// </summary>
        public CommandLauncher launcher = new CommandLauncher();
        
        /// <summary>
        /// StreamWriter(path) creates or overwrites the file, and each item becomes one line ending
        /// in a newline.
        /// </summary>
        public virtual void WriteLines(string pathIn, List<string> lines)
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(pathIn);
                foreach(var line in lines)
                {
                    sw.WriteLine(line);
                }
            }
            catch (Exception)
            {
                throw;
            }            
            finally
            {
                // The writer is closed whether or not writing threw.
                if(null != sw)
                    sw.Close();
            }
        }
        
        public virtual void ConvertToScript()
        {
        }

    }            
    
    
    
    //-- ================================================================
    //-- ================================================================
    // Batch Support Script class
    //
    //    
    public class BatchScriptAction : ScriptActionBase
    {    
        //--
        // Run the script, and store in standard out
        //
        public virtual bool RunScript(ref ISupportProgress progress, ICaptureState captureState)
        {
            // scriptPath stays empty until WriteScript has passed its checks, so a collector whose
            // prepare step failed gets false here.
            if(string.IsNullOrEmpty(scriptPath))
            {
                return false;
            }

            // A launcher that has already run makes a second call throw instead of running the
            // script again.
            if(launcher.HasRun())
            {
                throw new Exception(string.Format("Invalid attempt to run the script twice, script:{0}", scriptPath));
            }
        
            // The capture's Description is passed through as the label for this run.
            return( launcher.RunBatch(ref progress, scriptPath, captureState.Description) );
        }
        
        //--
        // Managed outputs
        //        
        private string scriptPath = string.Empty;
        
        //--
        // Constructor(s)
        //
        public BatchScriptAction() : base()
        {
        }
        
        /// <summary>
        /// Using the command as its own description makes the generated banner echo the command.
        /// </summary>
        public BatchScriptAction(string actionIn) : base()
        {
            scriptAction = actionIn;
            description = actionIn;
        }
        
        /// <summary>
        /// Here the banner text can differ from the command that actually runs.
        /// </summary>
        public BatchScriptAction(string actionIn, string descriptionIn) : base()
        {
            scriptAction = actionIn;
            description = descriptionIn;
        }
        
        public BatchScriptAction(string actionIn, string descriptionIn, ScriptErrorHandling errorActionIn) : base()
        {
            scriptAction = actionIn;
            description = descriptionIn;
            errorAction = errorActionIn;
        }
        
        /// <summary>
        /// Requires a non-empty path and at least one action; a null or empty list throws
        /// ArgumentNullException.
        /// </summary>
        public virtual void WriteScript(string pathIn, List<BatchScriptAction> stateCaptures )
        {
            StreamWriter sw = null;
            try
            {
                if(string.IsNullOrEmpty(pathIn)) throw new ArgumentNullException("Invalid null or empty script Path to write at.");
                if(stateCaptures == null || stateCaptures.Count <= 0) throw new ArgumentNullException("Invalid empty list of script capture actions to write");

                scriptPath = pathIn;
                // false means the file is overwritten, not appended to.
                sw = new StreamWriter(pathIn, false);
                
                //
                // One wall
                //
                sw.WriteLine("@echo off");
             
                //
                // walk one script action at a time and emit it's write script, then tear it down
                //
                foreach(var captureAction in stateCaptures)
                {
                    // Each action renders its own lines, and this loop copies them into the file
                    // in list order.
                    captureAction.ConvertToScript();
                    foreach(var line in captureAction.scriptedLines)
                    {
                        sw.WriteLine(line);
                    }
                }
                
                // Close the file for now
                //
                sw.Close();
                
            }
            catch
            {
                throw;
            }        
            finally
            {
                if (null != sw)
                {
                    // Closing a second time after the close in the try block has no effect on an
                    // already closed StreamWriter.
                    sw.Close();
                } 
            }
        }        
        
        //--
        // Accumulate and translate this action's scriptLines into script output
        //
        public override void ConvertToScript()
        {
            // An action with an empty description gets no banner; only its command and error lines
            // are emitted.
            if(!string.IsNullOrEmpty(description))
            {
                // Emit clean description lines
                //
                scriptedLines.Add("@echo. ");
                scriptedLines.Add("@echo ------------------------------------------------------------------");
                
                // Description work
                if(!description.StartsWith("\"")) 
                    description =  "\"" + description;
                    
                // The description is wrapped in double quotes so that characters such as & or >
                // are printed by echo rather than acted on, e.g. route print is echoed as "route
                // print".
                if(!description.EndsWith("\""))
                    description += "\"";
                
                // The banner line prints the quotes along with the description text.
                scriptedLines.Add("@echo " + description);
                
                
                scriptedLines.Add("@echo ------------------------------------------------------------------");
            }
            
            // The command is written exactly as given, with no escaping.
            scriptedLines.Add(scriptAction);

            // Custom error action trapping
            //
            switch(errorAction)
            {
                // ERRORLEVEL 1 matches any exit code of 1 or more; for example, a failing
                // "ipconfig /all" prints "detected error 1 on :ipconfig /all".
                case ScriptErrorHandling.ErrAction_Continue:
                    // Reports the failing command, its redirections and separators escaped so the
                    // echo only prints them, then VERIFY clears ERRORLEVEL so the next command's
                    // check is not tripped by this one.
                    scriptedLines.Add(string.Format("if ERRORLEVEL 1 echo detected error %ERRORLEVEL% on :{0}", scriptAction.Replace("^", "^^").Replace("&", "^&").Replace("|", "^|").Replace("<", "^<").Replace(">", "^>")));
                    scriptedLines.Add("VERIFY > NUL");
                    break;
                default:
                    
                    // Other policies emit only the command and the trailing separator.
                    break;
            }
            
            // separator
            scriptedLines.Add("@echo. "); // must always display
            
            
        }
        
    }           
}
