/*
 * Parameter validation attribute that rejects any storage system address for which
 * ValidateName.IsStorageSystemNameValid returns false.
 */
using System;
using System.Management.Automation;
using DraleLin;

namespace Dps.Client.Powershell.Snapin
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ValidateStorageSystemAddressAttribute  : ValidateEnumeratedArgumentsAttribute
    {
        protected override void ValidateElement(object element)
        {
            // Called once per element of an array argument; the failure message names the rejected
            // value.
            if ( ! ValidateName.IsStorageSystemNameValid((string)element ))
            {
                throw new ValidationMetadataException(string.Format("Storage System Address [{0}] must be a valid IPV4 or DNS or COMPUTER name.", element));
            }
        }
    }
}
