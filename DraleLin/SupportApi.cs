/*
 * Declares the contracts shared by the collectors and the host. SupDialogResult holds the possible
 * answers to a prompt. ISupportProgress is the sink for messages, prompts and progress-bar
 * updates. ICaptureState is the lifecycle every collector follows: PrepareCapture builds its
 * artifacts, CaptureState executes them, and IsDataCollected tells whether the step adds data to
 * the output.
 */
using System.Security.Principal;

namespace DraleLin
{   
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    public enum SupDialogResult
    {
        /// <summary>
        /// None is 0, so it is the value of an uninitialized SupDialogResult.
        /// </summary>
        None = 0,
        OK,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }    
    
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    
    public delegate bool AppendTextBoxCallback(string text);
    
    /// <summary>
    /// Collectors reach this through SupportOpContext.progress, which defaults to a console
    /// implementation.
    /// </summary>
    public interface ISupportProgress
    {
        // Interface for CLI:
        // 
        bool            ShowProgressMessage(string line);
        
        /// <summary>
        /// The returned SupDialogResult carries the user's answer back to the caller.
        /// </summary>
        SupDialogResult PromptMessageBox(string message);
        
        /// <summary>
        /// Error prompts carry a separate detail string alongside the main message.
        /// </summary>
        SupDialogResult PromptErrorMessageBox(string message, string errorDetail);
        
        // UI Behaviors
        void StepProgressBar(int step);
        
        void FinishProgressBar();
        
        void ResetProgressBar();
    }
    
    /// <summary>
    /// The shown implementations expect PrepareCapture before CaptureState; their script-based
    /// CaptureState returns false if nothing was prepared and throws on a second run.
    /// </summary>
    public interface ICaptureState
    {
        void PrepareCapture(ref SupportOpContext context);
        
        bool CaptureState(ref SupportOpContext context);
                
        /// <summary>
        /// The cleanup step returns false; every other collector shown returns true.
        /// </summary>
        bool IsDataCollected();
        
        /// <summary>
        /// The shown implementations only store this value and never read it.
        /// </summary>
        bool IsLastToRun { get; set; }
        
        /// <summary>
        /// Each shown implementation also returns this from ToString.
        /// </summary>
        string ShortName { get; }
        
        string Description { get; }
    }
       
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    //-- ==============================================================================================
    
}
