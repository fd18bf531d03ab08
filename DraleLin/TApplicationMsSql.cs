using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using Microsoft.Win32;

namespace DraleLin
{
    /// <summary>
    /// Microsoft SQL Server as this host records it, and a login test against an instance.
    /// </summary>
    public static class TApplicationMsSql
    {
        private const string kRegKey_SqlServer = @"SOFTWARE\Microsoft\Microsoft SQL Server";
        private const int kSqlServer2014 = 12;

        /// <summary>
        /// The server names of the SQL Server instances the host records (Instance Names\SQL):
        /// the failover cluster's virtual name, with "\instance" unless it is the default instance.
        /// Instances that are not clustered and versions before SQL Server 2014 are left out unless
        /// asked for. No SQL Server on the host throws VersionNotFoundException.
        /// </summary>
        public static List<string> EnumerateSqlInstanceNames(bool includeNotClustered, bool includeBefore2014)
        {
            List<string> servers = new List<string>();
            using (RegistryKey names = Registry.LocalMachine.OpenSubKey(kRegKey_SqlServer + @"\Instance Names\SQL"))
            {
                if (null == names)
                {
                    throw new VersionNotFoundException("No Microsoft SQL Server instance is installed on this host");
                }
                foreach (string instance in names.GetValueNames())
                {
                    string root = @"HKEY_LOCAL_MACHINE\" + kRegKey_SqlServer + @"\" + names.GetValue(instance);
                    Version version = new Version((string)Registry.GetValue(root + @"\Setup", "Version", null) ?? "0.0");
                    string cluster = (string)Registry.GetValue(root + @"\Cluster", "ClusterName", null);
                    if ((null == cluster && !includeNotClustered) || (version.Major < kSqlServer2014 && !includeBefore2014))
                    {
                        continue;
                    }
                    string host = cluster ?? Environment.MachineName;
                    servers.Add(0 == string.Compare(instance, "MSSQLSERVER", true) ? host : host + @"\" + instance);
                }
            }
            return servers;
        }

        /// <summary>
        /// Logs in to the server: as the SQL Server login given, or with Windows authentication as
        /// the current user. A refused login throws with the server's reason.
        /// </summary>
        public static bool TestServerAccess(string serverName, NetworkCredential credentials, AuthenticationType authentication)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = serverName, InitialCatalog = "master", ConnectTimeout = 15, Pooling = false };
            if (AuthenticationType.AUTHTYPE_MSSQL == authentication)
            {
                builder.UserID = credentials.UserName;
                builder.Password = credentials.Password;
            }
            else
            {
                builder.IntegratedSecurity = true;
            }
            using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();
            }
            return true;
        }
    }
}
