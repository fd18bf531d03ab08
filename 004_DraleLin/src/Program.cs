using System.Management.Automation;

namespace DraleLin
{
    /// <summary>
    /// TDPS updater command line tester
    /// </summary>
    class Program
    {
        // The tester runs the updater outside PowerShell: its cmdlet writes to the console.
        class ConsoleCmdlet : PSCmdlet { }

        static void Main(string[] args)
        {
            bool Upd = false;
            string UpVer=string.Empty;
            
            PSCmdlet cmdlet = new ConsoleCmdlet();
            TdpsUpdater tdpsUpdater = new TdpsUpdater(cmdlet, true);

            tdpsUpdater.StartUpdate();

            tdpsUpdater.InitiateSSLTrust();

            tdpsUpdater.CheckForUpdate(ref Upd, ref UpVer);

            tdpsUpdater.DownloadImage();

            tdpsUpdater.VerifyImage();
        }
    }
}
