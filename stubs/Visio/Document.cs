// Stands in for Visio, the host program: documents, pages, masters and colors, read from and written to
// the stand-in's own XML file format (the format is described at Document.Load), and a page exported as a picture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Visio
{
    public interface IVDocument
    {
        DateTime TimeEdited { get; }
        Colors Colors { get; }
    }

    public class Document : IVDocument
    {
        internal readonly List<Page> PageList = new List<Page>();
        internal readonly List<Master> MasterList = new List<Master>();
        /// <summary>Full paths of the stencils that open docked with this document.</summary>
        internal List<string> Workspace = new List<string>();
        internal bool ReadOnly, Closed;

        internal Document(ApplicationClass app, string path)
        {
            App = app;
            ID = ++app.lastDocId;
            FullName = path;
            if (path != null) Name = FileName(path);
            EventList = new EventList(this);
            DocumentSheet = new Shape(this, null, null) { Name = "TheDoc" };
            Pages = new Pages(this);
            Masters = new Masters(this);
            Colors = new Colors();
            TimeEdited = DateTime.Now;
        }

        internal ApplicationClass App { get; }
        public Application Application => App;
        public int ID { get; }
        public string Name { get; internal set; }
        internal string FullName { get; set; }
        public string Template { get; internal set; } = "";
        public DateTime TimeEdited { get; internal set; }
        public EventList EventList { get; }
        public Shape DocumentSheet { get; }
        public Pages Pages { get; }
        public Masters Masters { get; }
        public Colors Colors { get; }

        public void Save()
        {
            if (FullName == null || ReadOnly) throw new COMException("The document has no file it may be saved to; use SaveAsEx");
            using (App.Operation())
            {
                App.Fire(ApplicationClass.EvtBefDocSave, this, this);
                Write(FullName);
                App.Fire(ApplicationClass.EvtDocSave, this, this);
            }
        }

        /// <summary>Writes the drawing to FileName and goes on under that name; with visSaveAsWS (2) the
        /// stencils open now are kept as the document's workspace.</summary>
        public void SaveAsEx(string FileName, short SaveFlags)
        {
            using (App.Operation())
            {
                App.Fire(ApplicationClass.EvtBefDocSaveAs, this, this);
                if ((SaveFlags & (short)VisOpenSaveArgs.visSaveAsWS) != 0)
                    Workspace = App.Documents.All.Where(d => d.PageList.Count == 0 && d.FullName != null).Select(d => d.FullName).ToList();
                FullName = Path.GetFullPath(FileName);
                Name = Document.FileName(FileName);
                ReadOnly = false;
                Write(FullName);
                App.Fire(ApplicationClass.EvtDocSaveAs, this, this);
            }
        }

        public void Close()
        {
            using (App.Operation())
            {
                App.Fire(ApplicationClass.EvtBefDocClose, this, this);
                foreach (var w in App.windows.Where(w => w.Document == this).ToList()) w.Close();
                App.Documents.Remove(this);
                Closed = true;
            }
        }

        /// <summary>The name after the last slash or backslash, so Windows paths give their file name too.</summary>
        internal static string FileName(string path) => path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);

        // The file format: <VisioDocument Template="...">, then any of
        //   <Stencil Path="..."/>            a stencil opened docked with the document (relative to the file)
        //   <DocumentSheet> cells </DocumentSheet>
        //   <Master Name="..."> one <Shape> </Master>
        //   <Page Name="..."> <PageSheet> cells </PageSheet> <Shape>* <Connect From="id" FromCell="BeginX|EndX" To="id"/>* </Page>
        // where a <Shape ID="n" Name="..." Master="..." UniqueID="{...}" Text="..."> holds <Cell N="name" F="formula"/>
        // and its sub-shapes as <Shape> elements.
        internal void Load(string path)
        {
            XElement root;
            try { root = XDocument.Load(path).Root; }
            catch (Exception ex) { throw new COMException("Not a drawing, template or stencil: " + path + ": " + ex.Message); }
            string dir = path.Substring(0, Math.Max(0, path.LastIndexOfAny(new[] { '/', '\\' })));
            Template = (string)root.Attribute("Template") ?? "";
            Workspace = root.Elements("Stencil").Select(e => Path.GetFullPath(Path.Combine(dir, (string)e.Attribute("Path")))).ToList();
            DocumentSheet.ReadCells(root.Element("DocumentSheet"));
            foreach (var m in root.Elements("Master"))
            {
                var master = new Master((string)m.Attribute("Name"));
                master.Shape = Shape.Read(m.Element("Shape"), this, null, null);
                MasterList.Add(master);
            }
            foreach (var p in root.Elements("Page"))
            {
                var page = new Page(this, (string)p.Attribute("Name"));
                PageList.Add(page);
                page.PageSheet.ReadCells(p.Element("PageSheet"));
                foreach (var s in p.Elements("Shape")) page.ShapeList.Add(Shape.Read(s, this, page, null));
                foreach (var s in page.AllShapes()) page.Sheets[s.ID] = s;
                page.NextId = page.Sheets.Keys.DefaultIfEmpty(0).Max() + 1;
                foreach (var c in p.Elements("Connect"))
                {
                    Shape from = page.ById((int)c.Attribute("From")), to = page.ById((int)c.Attribute("To"));
                    page.ConnectList.Add(new Connect(from, from.get_Cells((string)c.Attribute("FromCell")), to));
                }
                foreach (var s in page.AllShapes().Concat(new[] { page.PageSheet })) s.Settle();
            }
        }

        private void Write(string path)
        {
            var root = new XElement("VisioDocument", new XAttribute("Template", Template),
                Workspace.Select(s => new XElement("Stencil", new XAttribute("Path", s))),
                new XElement("DocumentSheet", DocumentSheet.WriteCells()),
                MasterList.Select(m => new XElement("Master", new XAttribute("Name", m.Name), m.Shape.Write())),
                PageList.Select(p => new XElement("Page", new XAttribute("Name", p.Name),
                    new XElement("PageSheet", p.PageSheet.WriteCells()),
                    p.ShapeList.Select(s => s.Write()),
                    p.ConnectList.Select(c => new XElement("Connect", new XAttribute("From", c.FromSheet.ID),
                        new XAttribute("FromCell", c.FromCell.Name), new XAttribute("To", c.ToSheet.ID))))));
            new XDocument(root).Save(path);
        }
    }

    public class Pages
    {
        private readonly Document doc;
        internal Pages(Document doc) { this.doc = doc; }

        /// <summary>By 1-based index or by name.</summary>
        public Page this[object NameOrIndex]
        {
            get
            {
                if (NameOrIndex is string name)
                    return doc.PageList.FirstOrDefault(p => p.Name == name) ?? throw new COMException("No page is named " + name);
                int i = Convert.ToInt32(NameOrIndex);
                if (i < 1 || i > doc.PageList.Count) throw new COMException("Page index out of range");
                return doc.PageList[i - 1];
            }
        }
    }

    public class Page
    {
        internal readonly List<Shape> ShapeList = new List<Shape>();
        internal readonly List<Connect> ConnectList = new List<Connect>();
        /// <summary>The shapes of the page (sub-shapes too) by ID.</summary>
        internal readonly Dictionary<int, Shape> Sheets = new Dictionary<int, Shape>();
        /// <summary>The cells of the page whose formulas name other sheets.</summary>
        internal readonly HashSet<Cell> RefCells = new HashSet<Cell>();
        internal int NextId = 1;

        internal Page(Document doc, string name)
        {
            Document = doc;
            Name = name;
            PageSheet = new Shape(doc, this, null) { Name = "ThePage" };
            Shapes = new Shapes(ShapeList);
        }

        internal Document Document { get; }
        private ApplicationClass App => Document.App;
        internal string Name { get; }
        public Shape PageSheet { get; }
        public Shapes Shapes { get; }

        /// <summary>Drops a copy of a master (or of a shape) with its pin at xPos, yPos. A master from another
        /// document is first copied into this document's masters, and the new shape refers to that copy.</summary>
        public Shape Drop(object ObjectToDrop, double xPos, double yPos)
        {
            Shape source;
            Master master = null;
            if (ObjectToDrop is Master m)
            {
                master = Document.MasterList.FirstOrDefault(x => x.Name == m.Name);
                if (master == null)
                {
                    master = new Master(m.Name);
                    master.Shape = m.Shape.Copy(Document, null, null);
                    Document.MasterList.Add(master);
                }
                source = master.Shape;
            }
            else source = ObjectToDrop as Shape ?? throw new COMException("Only a master or a shape can be dropped");

            using (App.Operation())
            {
                var shape = source.Copy(Document, this, master?.Name);
                if (master != null) shape.Master = master;
                ShapeList.Add(shape);
                if (shape.IsOneD)
                {
                    double dx = xPos - (shape.Value("BeginX") + shape.Value("EndX")) / 2;
                    double dy = yPos - (shape.Value("BeginY") + shape.Value("EndY")) / 2;
                    foreach (var c in new[] { "BeginX", "EndX" }) shape.Cell(c).Set(CellFormula.Text(shape.Value(c) + dx), true, false);
                    foreach (var c in new[] { "BeginY", "EndY" }) shape.Cell(c).Set(CellFormula.Text(shape.Value(c) + dy), true, false);
                }
                else
                {
                    shape.Cell("PinX").Set(CellFormula.Text(xPos), true, false);
                    shape.Cell("PinY").Set(CellFormula.Text(yPos), true, false);
                }
                foreach (var s in shape.WithSubShapes()) s.Settle();
                App.Fire(ApplicationClass.EvtShapeAdd, Document, shape);
                return shape;
            }
        }

        /// <summary>Writes the page as a Windows metafile: each shape's bounds as a rectangle (a line for a
        /// connector) and its text, in back-to-front order, 100 units to the inch.</summary>
        public void Export(string FileName)
        {
            if (!FileName.EndsWith(".wmf", StringComparison.OrdinalIgnoreCase))
                throw new COMException("The stand-in exports pictures as .wmf only");
            double w = PageSheet.Value("PageWidth"), h = PageSheet.Value("PageHeight");
            var records = new List<short[]>();
            short X(double x) => (short)Math.Round(x * 100);
            short Y(double y) => (short)Math.Round((h - y) * 100);
            records.Add(new short[] { 0x020B, 0, 0 });                    // SETWINDOWORG y, x
            records.Add(new short[] { 0x020C, Y(0), X(w) });              // SETWINDOWEXT y, x
            foreach (var s in AllShapes().Where(s => s.Parent is Page))
            {
                s.PageBounds(out double l, out double b, out double r, out double t);
                if (s.IsOneD)
                {
                    records.Add(new short[] { 0x0214, Y(s.Value("BeginY")), X(s.Value("BeginX")) });   // MOVETO
                    records.Add(new short[] { 0x0213, Y(s.Value("EndY")), X(s.Value("EndX")) });       // LINETO
                }
                else records.Add(new short[] { 0x041B, Y(b), X(r), Y(t), X(l) });                    // RECTANGLE
                if (!string.IsNullOrEmpty(s.Text))
                {
                    byte[] text = System.Text.Encoding.Default.GetBytes(s.Text);
                    var rec = new List<short> { 0x0521, (short)text.Length };                      // TEXTOUT
                    for (int i = 0; i < text.Length; i += 2)
                        rec.Add((short)(text[i] | (i + 1 < text.Length ? text[i + 1] << 8 : 0)));
                    rec.Add(Y(t)); rec.Add(X(l));
                    records.Add(rec.ToArray());
                }
            }
            records.Add(new short[] { 0 });                                // EOF
            using (var f = new BinaryWriter(File.Create(FileName)))
            {
                short[] placeable = { unchecked((short)0xCDD7), unchecked((short)0x9AC6), 0, 0, 0, X(w), Y(0), 100, 0, 0 };
                foreach (short v in placeable) f.Write(v);
                f.Write((short)placeable.Aggregate(0, (a, v) => a ^ (ushort)v));
                int size = 9 + records.Sum(r => r.Length + 2), max = records.Max(r => r.Length + 2);
                f.Write((short)1); f.Write((short)9); f.Write((short)0x0300); f.Write(size);
                f.Write((short)0); f.Write(max); f.Write((short)0);
                foreach (var r in records) { f.Write(r.Length + 2); foreach (short v in r) f.Write(v); }
            }
        }

        internal IEnumerable<Shape> AllShapes() => ShapeList.SelectMany(s => s.WithSubShapes());
        internal Shape ById(int id) => Sheets.TryGetValue(id, out Shape s) ? s : throw new COMException("No shape has ID " + id);

        /// <summary>After a change of one cell, reports CellChanged for the other cells whose value moved: the
        /// cells naming other sheets, and the cells of the shapes that changed that draw on their own cells.</summary>
        internal void Recalculate(Cell changed)
        {
            var moved = new List<Cell>();
            var shapes = new HashSet<Shape> { changed.Shape };
            foreach (var cell in RefCells)
                if (cell != changed && cell.Moved()) { moved.Add(cell); shapes.Add(cell.Shape); }
            foreach (var shape in shapes)
                foreach (var cell in shape.CellList)
                    if (!cell.IsConstant && !cell.NamesSheets && cell != changed && cell.Moved()) moved.Add(cell);
            foreach (var cell in moved) App.Fire(ApplicationClass.EvtCellChanged, Document, cell);
        }
    }

    public class Masters : IEnumerable
    {
        private readonly Document doc;
        internal Masters(Document doc) { this.doc = doc; }

        /// <summary>By 1-based index or by name.</summary>
        public Master this[object NameOrIndex]
        {
            get
            {
                if (NameOrIndex is string name) return get_ItemU(name);
                int i = Convert.ToInt32(NameOrIndex);
                if (i < 1 || i > doc.MasterList.Count) throw new COMException("Master index out of range");
                return doc.MasterList[i - 1];
            }
        }

        public Master get_ItemU(object NameUOrIndex) => NameUOrIndex is string name
            ? doc.MasterList.FirstOrDefault(m => m.Name == name) ?? throw new COMException("No master is named " + name)
            : this[NameUOrIndex];

        public IEnumerator GetEnumerator() => doc.MasterList.ToList().GetEnumerator();
    }

    public class Master
    {
        internal Master(string name) { Name = name; }
        public string Name { get; }
        /// <summary>The shape a drop copies, with the master's cells.</summary>
        internal Shape Shape { get; set; }
        /// <summary>The master's shapes: its one shape.</summary>
        public Shapes Shapes => new Shapes(new List<Shape> { Shape });
    }

    /// <summary>A shortcut to a master in another stencil; the add-in only names the type.</summary>
    public class MasterShortcut
    {
        private MasterShortcut() { }
    }

    public interface IVColors
    {
        Color get_Item16(short Index);
    }

    public interface IVColor
    {
        short Red { get; }
        short Green { get; }
        short Blue { get; }
    }

    /// <summary>The document's palette: Visio's 24 default colors.</summary>
    public class Colors : IVColors
    {
        private static readonly int[] Palette =
        {
            0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
            0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0,
        };
        internal Colors() { }

        public Color get_Item16(short Index)
        {
            if (Index < 0 || Index > 23) throw new COMException("Color index out of range");
            if (Index < Palette.Length) return new Color(Palette[Index]);
            int gray = (int)Math.Round(255 * (1 - (Index - 14) / 10.0), MidpointRounding.AwayFromZero);   // 15..23: 10% .. 90% gray
            return new Color(gray * 0x010101);
        }
    }

    public class Color : IVColor
    {
        private readonly int rgb;
        internal Color(int rgb) { this.rgb = rgb; }
        public short Red => (short)((rgb >> 16) & 0xFF);
        public short Green => (short)((rgb >> 8) & 0xFF);
        public short Blue => (short)(rgb & 0xFF);
    }
}
