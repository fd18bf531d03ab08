using System;

namespace DraleLin
{
    public static class MivenorUtilities
    {
        /// <summary>
        /// A value that names no storage system (null or blank) stands for this host; no search
        /// is made for it.
        /// </summary>
        public static bool IsOfHostType(string value)
        {
            return String.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// The service's settings key under the software base is its name in lower case.
        /// </summary>
        public static string ConvertServiceIntoKey(string serviceName)
        {
            return serviceName.ToLowerInvariant();
        }
    }
}
