/*
 * Windows Forms host for the AxViewer control. Main takes exactly one argument, the drawing path,
 * and runs a form filled by the viewer with a status label docked below it. The form loads the
 * drawing once it has been shown. Each load, page, selection or zoom event rewrites the status
 * text, and so does the viewer's error message when Load returns false.
 */
namespace ViewerExample
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using AxVisioViewer;

    // Shows the drawing named on the command line in the viewer control and reports its events.
    public class ViewerForm : Form
    {
        private AxViewer viewer = new AxViewer();
        private Label status = new Label();
        private string drawing;

        public ViewerForm(string drawing)
        {
            this.drawing = drawing;
            Text = "Viewer - " + drawing;
            ((ISupportInitialize)viewer).BeginInit();
            viewer.Dock = DockStyle.Fill;
            status.Dock = DockStyle.Bottom;
            Controls.Add(viewer);
            Controls.Add(status);
            ((ISupportInitialize)viewer).EndInit();

            // The handlers read the page count and the page and shape names back from the viewer,
            // using the indexes that the events carry.
            viewer.OnDocumentLoaded += (s, e) => status.Text = viewer.PageCount + " page(s), " + viewer.get_PageName(viewer.CurrentPageIndex);
            viewer.OnPageChanged += (s, e) => status.Text = "page " + viewer.get_PageName(e.pageIndex);
            viewer.OnSelectionChanged += (s, e) => status.Text = "shape " + viewer.get_ShapeName(e.shapeIndex);
            viewer.OnViewChanged += (s, e) => status.Text = "zoom " + e.zoomFactor;
            // Loading waits for the form's Shown event. If Load returns false, the status shows
            // the text GetErrorMessage gives for LastErrorCode.
            Shown += (s, e) =>
            {
                if (!viewer.Load(this.drawing))
                    status.Text = viewer.GetErrorMessage(viewer.LastErrorCode);
            };
        }

        [STAThread]
        public static void Main(string[] args)
        {
            // Any argument count other than one prints the usage line and returns without opening
            // a window.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ViewerExample.exe drawing.vsd");
                return;
            }
            Application.EnableVisualStyles();
            Application.Run(new ViewerForm(args[0]));
        }
    }
}
