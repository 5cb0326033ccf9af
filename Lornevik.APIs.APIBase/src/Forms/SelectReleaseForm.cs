using System.Collections.Generic;
using System.Windows.Forms;

namespace Lornevik.APIs.APIBase.Forms
{
    /// <summary>
    /// Dialog that lists candidate releases so the user picks one; closes with OK or Cancel.
    /// </summary>
    public class SelectReleaseForm : Form
    {
        private readonly ListView releaseList = new ListView();

        public SelectReleaseForm()
        {
            Text = "Select release";
            ClientSize = new System.Drawing.Size(560, 300);
            StartPosition = FormStartPosition.CenterScreen;

            releaseList.View = View.Details;
            releaseList.FullRowSelect = true;
            releaseList.MultiSelect = false;
            releaseList.HideSelection = false;
            releaseList.SetBounds(8, 8, 544, 248);
            releaseList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            releaseList.Columns.Add("Title", 200);
            releaseList.Columns.Add("Artist", 150);
            releaseList.Columns.Add("Year", 70);
            releaseList.Columns.Add("CDs", 50);
            releaseList.Columns.Add("Tracks", 60);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(396, 264, 75, 26);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(477, 264, 75, 26);
            ok.Anchor = cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            Controls.Add(releaseList);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Lists the releases in the order given; the first row starts selected.
        /// </summary>
        public void populate(List<MusicBrainzReleaseUI> releases)
        {
            releaseList.Items.Clear();
            foreach (MusicBrainzReleaseUI release in releases)
            {
                releaseList.Items.Add(new ListViewItem(new[] { release.Title, release.Artist, release.Year, release.CDs, release.Tracks }));
            }
            if (releaseList.Items.Count > 0)
            {
                releaseList.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// Index of the chosen row in the list given to populate, or -1 when none is chosen.
        /// </summary>
        public int selectedIndex()
        {
            foreach (ListViewItem item in releaseList.Items)
            {
                if (item.Selected) return item.Index;
            }
            return -1;
        }
    }
}
