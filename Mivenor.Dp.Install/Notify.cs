/*
 * Shows installer message boxes, or in unattended mode returns at once the answer a user would get
 * by accepting the default button.
 */
using System.Windows.Forms;

namespace Mivenor.Dp.Install
{
    public class Notify
    {
        /// <summary>
        /// Static, so setting it once affects every later Message call in the process.
        /// </summary>
        public static bool m_unattended = false; 
        public static DialogResult Message(string msg, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButtons)
        {
            if (m_unattended)
            {
                switch (buttons)
                {
                    case MessageBoxButtons.OK:
                        return DialogResult.OK;
                    case MessageBoxButtons.OKCancel:
                        // Button1 maps to OK or Yes, and any other default picks the second
                        // choice. For example, YesNo with Button2 returns No.
                        if ( defaultButtons == MessageBoxDefaultButton.Button1  )
                            return DialogResult.OK;
                        else
                            return DialogResult.Cancel;
                    case MessageBoxButtons.YesNo:
                        if ( defaultButtons == MessageBoxDefaultButton.Button1  )
                            return DialogResult.Yes;
                        else
                            return DialogResult.No;
                }
                // Other button sets, such as YesNoCancel, fall through to OK.
                return DialogResult.OK;
            }
            else
                return MessageBox.Show(msg, InstallConstants.MSGCAPTION, buttons, icon, defaultButtons);
        }
    }
}
