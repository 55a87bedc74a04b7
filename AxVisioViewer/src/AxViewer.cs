/*
 * Hosts a COM viewer control inside Windows Forms, forwarding .NET properties and methods to the
 * control's interface and passing its events on to .NET subscribers. AxHost creates the COM object
 * from the class id given to the base constructor, then calls AttachInterfaces, which stores the
 * object's interface in the ocx field that every forwarding member reads. CreateSink builds a
 * multicaster bound to this instance and connects it to the control's event interface through a
 * connection point cookie, and DetachSink disconnects it again. The internal RaiseOn methods
 * invoke the delegate chains that the public event accessors build. Until ocx is set, every
 * property and method except BackColor throws AxHost.InvalidActiveXStateException.
 */
namespace AxVisioViewer
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;


    /// <summary>
    /// DesignTimeVisible(true) lets the control appear on a designer surface, and DefaultEvent
    /// makes OnDocumentLoaded the event a designer wires up on double-click. The ClsidAttribute
    /// value matches the string passed to the base constructor, so both name the same COM class.
    /// </summary>
    [DesignTimeVisible(true), DefaultEvent("OnDocumentLoaded"), ClsidAttribute("{279d6c9a-652e-4833-befc-312ca8887857}")]
    public class AxViewer
        : AxHost
    {
        /// <summary>
        /// Typed interface of the hosted COM object; AttachInterfaces assigns it and it is null
        /// before that or when the cast fails. Each forwarding member tests it first, and BackColor
        /// is the only member that falls back to base state instead of throwing.
        /// </summary>
        private VisioViewer.IViewer ocx;
        /// <summary>
        /// Sink object handed to the connection point; it is built with a reference to this
        /// control, so the control stays reachable from the COM side while the connection is open.
        /// </summary>
        private AxViewerEventMulticaster eventMulticaster;
        /// <summary>
        /// Handle for the event connection made in CreateSink; it stays null if that connection
        /// never succeeded, and DetachSink calls Disconnect on it.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// Backing delegate chains for the public events, one per event; each is null while it has
        /// no subscribers, and the matching RaiseOn method tests for null before invoking.
        /// </summary>
        private System.EventHandler eventOnDocumentLoaded;
        private _IViewerEvents_OnPageChangedEventHandler eventOnPageChanged;
        private _IViewerEvents_OnSelectionChangedEventHandler eventOnSelectionChanged;
        private System.EventHandler eventOnDocumentUnloaded;
        private _IViewerEvents_OnViewChangedEventHandler eventOnViewChanged;
        private System.EventHandler eventOnToolbarCustomized;
        private _IViewerEvents_OnLayerChangedEventHandler eventOnLayerChanged;
        private _IViewerEvents_OnMarkupOverlaysVisibleChangedEventHandler eventOnMarkupOverlaysVisibleChanged;
        private _IViewerEvents_OnReviewerChangedEventHandler eventOnReviewerChanged;

        /// <summary>
        /// The base constructor receives the class id without braces; AxHost uses it to create the
        /// COM object, and it must stay in step with the ClsidAttribute above.
        /// </summary>
        public AxViewer()
            : base("279d6c9a-652e-4833-befc-312ca8887857")
        {
        }

        #region Properties


        /// <summary>
        /// DispId -501 is the standard COM dispatch id for a control's back color, and ComAliasName
        /// records that the COM side carries the color as an unsigned 32-bit OLE color rather than
        /// a Color.
        /// </summary>
        [ComAliasName("System.UInt32")]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(true)]
        [DispId(-501)]
        public override System.Drawing.Color BackColor
        {
            // Reads from the COM control only when ocx is attached and AxHost reports its
            // properties valid; otherwise it returns the value kept by the base Control, so this
            // getter never throws for a missing control.
            get
            {
                if ((ocx != null) && PropsValid())
                    return AxHost.GetColorFromOleColor(
                               ocx.BackColor);
                // Reached before attachment or while PropsValid is false, which returns whatever
                // was last stored through the setter or the inherited default.
                return base.BackColor;
            }
            // Writes the base value first so the getter has something to return while no control
            // is attached, then forwards to the control only when ocx exists, so setting BackColor
            // early does not throw.
            set
            {
                // Converts through GetOleColorFromColor on the way to the control; for example
                // Color.Red becomes the OLE value 0x000000FF, because OLE colors store red in the
                // low byte.
                base.BackColor = value;
                if (ocx != null)
                    ocx.BackColor = AxHost.GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// First of the forwarded properties: the getter and setter each throw
        /// InvalidActiveXStateException with the property name and the access kind when ocx is
        /// null, then pass the value straight through. Hidden serialization keeps designers from
        /// writing the value into generated code, so it must be set at run time.
        /// </summary>
        [DispId(1)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool AlertsEnabled
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("AlertsEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.AlertsEnabled;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("AlertsEnabled", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.AlertsEnabled = value;
            }
        }

        /// <summary>
        /// Read-only: only a getter exists, so there is no setter here to guard.
        /// </summary>
        [DispId(2)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int BuildNumber
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BuildNumber", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.BuildNumber;
            }
        }

        [DispId(3)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ContextMenuEnabled
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ContextMenuEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ContextMenuEnabled;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ContextMenuEnabled", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ContextMenuEnabled = value;
            }
        }

        /// <summary>
        /// The setter passes the index to the control unchanged; no range check against PageCount
        /// happens in this wrapper, so the control alone decides what an out-of-range index does.
        /// </summary>
        [DispId(4)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CurrentPageIndex
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CurrentPageIndex", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CurrentPageIndex;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CurrentPageIndex", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CurrentPageIndex = value;
            }
        }

        /// <summary>
        /// Read-only flag reported by the control; Load and Unload are the methods here that can
        /// change which document it shows.
        /// </summary>
        [DispId(8)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool DocumentLoaded
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DocumentLoaded", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.DocumentLoaded;
            }
        }

        [DispId(9)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool GridVisible
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GridVisible", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.GridVisible;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("GridVisible", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.GridVisible = value;
            }
        }

        [DispId(10)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool HighQualityRender
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HighQualityRender", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.HighQualityRender;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HighQualityRender", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.HighQualityRender = value;
            }
        }

        /// <summary>
        /// Read-only code from the control; GetErrorMessage further down takes an error code and
        /// returns the control's message text for it.
        /// </summary>
        [DispId(13)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int LastErrorCode
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LastErrorCode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.LastErrorCode;
            }
        }

        [DispId(14)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MajorVersionNumber
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MajorVersionNumber", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.MajorVersionNumber;
            }
        }

        [DispId(15)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int MinorVersionNumber
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MinorVersionNumber", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.MinorVersionNumber;
            }
        }

        /// <summary>
        /// Unlike BackColor, this color property throws when ocx is null rather than falling back
        /// to a stored value, because nothing on the base class holds a page color.
        /// </summary>
        [DispId(16)]
        [ComAliasName("System.UInt32")]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Drawing.Color PageColor
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PageColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                // The control returns an OLE color, which is converted here; the OLE value
                // 0x00FF0000 comes back as blue, since OLE colors order the bytes blue, green, red
                // from high to low.
                return AxHost.GetColorFromOleColor(
                           ocx.PageColor);
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PageColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // The Color is converted to an OLE value before it is sent, the reverse of the
                // getter's conversion.
                ocx.PageColor = AxHost.GetOleColorFromColor(value);
            }
        }

        [DispId(17)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PageCount
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PageCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PageCount;
            }
        }

        [DispId(19)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool PageVisible
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PageVisible", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PageVisible;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PageVisible", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PageVisible = value;
            }
        }

        [DispId(20)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool PropertyDialogEnabled
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PropertyDialogEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PropertyDialogEnabled;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PropertyDialogEnabled", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PropertyDialogEnabled = value;
            }
        }

        [DispId(21)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ScrollbarsVisible
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ScrollbarsVisible", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ScrollbarsVisible;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ScrollbarsVisible", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ScrollbarsVisible = value;
            }
        }

        [DispId(22)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SelectedShapeIndex
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SelectedShapeIndex", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.SelectedShapeIndex;
            }
        }

        [DispId(24)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ShapeCount
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ShapeCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ShapeCount;
            }
        }

        /// <summary>
        /// Browsable(false) hides this property from the property grid while leaving it usable from
        /// code; PreviewMode carries the same attribute.
        /// </summary>
        [Browsable(false)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(26)]
        public virtual bool SizeGripVisible
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SizeGripVisible", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.SizeGripVisible;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SizeGripVisible", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.SizeGripVisible = value;
            }
        }

        /// <summary>
        /// The string is passed through unchanged in both directions; the wrapper neither parses
        /// nor validates it.
        /// </summary>
        [DispId(27)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string SRC
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SRC", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.SRC;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SRC", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.SRC = value;
            }
        }

        [DispId(28)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ToolbarVisible
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ToolbarVisible", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ToolbarVisible;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ToolbarVisible", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ToolbarVisible = value;
            }
        }

        /// <summary>
        /// The double is forwarded as-is, with no clamping or conversion in this wrapper.
        /// </summary>
        [DispId(29)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double Zoom
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Zoom", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Zoom;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Zoom", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.Zoom = value;
            }
        }

        [DispId(30)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool PageTabsVisible
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PageTabsVisible", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PageTabsVisible;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PageTabsVisible", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PageTabsVisible = value;
            }
        }

        /// <summary>
        /// The string is handed to the control unchanged; this wrapper does not interpret its
        /// content.
        /// </summary>
        [DispId(31)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ToolbarButtons
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ToolbarButtons", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ToolbarButtons;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ToolbarButtons", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ToolbarButtons = value;
            }
        }

        [DispId(32)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ToolbarCustomizable
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ToolbarCustomizable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ToolbarCustomizable;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ToolbarCustomizable", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ToolbarCustomizable = value;
            }
        }

        [DispId(38)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int LayerCount
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("LayerCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.LayerCount;
            }
        }

        [DispId(46)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool MarkupOverlaysVisible
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MarkupOverlaysVisible", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.MarkupOverlaysVisible;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MarkupOverlaysVisible", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.MarkupOverlaysVisible = value;
            }
        }

        [DispId(47)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ReviewerCount
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ReviewerCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReviewerCount;
            }
        }

        /// <summary>
        /// Hidden from the property grid by Browsable(false) yet readable and writable from code,
        /// under the same null guard as the other properties.
        /// </summary>
        [DispId(53)]
        [Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual bool PreviewMode
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PreviewMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PreviewMode;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PreviewMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PreviewMode = value;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Each public event has explicit add and remove accessors over a private delegate field.
        /// MethodImplOptions.Synchronized locks on this instance for the duration, so concurrent
        /// adds and removes on the same control are serialized.
        /// </summary>
        public event System.EventHandler OnDocumentLoaded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine returns the other argument when one is null, so the first
                // subscriber becomes the chain itself. Adding handler h twice yields the list [h,
                // h], and h then runs twice per event.
                eventOnDocumentLoaded = (System.EventHandler)System.Delegate.Combine(eventOnDocumentLoaded, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Delegate.Remove drops the last matching entry, so [h, h] minus h leaves [h];
                // removing the only handler leaves null, and removing a handler that was never
                // added returns the chain unchanged.
                eventOnDocumentLoaded = (System.EventHandler)System.Delegate.Remove(eventOnDocumentLoaded, value);
            }
        }

        /// <summary>
        /// The handler type carries an event-specific argument object instead of EventArgs;
        /// RaiseOnOnPageChanged passes that object through unchanged.
        /// </summary>
        public event _IViewerEvents_OnPageChangedEventHandler OnPageChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                eventOnPageChanged = (_IViewerEvents_OnPageChangedEventHandler)System.Delegate.Combine(eventOnPageChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                eventOnPageChanged = (_IViewerEvents_OnPageChangedEventHandler)System.Delegate.Remove(eventOnPageChanged, value);
            }
        }

        public event _IViewerEvents_OnSelectionChangedEventHandler OnSelectionChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                eventOnSelectionChanged = (_IViewerEvents_OnSelectionChangedEventHandler)System.Delegate.Combine(eventOnSelectionChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                eventOnSelectionChanged = (_IViewerEvents_OnSelectionChangedEventHandler)System.Delegate.Remove(eventOnSelectionChanged, value);
            }
        }

        public event System.EventHandler OnDocumentUnloaded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                eventOnDocumentUnloaded = (System.EventHandler)System.Delegate.Combine(eventOnDocumentUnloaded, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                eventOnDocumentUnloaded = (System.EventHandler)System.Delegate.Remove(eventOnDocumentUnloaded, value);
            }
        }

        public event _IViewerEvents_OnViewChangedEventHandler OnViewChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                eventOnViewChanged = (_IViewerEvents_OnViewChangedEventHandler)System.Delegate.Combine(eventOnViewChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                eventOnViewChanged = (_IViewerEvents_OnViewChangedEventHandler)System.Delegate.Remove(eventOnViewChanged, value);
            }
        }

        public event System.EventHandler OnToolbarCustomized
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                eventOnToolbarCustomized = (System.EventHandler)System.Delegate.Combine(eventOnToolbarCustomized, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                eventOnToolbarCustomized = (System.EventHandler)System.Delegate.Remove(eventOnToolbarCustomized, value);
            }
        }

        public event _IViewerEvents_OnLayerChangedEventHandler OnLayerChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                eventOnLayerChanged = (_IViewerEvents_OnLayerChangedEventHandler)System.Delegate.Combine(eventOnLayerChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                eventOnLayerChanged = (_IViewerEvents_OnLayerChangedEventHandler)System.Delegate.Remove(eventOnLayerChanged, value);
            }
        }

        public event _IViewerEvents_OnMarkupOverlaysVisibleChangedEventHandler OnMarkupOverlaysVisibleChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                eventOnMarkupOverlaysVisibleChanged = (_IViewerEvents_OnMarkupOverlaysVisibleChangedEventHandler)System.Delegate.Combine(eventOnMarkupOverlaysVisibleChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                eventOnMarkupOverlaysVisibleChanged = (_IViewerEvents_OnMarkupOverlaysVisibleChangedEventHandler)System.Delegate.Remove(eventOnMarkupOverlaysVisibleChanged, value);
            }
        }

        public event _IViewerEvents_OnReviewerChangedEventHandler OnReviewerChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                eventOnReviewerChanged = (_IViewerEvents_OnReviewerChangedEventHandler)System.Delegate.Combine(eventOnReviewerChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                eventOnReviewerChanged = (_IViewerEvents_OnReviewerChangedEventHandler)System.Delegate.Remove(eventOnReviewerChanged, value);
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Every method from here on follows one pattern: throw InvalidActiveXStateException with
        /// the method name and MethodInvoke when ocx is null, otherwise forward the arguments to
        /// the same-named COM member and return its result untouched.
        /// </summary>
        public virtual int get_PageIndexToID(int pageIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_PageIndexToID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_PageIndexToID(pageIndex);
        }

        /// <summary>
        /// Reverse lookup of get_PageIndexToID; translating an index to an id and back goes through
        /// the control both times, and this wrapper caches neither result.
        /// </summary>
        public virtual int get_PageIDToIndex(int pageID)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_PageIDToIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_PageIDToIndex(pageID);
        }

        /// <summary>
        /// Shape index and id conversions mirror the page pair above; the wrapper adds no checks of
        /// its own against ShapeCount.
        /// </summary>
        public virtual int get_ShapeIndexToID(int shapeIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ShapeIndexToID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_ShapeIndexToID(shapeIndex);
        }

        public virtual int get_ShapeIDToIndex(int shapeID)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ShapeIDToIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_ShapeIDToIndex(shapeID);
        }

        public virtual int get_ParentShape(int shapeIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ParentShape", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_ParentShape(shapeIndex);
        }

        public virtual string get_LayerName(int layerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_LayerName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_LayerName(layerIndex);
        }

        public virtual bool get_LayerVisible(int layerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_LayerVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_LayerVisible(layerIndex);
        }

        /// <summary>
        /// Indexed setters are exposed as set_ methods because C# properties here cannot take the
        /// layer index parameter; the get_ and set_ pairs below follow the same split.
        /// </summary>
        public virtual void set_LayerVisible(int layerIndex, bool pVisible)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("set_LayerVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.set_LayerVisible(layerIndex, pVisible);
        }

        /// <summary>
        /// Getter and setter for layer color are not symmetric: this one returns a converted Color,
        /// while set_LayerColor below takes the raw OLE value.
        /// </summary>
        public virtual System.Drawing.Color get_LayerColor(int layerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_LayerColor", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Raw OLE color from the control, converted on the next line; an OLE value of
            // 0x0000FF00 comes out as green.
            uint pColor = ocx.get_LayerColor(layerIndex);
            return AxHost.GetColorFromOleColor(pColor);
        }

        /// <summary>
        /// The unsigned value goes to the control unchanged, so the caller must supply it already
        /// in OLE byte order, for example 0x000000FF for red.
        /// </summary>
        public virtual void set_LayerColor(int layerIndex, uint pColor)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("set_LayerColor", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.set_LayerColor(layerIndex, pColor);
        }

        public virtual bool get_LayerColorOverride(int layerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_LayerColorOverride", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_LayerColorOverride(layerIndex);
        }

        public virtual void set_LayerColorOverride(int layerIndex, bool pOverride)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("set_LayerColorOverride", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.set_LayerColorOverride(layerIndex, pOverride);
        }

        public virtual double get_LayerColorTrans(int layerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_LayerColorTrans", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_LayerColorTrans(layerIndex);
        }

        /// <summary>
        /// The double is forwarded without range checking in this wrapper.
        /// </summary>
        public virtual void set_LayerColorTrans(int layerIndex, double pColorTrans)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("set_LayerColorTrans", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.set_LayerColorTrans(layerIndex, pColorTrans);
        }

        public virtual bool get_LayerDeleted(int layerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_LayerDeleted", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_LayerDeleted(layerIndex);
        }

        /// <summary>
        /// Shares its coordinate arguments with get_ShapeAtPoint further down; both pass x and y
        /// straight to the control and return its integer result.
        /// </summary>
        public virtual int get_SubShapeAtPoint(int x, int y)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_SubShapeAtPoint", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_SubShapeAtPoint(x, y);
        }

        public virtual int get_ReviewerID(int reviewerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ReviewerID", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_ReviewerID(reviewerIndex);
        }

        public virtual string get_ReviewerName(int reviewerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ReviewerName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_ReviewerName(reviewerIndex);
        }

        public virtual string get_ReviewerInitial(int reviewerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ReviewerInitial", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_ReviewerInitial(reviewerIndex);
        }

        /// <summary>
        /// As with get_LayerColor, the OLE value from the control is converted to a Color before it
        /// is returned.
        /// </summary>
        public virtual System.Drawing.Color get_ReviewerColor(int reviewerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ReviewerColor", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            uint pColor = ocx.get_ReviewerColor(reviewerIndex);
            return AxHost.GetColorFromOleColor(pColor);
        }

        public virtual bool get_ReviewerMarkupVisible(int reviewerIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ReviewerMarkupVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_ReviewerMarkupVisible(reviewerIndex);
        }

        public virtual void set_ReviewerMarkupVisible(int reviewerIndex, bool pVisible)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("set_ReviewerMarkupVisible", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.set_ReviewerMarkupVisible(reviewerIndex, pVisible);
        }

        /// <summary>
        /// Together with get_CustomPropertyName and get_CustomPropertyValue, this lets a caller
        /// walk a shape's properties: read the count, then ask for the name and value at each
        /// property index.
        /// </summary>
        public virtual int get_CustomPropertyCount(int shapeIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_CustomPropertyCount", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_CustomPropertyCount(shapeIndex);
        }

        public virtual string get_CustomPropertyName(int shapeIndex, int propertyIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_CustomPropertyName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_CustomPropertyName(shapeIndex, propertyIndex);
        }

        public virtual string get_CustomPropertyValue(int shapeIndex, int propertyIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_CustomPropertyValue", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_CustomPropertyValue(shapeIndex, propertyIndex);
        }

        /// <summary>
        /// The hyperlink index pairs with the count from get_HyperlinkCount; FollowHyperlink takes
        /// the same two indexes.
        /// </summary>
        public virtual string get_HyperlinkAddress(int shapeIndex, int hyperlinkIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_HyperlinkAddress", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_HyperlinkAddress(shapeIndex, hyperlinkIndex);
        }

        public virtual int get_HyperlinkCount(int shapeIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_HyperlinkCount", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_HyperlinkCount(shapeIndex);
        }

        public virtual string get_PageName(int pageIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_PageName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_PageName(pageIndex);
        }

        public virtual int get_ShapeAtPoint(int x, int y)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ShapeAtPoint", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_ShapeAtPoint(x, y);
        }

        public virtual string get_ShapeName(int shapeIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_ShapeName", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.get_ShapeName(shapeIndex);
        }

        public virtual void DisplayAbout()
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DisplayAbout", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.DisplayAbout();
        }

        public virtual void DisplayContextMenu(int screenX, int screenY)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DisplayContextMenu", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.DisplayContextMenu(screenX, screenY);
        }

        public virtual void DisplayHelp(int topicID)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DisplayHelp", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.DisplayHelp(topicID);
        }

        public virtual void DisplayPropertyDialog()
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DisplayPropertyDialog", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The parameterless overload supplies Missing.Value for both parameters, which COM
            // interop passes as arguments that were not given, letting the control choose the
            // dialog position itself.
            System.Object[] args = new System.Object[] { System.Reflection.Missing.Value, System.Reflection.Missing.Value };
            System.Type viewerType = typeof(VisioViewer.IViewer);
            // Looks up the member by name on the interface type; reflection is used so that
            // Missing.Value can be passed for the object parameters.
            System.Reflection.MethodInfo theMethod = viewerType.GetMethod("DisplayPropertyDialog");
            // Invokes on ocx with the two-element array; an exception thrown by the COM call
            // reaches the caller wrapped in TargetInvocationException.
            theMethod.Invoke(ocx, args);
        }

        /// <summary>
        /// Passes caller-supplied screen coordinates as objects straight to the control, with no
        /// conversion in this wrapper.
        /// </summary>
        public virtual void DisplayPropertyDialog(object screenX, object screenY)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DisplayPropertyDialog", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.DisplayPropertyDialog(screenX, screenY);
        }

        public virtual void FollowHyperlink(int shapeIndex, int hyperlinkIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("FollowHyperlink", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.FollowHyperlink(shapeIndex, hyperlinkIndex);
        }

        public virtual string GetErrorMessage(int errorCode)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetErrorMessage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.GetErrorMessage(errorCode);
        }

        /// <summary>
        /// The three out values return where the view is centered on the page and the zoom factor;
        /// SetPageView takes the same three numbers to restore a view.
        /// </summary>
        public virtual void GetPageView(out double pageXAtViewCenter, out double pageYAtViewCenter, out double zoomFactor)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetPageView", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The outputs are zeroed first, and the COM call then assigns all three.
            pageXAtViewCenter = 0;
            pageYAtViewCenter = 0;
            zoomFactor = 0;
            ocx.GetPageView(out pageXAtViewCenter, out pageYAtViewCenter, out zoomFactor);
        }

        /// <summary>
        /// The flag chooses the horizontal or vertical scrollbar; all six outputs are zeroed and
        /// then filled by the control.
        /// </summary>
        public virtual void GetScrollbarInfo(bool horizontalBar, out int min, out int max, out int page, out int position, out int lineDelta, out int pageDelta)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetScrollbarInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            min = 0;
            max = 0;
            page = 0;
            position = 0;
            lineDelta = 0;
            pageDelta = 0;
            ocx.GetScrollbarInfo(horizontalBar, out min, out max, out page, out position, out lineDelta, out pageDelta);
        }

        /// <summary>
        /// Returns the control's success flag; when it is false, LastErrorCode and GetErrorMessage
        /// are the members here that expose the control's error code and its text.
        /// </summary>
        public virtual bool Load(string urlOrFilename)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Load", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            return ocx.Load(urlOrFilename);
        }

        /// <summary>
        /// The new modifier hides the Paint event inherited from Control, so through an AxViewer
        /// reference the name Paint means this method, and subscribing to the event needs a
        /// Control-typed reference. The device context handle is forwarded as a plain int.
        /// </summary>
        public new virtual void Paint(int hDC, int x, int y, int width, int height, int srcX, int srcY)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Paint", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.Paint(hDC, x, y, width, height, srcX, srcY);
        }

        public virtual void Pan(int deltaX, int deltaY)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Pan", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.Pan(deltaX, deltaY);
        }

        /// <summary>
        /// Both sizes are passed straight to the control; this wrapper does not validate them.
        /// </summary>
        public virtual void Render(int sizeX, int sizeY)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Render", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.Render(sizeX, sizeY);
        }

        public virtual void SelectShape(int shapeIndex)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectShape", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SelectShape(shapeIndex);
        }

        /// <summary>
        /// Counterpart of GetPageView; feeding it the three values read from GetPageView asks the
        /// control to return to that view.
        /// </summary>
        public virtual void SetPageView(double pageXAtViewCenter, double pageYAtViewCenter, double zoomFactor)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetPageView", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SetPageView(pageXAtViewCenter, pageYAtViewCenter, zoomFactor);
        }

        /// <summary>
        /// Forwarded under the same guard; it does not clear ocx or touch the event connection, so
        /// the control stays attached after Unload.
        /// </summary>
        public virtual void Unload()
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Unload", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.Unload();
        }

        public virtual void ZoomToPoint(int x, int y, double percentage)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomToPoint", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ZoomToPoint(x, y, percentage);
        }

        public virtual void ZoomToRect(int left, int top, int right, int bottom)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ZoomToRect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ZoomToRect(left, top, right, bottom);
        }
        #endregion

        #region AxHost Specific Methods

        /// <summary>
        /// AxHost calls this to connect events. The multicaster must exist before the cookie,
        /// because the cookie constructor registers it as the sink for the control's event
        /// interface.
        /// </summary>
        protected override void
        CreateSink()
        {
            // Every exception is swallowed, so a failed connection leaves cookie null and the
            // events silent without any error reaching the caller.
            try
            {
                //Create the event multicaster
                eventMulticaster = new AxViewerEventMulticaster(this);
                //Hooks the connection to the COM object.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(VisioViewer._IViewerEvents));
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// AxHost calls this to tear down the event connection made in CreateSink.
        /// </summary>
        protected override void
        DetachSink()
        {
            // If CreateSink never set cookie, the call below throws NullReferenceException, which
            // this catch absorbs along with any failure from Disconnect itself.
            try
            {
                //Unhook the connection to the COM object.
                cookie.Disconnect();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// AxHost calls this once the COM object exists; it is the only place in this class that
        /// assigns ocx.
        /// </summary>
        protected override void
        AttachInterfaces()
        {
            try
            {
                // The cast from GetOcx to the viewer interface fails if the object does not
                // implement it; the empty catch then leaves ocx null, and every forwarding member
                // except BackColor throws on use.
                ocx = (VisioViewer.IViewer)GetOcx();
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region Event raisers called by AxViewerEventMulticaster
        /// <summary>
        /// Internal entry points that fire the public events; sender and arguments are passed
        /// through unchanged, and with no subscribers the field is null and nothing runs.
        /// </summary>
        internal void RaiseOnOnDocumentLoaded(object sender, EventArgs e)
        {
            if (eventOnDocumentLoaded != null)
                eventOnDocumentLoaded(sender, e);
        }

        /// <summary>
        /// Forwards the page-change argument object untouched to every handler in the chain, in the
        /// order they were added.
        /// </summary>
        internal void RaiseOnOnPageChanged(object sender, _IViewerEvents_OnPageChangedEvent e)
        {
            if (eventOnPageChanged != null)
                eventOnPageChanged(sender, e);
        }

        internal void RaiseOnOnSelectionChanged(object sender, _IViewerEvents_OnSelectionChangedEvent e)
        {
            if (eventOnSelectionChanged != null)
                eventOnSelectionChanged(sender, e);
        }

        internal void RaiseOnOnDocumentUnloaded(object sender, EventArgs e)
        {
            if (eventOnDocumentUnloaded != null)
                eventOnDocumentUnloaded(sender, e);
        }

        internal void RaiseOnOnViewChanged(object sender, _IViewerEvents_OnViewChangedEvent e)
        {
            if (eventOnViewChanged != null)
                eventOnViewChanged(sender, e);
        }

        internal void RaiseOnOnToolbarCustomized(object sender, EventArgs e)
        {
            if (eventOnToolbarCustomized != null)
                eventOnToolbarCustomized(sender, e);
        }

        /// <summary>
        /// Like the other raisers, it lets a handler's exception propagate to whoever called it,
        /// because nothing here catches it.
        /// </summary>
        internal void RaiseOnOnLayerChanged(object sender, _IViewerEvents_OnLayerChangedEvent e)
        {
            if (eventOnLayerChanged != null)
                eventOnLayerChanged(sender, e);
        }

        internal void RaiseOnOnMarkupOverlaysVisibleChanged(object sender, _IViewerEvents_OnMarkupOverlaysVisibleChangedEvent e)
        {
            if (eventOnMarkupOverlaysVisibleChanged != null)
                eventOnMarkupOverlaysVisibleChanged(sender, e);
        }

        /// <summary>
        /// Last raiser; like the others it reads its field, skips a null chain and otherwise
        /// invokes every subscribed handler with the given sender and argument object.
        /// </summary>
        internal void RaiseOnOnReviewerChanged(object sender, _IViewerEvents_OnReviewerChangedEvent e)
        {
            if (eventOnReviewerChanged != null)
                eventOnReviewerChanged(sender, e);
        }
        #endregion
    }
}
