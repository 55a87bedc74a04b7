/*
 * Shows a borderless, centred wait window with one centred label. The window runs modally on its
 * own background thread so the caller keeps working. The first showStatus call starts that thread,
 * which runs ShowDialog; later calls only change the label text. Text updates, hiding and closing
 * are passed to the form's own thread through Invoke when they are called from another thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace SADesigner
{
    public class StatusForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Label m_TextBox;
        private Thread _statusThread;
        /// <summary>
        /// Set once when the status thread is started and never reset. showStatus and doStart both
        /// check it before acting.
        /// </summary>
        private bool threadcreated;
        public delegate void ShowCallCallback();
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.m_TextBox = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_TextBox
            // 
            this.m_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TextBox.Location = new System.Drawing.Point(0, 0);
            this.m_TextBox.Name = "m_TextBox";
            this.m_TextBox.Size = new System.Drawing.Size(287, 42);
            this.m_TextBox.TabIndex = 0;
            this.m_TextBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_TextBox.UseWaitCursor = true;
            // 
            // StatusForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.ClientSize = new System.Drawing.Size(287, 42);
            this.Controls.Add(this.m_TextBox);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ImeMode = System.Windows.Forms.ImeMode.On;
            this.Name = "StatusForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "StatusForm";
            this.UseWaitCursor = true;
            this.ResumeLayout(false);
        }
        public StatusForm()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            threadcreated = false;

        }
        private void ShowStatusDialog()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ShowCallCallback(ShowStatusDialog));
                return;
            }
            if (!this.Visible)
            {
                this.ShowDialog();
            }

        }



        public delegate void UpdateTextCallback(string text);
        private void UpdateText(string text)
        {

            // From another thread, the text is wrapped in a one-element argument array and the
            // method re-enters itself on the form's thread. Invoke blocks until the label has been
            // set.
            if (this.InvokeRequired)
            {
                object[] args = new object[1];
                args[0] = text;
                this.Invoke(new UpdateTextCallback(UpdateText), args);
                return;
            }
            lock (this)
            {
                this.m_TextBox.Text = text;
            }

        }
        public void showStatus(string text)
        {
            try
            {
                // Only the first call starts the thread, because both the null check and the flag
                // must be clear. Later calls go straight to the text update.
                if (_statusThread == null && !threadcreated)
                {
                    threadcreated = true;
                    _statusThread = new Thread(new ThreadStart(doStart));
                    _statusThread.Start();
                }
                if (threadcreated)
                {
                    // If the form's window handle does not exist yet, InvokeRequired is false and
                    // the label is set directly from the calling thread. Any exception from this
                    // is swallowed below.
                    UpdateText(text);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (System.Threading.ThreadStateException)
            {
            }
            catch (System.Exception)
            {
                //Skip no mattar
            }
        }
        public delegate void CloseCallback();
        public void Hidestatus()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new CloseCallback(Hidestatus));
                return;
            }

            lock (this)
            {
                this.Hide();
            }
        }
        public void closestatus()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new CloseCallback(closestatus));
                return;
            }

            lock (this)
            {
                // Close ends the modal ShowDialog loop on the status thread, which lets doStart
                // return. Dispose(true) then releases the designer components.
                Close();
                Dispose(true);
            }

        }
        /// <summary>
        /// The thread's entry point. ShowDialog blocks here until the form is closed, and every
        /// exception is swallowed so the thread simply ends.
        /// </summary>
        public void doStart()
        {
            try
            {
                if (threadcreated)
                {
                    ShowDialog();
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (System.Threading.ThreadStateException)
            {
            }
            catch (System.Exception)
            {
                //Skip no mattar
            }
        }


        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }




    }

}
