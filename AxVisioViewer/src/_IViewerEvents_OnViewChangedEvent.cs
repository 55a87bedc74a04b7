/*
 * Delegate and argument object for the view-changed event. Three public doubles hold the page
 * coordinates at the centre of the view and the zoom factor, exactly as the viewer passes them.
 */
namespace AxVisioViewer
{
    public delegate void _IViewerEvents_OnViewChangedEventHandler(object sender, _IViewerEvents_OnViewChangedEvent e);

    public class _IViewerEvents_OnViewChangedEvent
    {
        public double pageXAtViewCenter;
        public double pageYAtViewCenter;
        public double zoomFactor;

        public _IViewerEvents_OnViewChangedEvent(double pageXAtViewCenter, double pageYAtViewCenter, double zoomFactor)
        {
            this.pageXAtViewCenter = pageXAtViewCenter;
            this.pageYAtViewCenter = pageYAtViewCenter;
            this.zoomFactor = zoomFactor;
        }
    }
}
