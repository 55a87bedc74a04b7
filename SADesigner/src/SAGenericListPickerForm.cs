/*
 * The add-in's list picker: a dialog in which the user picks one entry of a list (the SA server, the
 * encyclopedia, the diagram to open). Entries are shown by their Name when they have one (SAObjectInfo),
 * else as text. A caller with pictures of its entries (the diagrams' previews) gives the function that
 * returns the selected entry's picture; it is shown beside the list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SAGenericListPickerForm
{
    public class ListPickerForm : Form
    {
        private Label lblPrompt;
        private ListBox lstItems;
        private PictureBox picPreview;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Returns the picture for one entry; when it is null, the preview box is hidden and the
        /// dialog stays at its narrow width.
        /// </summary>
        private readonly Func<object, Image> preview;

        private void InitializeComponent()
        {
            this.lblPrompt = new Label();
            this.lstItems = new ListBox();
            this.picPreview = new PictureBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblPrompt.Location = new Point(10, 10);
            this.lblPrompt.Size = new Size(250, 20);
            this.lstItems.Location = new Point(10, 32);
            this.lstItems.Name = "lstItems";
            this.lstItems.Size = new Size(250, 200);
            this.lstItems.SelectedIndexChanged += new EventHandler(this.lstItems_SelectedIndexChanged);
            this.lstItems.DoubleClick += new EventHandler(this.btnOK_Click);
            this.picPreview.Location = new Point(270, 32);
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new Size(200, 200);
            this.picPreview.SizeMode = PictureBoxSizeMode.Zoom;
            this.picPreview.BorderStyle = BorderStyle.FixedSingle;

            this.btnOK.Location = new Point(104, 242);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(185, 242);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(270, 275);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.lstItems);
            this.Controls.Add(this.picPreview);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ListPickerForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        public ListPickerForm(string title, string prompt, ICollection items, Func<object, Image> preview)
        {
            InitializeComponent();
            this.Text = title;
            lblPrompt.Text = prompt;
            this.preview = preview;
            picPreview.Visible = preview != null;
            if (preview != null)
            {
                // The designer width of 270 ends just left of the preview box at x 270; 480 makes
                // room for its 200-pixel width.
                this.ClientSize = new Size(480, 275);
            }
            // Entries that have a Name property are listed by it; entries without one fall back to
            // their ToString text.
            lstItems.DisplayMember = "Name";
            foreach (object item in items)
            {
                lstItems.Items.Add(item);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (lstItems.Items.Count > 0)
            {
                // Selecting the first entry raises SelectedIndexChanged, so the first preview is
                // shown as soon as the dialog opens.
                lstItems.SelectedIndex = 0;
            }
        }

        /// <summary>The entry the user picked.</summary>
        public object SelectedItem
        {
            get { return lstItems.SelectedItem; }
        }

        private void lstItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (preview != null && lstItems.SelectedItem != null)
            {
                picPreview.Image = preview(lstItems.SelectedItem);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With an empty list, OK leaves the dialog open; only Cancel closes it then.
            if (lstItems.SelectedItem == null)
            {
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
