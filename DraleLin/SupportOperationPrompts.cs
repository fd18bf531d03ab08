using System;
using System.Management;

namespace DraleLin
{
    /// <summary>
    /// Provide user dialogs during data collection.  Allow subclass customization per-product
    /// </summary>
    public abstract class SupportOperationPrompts
    {
        //---------------------------------------------------------
        // Prompt for non-GUI entry of support ticket, or pass-thru to UI version
        //---------------------------------------------------------
        /// <summary>
        /// Prompt for customer support ticket
        /// </summary>
        /// <param name="opContext">operation to be configured</param>
        /// <returns></returns>
        public abstract string PromptForCustomerTicket( ref SupportOpContext opContext );

        //---------------------------------------------------------
        // Prompt for non-GUI gathering of prompt for diags
        //---------------------------------------------------------
        /// <summary>
        /// Prompt from ok to collect user data
        /// </summary>
        /// <param name="opContext">operation requesting ok</param>
        /// <returns>Customer ID or empty string on error</returns>
        public abstract string PromptToGatherSystemInfo( ref SupportOpContext opContext );

        //---------------------------------------------------------
        // Prompt for non-GUI gathering of prompt for diags
        //---------------------------------------------------------
        /// <summary>
        /// Prompt diag info collected is correct for reproductions.  
        /// </summary>
        /// <param name="opContext">operation requesting ok</param>
        /// <returns>Customer ID or empty string on error.</returns>
        public abstract String PromptToGatherReproSystemInfo(ref SupportOpContext opContext);

        /// <summary>
        /// Prompt user for ok on start reproduction
        /// </summary>
        /// <param name="opContext">operation requesting ok</param>
        /// <returns>Support ID for the ticket or empty string on error</returns>
        public abstract string PromptToStartReproducing( ref SupportOpContext opContext );

        /// <summary>
        /// Prompt user for ok to run script to call prepare-for-reproducing
        /// </summary>
        /// <param name="opContext">operation requesting ok</param>
        /// <returns></returns>
        public abstract string PromptToStartReproductionPrepare( ref SupportOpContext opContext );

        /// <summary>
        /// Prompt the state of captured logs for completion
        /// </summary>
        /// <param name="opContext">operation requesting the prompt</param>
        public abstract string PromptToUploadLogs( ref SupportOpContext opContext );
    }
}
