/*
 * Declares the COM dual interface of a viewer control. Its properties cover appearance, toolbar,
 * scrollbars, page tabs and zoom, and it has read-only counts and version numbers and per-index
 * lookups for pages, shapes, layers, hyperlinks, custom properties and reviewers. Its methods load
 * and unload a document, pan, zoom, select shapes and show dialogs. Properties that need an index
 * argument cannot be C# properties, so they appear as get_/set_ method pairs that share one
 * DispId. Because the interface is ComImport and dual, each call reaches the COM object either
 * through the vtable in declaration order or through IDispatch by DispId.
 */
namespace VisioViewer {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The interface has no CoClass attribute, so it cannot be created with new; callers cast an
    /// existing COM object to it, and that cast's QueryInterface uses this GUID.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.GuidAttribute("F7F76FFB-E829-4360-9E57-F69C27FBA08A")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IViewer {
        
        /// <summary>
        /// -501 is the standard OLE stock-property dispatch ID for BackColor. The ComAlias marks
        /// the uint as an OLE_COLOR, normally laid out as 0x00BBGGRR, so pure red is 0x000000FF; a
        /// high byte of 0x80 instead means the low bits select a system color.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-501)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint BackColor {
            // Each accessor takes its own vtable slot, get before set, in the order written, so
            // swapping them or moving the property shifts every later slot.
            get;
            set;
        }
        
        /// <summary>
        /// DispIds 1 to 29 follow the alphabetical order of the member names, but early-bound calls
        /// bind through vtable order, so new members must go where the COM interface defines them,
        /// not by name or number.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        bool AlertsEnabled {
            get;
            set;
        }
        
        /// <summary>
        /// Only a get accessor is declared, so assigning BuildNumber, or any other get-only member
        /// such as DocumentLoaded, PageCount or ShapeCount, fails at compile time.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        int BuildNumber {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        bool ContextMenuEnabled {
            get;
            set;
        }
        
        /// <summary>
        /// Nothing on the managed side checks an index range: an out-of-range value reaches the COM
        /// object unchanged, and a failing HRESULT comes back to the caller as a COMException.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        int CurrentPageIndex {
            get;
            set;
        }
        
        /// <summary>
        /// get_CustomPropertyCount and the other get_/set_ methods stand in for indexed COM
        /// properties, which C# interfaces cannot declare, so the value is read by calling
        /// get_X(index) explicitly. FBindable and FRequestEdit only go into the type information
        /// and do not change how the call is made.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_CustomPropertyCount([System.Runtime.InteropServices.InAttribute()] int ShapeIndex);
        
        /// <summary>
        /// This method takes a shape index and a property index, the same two arguments as
        /// get_CustomPropertyValue below, so one loop can read each name together with its value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_CustomPropertyName([System.Runtime.InteropServices.InAttribute()] int ShapeIndex, [System.Runtime.InteropServices.InAttribute()] int PropertyIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_CustomPropertyValue([System.Runtime.InteropServices.InAttribute()] int ShapeIndex, [System.Runtime.InteropServices.InAttribute()] int PropertyIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        bool DocumentLoaded {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        bool GridVisible {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        bool HighQualityRender {
            get;
            set;
        }
        
        /// <summary>
        /// This method takes the same ShapeIndex and HyperlinkIndex pair as FollowHyperlink further
        /// down, so the two numbers used here can be passed straight to it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_HyperlinkAddress([System.Runtime.InteropServices.InAttribute()] int ShapeIndex, [System.Runtime.InteropServices.InAttribute()] int HyperlinkIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(12)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_HyperlinkCount([System.Runtime.InteropServices.InAttribute()] int ShapeIndex);
        
        /// <summary>
        /// LastErrorCode is an int that fits the int ErrorCode parameter of GetErrorMessage, which
        /// returns the text as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        int LastErrorCode {
            get;
        }
        
        /// <summary>
        /// MajorVersionNumber, MinorVersionNumber and BuildNumber are separate read-only ints;
        /// combining them into one version value is left to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        int MajorVersionNumber {
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(15)]
        int MinorVersionNumber {
            get;
        }
        
        /// <summary>
        /// PageColor uses the same OLE_COLOR encoding as BackColor, but with an ordinary positive
        /// DispId of 16.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(16)]
        [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint PageColor {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(17)]
        int PageCount {
            get;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_PageName([System.Runtime.InteropServices.InAttribute()] int PageIndex);
        
        /// <summary>
        /// PageVisible, PropertyDialogEnabled, ScrollbarsVisible, SizeGripVisible and
        /// ToolbarVisible are plain bool get/set properties; on a COM interface a bool is marshaled
        /// as a VARIANT_BOOL by default.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        bool PageVisible {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(20)]
        bool PropertyDialogEnabled {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(21)]
        bool ScrollbarsVisible {
            get;
            set;
        }
        
        /// <summary>
        /// SelectedShapeIndex is read-only; the selection is changed through SelectShape, which
        /// takes a ShapeIndex.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(22)]
        int SelectedShapeIndex {
            get;
        }
        
        /// <summary>
        /// X and Y are ints; get_SubShapeAtPoint on DispId 45 takes the same pair, and both return
        /// an int rather than an object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(23)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_ShapeAtPoint([System.Runtime.InteropServices.InAttribute()] int X, [System.Runtime.InteropServices.InAttribute()] int Y);
        
        [System.Runtime.InteropServices.DispIdAttribute(24)]
        int ShapeCount {
            get;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(25)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_ShapeName([System.Runtime.InteropServices.InAttribute()] int ShapeIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(26)]
        bool SizeGripVisible {
            get;
            set;
        }
        
        /// <summary>
        /// SRC has no MarshalAs, so it gets the default string marshaling for a COM interface, a
        /// BSTR, which is the same as the explicit BStr marshal on Load's argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(27)]
        string SRC {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(28)]
        bool ToolbarVisible {
            get;
            set;
        }
        
        /// <summary>
        /// Zoom is a double, like the zoom factor carried by GetPageView and SetPageView.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(29)]
        double Zoom {
            get;
            set;
        }
        
        /// <summary>
        /// From DisplayAbout to ZoomToRect the DispIds run from 1610743852 to 1610743868 in steps
        /// of one, and then the numbering drops back to 30 for PageTabsVisible. These methods sit
        /// between property 29 and property 30 in the vtable, so later members must stay after
        /// them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743852)]
        void DisplayAbout();
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743853)]
        void DisplayContextMenu([System.Runtime.InteropServices.InAttribute()] int ScreenX, [System.Runtime.InteropServices.InAttribute()] int ScreenY);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743854)]
        void DisplayHelp([System.Runtime.InteropServices.InAttribute()] int TopicID);
        
        /// <summary>
        /// ScreenX and ScreenY are Optional object parameters, marshaled as VARIANT, with no
        /// default value. When a C# caller omits them, the compiler passes Type.Missing, which
        /// reaches the COM side as a missing-argument VARIANT rather than a number.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743855)]
        void DisplayPropertyDialog([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object ScreenX, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object ScreenY);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743856)]
        void FollowHyperlink([System.Runtime.InteropServices.InAttribute()] int ShapeIndex, [System.Runtime.InteropServices.InAttribute()] int HyperlinkIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743857)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetErrorMessage([System.Runtime.InteropServices.InAttribute()] int ErrorCode);
        
        /// <summary>
        /// This method returns three doubles through out parameters, the same three and in the same
        /// order that SetPageView takes, so the values read here can be passed straight back to it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743858)]
        void GetPageView(out double PageXAtViewCenter, out double PageYAtViewCenter, out double ZoomFactor);
        
        /// <summary>
        /// FHidden keeps this method out of type-library browsers, but it can still be called. The
        /// bool chooses the bar, and all six out ints come back from one call, so the caller must
        /// declare all six variables even if it needs only one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743859)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
        void GetScrollbarInfo([System.Runtime.InteropServices.InAttribute()] bool HorizontalBar, out int Min, out int Max, out int Page, out int Position, out int LineDelta, out int PageDelta);
        
        /// <summary>
        /// Load returns only a bool, with no detail about a false result; LastErrorCode and
        /// GetErrorMessage are the only error-related members declared here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743860)]
        bool Load([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string UrlOrFilename);
        
        /// <summary>
        /// Paint and Render are also FHidden. Paint takes the device-context handle as an int, a
        /// destination X, Y, Width and Height, and a source origin SrcX and SrcY, seven ints in
        /// all.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743861)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
        void Paint([System.Runtime.InteropServices.InAttribute()] int HDC, [System.Runtime.InteropServices.InAttribute()] int X, [System.Runtime.InteropServices.InAttribute()] int Y, [System.Runtime.InteropServices.InAttribute()] int Width, [System.Runtime.InteropServices.InAttribute()] int Height, [System.Runtime.InteropServices.InAttribute()] int SrcX, [System.Runtime.InteropServices.InAttribute()] int SrcY);
        
        /// <summary>
        /// DeltaX and DeltaY are signed ints, so the signature accepts negative values as well as
        /// positive ones.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743862)]
        void Pan([System.Runtime.InteropServices.InAttribute()] int DeltaX, [System.Runtime.InteropServices.InAttribute()] int DeltaY);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743863)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FHidden)]
        void Render([System.Runtime.InteropServices.InAttribute()] int SizeX, [System.Runtime.InteropServices.InAttribute()] int SizeY);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743864)]
        void SelectShape([System.Runtime.InteropServices.InAttribute()] int ShapeIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743865)]
        void SetPageView([System.Runtime.InteropServices.InAttribute()] double PageXAtViewCenter, [System.Runtime.InteropServices.InAttribute()] double PageYAtViewCenter, [System.Runtime.InteropServices.InAttribute()] double ZoomFactor);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743866)]
        void Unload();
        
        /// <summary>
        /// ZoomToPoint takes a double Percentage, while ZoomToRect below takes four ints; nothing
        /// on this side checks that Left is below Right or that Top is below Bottom.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743867)]
        void ZoomToPoint([System.Runtime.InteropServices.InAttribute()] int X, [System.Runtime.InteropServices.InAttribute()] int Y, [System.Runtime.InteropServices.InAttribute()] double Percentage);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(1610743868)]
        void ZoomToRect([System.Runtime.InteropServices.InAttribute()] int Left, [System.Runtime.InteropServices.InAttribute()] int Top, [System.Runtime.InteropServices.InAttribute()] int Right, [System.Runtime.InteropServices.InAttribute()] int Bottom);
        
        /// <summary>
        /// PageTabsVisible through PreviewMode continue the DispIds from 30 to 53 in declaration
        /// order, and each indexed get_/set_ pair counts once.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(30)]
        bool PageTabsVisible {
            get;
            set;
        }
        
        /// <summary>
        /// ToolbarButtons is a single string property whose format belongs to the COM object;
        /// nothing here parses it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(31)]
        string ToolbarButtons {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(32)]
        bool ToolbarCustomizable {
            get;
            set;
        }
        
        /// <summary>
        /// This page pair and the shape pair after it each take and return one int, so the output
        /// of one method in a pair matches the input type of the other.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(33)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_PageIndexToID([System.Runtime.InteropServices.InAttribute()] int PageIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(34)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_PageIDToIndex([System.Runtime.InteropServices.InAttribute()] int PageID);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(35)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_ShapeIndexToID([System.Runtime.InteropServices.InAttribute()] int ShapeIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(36)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_ShapeIDToIndex([System.Runtime.InteropServices.InAttribute()] int ShapeID);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_ParentShape([System.Runtime.InteropServices.InAttribute()] int ShapeIndex);
        
        /// <summary>
        /// LayerCount is the read-only int to loop against when reading the per-layer members that
        /// follow.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(38)]
        int LayerCount {
            get;
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_LayerName([System.Runtime.InteropServices.InAttribute()] int LayerIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        bool get_LayerVisible([System.Runtime.InteropServices.InAttribute()] int LayerIndex);
        
        /// <summary>
        /// set_LayerVisible shares DispId 40 with get_LayerVisible, so through IDispatch the two
        /// form one indexed property that is read with a property get and written with a property
        /// put. In C# the new value is the last argument, so set_LayerVisible(2, false) hides the
        /// layer at index 2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        void set_LayerVisible([System.Runtime.InteropServices.InAttribute()] int LayerIndex, [System.Runtime.InteropServices.InAttribute()] bool pVisible);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint get_LayerColor([System.Runtime.InteropServices.InAttribute()] int LayerIndex);
        
        /// <summary>
        /// This set_ method uses the same get/set pairing on DispId 41; pColor is an OLE_COLOR, so
        /// set_LayerColor(0, 0x0000FF00) asks for green on layer 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        void set_LayerColor([System.Runtime.InteropServices.InAttribute()] int LayerIndex, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")] uint pColor);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        bool get_LayerColorOverride([System.Runtime.InteropServices.InAttribute()] int LayerIndex);
        
        /// <summary>
        /// set_LayerColorOverride is a separate bool property on DispId 42; nothing in this
        /// interface ties it to set_LayerColor, so each is written with its own call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        void set_LayerColorOverride([System.Runtime.InteropServices.InAttribute()] int LayerIndex, [System.Runtime.InteropServices.InAttribute()] bool pOverride);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        double get_LayerColorTrans([System.Runtime.InteropServices.InAttribute()] int LayerIndex);
        
        /// <summary>
        /// The transparency is a double on DispId 43, and the interface puts no range on it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        void set_LayerColorTrans([System.Runtime.InteropServices.InAttribute()] int LayerIndex, [System.Runtime.InteropServices.InAttribute()] double pColorTrans);
        
        /// <summary>
        /// get_LayerDeleted has no set_ counterpart, so it is read-only through this interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(44)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        bool get_LayerDeleted([System.Runtime.InteropServices.InAttribute()] int LayerIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(45)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_SubShapeAtPoint([System.Runtime.InteropServices.InAttribute()] int X, [System.Runtime.InteropServices.InAttribute()] int Y);
        
        /// <summary>
        /// MarkupOverlaysVisible is a single bool for the whole view, while the
        /// get_/set_ReviewerMarkupVisible pair on DispId 52 works per reviewer by ReviewerIndex.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(46)]
        bool MarkupOverlaysVisible {
            get;
            set;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(47)]
        int ReviewerCount {
            get;
        }
        
        /// <summary>
        /// The reviewer members from get_ReviewerID to get_ReviewerMarkupVisible all take a
        /// ReviewerIndex int; ReviewerCount above is the count to loop against.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(48)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        int get_ReviewerID([System.Runtime.InteropServices.InAttribute()] int ReviewerIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(49)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_ReviewerName([System.Runtime.InteropServices.InAttribute()] int ReviewerIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(50)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_ReviewerInitial([System.Runtime.InteropServices.InAttribute()] int ReviewerIndex);
        
        /// <summary>
        /// The reviewer color comes back as an OLE_COLOR, with the same uint encoding as BackColor
        /// and PageColor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(51)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("stdole.OLE_COLOR")]
        uint get_ReviewerColor([System.Runtime.InteropServices.InAttribute()] int ReviewerIndex);
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        bool get_ReviewerMarkupVisible([System.Runtime.InteropServices.InAttribute()] int ReviewerIndex);
        
        /// <summary>
        /// The index comes first and the bool last, for example set_ReviewerMarkupVisible(1, true).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(TypeLibFuncFlags.FBindable | TypeLibFuncFlags.FRequestEdit)]
        void set_ReviewerMarkupVisible([System.Runtime.InteropServices.InAttribute()] int ReviewerIndex, [System.Runtime.InteropServices.InAttribute()] bool pVisible);
        
        /// <summary>
        /// PreviewMode is the last member, on DispId 53; anything added to the interface must go
        /// after it so that no earlier vtable slot moves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        bool PreviewMode {
            get;
            set;
        }
    }
}
