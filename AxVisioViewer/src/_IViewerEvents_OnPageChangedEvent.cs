/*
 * Delegate and argument object for the page-changed event; pageIndex holds the index that the
 * event reports.
 */
namespace AxVisioViewer
{
    public delegate void _IViewerEvents_OnPageChangedEventHandler(object sender, _IViewerEvents_OnPageChangedEvent e);

    public class _IViewerEvents_OnPageChangedEvent
    {
        public int pageIndex;

        public _IViewerEvents_OnPageChangedEvent(int pageIndex)
        {
            this.pageIndex = pageIndex;
        }
    }
}
