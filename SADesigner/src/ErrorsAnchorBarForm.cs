/*
 * The errors anchor bar: the rule errors the document sink has logged, one row each; selecting a
 * row selects the shape the error belongs to.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SADesigner.Properties;
using SAVisioUtils;
using Visio = Microsoft.Office.Interop.Visio;

namespace SADesigner
{
    /// <summary>
    /// Lists the sink's errors in a five-column ListView; each row's Tag holds its SADesignerError,
    /// which removeError, SelectError and the selection handler read back to get the shape guid.
    /// </summary>
    public class ErrorsAnchorBarForm : Form
    {
        private readonly ListView errorList = new ListView();
        /// <summary>
        /// True only while SelectError changes the selection, so errorList_SelectedIndexChanged
        /// does not send that change back to the sink as a new shape selection.
        /// </summary>
        private bool selectingFromSink;

        public ErrorsAnchorBarForm(DocEventSink documentSink)
        {
            // The sink is stored before anything else because the finishErrorLogging call at the
            // end reads its Errors, SASymbols and Document.
            DocumentSink = documentSink;
            errorList.Dock = DockStyle.Fill;
            errorList.View = View.Details;
            errorList.FullRowSelect = true;
            // Keeps the rows chosen by SelectError highlighted while the focus is in the drawing
            // window.
            errorList.HideSelection = false;
            errorList.Columns.Add(Resources.ErrorColumnSequence, 40);
            errorList.Columns.Add(Resources.ErrorColumnErrID, 50);
            errorList.Columns.Add(Resources.ErrorColumnDescription, 300);
            errorList.Columns.Add(Resources.ErrorColumnShape, 100);
            errorList.Columns.Add(Resources.ErrorColumnDiagram, 100);
            errorList.SelectedIndexChanged += errorList_SelectedIndexChanged;
            Controls.Add(errorList);
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            finishErrorLogging();
        }

        public Visio.Application ParentVisioApplication { get; set; }
        public DocEventSink DocumentSink { get; set; }
        public Visio.Window AnchorWindow { get; set; }

        public void ShowAnchorBar(Visio.Application visioApplication)
        {
            AnchorBarsUsage anchorBars = new AnchorBarsUsage();
            AnchorWindow = anchorBars.AddAnchorWindow(visioApplication, Resources.ErrorsAnchorBarTitle,
                (Visio.VisWindowStates)134218248, Visio.VisWinTypes.visAnchorBarAddon);
            anchorBars.AddFormToAnchorWindow(AnchorWindow, this);
        }

        /// <summary>Lists again the errors the document sink holds, after it has logged new ones.</summary>
        public void finishErrorLogging()
        {
            errorList.BeginUpdate();
            errorList.Items.Clear();
            foreach (SADesignerError error in DocumentSink.Errors)
            {
                SASymbol symbol = (SASymbol)DocumentSink.SASymbols[error.AssociatedShapeGuid];
                // The sequence number is the row count before Add plus one, so rows are numbered
                // 1, 2, 3 in the order of DocumentSink.Errors; a symbol lookup that yields null
                // leaves the Shape column empty.
                ListViewItem item = new ListViewItem(new string[] { (errorList.Items.Count + 1).ToString(), error.ErrorID.ToString(),
                    error.ErrorDescription, symbol == null ? string.Empty : symbol.Name, DocumentSink.Document.Name });
                item.Tag = error;
                errorList.Items.Add(item);
            }
            errorList.EndUpdate();
        }

        public void removeError(string guid)
        {
            // Loops over a copy of the rows so rows can be removed inside the loop; every row of
            // the guid goes, and the rows left keep their sequence numbers.
            foreach (ListViewItem item in new ArrayList(errorList.Items))
            {
                if (((SADesignerError)item.Tag).AssociatedShapeGuid == guid)
                {
                    item.Remove();
                }
            }
        }

        /// <summary>Selects the rows of the errors of the given shape.</summary>
        public void SelectError(string guid)
        {
            selectingFromSink = true;
            foreach (ListViewItem item in errorList.Items)
            {
                // Every row is set, so rows of other shapes are deselected; a guid with no errors
                // leaves nothing selected.
                item.Selected = ((SADesignerError)item.Tag).AssociatedShapeGuid == guid;
                if (item.Selected)
                {
                    item.EnsureVisible();
                }
            }
            selectingFromSink = false;
        }

        private void errorList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!selectingFromSink && errorList.SelectedItems.Count > 0)
            {
                // Only a selection the user makes gets here; with several rows selected, the shape
                // of the first one is selected.
                DocumentSink.SelectShape(((SADesignerError)errorList.SelectedItems[0].Tag).AssociatedShapeGuid, true, false);
            }
        }
    }
}
