/*
 * Exposes the storage-system get and remove cmdlets under a second pair of names, inheriting every
 * parameter, parameter set and behaviour from the Dps classes.
 */
using System;
using System.Security;
using System.Management.Automation;
using DraleLin;

namespace Dps.Client.Powershell.Snapin 
{
    //
    // Get the list of Tdps storage system configuration settings
    //
    [Cmdlet(VerbsCommon.Get, "TdpStorageSystem", DefaultParameterSetName = "ByName", SupportsShouldProcess=false, ConfirmImpact=ConfirmImpact.None )]
    public class GetStorageSystemTdps : GetDpsStorageSystem
    {
        /// <summary>
        /// Wraps the base ProcessRecord in its own debug lines, so one record logs two begin/end
        /// pairs, both under the invoked cmdlet name.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} - Process record begin", MyCmdletName));
                base.ProcessRecord();
            }
            finally
            {  
                WriteDebug(String.Format("{0} - Process record end", MyCmdletName));
            }

        }
       
    }

    //
    // Remove the Tdps storage system configuration settings
    //
    [Cmdlet(VerbsCommon.Remove, "TdpStorageSystem", DefaultParameterSetName = "ByName", SupportsShouldProcess=true, ConfirmImpact=ConfirmImpact.High)]
    public class RemoveStorageSystemTdps : RemoveDpsStorageSystem
    {

        /// <summary>
        /// Confirmation, Force and PassThru handling all come from RemoveDpsStorageSystem; this
        /// override only adds the outer debug lines.
        /// </summary>
        protected override void ProcessRecord()
        {
            try
            {
                WriteDebug(String.Format("{0} - Process record begin", MyCmdletName));

                base.ProcessRecord();
            }
            finally
            {  
                WriteDebug(String.Format("{0} - Process record end", MyCmdletName));
            }
        }

       
    }
    
   
}
