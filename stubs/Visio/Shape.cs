// Stands in for Visio, the host program: shapes with their cells, connections made by gluing connector
// ends, selections, and the spatial queries worked out from shape bounds (rotation is not modelled).
// C# cannot declare Visio's named indexed properties; each is a property returning a VisIndexer beside
// the get_X method, so both shape.Cells["PinX"] and shape.get_Cells("PinX") work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Visio
{
    public sealed class VisIndexer<A, R>
    {
        private readonly Func<A, R> get;
        internal VisIndexer(Func<A, R> get) { this.get = get; }
        public R this[A a] => get(a);
    }

    public sealed class VisIndexer<A, B, R>
    {
        private readonly Func<A, B, R> get;
        internal VisIndexer(Func<A, B, R> get) { this.get = get; }
        public R this[A a, B b] => get(a, b);
    }

    public sealed class VisIndexer<A, B, C, D, R>
    {
        private readonly Func<A, B, C, D, R> get;
        internal VisIndexer(Func<A, B, C, D, R> get) { this.get = get; }
        public R this[A a, B b, C c, D d] => get(a, b, c, d);
    }

    public class Shape
    {
        internal readonly List<Cell> CellList = new List<Cell>();
        private readonly Dictionary<string, Cell> cells = new Dictionary<string, Cell>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<Shape> SubShapes = new List<Shape>();
        private readonly Page page;
        private readonly Shape parent;
        private string name, uniqueId, text = "";
        internal bool IsOneD, Deleted;

        internal Shape(Document doc, Page page, Shape parent)
        {
            Document = doc;
            this.page = page;
            this.parent = parent;
        }

        public Application Application => Document.App;
        private ApplicationClass App => Document.App;
        public Document Document { get; }
        public Page ContainingPage => page;
        /// <summary>The group that holds the shape, else its page.</summary>
        public object Parent => (object)parent ?? page;
        public Master Master { get; internal set; }
        internal int ID { get; private set; }
        public string NameID => name == "ThePage" || name == "TheDoc" ? name : "Sheet." + ID;
        public string Name { get => name ?? NameID; set => name = value; }
        public string NameU => Name;
        public short OneD => (short)(IsOneD ? -1 : 0);
        /// <summary>visStatDeleted (2) once deleted, visStatClosed (8) once its document is closed.</summary>
        public short Stat => (short)((Deleted ? 2 : 0) | (Document.Closed ? 8 : 0));
        public Shapes Shapes => new Shapes(SubShapes);
        public Characters Characters => new Characters(text.Length);

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                App.Fire(ApplicationClass.EvtTextChanged, Document, this);
            }
        }

        // Cells. A cell without a dot in its name (PinX, Width, LineColor, ...) or in the Char section always
        // exists; User., Prop. and other rows exist when the shape's master or file defines them, and a
        // column of such a row (Prop.Name.Label) exists with its row.
        public VisIndexer<string, Cell> Cells => new VisIndexer<string, Cell>(get_Cells);
        public Cell get_Cells(string localeSpecificCellName) => Cell(localeSpecificCellName);
        public Cell get_CellsU(string localeIndependentCellName) => Cell(localeIndependentCellName);
        public VisIndexer<string, short, short> CellExists => new VisIndexer<string, short, short>(get_CellExists);
        public VisIndexer<string, short, short> CellExistsU => new VisIndexer<string, short, short>(get_CellExistsU);
        public short get_CellExists(string localeSpecificCellName, short fExistsLocally) => (short)(FindCell(localeSpecificCellName) != null ? -1 : 0);
        public short get_CellExistsU(string localeIndependentCellName, short fExistsLocally) => get_CellExists(localeIndependentCellName, fExistsLocally);

        /// <summary>Only section 1, row 3, column 0 (the fill foreground color) is known to the stand-in.</summary>
        public Cell get_CellsSRC(short Section, short Row, short Column) =>
            Section == 1 && Row == 3 && Column == 0 ? Cell("FillForegnd") : throw new COMException("The stand-in knows no cell at this index");

        /// <summary>Adds a row to the User (242) or Prop (243) section; its cells start empty.</summary>
        public short AddNamedRow(short Section, string RowName, short RowTag)
        {
            if (Section != (short)VisSectionIndices.visSectionUser && Section != (short)VisSectionIndices.visSectionProp)
                throw new COMException("The stand-in adds rows to the User and Prop sections only");
            string section = Section == (short)VisSectionIndices.visSectionUser ? "User." : "Prop.";
            AddCell(section + RowName, "");
            return (short)(CellList.Count(c => c.Name.StartsWith(section) && c.Name.IndexOf('.', section.Length) < 0) - 1);
        }

        internal Cell Cell(string cellName) => FindCell(cellName) ?? throw new COMException("No cell " + cellName + " on " + Name);

        internal Cell FindCell(string cellName)
        {
            if (cells.TryGetValue(cellName, out Cell cell)) return cell;
            int dot = cellName.IndexOf('.'), second = dot < 0 ? -1 : cellName.IndexOf('.', dot + 1);
            string formula;
            if (dot < 0 || cellName.StartsWith("Char.", StringComparison.OrdinalIgnoreCase))
                formula = cellName.Equals("LocPinX", StringComparison.OrdinalIgnoreCase) ? "Width*0.5"
                    : cellName.Equals("LocPinY", StringComparison.OrdinalIgnoreCase) ? "Height*0.5" : "0";
            else if (second > 0 && cells.ContainsKey(cellName.Substring(0, second)))
                formula = "";
            else return null;
            cell = AddCell(cellName, formula);
            cell.Moved();
            return cell;
        }

        private Cell AddCell(string cellName, string formula)
        {
            if (!cells.TryGetValue(cellName, out Cell cell))
            {
                cells[cellName] = cell = new Cell(this, cellName);
                CellList.Add(cell);
            }
            cell.Set(formula, true, false);
            return cell;
        }

        /// <summary>Takes the present values as the ones later changes are measured against.</summary>
        internal void Settle()
        {
            foreach (var cell in CellList) cell.Moved();
        }

        internal double Value(string cellName) => Cell(cellName).ResultIU;

        /// <summary>The sheet a formula of this shape names: a shape on the same page (or in the same master)
        /// by name or Sheet.n, ThePage or TheDoc.</summary>
        internal Shape FindSheet(string sheetName)
        {
            if (sheetName == "ThePage") return page?.PageSheet;
            if (sheetName == "TheDoc") return Document.DocumentSheet;
            if (page != null && sheetName.StartsWith("Sheet.") && int.TryParse(sheetName.Substring(6), out int id))
                return page.Sheets.TryGetValue(id, out Shape byId) ? byId : null;
            var root = this;
            while (root.parent != null) root = root.parent;
            var all = page != null ? page.AllShapes() : root.WithSubShapes();
            return all.FirstOrDefault(s => s.NameID == sheetName) ?? all.FirstOrDefault(s => s.name == sheetName);
        }

        // Identity and geometry.
        public VisIndexer<short, string> UniqueID => new VisIndexer<short, string>(get_UniqueID);

        /// <summary>The shape's GUID; visGetOrMakeGUID (1) makes one when the shape has none.</summary>
        public string get_UniqueID(short fUniqueID)
        {
            if (uniqueId == null && fUniqueID == (short)VisUniqueIDArgs.visGetOrMakeGUID)
                uniqueId = Guid.NewGuid().ToString("B").ToUpperInvariant();
            return uniqueId ?? "";
        }

        public double AreaIU => get_AreaIU(false);
        public double get_AreaIU(bool fIncludeSubShapes = false) => IsOneD ? 0 : Value("Width") * Value("Height");

        /// <summary>The bounds in the coordinates of the page or group that holds the shape.</summary>
        public void BoundingBox(short Flags, out double lpr8Left, out double lpr8Bottom, out double lpr8Right, out double lpr8Top)
        {
            if (IsOneD)
            {
                double bx = Value("BeginX"), by = Value("BeginY"), ex = Value("EndX"), ey = Value("EndY");
                lpr8Left = Math.Min(bx, ex); lpr8Right = Math.Max(bx, ex);
                lpr8Bottom = Math.Min(by, ey); lpr8Top = Math.Max(by, ey);
                return;
            }
            lpr8Left = Value("PinX") - Value("LocPinX");
            lpr8Bottom = Value("PinY") - Value("LocPinY");
            lpr8Right = lpr8Left + Value("Width");
            lpr8Top = lpr8Bottom + Value("Height");
        }

        internal void PageBounds(out double l, out double b, out double r, out double t)
        {
            BoundingBox(0, out l, out b, out r, out t);
            if (parent == null) return;
            parent.PageBounds(out double pl, out double pb, out _, out _);
            l += pl; r += pl; b += pb; t += pb;
        }

        /// <summary>visHitInside (2), visHitOnBoundary (1) or outside (0) for a point in the coordinates of
        /// the shape's page or group.</summary>
        public short HitTest(double xPos, double yPos, double Tolerance)
        {
            BoundingBox(0, out double l, out double b, out double r, out double t);
            if (IsOneD)
            {
                double bx = Value("BeginX"), by = Value("BeginY"), dx = Value("EndX") - bx, dy = Value("EndY") - by;
                double len2 = dx * dx + dy * dy, k = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((xPos - bx) * dx + (yPos - by) * dy) / len2));
                return (short)(Distance(xPos - bx - k * dx, yPos - by - k * dy) <= Tolerance ? 1 : 0);
            }
            double edge = Math.Min(Math.Min(xPos - l, r - xPos), Math.Min(yPos - b, t - yPos));
            if (edge > Tolerance) return 2;
            if (edge >= -Tolerance && xPos >= l - Tolerance && xPos <= r + Tolerance && yPos >= b - Tolerance && yPos <= t + Tolerance) return 1;
            return 0;
        }

        private static double Distance(double dx, double dy) => Math.Sqrt(dx * dx + dy * dy);

        public VisIndexer<short, double, short, object, Selection> SpatialNeighbors =>
            new VisIndexer<short, double, short, object, Selection>(get_SpatialNeighbors);

        /// <summary>The shapes beside this one (on its page or in its group, or in ResultRoot) whose relation
        /// to it is among Relation, 0 meaning any: this one is contained in them (visSpatialContainedIn),
        /// contains them, overlaps them or touches them within Tolerance. With visSpatialIgnoreVisible
        /// nothing is found: the stand-in's shapes have visible geometry only.</summary>
        public Selection get_SpatialNeighbors(short Relation, double Tolerance, short Flags, object ResultRoot)
        {
            int wanted = Relation == 0 ? 15 : Relation;
            IEnumerable<Shape> others = ResultRoot is Shape root ? root.SubShapes
                : ResultRoot is Page p ? p.ShapeList : parent?.SubShapes ?? page.ShapeList;
            if ((Flags & (short)VisSpatialRelationFlags.visSpatialIgnoreVisible) != 0) others = Enumerable.Empty<Shape>();
            return new Selection(Application, others.Where(o => o != this && (RelationTo(o, Tolerance) & wanted) != 0));
        }

        private int RelationTo(Shape other, double tol)
        {
            PageBounds(out double al, out double ab, out double ar, out double at);
            other.PageBounds(out double bl, out double bb, out double br, out double bt);
            if (al - tol <= bl && br <= ar + tol && ab - tol <= bb && bt <= at + tol) return (int)VisSpatialRelationCodes.visSpatialContain;
            if (bl - tol <= al && ar <= br + tol && bb - tol <= ab && at <= bt + tol) return (int)VisSpatialRelationCodes.visSpatialContainedIn;
            double ix = Math.Min(ar, br) - Math.Max(al, bl), iy = Math.Min(at, bt) - Math.Max(ab, bb);
            bool flatX = ar == al || br == bl, flatY = at == ab || bt == bb;
            if (ix >= 0 && iy >= 0 && (ix > 0 || flatX) && (iy > 0 || flatY)) return (int)VisSpatialRelationCodes.visSpatialOverlap;
            return Distance(Math.Max(0, -ix), Math.Max(0, -iy)) <= tol ? (int)VisSpatialRelationCodes.visSpatialTouching : 0;
        }

        /// <summary>Moves the shape to the front of its page or group.</summary>
        public void BringToFront()
        {
            var list = parent?.SubShapes ?? page.ShapeList;
            list.Remove(this);
            list.Add(this);
        }

        // Connections.
        /// <summary>The connections from this shape (a connector's glued ends).</summary>
        public Connects Connects => new Connects(page?.ConnectList.Where(c => c.FromSheet == this));
        /// <summary>The connections glued to this shape.</summary>
        public Connects FromConnects => new Connects(page?.ConnectList.Where(c => c.ToSheet == this));

        /// <summary>Deletes the shape and its sub-shapes: sends BeforeSelectionDelete for the operation (a window's
        /// delete sends it once for its shapes), ConnectionsDeleted for the connections they take along and
        /// BeforeShapeDelete for each; formulas elsewhere that name them keep their value.</summary>
        public void Delete() => Delete(true);

        internal void Delete(bool announce)
        {
            if (Deleted) throw new COMException("The shape is deleted");
            using (App.Operation())
            {
                if (announce) App.Fire(ApplicationClass.EvtBefSelDel, Document, new Selection(Application, new[] { this }));
                if (Deleted) return;
                var gone = WithSubShapes().ToList();
                var connects = page?.ConnectList.Where(c => gone.Contains(c.FromSheet) || gone.Contains(c.ToSheet)).ToList() ?? new List<Connect>();
                if (connects.Count > 0) App.Fire(ApplicationClass.EvtConnDel, Document, new Connects(connects));
                foreach (var s in gone) App.Fire(ApplicationClass.EvtBefShapeDel, Document, s);
                if (page != null)
                {
                    var names = new HashSet<string>(gone.SelectMany(s => new[] { s.NameID, s.name }).Where(n => n != null));
                    page.RefCells.ExceptWith(gone.SelectMany(s => s.CellList));
                    foreach (var cell in page.RefCells.ToList())
                        if (names.Any(n => cell.Formula.Contains(n + "!"))) cell.Freeze();
                    page.ConnectList.RemoveAll(connects.Contains);
                }
                (parent?.SubShapes ?? page?.ShapeList)?.Remove(this);
                foreach (var s in gone)
                {
                    s.Deleted = true;
                    page?.Sheets.Remove(s.ID);
                    foreach (var w in App.windows) w.Forget(s);
                }
            }
        }

        /// <summary>A copy for the clipboard, its cells that name other shapes set to their values; a cut shape keeps
        /// its unique ID for its first paste.</summary>
        internal Shape Clip(bool cut)
        {
            var copy = Copy(Document, null, null);
            foreach (var cell in CellList.Where(c => c.NamesSheets)) copy.Cell(cell.Name).Set(cell.ValueFormula(), true, false);
            if (cut) copy.uniqueId = uniqueId;
            return copy;
        }

        internal void TakeIdOf(Shape clip)
        {
            if (clip.uniqueId != null) uniqueId = clip.uniqueId;
            clip.uniqueId = null;
        }

        internal IEnumerable<Shape> WithSubShapes() => new[] { this }.Concat(SubShapes.SelectMany(s => s.WithSubShapes()));

        // Copies and files.
        /// <summary>A copy of this shape and its sub-shapes for a page (or a master when page is null). Formulas
        /// naming a copied shape name its copy; on a page a name already taken by another shape of the page's shapes
        /// or of the same group gets ".ID" appended, as Visio keeps a name unique within the collection holding it.</summary>
        internal Shape Copy(Document doc, Page onPage, string baseName)
        {
            var map = new Dictionary<string, string>();
            var pairs = new List<KeyValuePair<Shape, Shape>>();
            var copy = CopyTree(doc, onPage, null, baseName, map, pairs);
            var reference = new Regex(@"('[^']+'|[A-Za-z_][\w.]*)!");
            foreach (var pair in pairs)
            {
                foreach (var cell in pair.Key.CellList)
                    pair.Value.AddCell(cell.Name, reference.Replace(cell.Formula, m =>
                        map.TryGetValue(m.Groups[1].Value.Trim('\''), out string n) ? n + "!" : m.Value));
                pair.Value.IsOneD = pair.Key.IsOneD;
            }
            return copy;
        }

        private Shape CopyTree(Document doc, Page onPage, Shape parentCopy, string baseName, Dictionary<string, string> map, List<KeyValuePair<Shape, Shape>> pairs)
        {
            var copy = new Shape(doc, onPage, parentCopy) { text = text, Master = parentCopy == null ? Master : null };
            copy.ID = onPage != null ? onPage.NextId++ : ID;
            if (onPage != null) onPage.Sheets[copy.ID] = copy;
            copy.name = baseName ?? name;
            if (onPage != null && copy.name != null && (parentCopy?.SubShapes ?? onPage.ShapeList).Any(s => s.name == copy.name)) copy.name += "." + copy.ID;
            map[NameID] = copy.NameID;
            if (name != null) map[name] = copy.NameID;
            pairs.Add(new KeyValuePair<Shape, Shape>(this, copy));
            foreach (var sub in SubShapes) copy.SubShapes.Add(sub.CopyTree(doc, onPage, copy, null, map, pairs));
            return copy;
        }

        internal static Shape Read(XElement e, Document doc, Page page, Shape parent)
        {
            var shape = new Shape(doc, page, parent)
            {
                ID = (int?)e.Attribute("ID") ?? 0,
                name = (string)e.Attribute("Name"),
                uniqueId = (string)e.Attribute("UniqueID"),
                text = (string)e.Attribute("Text") ?? "",
            };
            string master = (string)e.Attribute("Master");
            if (master != null) shape.Master = doc.MasterList.FirstOrDefault(m => m.Name == master);
            shape.ReadCells(e);
            shape.IsOneD = shape.CellList.Any(c => c.Name == "BeginX");
            foreach (var sub in e.Elements("Shape")) shape.SubShapes.Add(Read(sub, doc, page, shape));
            return shape;
        }

        internal void ReadCells(XElement e)
        {
            if (e == null) return;
            foreach (var c in e.Elements("Cell")) AddCell((string)c.Attribute("N"), (string)c.Attribute("F") ?? "");
        }

        internal XElement Write() => new XElement("Shape", new XAttribute("ID", ID),
            name != null ? new XAttribute("Name", name) : null,
            Master != null ? new XAttribute("Master", Master.Name) : null,
            uniqueId != null ? new XAttribute("UniqueID", uniqueId) : null,
            text.Length > 0 ? new XAttribute("Text", text) : null,
            WriteCells(), SubShapes.Select(s => s.Write()));

        internal IEnumerable<XElement> WriteCells() =>
            CellList.Select(c => new XElement("Cell", new XAttribute("N", c.Name), new XAttribute("F", c.Formula)));
    }

    public class Shapes : IEnumerable
    {
        private readonly List<Shape> list;
        internal Shapes(List<Shape> list) { this.list = list; }
        public short Count => (short)list.Count;

        /// <summary>By 1-based index, by name, by Sheet.n or by unique ID; COMException when none matches.</summary>
        public Shape get_Item(object Index)
        {
            if (Index is string key)
                return list.FirstOrDefault(s => key.StartsWith("{") ? string.Equals(s.get_UniqueID(0), key, StringComparison.OrdinalIgnoreCase)
                    : s.Name == key || s.NameID == key) ?? throw new COMException("No shape " + key);
            int i = Convert.ToInt32(Index);
            if (i < 1 || i > list.Count) throw new COMException("Shape index out of range");
            return list[i - 1];
        }

        public IEnumerator GetEnumerator() => list.ToList().GetEnumerator();
    }

    public interface IVCell
    {
        double ResultIU { get; set; }
        string FormulaU { get; set; }
        string get_ResultStr(object UnitsNameOrCode);
    }

    public class Cell : IVCell
    {
        private string formula = "";
        private object lastValue;
        private bool parses;
        internal bool IsConstant, NamesSheets;

        internal Cell(Shape shape, string name) { Shape = shape; Name = name; }

        public Shape Shape { get; }
        public string Name { get; }
        public Application Application => Shape.Application;
        private ApplicationClass App => Shape.Document.App;

        /// <summary>The formula text; setting it sends FormulaChanged and CellChanged. A formula that is
        /// GUARDed can only be replaced through the Force members.</summary>
        public string Formula { get => formula; set => Set(value, false, true); }
        public string FormulaU { get => formula; set => Set(value, false, true); }
        public string FormulaForceU { set => Set(value, true, true); }

        /// <summary>The value in internal units (inches for lengths); setting it replaces the formula by the number.</summary>
        public double ResultIU { get => CellFormula.Number(Value); set => Set(CellFormula.Text(value), false, true); }
        public double ResultIUForce { set => Set(CellFormula.Text(value), true, true); }

        public VisIndexer<object, double> Result => new VisIndexer<object, double>(get_Result);
        public double get_Result(object UnitsNameOrCode) => ResultIU / ApplicationClass.UnitFactor(UnitsNameOrCode);

        /// <summary>A string value as it is, a number as text.</summary>
        public string get_ResultStr(object UnitsNameOrCode) =>
            Value as string ?? get_Result(UnitsNameOrCode).ToString();

        /// <summary>The value: a double or a string; a formula the stand-in cannot evaluate gives its own text.</summary>
        internal object Value
        {
            get
            {
                if (!parses) return formula;
                try { return CellFormula.Evaluate(formula, Shape); }
                catch (FormatException) { return formula; }
            }
        }

        internal void Set(string newFormula, bool force, bool events)
        {
            if (!force && formula.TrimStart('=', ' ').StartsWith("GUARD(", StringComparison.OrdinalIgnoreCase))
                throw new COMException("The cell " + Name + " is guarded");
            object before = events ? Value : null;
            formula = newFormula ?? "";
            parses = CellFormula.Parses(formula, out bool namesCells);
            IsConstant = !parses || !namesCells;
            NamesSheets = !IsConstant && formula.Contains("!");
            if (NamesSheets) Shape.ContainingPage?.RefCells.Add(this);
            else Shape.ContainingPage?.RefCells.Remove(this);
            if (!events) return;
            using (App.Operation())
            {
                App.Fire(ApplicationClass.EvtFormulaChanged, Shape.Document, this);
                Moved();
                if (!Equals(before, lastValue)) App.Fire(ApplicationClass.EvtCellChanged, Shape.Document, this);
                Shape.ContainingPage?.Recalculate(this);
            }
        }

        /// <summary>Whether the value differs from the one last seen; it becomes the one last seen.</summary>
        internal bool Moved()
        {
            object before = lastValue;
            lastValue = Value;
            return !Equals(before, lastValue);
        }

        /// <summary>Replaces the formula by its present value.</summary>
        internal void Freeze() => Set(ValueFormula(), true, false);

        /// <summary>The present value written as a formula.</summary>
        internal string ValueFormula()
        {
            object v = Value;
            return v is string s ? "\"" + s.Replace("\"", "\"\"") + "\"" : CellFormula.Text((double)v);
        }

        /// <summary>Glues this end (BeginX/BeginY or EndX/EndY) of a connector to the shape of CellObject:
        /// the end follows that shape's pin.</summary>
        public void GlueTo(Cell CellObject)
        {
            string t = CellObject.Shape.NameID + "!";
            Glue(CellObject.Shape, t + "PinX", t + "PinY");
        }

        /// <summary>Glues this end to a point of SheetObject given as fractions of its width and height.</summary>
        public void GlueToPos(Shape SheetObject, double xPercent, double yPercent)
        {
            string t = SheetObject.NameID + "!";
            Glue(SheetObject, t + "PinX-" + t + "LocPinX+" + t + "Width*" + CellFormula.Text(xPercent),
                t + "PinY-" + t + "LocPinY+" + t + "Height*" + CellFormula.Text(yPercent));
        }

        private void Glue(Shape target, string x, string y)
        {
            string end = Name.StartsWith("Begin") ? "Begin" : Name.StartsWith("End") ? "End" : null;
            var page = Shape.ContainingPage;
            if (end == null || !Shape.IsOneD || page == null || target.ContainingPage != page || target == Shape)
                throw new COMException("Only a connector's end can be glued, to another shape on its page");
            var from = Shape.Cell(end + "X");
            using (App.Operation())
            {
                var old = page.ConnectList.Where(c => c.FromSheet == Shape && c.FromCell == from).ToList();
                if (old.Count > 0)
                {
                    App.Fire(ApplicationClass.EvtConnDel, Shape.Document, new Connects(old));
                    page.ConnectList.RemoveAll(old.Contains);
                }
                from.Set(x, true, true);
                Shape.Cell(end + "Y").Set(y, true, true);
                var connect = new Connect(Shape, from, target);
                page.ConnectList.Add(connect);
                App.Fire(ApplicationClass.EvtConnAdd, Shape.Document, new Connects(new[] { connect }));
            }
        }
    }

    public class Connect
    {
        internal Connect(Shape from, Cell fromCell, Shape to) { FromSheet = from; FromCell = fromCell; ToSheet = to; }
        public Shape FromSheet { get; }
        public Cell FromCell { get; }
        public Shape ToSheet { get; }
    }

    public class Connects : IEnumerable
    {
        private readonly List<Connect> list;
        internal Connects(IEnumerable<Connect> connects) { list = connects?.ToList() ?? new List<Connect>(); }
        public short Count => (short)list.Count;

        /// <summary>1-based.</summary>
        public Connect this[short Index] =>
            Index >= 1 && Index <= list.Count ? list[Index - 1] : throw new COMException("Connect index out of range");

        /// <summary>The shape all these connections come from, or null when they come from several.</summary>
        public Shape FromSheet => list.Select(c => c.FromSheet).Distinct().Count() == 1 ? list[0].FromSheet : null;

        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    /// <summary>A set of shapes; the window's selection is a copy, set back through Window.Selection.</summary>
    public class Selection : IEnumerable
    {
        internal readonly List<Shape> Items;
        internal Selection(Application app, IEnumerable<Shape> shapes) { Application = app; Items = shapes.ToList(); }

        public Application Application { get; }
        public int Count => Items.Count;
        public Shape PrimaryItem => Items.FirstOrDefault();

        /// <summary>Adds the shape (visSelect, 2) or takes it out (visDeselect, 1).</summary>
        public void Select(Shape SheetObject, short SelectAction)
        {
            Items.Remove(SheetObject);
            if (SelectAction != 1) Items.Add(SheetObject);
        }

        public void DeselectAll() => Items.Clear();

        /// <summary>The union of the shapes' bounds.</summary>
        public void BoundingBox(short Flags, out double lpr8Left, out double lpr8Bottom, out double lpr8Right, out double lpr8Top)
        {
            if (Items.Count == 0) throw new COMException("The selection is empty");
            lpr8Left = lpr8Bottom = double.MaxValue;
            lpr8Right = lpr8Top = double.MinValue;
            foreach (var s in Items)
            {
                s.BoundingBox(Flags, out double l, out double b, out double r, out double t);
                lpr8Left = Math.Min(lpr8Left, l); lpr8Bottom = Math.Min(lpr8Bottom, b);
                lpr8Right = Math.Max(lpr8Right, r); lpr8Top = Math.Max(lpr8Top, t);
            }
        }

        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();
    }

    public class Characters
    {
        internal Characters(int count) { CharCount = count; }
        public int CharCount { get; }
    }
}
