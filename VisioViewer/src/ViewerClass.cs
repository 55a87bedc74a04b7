/*
 * Declares a managed wrapper for a COM viewer control. Every member is extern, so the runtime
 * sends each property, method and event to the COM object created from the class's GUID; no
 * managed code runs. Callers reach the control through IViewer, Viewer and _IViewerEvents_Event.
 * Properties and methods go out by dispatch ID, and events come back through the _IViewerEvents
 * source interface. Properties that take arguments appear as get_/set_ method pairs.
 */
namespace VisioViewer
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Because of ComImport with Guid, new ViewerClass() creates the COM object by that CLSID.
    /// ClassInterfaceType.None stops the runtime from generating a class interface, so only the
    /// listed interfaces are exposed. The ComSourceInterfaces string is a NUL-separated list ending
    /// in a double NUL, and it names the one outgoing interface the events below are wired to.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("279D6C9A-652E-4833-BEFC-312CA8887857"), TypeLibType(TypeLibTypeFlags.FCanCreate), ComSourceInterfaces("VisioViewer._IViewerEvents\0\0"), ComImport]
    public class ViewerClass : IViewer, Viewer, _IViewerEvents_Event
    {
        /// <summary>
        /// -501 is the standard OLE dispatch ID for BackColor. An OLE_COLOR travels as a 32-bit
        /// unsigned value, which is why the property is uint rather than a managed Color.
        /// </summary>
        [DispId(-501)] [ComAliasName("stdole.OLE_COLOR")]
        public virtual extern uint BackColor { get; set; }
        [DispId(1)]
        public virtual extern bool AlertsEnabled { get; set; }
        [DispId(2)]
        public virtual extern int BuildNumber { get; }
        [DispId(3)]
        public virtual extern bool ContextMenuEnabled { get; set; }
        [DispId(4)]
        public virtual extern int CurrentPageIndex { get; set; }
        /// <summary>
        /// C# cannot declare a property that takes arguments, so this read-only property indexed by
        /// shape is exposed as a get_ method with the same dispatch ID. The FBindable and
        /// FRequestEdit flags are type-library metadata only and do not change how the call is
        /// made.
        /// </summary>
        [DispId(5), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern int get_CustomPropertyCount([In] int ShapeIndex);
        /// <summary>
        /// MarshalAs BStr has the marshaller turn the returned COM BSTR into a managed string and
        /// free the native copy. The other BStr returns below work the same way.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit), DispId(6)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_CustomPropertyName([In] int ShapeIndex, [In] int PropertyIndex);
        [TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit), DispId(7)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_CustomPropertyValue([In] int ShapeIndex, [In] int PropertyIndex);
        [DispId(8)]
        public virtual extern bool DocumentLoaded { get; }
        [DispId(9)]
        public virtual extern bool GridVisible { get; set; }
        [DispId(10)]
        public virtual extern bool HighQualityRender { get; set; }
        [return: MarshalAs(UnmanagedType.BStr)] [DispId(11), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern string get_HyperlinkAddress([In] int ShapeIndex, [In] int HyperlinkIndex);
        [DispId(12), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern int get_HyperlinkCount([In] int ShapeIndex);
        [DispId(13)]
        public virtual extern int LastErrorCode { get; }
        [DispId(14)]
        public virtual extern int MajorVersionNumber { get; }
        [DispId(15)]
        public virtual extern int MinorVersionNumber { get; }
        [DispId(16)] [ComAliasName("stdole.OLE_COLOR")]
        public virtual extern uint PageColor { get; set; }
        [DispId(17)]
        public virtual extern int PageCount { get; }
        /// <summary>
        /// 0x12 is simply 18 written in hex. It continues the sequence 17, 18, 19 used by the
        /// neighbouring members, and the same holds for the other hex IDs in this range.
        /// </summary>
        [DispId(0x12), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_PageName([In] int PageIndex);
        [DispId(19)]
        public virtual extern bool PageVisible { get; set; }
        [DispId(20)]
        public virtual extern bool PropertyDialogEnabled { get; set; }
        [DispId(21)]
        public virtual extern bool ScrollbarsVisible { get; set; }
        [DispId(22)]
        public virtual extern int SelectedShapeIndex { get; }
        [TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit), DispId(0x17)]
        public virtual extern int get_ShapeAtPoint([In] int X, [In] int Y);
        [DispId(24)]
        public virtual extern int ShapeCount { get; }
        [DispId(0x19)] [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern string get_ShapeName([In] int ShapeIndex);
        [DispId(26)]
        public virtual extern bool SizeGripVisible { get; set; }
        /// <summary>
        /// This string has no MarshalAs, but COM interop marshals strings as BSTR by default, so it
        /// travels the same way as the explicitly marked ones.
        /// </summary>
        [DispId(27)]
        public virtual extern string SRC { get; set; }
        [DispId(28)]
        public virtual extern bool ToolbarVisible { get; set; }
        [DispId(29)]
        public virtual extern double Zoom { get; set; }
        [DispId(0x6000002c)]
        public virtual extern void DisplayAbout();
        [DispId(0x6000002d)]
        public virtual extern void DisplayContextMenu([In] int ScreenX, [In] int ScreenY);
        [DispId(0x6000002e)]
        public virtual extern void DisplayHelp([In] int TopicID);
        /// <summary>
        /// Each argument is marked Optional and marshalled as a VARIANT (UnmanagedType.Struct), so
        /// it is typed object rather than int. A caller can leave either one out by passing
        /// Type.Missing.
        /// </summary>
        [DispId(0x6000002f)]
        public virtual extern void DisplayPropertyDialog([In, Optional, MarshalAs(UnmanagedType.Struct)] object ScreenX, [Optional, MarshalAs(UnmanagedType.Struct), In] object ScreenY);
        [DispId(0x60000030)]
        public virtual extern void FollowHyperlink([In] int ShapeIndex, [In] int HyperlinkIndex);
        [DispId(0x60000031)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetErrorMessage([In] int ErrorCode);
        /// <summary>
        /// The three out values match SetPageView's parameters in name, type and order, so a view
        /// read here can be passed straight back to SetPageView.
        /// </summary>
        [DispId(0x60000032)]
        public virtual extern void GetPageView(out double PageXAtViewCenter, out double PageYAtViewCenter, out double ZoomFactor);
        /// <summary>
        /// FHidden only hides this method from type-library browsers; managed callers can still
        /// invoke it. All seven results come back through out parameters, one call per bar, chosen
        /// by HorizontalBar.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x60000033)]
        public virtual extern void GetScrollbarInfo([In] bool HorizontalBar, out int Min, out int Max, out int Page, out int Position, out int LineDelta, out int PageDelta);
        [DispId(0x60000034)]
        public virtual extern bool Load([In, MarshalAs(UnmanagedType.BStr)] string UrlOrFilename);
        /// <summary>
        /// The device-context handle is passed as a plain int, as the signature declares, together
        /// with the destination rectangle and a source offset.
        /// </summary>
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x60000035)]
        public virtual extern void Paint([In] int HDC, [In] int X, [In] int Y, [In] int Width, [In] int Height, [In] int SrcX, [In] int SrcY);
        [DispId(0x60000036)]
        public virtual extern void Pan([In] int DeltaX, [In] int DeltaY);
        /// <summary>
        /// Like GetScrollbarInfo and Paint, this method is flagged hidden in the type library but
        /// remains callable from managed code.
        /// </summary>
        [DispId(0x60000037), TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void Render([In] int SizeX, [In] int SizeY);
        [DispId(0x60000038)]
        public virtual extern void SelectShape([In] int ShapeIndex);
        [DispId(0x60000039)]
        public virtual extern void SetPageView([In] double PageXAtViewCenter, [In] double PageYAtViewCenter, [In] double ZoomFactor);
        [DispId(0x6000003a)]
        public virtual extern void Unload();
        [DispId(0x6000003b)]
        public virtual extern void ZoomToPoint([In] int X, [In] int Y, [In] double Percentage);
        [DispId(0x6000003c)]
        public virtual extern void ZoomToRect([In] int Left, [In] int Top, [In] int Right, [In] int Bottom);
        [DispId(30)]
        public virtual extern bool PageTabsVisible { get; set; }
        [DispId(31)]
        public virtual extern string ToolbarButtons { get; set; }
        [DispId(32)]
        public virtual extern bool ToolbarCustomizable { get; set; }
        [DispId(0x21), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern int get_PageIndexToID([In] int PageIndex);
        [DispId(0x22), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern int get_PageIDToIndex([In] int PageID);
        [DispId(0x23), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern int get_ShapeIndexToID([In] int ShapeIndex);
        [DispId(0x24), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern int get_ShapeIDToIndex([In] int ShapeID);
        [DispId(0x25), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern int get_ParentShape([In] int ShapeIndex);
        [DispId(38)]
        public virtual extern int LayerCount { get; }
        [DispId(0x27), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_LayerName([In] int LayerIndex);
        /// <summary>
        /// A getter and a setter that share dispatch ID 40 are the two halves of one indexed
        /// property, LayerVisible. The setter takes the layer index first and the new value last,
        /// which is how COM orders the arguments of a property put.
        /// </summary>
        [DispId(40), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern bool get_LayerVisible([In] int LayerIndex);
        /// <summary>
        /// This is the property-put half of LayerVisible: the same dispatch ID as the getter, with
        /// the value as the final argument.
        /// </summary>
        [DispId(40), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern void set_LayerVisible([In] int LayerIndex, [In] bool pVisible);
        /// <summary>
        /// LayerColor follows the same get/set pairing on dispatch ID 0x29, and its colour travels
        /// as an OLE_COLOR uint.
        /// </summary>
        [DispId(0x29), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)] [return: ComAliasName("stdole.OLE_COLOR")]
        public virtual extern uint get_LayerColor([In] int LayerIndex);
        [TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit), DispId(0x29)]
        public virtual extern void set_LayerColor([In] int LayerIndex, [In, ComAliasName("stdole.OLE_COLOR")] uint pColor);
        /// <summary>
        /// LayerColorOverride is an indexed property pair on ID 0x2a, and LayerColorTrans below is
        /// another on 0x2b.
        /// </summary>
        [DispId(0x2a), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern bool get_LayerColorOverride([In] int LayerIndex);
        [DispId(0x2a), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern void set_LayerColorOverride([In] int LayerIndex, [In] bool pOverride);
        [DispId(0x2b), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern double get_LayerColorTrans([In] int LayerIndex);
        [DispId(0x2b), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern void set_LayerColorTrans([In] int LayerIndex, [In] double pColorTrans);
        /// <summary>
        /// Only a getter exists for this dispatch ID, so LayerDeleted is read-only.
        /// </summary>
        [DispId(0x2c), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern bool get_LayerDeleted([In] int LayerIndex);
        [DispId(0x2d), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern int get_SubShapeAtPoint([In] int X, [In] int Y);
        [DispId(46)]
        public virtual extern bool MarkupOverlaysVisible { get; set; }
        [DispId(47)]
        public virtual extern int ReviewerCount { get; }
        [DispId(0x30), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern int get_ReviewerID([In] int ReviewerIndex);
        [return: MarshalAs(UnmanagedType.BStr)] [TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit), DispId(0x31)]
        public virtual extern string get_ReviewerName([In] int ReviewerIndex);
        [DispId(50), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_ReviewerInitial([In] int ReviewerIndex);
        [DispId(0x33), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)] [return: ComAliasName("stdole.OLE_COLOR")]
        public virtual extern uint get_ReviewerColor([In] int ReviewerIndex);
        /// <summary>
        /// ReviewerMarkupVisible is an indexed property pair on ID 0x34, keyed by reviewer index.
        /// </summary>
        [DispId(0x34), TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        public virtual extern bool get_ReviewerMarkupVisible([In] int ReviewerIndex);
        [TypeLibFunc(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit), DispId(0x34)]
        public virtual extern void set_ReviewerMarkupVisible([In] int ReviewerIndex, [In] bool pVisible);
        [DispId(53)]
        public virtual extern bool PreviewMode { get; set; }
        /// <summary>
        /// Each extern event implements the matching member of _IViewerEvents_Event. Adding or
        /// removing a handler goes through the runtime's COM event plumbing for the _IViewerEvents
        /// source named on the class.
        /// </summary>
        public virtual extern event _IViewerEvents_OnDocumentLoadedEventHandler OnDocumentLoaded;
        public virtual extern event _IViewerEvents_OnReviewerChangedEventHandler OnReviewerChanged;
        public virtual extern event _IViewerEvents_OnMarkupOverlaysVisibleChangedEventHandler OnMarkupOverlaysVisibleChanged;
        public virtual extern event _IViewerEvents_OnPageChangedEventHandler OnPageChanged;
        public virtual extern event _IViewerEvents_OnDocumentUnloadedEventHandler OnDocumentUnloaded;
        public virtual extern event _IViewerEvents_OnSelectionChangedEventHandler OnSelectionChanged;
        public virtual extern event _IViewerEvents_OnToolbarCustomizedEventHandler OnToolbarCustomized;
        public virtual extern event _IViewerEvents_OnViewChangedEventHandler OnViewChanged;
        public virtual extern event _IViewerEvents_OnLayerChangedEventHandler OnLayerChanged;
    }
}
