/*
 * Registers a PowerShell snap-in that supplies a fixed name, vendor and description for the
 * cmdlets in this assembly.
 */
using System.ComponentModel;
using System.Management.Automation;

namespace Dps.Client.Powershell.Snapin
{
    /// <summary>
    /// RunInstaller(true) lets installutil find this class and register the snap-in, which is what
    /// lets Add-PSSnapin load it by name.
    /// </summary>
    [RunInstaller(true)]
    public class DataProtectionPsSnapin : PSSnapIn
    {        
        // Name of the PSSnapIn.
        private const string name = "ElreLin.DataProtection.SnapIn";
        
        // Vendor information for the PSSnapIn.
        private const string vendor = "Fenbefen";

        // Description for the PSSnapIn.
        private const string description = "Data Protection Service cmdlets";

        public DataProtectionPsSnapin()
        : base()
        {}

        public override string Name
        {
            get
            {
                return name;
            }
        }

        public override string Vendor
        {
            get
            {
                return vendor;
            }
        }

        public override string Description
        {
            get
            {
                return description;
            }
        }
   }
}
