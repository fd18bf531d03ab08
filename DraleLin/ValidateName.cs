using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace DraleLin
{
    public static class ValidateName
    {
        /// <summary>
        /// A storage system name is an IPv4 address, a DNS or computer name, or the default
        /// setting's marker. As in Module1.ValidateHostName, a name that DNS calls non-RFC (an
        /// underscore, as in my_array) is accepted.
        /// </summary>
        public static bool IsStorageSystemNameValid(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }
            if (StorageSystemSetting.IsDefaultSetting(name))
            {
                return true;
            }
            IPAddress address;
            if (Regex.IsMatch(name, @"^[0-9.]+$"))
            {
                return name.Split('.').Length == 4 && IPAddress.TryParse(name, out address) && address.AddressFamily == AddressFamily.InterNetwork;
            }
            return name.Length <= 255 && Regex.IsMatch(name, @"^[A-Za-z0-9_]([A-Za-z0-9_-]{0,61}[A-Za-z0-9_])?(\.[A-Za-z0-9_]([A-Za-z0-9_-]{0,61}[A-Za-z0-9_])?)*$");
        }
    }
}
