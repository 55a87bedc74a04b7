/*
 * Configures the SA server that SANetworkManager connects to. The SA Connection tab shows the
 * server address and port kept in the per-user settings key; OK writes them back. Find sends the
 * SAService discovery query to the address (or, when it is blank, to the broadcast address) on
 * that port and puts the address of the server that answers into the address box.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SADesigner
{
    public class ConfigurationForm : Form
    {
        /// <summary>
        /// The discovery request is sent as ASCII text. A reply counts as a server only if its
        /// decoded text begins with STR_RESPONSE.
        /// </summary>
        private const string STR_QUERY = "SA Process Integrator Client: SAService Query";
        private const string STR_RESPONSE = "SA Process Integrator Server: SAService Responding";
        /// <summary>
        /// Milliseconds that ReceiveFrom waits for a reply before it throws. The timeout message is
        /// then appended to the status line.
        /// </summary>
        private const int FIND_TIMEOUT = 3000;

        private TabControl tabConfiguration;
        private TabPage tabSAConnection;
        private Label lblServerName;
        private Label lblServerPort;
        private Label lblStatus;
        private TextBox txtServerName;
        private TextBox txtServerPort;
        private Button btnFind;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Lays out the single tab page. btnCancel's DialogResult closes the dialog as Cancel with
        /// no handler, while OK goes through btnOK_Click, which sets DialogResult only after its
        /// checks pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabConfiguration = new TabControl();
            this.tabSAConnection = new TabPage();
            this.lblServerName = new Label();
            this.lblServerPort = new Label();
            this.lblStatus = new Label();
            this.txtServerName = new TextBox();
            this.txtServerPort = new TextBox();
            this.btnFind = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblServerName.Location = new Point(10, 15);
            this.lblServerName.Size = new Size(110, 20);
            this.lblServerName.Text = "SA Server address:";
            this.txtServerName.Location = new Point(125, 12);
            this.txtServerName.Name = "txtServerName";
            this.txtServerName.Size = new Size(180, 20);
            this.lblServerPort.Location = new Point(10, 45);
            this.lblServerPort.Size = new Size(110, 20);
            this.lblServerPort.Text = "SA Server port:";
            this.txtServerPort.Location = new Point(125, 42);
            this.txtServerPort.Name = "txtServerPort";
            this.txtServerPort.Size = new Size(80, 20);
            this.btnFind.Location = new Point(230, 40);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new Size(75, 23);
            this.btnFind.Text = "&Find";
            this.btnFind.Click += new EventHandler(this.btnFind_Click);
            this.lblStatus.Location = new Point(10, 75);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(295, 35);

            this.tabSAConnection.Text = "SA Connection";
            this.tabSAConnection.Controls.Add(this.lblServerName);
            this.tabSAConnection.Controls.Add(this.txtServerName);
            this.tabSAConnection.Controls.Add(this.lblServerPort);
            this.tabSAConnection.Controls.Add(this.txtServerPort);
            this.tabSAConnection.Controls.Add(this.btnFind);
            this.tabSAConnection.Controls.Add(this.lblStatus);
            this.tabConfiguration.Controls.Add(this.tabSAConnection);
            this.tabConfiguration.Location = new Point(8, 8);
            this.tabConfiguration.Size = new Size(325, 145);

            this.btnOK.Location = new Point(177, 160);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(258, 160);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(341, 192);
            this.Controls.Add(this.tabConfiguration);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigurationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "SA Process Integrator Configuration";
            this.ResumeLayout(false);
        }

        public ConfigurationForm()
        {
            InitializeComponent();
            // CreateSubKey opens the per-user key, or creates it when absent, so a first run shows
            // two empty boxes. Missing values read as empty strings through the String.Empty
            // default.
            RegistryKey SARegistryProcIntKey = Registry.CurrentUser.CreateSubKey(@"Software\Elvator\SAProcessIntegrator");
            txtServerName.Text = SARegistryProcIntKey.GetValue("PROCESSINTEGRATOR_SERVER_NAME", String.Empty).ToString();
            txtServerPort.Text = SARegistryProcIntKey.GetValue("PROCESSINTEGRATOR_SERVER_PORT", String.Empty).ToString();
            SARegistryProcIntKey.Close();
        }

        private void btnFind_Click(object sender, EventArgs e)
        {
            int port;
            // The port must parse as an int, so an empty box or text like 80a stops here with a
            // warning. A number above 65535 passes this check, but IPEndPoint then throws and the
            // catch reports the error.
            if (!int.TryParse(txtServerPort.Text.Trim(), out port))
            {
                MessageBox.Show("SA Server port number value field is empty in SA Connection tab.", "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The status is preset to the failure text, so a timeout, a reply that does not match
            // or an exception all leave it in place; only a matching reply overwrites it.
            lblStatus.Text = "No SA Process Integrator server answered on port " + port + ".";
            try
            {
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
                {
                    IPAddress address = IPAddress.Broadcast;
                    string server = txtServerName.Text.Trim();
                    if (server != "")
                    {
                        // Only an IPv4 address of the named host is used. If the name has none,
                        // Array.Find returns null and the IPEndPoint constructor throws, which the
                        // catch reports.
                        address = Array.Find(Dns.GetHostAddresses(server), a => a.AddressFamily == AddressFamily.InterNetwork);
                    }
                    // Broadcast must be enabled before sending to IPAddress.Broadcast; it is set
                    // for a named host as well.
                    socket.EnableBroadcast = true;
                    socket.ReceiveTimeout = FIND_TIMEOUT;
                    socket.SendTo(Encoding.ASCII.GetBytes(STR_QUERY), new IPEndPoint(address, port));

                    byte[] buf = new byte[1024];
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    // Blocks for up to FIND_TIMEOUT. from receives the sender's endpoint, so the
                    // address shown is whichever host replied first, even when the query was
                    // broadcast.
                    int count = socket.ReceiveFrom(buf, ref from);
                    if (Encoding.ASCII.GetString(buf, 0, count).StartsWith(STR_RESPONSE))
                    {
                        txtServerName.Text = ((IPEndPoint)from).Address.ToString();
                        lblStatus.Text = "SA Process Integrator server found at " + txtServerName.Text + ".";
                    }
                }
            }
            catch (Exception ex)
            {
                // Appends the exception message to the preset failure text, for example the socket
                // timeout after 3000 ms.
                lblStatus.Text += " " + ex.Message;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string server = txtServerName.Text.Trim();
            string port = txtServerPort.Text.Trim();
            // Both fields are required, and the message names whichever are blank. For example, an
            // empty address with port 8080 gives the address-only message.
            if (server == "" || port == "")
            {
                string message = "SA Server port number and SA Server address value fields are empty in SA Connection tab.";
                if (port != "")
                    message = "SA Server address value field is empty in SA Connection tab.";
                else if (server != "")
                    message = "SA Server port number value field is empty in SA Connection tab.";
                MessageBox.Show(message, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Both trimmed values are written back under the same key and value names that the
            // constructor reads.
            RegistryKey SARegistryProcIntKey = Registry.CurrentUser.CreateSubKey(@"Software\Elvator\SAProcessIntegrator");
            SARegistryProcIntKey.SetValue("PROCESSINTEGRATOR_SERVER_NAME", server);
            SARegistryProcIntKey.SetValue("PROCESSINTEGRATOR_SERVER_PORT", port);
            SARegistryProcIntKey.Close();
            // DialogResult is set before Close, so a caller of ShowDialog gets OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
