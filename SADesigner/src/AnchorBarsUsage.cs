/*
 * Visio anchor bar windows holding the add-in's explorer and errors forms. The form is shown beside
 * its anchor window and hidden when Visio closes that window.
 */
using System;
using System.Windows.Forms;
using Visio = Microsoft.Office.Interop.Visio;

namespace SAVisioUtils
{
    public class AnchorBarsUsage : Visio.IVisEventProc
    {
        // BeforeWindowClosed: visEvtDel + visEvtWindow.
        private const short visEvtBeforeWindowClosed = 0x4001;

        // Anchor windows with the same merge id share one docked area; 0 is the explorer, 1 the errors list.
        private static readonly string[] mergeIDs = { "{5A1F3C52-8E4B-4D2A-9C61-0B7E2F4A9D13}", "{C8D2E6A4-1B3F-4E7C-A5D9-6F0B2C8E4A71}" };

        private Visio.Window anchorWindow;
        private Form anchoredForm;
        private Visio.Event closeEvent;

        public Visio.Window AddAnchorWindow(Visio.Application visioApplication, string caption, object windowStates, object windowType)
        {
            return visioApplication.ActiveWindow.Windows.Add(caption, windowStates, windowType, 0, 0, 250, 400, "", "", 0);
        }

        public void AddFormToAnchorWindow(Visio.Window window, Form form)
        {
            anchorWindow = window;
            anchoredForm = form;
            form.Text = window.Caption;
            closeEvent = window.Application.EventList.AddAdvise(visEvtBeforeWindowClosed, this, "", "");
            form.Show();
        }

        public string GetMergeID(int index)
        {
            return mergeIDs[index];
        }

        public object VisEventProc(short nEventCode, object pSourceObj, int nEventID, int nEventSeqNum, object pSubjectObj, object vMoreInfo)
        {
            if (nEventCode == visEvtBeforeWindowClosed && pSubjectObj == anchorWindow)
            {
                closeEvent.Delete();
                anchoredForm.Hide();
            }
            return false;
        }
    }
}
