/*
 * Declares the managed event side of the viewer's COM event source. ViewerClass implements this
 * interface, so handlers attached through it receive the control's callbacks.
 */
namespace VisioViewer
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComVisible(false) keeps this interface out of anything exported to COM, and FHidden hides it
    /// in type-library browsers.
    /// </summary>
    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IViewerEvents_Event
    {
        event _IViewerEvents_OnDocumentLoadedEventHandler OnDocumentLoaded;
        event _IViewerEvents_OnReviewerChangedEventHandler OnReviewerChanged;
        event _IViewerEvents_OnMarkupOverlaysVisibleChangedEventHandler OnMarkupOverlaysVisibleChanged;
        event _IViewerEvents_OnPageChangedEventHandler OnPageChanged;
        event _IViewerEvents_OnDocumentUnloadedEventHandler OnDocumentUnloaded;
        event _IViewerEvents_OnSelectionChangedEventHandler OnSelectionChanged;
        event _IViewerEvents_OnToolbarCustomizedEventHandler OnToolbarCustomized;
        event _IViewerEvents_OnViewChangedEventHandler OnViewChanged;
        event _IViewerEvents_OnLayerChangedEventHandler OnLayerChanged;
    }
}
