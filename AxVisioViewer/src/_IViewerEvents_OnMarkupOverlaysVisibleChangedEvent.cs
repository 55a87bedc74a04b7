/*
 * Delegate and argument object for the markup-overlays event, carrying the new overlay visibility
 * in one public field set by the constructor.
 */
namespace AxVisioViewer
{
    public delegate void _IViewerEvents_OnMarkupOverlaysVisibleChangedEventHandler(object sender, _IViewerEvents_OnMarkupOverlaysVisibleChangedEvent e);

    public class _IViewerEvents_OnMarkupOverlaysVisibleChangedEvent
    {
        public bool markupOverlaysVisible;

        public _IViewerEvents_OnMarkupOverlaysVisibleChangedEvent(bool markupOverlaysVisible)
        {
            this.markupOverlaysVisible = markupOverlaysVisible;
        }
    }
}
