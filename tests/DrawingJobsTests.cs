/*
 * Plays drawing jobs through the add-in on a live Visio page and checks the outcome. It checks
 * naming, resizing, containment, connector checks, and cut, copy and paste. Each test starts a
 * DesignerAddIn, opens a new diagram and drops masters by name at page coordinates. It reads
 * results from two sides: the shape cells, and the SASymbol objects the document's event sink
 * keeps in SASymbols, keyed by shape unique id. Dialogs the add-in raises are answered by clicking
 * a named button, and the texts shown are collected for assertions. The last test uses
 * ModelDrawing instead, dropping symbols and querying the sink directly.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Visio;
using SADesigner;
using Xunit;

namespace Tests
{
    // The drawing jobs, played as a user plays them in Visio, on the add-in started as Visio starts it.
    public class DrawingJobsTests
    {
        /// <summary>
        /// Looks up the symbol the sink keeps for a shape, using the shape's unique id fetched with
        /// flag 1 as the key. It throws if the sink holds no symbol for the shape, so it also
        /// asserts that the shape is tracked.
        /// </summary>
        static SASymbol Sym(DocEventSink sink, Shape shape) => (SASymbol)sink.SASymbols[shape.get_UniqueID(1)];
        /// <summary>
        /// Reads a cell's result in internal units, so lengths compare as plain inches, e.g. 9.5
        /// for a lane width.
        /// </summary>
        static double Cell(Shape shape, string name) => shape.get_Cells(name).ResultIU;
        /// <summary>
        /// Treats the 2 bit of Shape.Stat as the deleted flag, so a shape the add-in removed can
        /// still be asserted on after its removal.
        /// </summary>
        static bool Deleted(Shape shape) => (shape.Stat & 2) != 0;
        /// <summary>
        /// Builds the answer passed to Dialogs: when a form appears, it clicks the first button
        /// whose text matches exactly. First throws if the form has no such button.
        /// </summary>
        static Action<Form> Press(string button) => f => f.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();

        /// <summary>
        /// Lane_1 is dropped inside Pool_1, and both processes land inside the lane. Deleting the
        /// lane therefore reaches them too.
        /// </summary>
        [Fact]
        public void AddedSymbolsAreNamedEditedResizedAndDeletedAsTheRulesSay()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                var window = addIn.App.ActiveWindow;
                Shape pool = addIn.Drop(doc, "Pool", 0.5, 8), lane = addIn.Drop(doc, "Lane", 1.4, 7.8);
                Shape first = addIn.Drop(doc, "Process", 3, 7), second = addIn.Drop(doc, "Process", 6, 7);
                // Names are a type prefix plus a per-type counter starting at 1, so the two
                // processes become Process_1 and Process_2.
                Assert.Equal(new[] { "Pool_1", "Lane_1", "Process_1", "Process_2" }, new[] { pool, lane, first, second }.Select(s => Sym(sink, s).Name));
                // The shape's text and its Visio name both follow the symbol name.
                Assert.Equal(("Process_2", "Process_2"), (second.Text, second.Name));

                // The simple BPMN mode takes no data store: it is removed and its number given back.
                sink.saApplication.CurrSettingBPMNDiagramType = bpmndiagramtype.simple;
                // Dropped while the mode is simple, so the shape is removed at once.
                var refused = addIn.Drop(doc, "Data Store", 8, 2);
                Assert.True(Deleted(refused));
                sink.saApplication.CurrSettingBPMNDiagramType = bpmndiagramtype.analytical;
                // Gets DataStore_1, not DataStore_2, because the refused drop released its number.
                Assert.Equal("DataStore_1", Sym(sink, addIn.Drop(doc, "Data Store", 8, 2)).Name);

                // Sixty characters typed into the shape come back cut to 50. The symbol name
                // follows the shortened text.
                window.EditText(first, new string('a', 60));
                Assert.Equal((50, first.Text), (first.Text.Length, Sym(sink, first).Name));

                // A lane may grow, not shrink below what it holds.
                lane.get_Cells("Height").FormulaU = "3";
                // A grown height reaches both the cell and the symbol's Height.
                Assert.Equal((3.0, 3.0), (Cell(lane, "Height"), Sym(sink, lane).Height));
                lane.get_Cells("Height").FormulaU = "0.5";
                // Asking for 0.5 leaves the lane at 3, because the processes inside it need that
                // height.
                Assert.Equal(3.0, Cell(lane, "Height"));
                lane.get_Cells("Width").FormulaU = "2";
                // A width of 2 is refused the same way, and the lane keeps its 9.5.
                Assert.Equal(9.5, Cell(lane, "Width"));

                // Deleting the lane alone asks about the processes it holds; OK deletes them too.
                using (var dialogs = new Dialogs(Press("OK")))
                {
                    // Only the lane is selected, not the two processes it holds. That partial
                    // selection is what makes the add-in ask.
                    window.Select(lane, 2);
                    window.Delete();
                    // Single also asserts that exactly one dialog was shown.
                    Assert.Contains("\"Lane_1\" is selected, but not all its content is selected", dialogs.Seen.Single());
                }
                // Answering OK removed the unselected processes along with the lane.
                Assert.True(new[] { lane, first, second }.All(Deleted));
                // What remains is the data store and the pool. No symbol is left for the refused
                // data store.
                Assert.Equal(new[] { "DataStore_1", "Pool_1" }, sink.SASymbols.Values.Cast<SASymbol>().Select(s => s.Name).OrderBy(n => n));
                // The pool's child list no longer names the deleted lane.
                Assert.Empty(Sym(sink, pool).Children);
            }
        }

        /// <summary>
        /// Checks containment both ways: the shape's User.ParentShapeId cell and pin formula, and
        /// the symbols' ParentGuid and Children lists.
        /// </summary>
        [Fact]
        public void ContainersTakeTheSymbolsInsideThemAndKeepLanesInPools()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                Shape pool = addIn.Drop(doc, "Pool", 0.5, 8), top = addIn.Drop(doc, "Lane", 1.4, 7.8), below = addIn.Drop(doc, "Lane", 1.4, 6);
                // Lanes stack from the pool's top, and the pool grows to hold them.
                Assert.Equal(new[] { Sym(sink, top).Guid, Sym(sink, below).Guid }, Sym(sink, pool).Children);
                // The top lane's pin sits at the pool's top, 8.0. The second lane is placed under
                // it at 5.5, and the pool's height becomes 3.75 to cover both.
                Assert.Equal((1.4, 8.0, 1.4, 5.5, 3.75), (Cell(top, "PinX"), Cell(top, "PinY"), Cell(below, "PinX"), Cell(below, "PinY"), Cell(pool, "Height")));

                // A process dropped into a lane, one moved into it, and a group holding a process: each sits
                // where it was put, its pin a formula of its container's.
                var dropped = addIn.Drop(doc, "Process", 3, 5);
                // Dropped at y 2, outside the pool, so at first it has no parent.
                var moved = addIn.Drop(doc, "Process", 3, 2);
                // An empty ParentGuid marks a symbol with no container.
                Assert.Equal("", Sym(sink, moved).ParentGuid);
                // Moving the pin to 7 brings the process into the top lane.
                moved.get_Cells("PinY").FormulaU = "7";
                // The group lands inside the top lane. The process dropped next lands inside the
                // group, so a group is a container that can itself be contained.
                var group = addIn.Drop(doc, "Group", 7, 7);
                var grouped = addIn.Drop(doc, "Process", 7.5, 6.8);
                // Each row pairs a shape with its expected container and pin. The parent is
                // checked in the symbol, in the parent cell, in the container's children and in
                // the pin formula.
                foreach (var (shape, container, x, y) in new[] { (dropped, below, 3.0, 5.0), (moved, top, 3.0, 7.0), (group, top, 7.0, 7.0), (grouped, group, 7.5, 6.8) })
                {
                    Assert.Equal(Sym(sink, container).Guid, Sym(sink, shape).ParentGuid);
                    Assert.Equal(Sym(sink, container).Guid, shape.get_Cells("User.ParentShapeId").get_ResultStr(""));
                    Assert.Contains(Sym(sink, shape).Guid, Sym(sink, container).Children);
                    Assert.Equal((x, y), (Cell(shape, "PinX"), Cell(shape, "PinY")));
                    // The pin formula refers to the container's PinX by NameID, so the shape moves
                    // when its container moves.
                    Assert.StartsWith(container.NameID + "!PinX", shape.get_Cells("PinX").FormulaU);
                }

                // Moved on to the lane below, and then out of the pool, a process is where its shape now sits.
                moved.get_Cells("PinY").FormulaU = "5";
                // Moving to y 5 re-parents the process to the lower lane. The top lane is now 2.5
                // high.
                Assert.Equal((Sym(sink, below).Guid, 5.0, 2.5), (Sym(sink, moved).ParentGuid, Cell(moved, "PinY"), Cell(top, "Height")));
                moved.get_Cells("PinY").FormulaU = "2";
                // At y 2 the process is outside the pool again, so it has no parent.
                Assert.Equal("", Sym(sink, moved).ParentGuid);
                // The old lane dropped it from its children too, so the two sides of the link stay
                // in step.
                Assert.DoesNotContain(Sym(sink, moved).Guid, Sym(sink, below).Children);

                // A lane needs a pool.
                var stray = addIn.Drop(doc, "Lane", 3, 2);
                // Dropped at y 2, outside every pool, so the lane is removed.
                Assert.True(Deleted(stray));
                // Seven symbols: the pool, two lanes, three processes and the group. The stray
                // lane left no entry.
                Assert.Equal(7, sink.SASymbols.Count);

                // A group made larger than its lane and pool takes neither in.
                group.get_Cells("Width").FormulaU = "12";
                group.get_Cells("Height").FormulaU = "4";
                // Resizing the group to 12 by 4 makes it cover the lane and pool, but it still
                // holds only its process.
                Assert.Equal(new[] { Sym(sink, grouped).Guid }, Sym(sink, group).Children);
                // The pool's children stay the two lanes.
                Assert.Equal(new[] { Sym(sink, top).Guid, Sym(sink, below).Guid }, Sym(sink, pool).Children);
            }
        }

        /// <summary>
        /// Three pools are involved. Pool one at y 8 holds a lane, pool two sits at y 5, and a
        /// third pool is dropped on that lane.
        /// </summary>
        [Fact]
        public void APoolDroppedOnALaneGoesBelowThePoolsUnderIt()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                // A shape of another stencil, not a symbol of the diagram, lies on the page too.
                string stencil = System.IO.Path.Combine(addIn.Dir, "Notes.vss");
                // Writes a minimal XML stencil with one master, Note, 1 wide and 0.5 high.
                System.IO.File.WriteAllText(stencil, "<VisioDocument><Master Name='Note'><Shape Name='Note'><Cell N='Width' F='1'/><Cell N='Height' F='0.5'/></Shape></Master></VisioDocument>");
                addIn.Drop(doc, "Pool", 0.5, 8);
                addIn.Drop(doc, "Lane", 1.4, 7.8);
                // Drops the Note straight through Visio, bypassing the add-in's Drop. Flag 4 is
                // passed to OpenEx as given.
                doc.Pages[1].Drop(addIn.App.Documents.OpenEx(stencil, 4).Masters["Note"], 10, 1);
                addIn.Drop(doc, "Pool", 0.5, 5);
                var added = addIn.Drop(doc, "Pool", 1.4, 7.5);
                // The new pool is moved from y 7.5 to 2.0, below the two pools, even with the Note
                // on the page at y 1.
                Assert.Equal(2.0, Cell(added, "PinY"));
            }
        }

        /// <summary>
        /// Non-container symbols never gain children. A container's children are re-derived when it
        /// moves, so the list shrinks as well as grows.
        /// </summary>
        [Fact]
        public void OnlyContainersHoldSymbolsAndTheyLetGoOfAllTheyNoLongerCover()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                // A process dropped on an event does not hold it.
                Shape start = addIn.Drop(doc, "Event", 3, 2), process = addIn.Drop(doc, "Process", 3, 2);
                // Same point, same size, but an event is not a container, so neither side links.
                Assert.Equal(("", 0), (Sym(sink, start).ParentGuid, Sym(sink, process).Children.Count));

                // A group dropped over two processes holds both, and moved off them it holds neither.
                Shape left = addIn.Drop(doc, "Process", 4.2, 5), right = addIn.Drop(doc, "Process", 5.8, 5), group = addIn.Drop(doc, "Group", 5, 5);
                // The group dropped at x 5 covers both processes, at x 4.2 and 5.8.
                Assert.Equal(2, Sym(sink, group).Children.Count);
                group.get_Cells("PinY").FormulaU = "6.2";
                // Raising the group to y 6.2 uncovers both, and both are let go.
                Assert.Empty(Sym(sink, group).Children);
            }
        }

        /// <summary>
        /// The gateway sits in the pool before any lane exists.
        /// </summary>
        [Fact]
        public void APoolsFirstLaneTakesTheSymbolsAlreadyInThePool()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                Shape pool = addIn.Drop(doc, "Pool", 0.5, 7), gateway = addIn.Drop(doc, "Gateway", 4, 6), lane = addIn.Drop(doc, "Lane", 1.4, 6.8);
                // Adding the first lane moves the gateway's parent from the pool to the lane, in
                // the symbol and in the shape's cell alike.
                Assert.Equal((Sym(sink, lane).Guid, Sym(sink, lane).Guid), (Sym(sink, gateway).ParentGuid, gateway.get_Cells("User.ParentShapeId").get_ResultStr("")));
                Assert.Equal(new[] { Sym(sink, gateway).Guid }, Sym(sink, lane).Children);
                // The pool keeps only the lane as a child. The gateway is now reached through the
                // lane.
                Assert.Equal(new[] { Sym(sink, lane).Guid }, Sym(sink, pool).Children);
            }
        }

        /// <summary>
        /// The second lane is dropped over the first, not beside it.
        /// </summary>
        [Fact]
        public void ALaneDroppedOnALaneGoesIntoThePool()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                Shape pool = addIn.Drop(doc, "Pool", 0.5, 8), first = addIn.Drop(doc, "Lane", 1.4, 7.8), second = addIn.Drop(doc, "Lane", 3, 7.5);
                string poolGuid = Sym(sink, pool).Guid;
                // The lane is made a child of the pool, not of the lane it landed on. The parent
                // cell's formula is the pool's guid as a quoted string.
                Assert.Equal((poolGuid, "\"" + poolGuid + "\""), (Sym(sink, second).ParentGuid, second.get_Cells("User.ParentShapeId").FormulaU));
                Assert.Equal(new[] { Sym(sink, first).Guid, Sym(sink, second).Guid }, Sym(sink, pool).Children);
                // The first lane took nothing in.
                Assert.Empty(Sym(sink, first).Children);
            }
        }

        /// <summary>
        /// Checks how a pool grows upward to keep a contained symbol inside it.
        /// </summary>
        [Fact]
        public void ASymbolReachingAboveItsPoolsTopRaisesThePool()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                Shape pool = addIn.Drop(doc, "Pool", 0.5, 8), process = addIn.Drop(doc, "Process", 4, 7.7);
                // The pool's pin is its top, so its bottom is PinY minus Height: 8.075 - 2.575 =
                // 5.5. The process keeps the y of 7.7 it was dropped at.
                Assert.Equal((8.075, 2.575, 7.7), (Math.Round(Cell(pool, "PinY"), 3), Math.Round(Cell(pool, "Height"), 3), Cell(process, "PinY")));

                // Made larger than the pool, the process still sits in it: the pool's top rises to the process's, its bottom stays.
                process.get_Cells("Width").FormulaU = "5";
                process.get_Cells("Height").FormulaU = "6";
                // Growing the process does not move it out of the pool.
                Assert.Equal(Sym(addIn.Sink(doc), pool).Guid, Sym(addIn.Sink(doc), process).ParentGuid);
                // A process 6 high reaches 3 above its centre pin, so the pool's top becomes the
                // process's PinY + 3. Its bottom, PinY − Height, is still 5.5.
                Assert.Equal((Cell(process, "PinY") + 3, 5.5), (Math.Round(Cell(pool, "PinY"), 3), Math.Round(Cell(pool, "PinY") - Cell(pool, "Height"), 3)));
            }
        }

        /// <summary>
        /// Connector checks are run when glue changes, and their result is shown in three places:
        /// sink.Errors, Prop.Errors and the smart tag face.
        /// </summary>
        [Fact]
        public void ConnectorsAreCheckedAndTheirErrorsListedUntilMended()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                Shape from = addIn.Drop(doc, "Process", 2, 2), to = addIn.Drop(doc, "Process", 5, 2), data = addIn.Drop(doc, "Data Object", 8, 2);
                var flow = addIn.Drop(doc, "Dynamic connector", 4, 4);
                // Gluing BeginX and EndX to the pins attaches the connector's ends to those
                // shapes. The add-in reads StartGuid and EndGuid from them.
                flow.get_Cells("BeginX").GlueTo(from.get_Cells("PinX"));
                flow.get_Cells("EndX").GlueTo(data.get_Cells("PinX"));
                var connector = Sym(sink, flow);
                // The connector becomes symbol SequenceFlow_1 of minor type 782, its ends taken
                // from the glued shapes.
                Assert.Equal(("SequenceFlow_1", 782L, Sym(sink, from).Guid, Sym(sink, data).Guid), (connector.Name, connector.MinorTypeNumber, connector.StartGuid, connector.EndGuid));
                const string refusal = "Sequence flow connector cannnot be connected between process and dataobject shapes";
                // One error is listed, keyed by the connector's guid.
                Assert.Equal(new[] { (connector.Guid, refusal) }, sink.Errors.Select(e => (e.AssociatedShapeGuid, e.ErrorDescription)));
                Assert.Equal(refusal, flow.get_Cells("Prop.Errors").get_ResultStr(""));
                // The face cell holds the error formula, which evaluates to 3627.
                Assert.Equal(Utilities.ErrorFaceIDFormula, flow.get_Cells(Utilities.SHAPESmartTagFaceID).Formula);
                Assert.Equal("3627", flow.get_Cells(Utilities.SHAPESmartTagFaceID).get_ResultStr(""));

                // Regluing the end to a process runs the check again.
                flow.get_Cells("EndX").GlueTo(to.get_Cells("PinX"));
                // The error is gone from the list, from Prop.Errors and from the face, which now
                // evaluates to 7492.
                Assert.Empty(sink.Errors);
                Assert.Equal("", flow.get_Cells("Prop.Errors").get_ResultStr(""));
                Assert.Equal("7492", flow.get_Cells(Utilities.SHAPESmartTagFaceID).get_ResultStr(""));
                // A valid flow is the start shape's single dependent and the end shape's single
                // precedent.
                Assert.Equal((Sym(sink, to).Guid, connector.Guid, connector.Guid), (connector.EndGuid, Sym(sink, from).Dependents.Single(), Sym(sink, to).Precedents.Single()));
            }
        }

        /// <summary>
        /// Checks that a paste keeps the pasted shapes' spacing, taking the right-click point as
        /// the place to put them.
        /// </summary>
        [Fact]
        public void CutCopyAndPasteKeepTheLayoutAroundThePastePoint()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                var window = addIn.App.ActiveWindow;
                addIn.Drop(doc, "Pool", 0.5, 8);
                addIn.Drop(doc, "Lane", 1.4, 7.8);
                var lane = addIn.Drop(doc, "Lane", 1.4, 6);
                Shape first = addIn.Drop(doc, "Process", 3, 7), second = addIn.Drop(doc, "Process", 5, 6.5);
                // Symbols the encyclopedia knows carry its ids, by which a paste tells its shapes apart.
                first.get_Cells("User.SAObjId").FormulaU = "11";
                second.get_Cells("User.SAObjId").FormulaU = "12";
                // Single throws unless exactly one symbol has the id, so a paste that duplicated a
                // symbol would fail here.
                Func<long, SASymbol> byId = id => sink.SASymbols.Values.Cast<SASymbol>().Single(s => s.Id == id);

                // Cut and pasted at a right click in the lower lane: the same symbols, as far apart as before.
                window.Select(first, 2);
                window.Select(second, 2);
                window.Cut();
                Assert.True(Deleted(first) && Deleted(second));
                // A right click at (3, 5) sets the point the paste is placed at.
                window.MouseUp(2, 0, 3, 5);
                window.Paste();
                SASymbol a = byId(11), b = byId(12);
                // The pair was 2 across and 0.5 down from each other at (3, 7) and (5, 6.5). They
                // come back as (4.25, 5) and (6.25, 4.5), the first at the click's y.
                Assert.Equal((4.25, 5.0, 6.25, 4.5), (Cell(a.Shape, "PinX"), Cell(a.Shape, "PinY"), Cell(b.Shape, "PinX"), Cell(b.Shape, "PinY")));
                // Both land in the lower lane, and the symbols keep their names.
                Assert.Equal((Sym(sink, lane).Guid, Sym(sink, lane).Guid, "Process_2"), (a.ParentGuid, b.ParentGuid, b.Name));
                // Pool, two lanes and two processes: the cut shapes left nothing behind.
                Assert.Equal(5, doc.Pages[1].Shapes.Count);

                // A copy is a new symbol, under the original's name.
                window.DeselectAll();
                window.Select(b.Shape, 2);
                window.Copy();
                window.MouseUp(2, 0, 8, 2);
                window.Paste();
                // The copy is the only symbol with a negative id and minor type 777, which marks
                // it as new rather than an encyclopedia object.
                var copy = sink.SASymbols.Values.Cast<SASymbol>().Single(s => s.Id < 0 && s.MinorTypeNumber == 777);
                // Clicked at (8, 2), the copy lands at (9.25, 2), the same 1.25 across as before.
                // The original stays at 6.25.
                Assert.Equal(("Process_2", 9.25, 2.0, 6.25), (copy.Name, Cell(copy.Shape, "PinX"), Cell(copy.Shape, "PinY"), Cell(b.Shape, "PinX")));

                // A data store copied beside the other symbols and pasted in the lane is pasted whole, with its parent cell.
                var store = addIn.Drop(doc, "Data Store", 7, 2);
                window.DeselectAll();
                window.Select(store, 2);
                window.Copy();
                window.MouseUp(2, 0, 7, 5);
                // OK is ready to be clicked, but no dialog is expected.
                using (var dialogs = new Dialogs(Press("OK")))
                {
                    window.Paste();
                    // Copying the data store on its own raises no question.
                    Assert.Empty(dialogs.Seen);
                }
                // The pasted store is found by its minor type and by having a guid other than the
                // source's.
                var pasted = sink.SASymbols.Values.Cast<SASymbol>().Single(s => s.MinorTypeNumber == Utilities.SA_DATASTORE_MINORTYPENUM && s.Guid != Sym(sink, store).Guid);
                // Pasted into the lower lane, it gets that lane as parent in both the symbol and
                // the cell.
                Assert.Equal((Sym(sink, lane).Guid, Sym(sink, lane).Guid), (pasted.ParentGuid, pasted.Shape.get_Cells("User.ParentShapeId").get_ResultStr("")));
            }
        }

        /// <summary>
        /// Only the pool and its top lane are selected. The lower lane and the process in it are
        /// not, which is why the question is asked.
        /// </summary>
        [Fact]
        public void CuttingAPoolWithPartOfItsContentAndAnsweringYesCutsAllOfIt()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var window = addIn.App.ActiveWindow;
                Shape pool = addIn.Drop(doc, "Pool", 0.5, 8), first = addIn.Drop(doc, "Lane", 1.4, 7.8), second = addIn.Drop(doc, "Lane", 1.4, 6);
                var process = addIn.Drop(doc, "Process", 3, 5);
                using (var dialogs = new Dialogs(Press("Yes")))
                {
                    window.Select(pool, 2);
                    window.Select(first, 2);
                    window.Cut();
                    // One question is shown, naming the pool.
                    Assert.StartsWith("The Pool Pool_1 is selected, but not all its content.", dialogs.Seen.Single());
                }
                // Yes widens the cut to the unselected lane and process.
                Assert.True(new[] { pool, first, second, process }.All(Deleted));
            }
        }

        [Fact]
        public void ContainersCutWithAllTheyHoldArePastedWithItInTheirLayout()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                var window = addIn.App.ActiveWindow;
                // The lower pool and its lane, and the upper pool's lane with the gateway the lane took over.
                Shape lower = addIn.Drop(doc, "Pool", 0.5, 6), upper = addIn.Drop(doc, "Pool", 0.5, 10), gateway = addIn.Drop(doc, "Gateway", 4, 9);
                Shape upperLane = addIn.Drop(doc, "Lane", 1.4, 9.8), lowerLane = addIn.Drop(doc, "Lane", 1.4, 5.8);
                // The upper pool itself is left out of the cut.
                var cut = new[] { lower, gateway, upperLane, lowerLane };
                for (int i = 0; i < cut.Length; i++)
                    cut[i].get_Cells("User.SAObjId").FormulaU = (21 + i).ToString();
                using (var dialogs = new Dialogs(Press("OK")))
                {
                    foreach (var shape in cut)
                        window.Select(shape, 2);
                    window.Cut();
                    Assert.True(cut.All(Deleted));
                    window.MouseUp(2, 0, 3, 9);
                    window.Paste();
                    Assert.Empty(dialogs.Seen);
                }
                // Pasted below the upper pool, each as far from the others as before.
                Func<long, Shape> byId = id => sink.SASymbols.Values.Cast<SASymbol>().Single(s => s.Id == id).Shape;
                // Ids 21 to 24 are the lower pool, the gateway, the upper lane and the lower lane.
                // The lower pool and its lane share 6.5, as a first lane's pin sits at its pool's
                // top.
                Assert.Equal(new[] { 6.5, 9.5, 10.5, 6.5 }, Enumerable.Range(21, 4).Select(id => Cell(byId(id), "PinY")));
            }
        }

        [Fact]
        public void APasteThatStopsHalfWayTellsTheUser()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var window = addIn.App.ActiveWindow;
                Shape from = addIn.Drop(doc, "Process", 2, 2), to = addIn.Drop(doc, "Process", 5, 2), flow = addIn.Drop(doc, "Dynamic connector", 4, 4);
                flow.get_Cells("BeginX").GlueTo(from.get_Cells("PinX"));
                flow.get_Cells("EndX").GlueTo(to.get_Cells("PinX"));
                // The flow is copied without the process at its end.
                window.Select(flow, 2);
                window.Select(from, 2);
                window.Copy();
                window.MouseUp(2, 0, 3, 6);
                using (var dialogs = new Dialogs(Press("OK")))
                {
                    window.Paste();
                    // One dialog reports the stopped paste.
                    Assert.StartsWith("The paste stopped before all symbols were pasted.", dialogs.Seen.Single());
                }
            }
        }

        [Fact]
        public void SymbolsThatCanSitInAContainerGetTheParentCellsTheyLack()
        {
            // Works through ModelDrawing rather than a live add-in, calling the sink's
            // canHaveParent directly.
            using (var d = new ModelDrawing())
            {
                SASymbol process = d.Drop("Process", 3, 4), pool = d.Drop("Pool", 4, 4);
                // The dropped process has no User.ParentShapeId cell yet.
                Assert.Equal(0, process.Shape.get_CellExistsU("User.ParentShapeId", 0));
                // canHaveParent answers true for a process, and it adds the missing cells.
                Assert.True(d.Sink.canHaveParent(process.Shape));
                // After that call both parent cells exist, holding empty strings.
                Assert.Equal(("", ""), (process.Shape.get_Cells("User.ParentShapeId").get_ResultStr(""), process.Shape.get_Cells("User.SARelIdEmbeddedIn").get_ResultStr("")));
                // A pool cannot sit in a container, and no parent cell is added to it.
                Assert.False(d.Sink.canHaveParent(pool.Shape));
                Assert.Equal(0, pool.Shape.get_CellExistsU("User.ParentShapeId", 0));
            }
        }
    }
}
