/*
 * A tree node whose icon is picked from TreeViewImage, with the enum value used as the image list
 * index.
 */
using System.Windows.Forms;

namespace GarnoNix.Scribe.UI
{
    public class TreeNodeDocument : TreeNode
    {
        public TreeViewImage Image
        {
            set
            {
                this.ImageIndex = (int)value;
                // The selected icon is set to the same index, so the icon does not change when the
                // node is selected.
                this.SelectedImageIndex = this.ImageIndex;
            }
        }

        public void SetDatabaseCheckbox(bool shouldDocument)
        {
            if (shouldDocument)
            {
                this.ImageIndex = (int)TreeViewImage.CheckedBox;
                this.SelectedImageIndex = this.ImageIndex;
            }
            else
            {
                this.ImageIndex = (int)TreeViewImage.UncheckedBox;
                this.SelectedImageIndex = this.ImageIndex;
            }
        }
    }
}
