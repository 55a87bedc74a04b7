/*
 * The dialog Utilities.HandleError shows for an unexpected exception: the message for the user, and
 * the exception's details below it, shown at once or on pressing Details.
 */
using System;
using System.Windows.Forms;

namespace SADesigner
{
    public class ExceptionForm : Form
    {
        public ExceptionForm(bool showDetails, string caption, string userMessage, string details)
        {
            Text = caption;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            Width = 500;
            Height = 350;

            // The details box starts hidden unless showDetails is true; the Details button is
            // enabled exactly when it is hidden, and one click shows it and disables the button.
            TextBox detailsBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = details, Visible = showDetails };
            Label message = new Label { Text = userMessage, Dock = DockStyle.Top, Height = 60, Padding = new Padding(8) };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button more = new Button { Text = "Details", Enabled = !showDetails };
            more.Click += delegate { detailsBox.Visible = true; more.Enabled = false; };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(more);
            // Docking runs from the last added control back: the buttons take the bottom, the
            // message the top, and the details box, added first, fills what is left.
            Controls.Add(detailsBox);
            Controls.Add(message);
            Controls.Add(buttons);
            // Enter closes the dialog with OK.
            AcceptButton = ok;
        }
    }
}
