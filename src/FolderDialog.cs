using System.Windows.Forms;

namespace Media_Player
{
    /// <summary>
    /// Asks the user for a folder.
    /// </summary>
    public class FolderDialog
    {
        /// <summary>
        /// The folder that was picked.
        /// </summary>
        public string Path { get; private set; }

        public DialogResult DisplayDialog()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                DialogResult result = dialog.ShowDialog();
                this.Path = dialog.SelectedPath;
                return result;
            }
        }
    }
}
