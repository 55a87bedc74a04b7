// Stands in for Visio, the host program: the application with its documents, windows and the events
// it sends to IVisEventProc sinks advised through EventList.AddAdvise on the application or a document.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Visio
{
    /// <summary>An event sink. For a query event (QueryCancel...) true cancels the operation.</summary>
    public interface IVisEventProc
    {
        object VisEventProc(short nEventCode, object pSourceObj, int nEventID, int nEventSeqNum, object pSubjectObj, object vMoreInfo);
    }

    public interface IVApplication
    {
        double ConvertResult(object StringOrNumber, object UnitsIn, object UnitsOut);
    }

    /// <summary>The application, as the add-in sees it; ApplicationClass is the stand-in's application.</summary>
    public interface Application : IVApplication
    {
        Application Application { get; }
        Documents Documents { get; }
        EventList EventList { get; }
        short EventsEnabled { get; set; }
        short AlertResponse { get; set; }
        Window ActiveWindow { get; }
        Page ActivePage { get; }
        Document ActiveDocument { get; }
        bool get_IsInScope(int nCmdID);
        int QueueMarkerEvent(string ContextString);
        bool UndoEnabled { get; set; }
        /// <summary>The Office command bars of Visio's window (Microsoft.Office.Core.CommandBars), typed object as in Visio.</summary>
        object CommandBars { get; }
    }

    public class ApplicationClass : Application
    {
        // Event codes (Visio's numeric codes) of what the stand-in does.
        internal const int EvtDocCreate = 1, EvtDocOpen = 2, EvtDocSave = 3, EvtDocSaveAs = 4, EvtBefDocSave = 7,
            EvtBefDocSaveAs = 8, EvtBefDocClose = 0x4002, EvtShapeAdd = 0x8040, EvtBefShapeDel = 0x4040,
            EvtCellChanged = 0x2800, EvtFormulaChanged = 0x3000, EvtTextChanged = 0x2080, EvtConnAdd = 0x8100,
            EvtConnDel = 0x4100, EvtSelChanged = 701, EvtMarker = 0x1100, EvtBefWinClosed = 0x4001, EvtEnterScope = 202,
            EvtExitScope = 203, EvtMouseUp = 711, EvtBefTextEdit = 803, EvtExitTextEdit = 804, EvtBefSelDel = 901, EvtQuerySelDel = 903;

        internal readonly List<Window> windows = new List<Window>();
        private Window activeWindow;
        private int seqNum, delivering, busy;
        private readonly Queue<KeyValuePair<int, string>> markers = new Queue<KeyValuePair<int, string>>();
        private readonly List<int> scopes = new List<int>();
        private List<Action> held;
        /// <summary>Copies of the shapes last cut or copied, and the glue between them.</summary>
        internal List<Shape> Clipboard = new List<Shape>();
        internal List<Tuple<int, string, int>> ClipboardGlue = new List<Tuple<int, string, int>>();
        internal int lastDocId, drawingCount;

        public ApplicationClass()
        {
            Documents = new Documents(this);
            EventList = new EventList(this);
        }

        public Application Application => this;
        public Documents Documents { get; }
        public EventList EventList { get; }
        /// <summary>0 stops every event; the add-in switches it off around its own edits.</summary>
        public short EventsEnabled { get; set; } = -1;
        /// <summary>0 lets Visio show alerts; another value answers them without showing.</summary>
        public short AlertResponse { get; set; }
        /// <summary>Whether Visio keeps undo information; the stand-in keeps none either way.</summary>
        public bool UndoEnabled { get; set; } = true;
        public object CommandBars { get; } = new Microsoft.Office.Core.CommandBars();
        public Window ActiveWindow => activeWindow;
        public Page ActivePage => activeWindow?.Page;
        public Document ActiveDocument => activeWindow?.Document;

        /// <summary>Whether the event being handled comes from the command nCmdID (a visCmd id) of the user interface.</summary>
        public bool get_IsInScope(int nCmdID) => scopes.Contains(nCmdID);

        /// <summary>Runs a command of the user interface: IsInScope(id) is true meanwhile, and EnterScope and ExitScope
        /// (vMoreInfo "[id;0;description;0]") go to the application's sinks before and after it. Visio queues a command's
        /// events and sends them once it can take calls again; with queued the events of the work wait until it is done.</summary>
        internal void Command(int id, string description, bool queued, Action work)
        {
            string info = "[" + id + ";0;" + description + ";0]";
            using (Operation())
            {
                scopes.Add(id);
                try
                {
                    if (queued) held = new List<Action>();
                    Fire(EvtEnterScope, null, this, info);
                    work();
                    var events = held;
                    held = null;
                    events?.ForEach(e => e());
                    Fire(EvtExitScope, null, this, info);
                }
                finally
                {
                    held = null;
                    scopes.Remove(id);
                }
            }
        }

        public double ConvertResult(object StringOrNumber, object UnitsIn, object UnitsOut)
        {
            double value = StringOrNumber is string s ? CellFormula.Number(CellFormula.Evaluate(s, null)) : Convert.ToDouble(StringOrNumber);
            return value * UnitFactor(UnitsIn) / UnitFactor(UnitsOut);
        }

        /// <summary>Inches per unit; null or "" means internal units (inches).</summary>
        internal static double UnitFactor(object units)
        {
            if (units == null || units as string == "") return 1;
            if (units is string name) return CellFormula.Unit(name) ?? throw new COMException("Unknown units " + name);
            switch (Convert.ToInt32(units))
            {
                case 65: return 1;            // inches
                case 50: return 1 / 72.0;     // points
                case 70: return 1 / 25.4;     // millimeters
                case 69: return 1 / 2.54;     // centimeters
                default: throw new COMException("Unknown units " + units);
            }
        }

        /// <summary>Queues a marker event; it reaches the sinks after the events now being sent.</summary>
        public int QueueMarkerEvent(string ContextString)
        {
            int seq = ++seqNum;
            if (EventsEnabled == 0) return seq;
            markers.Enqueue(new KeyValuePair<int, string>(seq, ContextString));
            if (delivering == 0 && busy == 0) DeliverMarkers();
            return seq;
        }

        internal void Activate(Window w)
        {
            if (w != null && !windows.Contains(w)) windows.Add(w);
            activeWindow = w;
        }

        internal void CloseWindow(Window w)
        {
            windows.Remove(w);
            if (activeWindow == w) activeWindow = windows.LastOrDefault();
        }

        /// <summary>Marks an operation that sends several events; marker events wait for its end.</summary>
        internal IDisposable Operation()
        {
            busy++;
            return new EndOperation(this);
        }

        private sealed class EndOperation : IDisposable
        {
            private ApplicationClass app;
            public EndOperation(ApplicationClass app) { this.app = app; }
            public void Dispose()
            {
                if (app == null) return;
                if (--app.busy == 0 && app.delivering == 0) app.DeliverMarkers();
                app = null;
            }
        }

        /// <summary>Sends an event to the sinks advised for its code on the application and on the document
        /// (every change of a document also stamps its TimeEdited).</summary>
        /// <summary>Returns true when a sink answers true, which cancels the operation of a query event.</summary>
        internal bool Fire(int code, Document doc, object subject, object moreInfo = null)
        {
            if (held != null)
            {
                held.Add(() => Fire(code, doc, subject, moreInfo));
                return false;
            }
            if (doc != null && (code & 0xE000) != 0) doc.TimeEdited = DateTime.Now;
            int seq = ++seqNum;
            if (EventsEnabled == 0) return false;
            var targets = EventList.Advised(code).ToList();
            if (doc != null) targets.AddRange(doc.EventList.Advised(code));
            bool cancel = false;
            delivering++;
            try
            {
                foreach (Event e in targets) cancel |= Deliver(e, code, seq, subject, moreInfo) is bool b && b;
            }
            finally { delivering--; }
            if (delivering == 0 && busy == 0) DeliverMarkers();
            return cancel;
        }

        private static object Deliver(Event e, int code, int seq, object subject, object moreInfo)
        {
            try
            {
                return e.Sink.VisEventProc(unchecked((short)code), e.Source, e.ID, seq, subject, moreInfo);
            }
            catch (Exception ex)
            {
                // Visio ignores a sink that fails.
                Trace.WriteLine("Visio event sink failed: " + ex);
                return null;
            }
        }

        /// <summary>Marker events reach the application's sinks with the application as subject and the
        /// context string as vMoreInfo.</summary>
        private void DeliverMarkers()
        {
            delivering++;
            try
            {
                while (markers.Count > 0)
                {
                    var m = markers.Dequeue();
                    if (EventsEnabled == 0) continue;
                    foreach (Event e in EventList.Advised(EvtMarker).ToList())
                        Deliver(e, EvtMarker, m.Key, this, m.Value);
                }
            }
            finally { delivering--; }
        }
    }

    /// <summary>The events advised on an application or a document.</summary>
    public class EventList
    {
        private readonly object source;
        private readonly List<Event> events = new List<Event>();
        private int lastId;

        internal EventList(object source) { this.source = source; }

        public Event AddAdvise(short EventCode, object SinkIUnkOrIDispatch, string IIDSink, string TargetArgs)
        {
            var sink = SinkIUnkOrIDispatch as IVisEventProc ?? throw new COMException("The sink does not implement IVisEventProc");
            var e = new Event(this, ++lastId, EventCode & 0xFFFF, sink, source);
            events.Add(e);
            return e;
        }

        internal IEnumerable<Event> Advised(int code) => events.Where(e => e.Code == code);
        internal void Remove(Event e) => events.Remove(e);
    }

    public class Event
    {
        private readonly EventList list;
        internal Event(EventList list, int id, int code, IVisEventProc sink, object source)
        {
            this.list = list; ID = id; Code = code; Sink = sink; Source = source;
        }
        internal int ID { get; }
        internal int Code { get; }
        internal IVisEventProc Sink { get; }
        internal object Source { get; }
        /// <summary>Ends the advise.</summary>
        public void Delete() => list.Remove(this);
    }

    public class Documents
    {
        private readonly List<Document> docs = new List<Document>();
        private readonly ApplicationClass app;
        internal Documents(ApplicationClass app) { this.app = app; }
        public Application Application => app;

        /// <summary>By 1-based index or by name; COMException when no open document matches.</summary>
        public Document this[object NameOrIndex]
        {
            get
            {
                if (NameOrIndex is string name)
                    return docs.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase))
                        ?? throw new COMException("No open document is named " + name);
                int i = Convert.ToInt32(NameOrIndex);
                if (i < 1 || i > docs.Count) throw new COMException("Document index out of range");
                return docs[i - 1];
            }
        }

        /// <summary>A new drawing from a template file; the template's stencils open docked.</summary>
        public Document Add(string FileName)
        {
            using (app.Operation())
            {
                var doc = new Document(app, null);
                doc.Load(Find(FileName));
                doc.Template = FileName;
                doc.Name = "Drawing" + ++app.drawingCount;
                Enter(doc);
                app.Fire(ApplicationClass.EvtDocCreate, doc, doc);
                return doc;
            }
        }

        public Document Open(string FileName) => OpenEx(FileName, 0);

        /// <summary>Opens a file; a template (.vst/.vtx) gives a new drawing. Flags are the VisOpenSaveArgs.</summary>
        public Document OpenEx(string FileName, short Flags)
        {
            string ext = Path.GetExtension(FileName).ToLowerInvariant();
            if (ext == ".vst" || ext == ".vtx") return Add(FileName);
            string path = Find(FileName);
            var open = docs.FirstOrDefault(d => d.FullName == path);
            if (open != null) return open;
            using (app.Operation())
            {
                var doc = new Document(app, path);
                doc.Load(path);
                doc.ReadOnly = (Flags & (short)VisOpenSaveArgs.visOpenRO) != 0;
                Enter(doc);
                app.Fire(ApplicationClass.EvtDocOpen, doc, doc);
                return doc;
            }
        }

        private string Find(string fileName)
        {
            if (!File.Exists(fileName)) throw new COMException("File not found: " + fileName);
            return Path.GetFullPath(fileName);
        }

        private void Enter(Document doc)
        {
            docs.Add(doc);
            foreach (string stencil in doc.Workspace)
                if (!docs.Any(d => d.FullName == stencil) && File.Exists(stencil))
                    OpenEx(stencil, (short)(VisOpenSaveArgs.visOpenRO | VisOpenSaveArgs.visOpenDocked));
            if (doc.PageList.Count > 0) app.Activate(new Window(doc));
        }

        internal void Remove(Document doc) => docs.Remove(doc);
        internal IEnumerable<Document> All => docs;
    }

    /// <summary>A drawing window, showing the first page of its document.</summary>
    public class Window
    {
        private List<Shape> selected = new List<Shape>();
        private double[] viewRect;

        private readonly ApplicationClass app;
        internal Window(Document doc) { Document = doc; app = doc.App; Windows = new Windows(app); }
        /// <summary>An anchor bar window: it shows no document.</summary>
        internal Window(ApplicationClass app, string caption) { this.app = app; Caption = caption; }
        public Application Application => app;
        public Document Document { get; }
        public string Caption { get; }
        /// <summary>The anchor bar windows added to this window.</summary>
        public Windows Windows { get; }
        internal Page Page => Document?.PageList.FirstOrDefault();
        public bool Visible { get; private set; } = true;
        public string MergeID { get; set; }
        public string MergeClass { get; set; }
        public string MergeCaption { get; set; }

        /// <summary>A copy of the window's selection; setting it selects the given shapes in the window.</summary>
        public Selection Selection
        {
            get { return new Selection(app, selected.Where(s => !s.Deleted)); }
            set { Change(value.Items.ToList()); }
        }

        /// <summary>Adds a shape to the selection (visSelect, 2) or takes it out (visDeselect, 1).</summary>
        public void Select(object SheetObject, short SelectAction)
        {
            var shape = (Shape)SheetObject;
            var list = selected.Where(s => s != shape).ToList();
            if (SelectAction != 1) list.Add(shape);
            Change(list);
        }

        public void DeselectAll() => Change(new List<Shape>());

        private void Change(List<Shape> list)
        {
            if (list.SequenceEqual(selected)) return;
            selected = list;
            app.Fire(ApplicationClass.EvtSelChanged, Document, this);
        }

        internal void Forget(Shape s) => selected.Remove(s);

        /// <summary>The visible area: left, top, width and height in page units; at first the whole page.</summary>
        public void GetViewRect(out double pdLeft, out double pdTop, out double pdWidth, out double pdHeight)
        {
            var page = Page?.PageSheet;
            double w = page?.Value("PageWidth") ?? 0, h = page?.Value("PageHeight") ?? 0;
            var r = viewRect ?? new[] { 0, h, w, h };
            pdLeft = r[0]; pdTop = r[1]; pdWidth = r[2]; pdHeight = r[3];
        }

        public void SetViewRect(double dLeft, double dTop, double dWidth, double dHeight) =>
            viewRect = new[] { dLeft, dTop, dWidth, dHeight };

        // What the user does in the window. Visio's own methods for cut, copy, paste and delete raise no query
        // events; these play the user's commands (visCmdUFEditCut 1020, Copy 1021, Paste 1022, Clear 1023).

        /// <summary>The user lets go of a mouse button (1 left, 2 right) at x, y on the page: MouseUp (711) with a MouseEvent.</summary>
        public void MouseUp(int button, int keyButtonState, double x, double y) =>
            app.Fire(ApplicationClass.EvtMouseUp, Document, new MouseEvent(button, keyButtonState, x, y));

        /// <summary>The user types a shape's text: BeforeShapeTextEdit (803), the text, then ShapeExitedTextEdit (804).</summary>
        public void EditText(Shape shape, string text)
        {
            using (app.Operation())
            {
                app.Fire(ApplicationClass.EvtBefTextEdit, Document, shape);
                shape.Text = text;
                app.Fire(ApplicationClass.EvtExitTextEdit, Document, shape);
            }
        }

        /// <summary>Deletes the selected shapes, unless a sink cancels QueryCancelSelectionDelete (903); the shapes
        /// selected once it is answered get BeforeSelectionDelete (901) and are deleted.</summary>
        public void Delete() => app.Command(1023, "Delete", false, () => DeleteSelection(false));

        /// <summary>Copies the selected shapes to the clipboard and deletes them, as Delete does; the first paste
        /// gives the shapes their unique IDs back.</summary>
        public void Cut() => app.Command(1020, "Cut", false, () => DeleteSelection(true));

        public void Copy() => app.Command(1021, "Copy", false, () => ToClipboard(Selection.Items, false));

        /// <summary>Drops the clipboard's shapes where they were cut or copied, glued as they were, and selects them.</summary>
        public void Paste() => app.Command(1022, "Paste", true, () =>
        {
            var pasted = app.Clipboard.Select(c => Page.Drop(c, c.IsOneD ? (c.Value("BeginX") + c.Value("EndX")) / 2 : c.Value("PinX"),
                c.IsOneD ? (c.Value("BeginY") + c.Value("EndY")) / 2 : c.Value("PinY"))).ToList();
            for (int i = 0; i < pasted.Count; i++) pasted[i].TakeIdOf(app.Clipboard[i]);
            foreach (var g in app.ClipboardGlue) pasted[g.Item1].Cell(g.Item2).GlueTo(pasted[g.Item3].Cell("PinX"));
            Change(pasted);
        });

        private void DeleteSelection(bool cut)
        {
            var asked = Selection;
            if (asked.Count == 0 || app.Fire(ApplicationClass.EvtQuerySelDel, Document, asked)) return;
            var shapes = Selection;
            if (cut) ToClipboard(shapes.Items, true);
            app.Fire(ApplicationClass.EvtBefSelDel, Document, shapes);
            foreach (var s in shapes.Items.Where(s => !s.Deleted)) s.Delete(false);
        }

        private void ToClipboard(List<Shape> shapes, bool cut)
        {
            app.Clipboard = shapes.Select(s => s.Clip(cut)).ToList();
            app.ClipboardGlue = Page.ConnectList.Where(c => shapes.Contains(c.FromSheet) && shapes.Contains(c.ToSheet))
                .Select(c => Tuple.Create(shapes.IndexOf(c.FromSheet), c.FromCell.Name, shapes.IndexOf(c.ToSheet))).ToList();
        }

        public void Close()
        {
            app.Fire(ApplicationClass.EvtBefWinClosed, Document, this);
            Visible = false;
            app.CloseWindow(this);
        }
    }

    public class Windows
    {
        private readonly ApplicationClass app;
        internal Windows(ApplicationClass app) { this.app = app; }

        /// <summary>Adds an anchor bar window; the stand-in keeps its caption and places it nowhere.</summary>
        public Window Add(object bstrCaption, object nFlags, object nType, object nLeft, object nTop, object nWidth, object nHeight,
            object bstrMergeID, object bstrMergeClass, object nMergePosition) => new Window(app, (string)bstrCaption);
    }

    /// <summary>What a mouse event tells: the button, the keys held and the point on the page.</summary>
    public class MouseEvent
    {
        internal MouseEvent(int button, int keyButtonState, double x, double y) { Button = button; KeyButtonState = keyButtonState; this.x = x; this.y = y; }
        public int Button { get; }
        public int KeyButtonState { get; }
        public double x { get; }
        public double y { get; }
    }
}
