/*
 * Defines list-operation codes and a helper that returns the single selected item of a Windows
 * Forms list view. The helper shows a message box under the installer's caption and returns false
 * when no item, or more than one item, is selected.
 */
namespace Mivenor.Dp.Install
{
    using System;
    using System.Windows.Forms;

    public enum TListboxOperation
    {
        /// <summary>
        /// UnknownOp is 0, so Add, Edit and Remove take the values 1, 2 and 3 in turn.
        /// </summary>
        UnknownOp = 0,
        Add,    // don't change the order of these.
        Edit,
        Remove,
    };
    /// <summary>
    /// Helper methods for Windows Forms list views.
    /// </summary>
    public class TGuiHelper
    {
        /// <summary>
        /// itemName fills each message, so passing "host" gives "You must first select or highlight
        /// a host." lvItem is null whenever the method returns false.
        /// </summary>
        public static bool GetSelectedItem(out ListViewItem lvItem,
                                           ListView listView,
                                           string itemName)
        {
            int index = 0;
            lvItem = null;
            string msg = String.Empty;
            if (listView.SelectedItems.Count <= 0)
            {
                msg = String.Format("You must first select or highlight a {0}.",
                                                                            itemName);
                MessageBox.Show(msg, InstallConstants.MSGCAPTION, MessageBoxButtons.OK);
                return false;
            }
            if (listView.SelectedItems.Count > 1)
            {
                msg = String.Format("You can only select a single {0} at a time.",
                                                                           itemName);
                MessageBox.Show(msg, InstallConstants.MSGCAPTION, MessageBoxButtons.OK);
                return false;
            }

            // With exactly one item selected, its index is used to read the same item back from
            // the full Items collection.
            index = listView.SelectedItems[0].Index;
            if (listView.Items.Count > 0)
            {
                lvItem = listView.Items[index];
                return true;
            }

            msg = String.Format("There are no {0}s to modify.", itemName);
            MessageBox.Show(msg, InstallConstants.MSGCAPTION, MessageBoxButtons.OK);
            return false;
        }
    }
}
