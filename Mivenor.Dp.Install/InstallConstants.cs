/*
 * Holds the caption shown on installer message boxes raised through Notify.
 */
using System.Configuration.Install;
using System.Windows.Forms;

namespace Mivenor.Dp.Install
{
    public class InstallConstants
    {
        public readonly static string MSGCAPTION = "IntelliFlash Data Protection Services";
    }
}
