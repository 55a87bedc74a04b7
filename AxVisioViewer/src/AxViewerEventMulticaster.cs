/*
 * Receives the viewer control's COM event calls through _IViewerEvents and forwards each one to
 * the AxViewer that owns it. Every callback packs its arguments into an event object, or a plain
 * EventArgs when it has none. It then calls the parent's matching RaiseOnOn... method, passing the
 * parent as sender, so subscribers to AxViewer's events get the control as the source. The parent
 * is set only by the constructor, and every callback depends on it.
 */
namespace AxVisioViewer
{
    using System.Runtime.InteropServices;


    /// <summary>
    /// ClassInterfaceType.None generates no class interface for COM, so COM callers reach this
    /// object only through the _IViewerEvents interface it implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxViewerEventMulticaster
        : VisioViewer._IViewerEvents
    {
        /// <summary>
        /// Owner that receives every forwarded event. If it is null, each callback throws when it
        /// tries to raise the event.
        /// </summary>
        private AxViewer parent;

        public AxViewerEventMulticaster(AxViewer parent)
        {
            this.parent = parent;
        }

        public virtual void OnDocumentLoaded()
        {
            System.EventArgs documentLoadedEvent = new System.EventArgs();
            parent.RaiseOnOnDocumentLoaded(parent, documentLoadedEvent);
        }

        public virtual void OnPageChanged(int pageIndex)
        {
            _IViewerEvents_OnPageChangedEvent pageChangedEvent = new _IViewerEvents_OnPageChangedEvent(pageIndex);
            parent.RaiseOnOnPageChanged(parent, pageChangedEvent);
        }

        public virtual void OnSelectionChanged(int shapeIndex)
        {
            _IViewerEvents_OnSelectionChangedEvent selectionChangedEvent = new _IViewerEvents_OnSelectionChangedEvent(shapeIndex);
            parent.RaiseOnOnSelectionChanged(parent, selectionChangedEvent);
        }

        public virtual void OnDocumentUnloaded()
        {
            System.EventArgs documentUnloadedEvent = new System.EventArgs();
            parent.RaiseOnOnDocumentUnloaded(parent, documentUnloadedEvent);
        }

        public virtual void OnViewChanged(double pageXAtViewCenter, double pageYAtViewCenter, double zoomFactor)
        {
            _IViewerEvents_OnViewChangedEvent viewChangedEvent = new _IViewerEvents_OnViewChangedEvent(pageXAtViewCenter, pageYAtViewCenter, zoomFactor);
            parent.RaiseOnOnViewChanged(parent, viewChangedEvent);
        }

        public virtual void OnToolbarCustomized()
        {
            System.EventArgs toolbarCustomizedEvent = new System.EventArgs();
            parent.RaiseOnOnToolbarCustomized(parent, toolbarCustomizedEvent);
        }

        /// <summary>
        /// The layer colour arrives as an unsigned integer and its transparency as a double. Both
        /// are passed to the event object unchanged, along with the index and the two flags.
        /// </summary>
        public virtual void OnLayerChanged(int layerIndex, bool visible, bool colorOverride, uint color, double colorTrans)
        {
            _IViewerEvents_OnLayerChangedEvent layerChangedEvent = new _IViewerEvents_OnLayerChangedEvent(layerIndex, visible, colorOverride, color, colorTrans);
            parent.RaiseOnOnLayerChanged(parent, layerChangedEvent);
        }

        public virtual void OnMarkupOverlaysVisibleChanged(bool markupOverlaysVisible)
        {
            _IViewerEvents_OnMarkupOverlaysVisibleChangedEvent markupOverlaysVisibleChangedEvent = new _IViewerEvents_OnMarkupOverlaysVisibleChangedEvent(markupOverlaysVisible);
            parent.RaiseOnOnMarkupOverlaysVisibleChanged(parent, markupOverlaysVisibleChangedEvent);
        }

        public virtual void OnReviewerChanged(int reviewerIndex, bool reviewerVisible)
        {
            _IViewerEvents_OnReviewerChangedEvent reviewerChangedEvent = new _IViewerEvents_OnReviewerChangedEvent(reviewerIndex, reviewerVisible);
            parent.RaiseOnOnReviewerChanged(parent, reviewerChangedEvent);
        }
    }
}
