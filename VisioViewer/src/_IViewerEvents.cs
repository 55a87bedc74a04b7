/*
 * Declares the dispatch-only event interface the viewer object raises, plus one delegate type per
 * event whose parameters mirror each method. Events reach handlers by dispatch id rather than by
 * declaration order, so each DispId must keep matching the source's numbering even though the
 * members are listed out of sequence.
 */
namespace VisioViewer
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// InterfaceIsIDispatch means events arrive through IDispatch::Invoke, so every parameter must
    /// stay an Automation-compatible type.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("B32C099E-C5D8-4E7C-9563-3D574C42C2FE"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IViewerEvents
    {
        [DispId(1), PreserveSig]
        void OnDocumentLoaded();
        [DispId(9), PreserveSig]
        void OnReviewerChanged([In] int ReviewerIndex, [In] bool ReviewerVisible);
        [DispId(8), PreserveSig]
        void OnMarkupOverlaysVisibleChanged([In] bool MarkupOverlaysVisible);
        [DispId(2), PreserveSig]
        void OnPageChanged([In] int PageIndex);
        [PreserveSig, DispId(4)]
        void OnDocumentUnloaded();
        [PreserveSig, DispId(3)]
        void OnSelectionChanged([In] int ShapeIndex);
        [DispId(6), PreserveSig]
        void OnToolbarCustomized();
        [PreserveSig, DispId(5)]
        void OnViewChanged([In] double PageXAtViewCenter, [In] double PageYAtViewCenter, [In] double ZoomFactor);
        /// <summary>
        /// ComAliasName keeps the stdole.OLE_COLOR typedef in metadata while the value itself
        /// marshals as an unsigned 32-bit integer.
        /// </summary>
        [PreserveSig, DispId(7)]
        void OnLayerChanged([In] int LayerIndex, [In] bool Visible, [In] bool ColorOverride, [In, ComAliasName("stdole.OLE_COLOR")] uint Color, [In] double ColorTrans);
    }

    /// <summary>
    /// ComVisible(false) keeps these managed-only delegates out of exported type libraries; each
    /// signature must match its _IViewerEvents method for handlers to bind.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IViewerEvents_OnDocumentLoadedEventHandler();
    [ComVisible(false)]
    public delegate void _IViewerEvents_OnDocumentUnloadedEventHandler();
    [ComVisible(false)]
    public delegate void _IViewerEvents_OnLayerChangedEventHandler([In] int LayerIndex, [In] bool Visible, [In] bool ColorOverride, [In, ComAliasName("stdole.OLE_COLOR")] uint Color, [In] double ColorTrans);
    [ComVisible(false)]
    public delegate void _IViewerEvents_OnMarkupOverlaysVisibleChangedEventHandler([In] bool MarkupOverlaysVisible);
    [ComVisible(false)]
    public delegate void _IViewerEvents_OnPageChangedEventHandler([In] int PageIndex);
    [ComVisible(false)]
    public delegate void _IViewerEvents_OnReviewerChangedEventHandler([In] int ReviewerIndex, [In] bool ReviewerVisible);
    [ComVisible(false)]
    public delegate void _IViewerEvents_OnSelectionChangedEventHandler([In] int ShapeIndex);
    [ComVisible(false)]
    public delegate void _IViewerEvents_OnToolbarCustomizedEventHandler();
    [ComVisible(false)]
    public delegate void _IViewerEvents_OnViewChangedEventHandler([In] double PageXAtViewCenter, [In] double PageYAtViewCenter, [In] double ZoomFactor);

}
