using System;
using System.Security.Cryptography;
using System.Text;

namespace DraleLin
{
    /// <summary>
    /// Passwords stored under HKLM are encrypted for this machine and kept as base64 text.
    /// </summary>
    public class EncryptPassword
    {
        public string Encrypt(string password)
        {
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password ?? String.Empty), null, DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// An empty stored value reads as an empty password.
        /// </summary>
        public string Decrypt20(string encrypted)
        {
            if (String.IsNullOrEmpty(encrypted))
            {
                return String.Empty;
            }
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encrypted), null, DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(data);
        }
    }
}
