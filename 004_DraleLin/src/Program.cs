using System.Management.Automation;

namespace DraleLin
{
    /// <summary>
    /// TDPS updater command line tester
    /// </summary>
    class Program
    {

        static void Main(string[] args)
        {
            bool Upd = false;
            string UpVer=string.Empty;
            
            PSCmdlet cmdlet = null; 
            TdpsUpdater tdpsUpdater = new TdpsUpdater(cmdlet, true);

            tdpsUpdater.StartUpdate();

            tdpsUpdater.InitiateSSLTrust();

            tdpsUpdater.CheckForUpdate(ref Upd, ref UpVer);

            tdpsUpdater.DownloadImage();

            tdpsUpdater.VerifyImage();
        }
    }
}
