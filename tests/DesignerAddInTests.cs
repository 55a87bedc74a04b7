/*
 * Starts and stops the add-in through the same calls Visio makes, then drives it the way a user
 * would: by clicking toolbar buttons, queuing shape-menu marker events and answering the dialogs
 * that open through Dialogs. Each test builds a DesignerAddIn inside a using block, so its
 * registry values, temporary folder and open forms are put back even when an assertion fails.
 * Results are read from the drawing's shapes and from the per-document sink that the add-in keeps
 * in the static AppEventSink.myDocSinkHash. That table is shared by every fixture in the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Visio;
using Microsoft.Win32;
using SADesigner;
using Xunit;

namespace Tests
{
    // The add-in started as Visio starts it, on the stand-in Visio, with its registry values pointing at the shipped data
    // and a fresh offline folder; disposing shuts it down as Visio does and puts the registry back.
    sealed class DesignerAddIn : IDisposable
    {
        /// <summary>
        /// Home ends in a slash, so file names such as SADesigner.vst are appended directly rather
        /// than through Path.Combine.
        /// </summary>
        public static readonly string Home = AppDomain.CurrentDomain.BaseDirectory + "data/";
        /// <summary>
        /// Each fixture gets its own GUID-named folder, so the offline roots of successive tests
        /// stay apart; Dispose deletes it with everything in it.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "sapi-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The diagramming-mode value is saved too, though the constructor never sets it, so a test
        /// that switches the mode gets the earlier value back on Dispose.
        /// </summary>
        readonly RegValues reg = new RegValues(Registry.CurrentUser, "PROCESSINTEGRATOR_HOME", "PROCESSINTEGRATOR_OFFLINE_ROOT", "PROCESSINTEGRATOR_BPMNDIAGRAMMINGMODE");
        public readonly ApplicationClass App = new ApplicationClass();
        public readonly SADesignerAddIn AddIn = new SADesignerAddIn();
        /// <summary>
        /// Set by the first Shutdown, so Dispose, which calls Shutdown again, does not disconnect
        /// the add-in a second time.
        /// </summary>
        bool shut;

        public DesignerAddIn(string offlineRoot = null)
        {
            // The folder must exist before the offline root points at it, because the add-in
            // checks that value during startup, as the blank-root test shows.
            Directory.CreateDirectory(Dir);
            reg.Set("PROCESSINTEGRATOR_HOME", Home);
            reg.Set("PROCESSINTEGRATOR_OFFLINE_ROOT", offlineRoot ?? Dir);
            Array custom = new object[0];
            // OnConnection comes before OnStartupComplete, the order the host uses at startup;
            // both receive the same empty custom array.
            AddIn.OnConnection(App, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            AddIn.OnStartupComplete(ref custom);
        }

        /// <summary>
        /// The indexer throws a COMException when no bar has that caption, which the tests use to
        /// tell that the add-in has no toolbar.
        /// </summary>
        public CommandBar Toolbar => ((CommandBars)App.CommandBars)["SA Process Integrator"];

        /// <summary>Clicks the toolbar button of that caption.</summary>
        public void Click(string caption) => Toolbar.Controls[caption].Execute();

        /// <summary>A new drawing from the add-in's template, as File > New makes it.</summary>
        public Document NewDiagram() => App.Documents.Add(Home + "SADesigner.vst");

        /// <summary>
        /// The hashtable gives null for a document without a sink, and casting null gives null, so
        /// tests can assert that a document was not advised instead of catching an exception.
        /// </summary>
        public DocEventSink Sink(Document doc) => (DocEventSink)AppEventSink.myDocSinkHash[doc];

        /// <summary>
        /// The master comes from the SADesigner.vss stencil, which must already be open among the
        /// application's documents; x and y are page coordinates on page 1.
        /// </summary>
        public Shape Drop(Document doc, string master, double x, double y) =>
            doc.Pages[1].Drop(App.Documents["SADesigner.vss"].Masters[master], x, y);

        public void Shutdown()
        {
            if (shut) return;
            shut = true;
            Array custom = new object[0];
            // Begin-shutdown precedes disconnection in host-shutdown mode, the order the host uses
            // when it closes.
            AddIn.OnBeginShutdown(ref custom);
            AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }

        public void Dispose()
        {
            Shutdown();
            // Forms still open, such as the anchor-bar windows, are disposed from a copied array,
            // because disposing a form removes it from OpenForms while the loop runs.
            foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray()) f.Dispose();
            reg.Dispose();
            Directory.Delete(Dir, true);
        }
    }

    public class DesignerAddInTests
    {
        [Fact]
        public void StartsWithItsToolbarAndLetsAllGoAtShutdown()
        {
            using (var addIn = new DesignerAddIn())
            {
                var bar = addIn.Toolbar;
                Assert.True(bar.Visible);
                // Office command-bar controls are indexed from 1, hence the range 1..Count; the
                // cast fails if any control is not a button.
                var buttons = Enumerable.Range(1, bar.Controls.Count).Select(i => (CommandBarButton)bar.Controls[i]).ToList();
                // Captions keep their ampersand accelerators, and the pairs are compared in
                // toolbar order.
                Assert.Equal(new[] { ("E&xplorer", 2585), ("&Errors Window", 2101), ("Diagramming &Mode", 2605), ("P&roperties...", 855),
                    ("Export to &XML...", 3825), ("&Import from XML...", 3826), ("&Open Encyclopedia...", 9207), ("&Save to Encyclopedia", 9206),
                    ("&Browse Encyclopedia...", 800), ("&Configuration...", 2575), ("Connection Status", 1716), ("&About SA Process Integrator...", 1954) },
                    buttons.Select(b => (b.Caption, b.FaceId)));
                // Index 10 is the eleventh button, Connection Status, whose tooltip shows the
                // state at startup when no server is connected.
                Assert.Equal("Not connected to the SA server", buttons[10].TooltipText);

                var doc = addIn.NewDiagram();
                Assert.NotNull(addIn.Sink(doc));
                addIn.Shutdown();
                // After shutdown the toolbar is gone, the sink table is empty, and a document
                // created afterwards gets no sink, so the add-in has stopped listening to the
                // application.
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => addIn.Toolbar);
                Assert.Empty(AppEventSink.myDocSinkHash);
                addIn.NewDiagram();
                Assert.Empty(AppEventSink.myDocSinkHash);
            }
        }

        [Fact]
        public void DoesNotStartWithABlankOfflineRoot()
        {
            // The watcher is created before the add-in so that the message box raised while
            // connecting gets answered; it clicks that box's OK button.
            using (var dialogs = new Dialogs(f => f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick()))
            using (var addIn = new DesignerAddIn(" "))
            {
                // A blank root of one space produces exactly one message, and the add-in sets up
                // neither its toolbar nor its document sinks.
                Assert.Equal(new[] { Utilities.MESSAGE_SA_VISIODESIGNER_OFFLINE_PATH_EMPTY }, dialogs.Seen);
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => addIn.Toolbar);
                Assert.Null(addIn.Sink(addIn.NewDiagram()));
            }
        }

        [Fact]
        public void GivesNewAndReopenedDiagramsAnAdvisedSinkWithMastersAndTypes()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                // Fourteen master keys are listed, sorted because the hashtable's order is not
                // fixed; the same count is checked again after reopening.
                Assert.Equal(new long[] { 1, 2, 4, 6, 12, 777, 778, 779, 780, 781, 782, 783, 848, 1152 }, sink.SAMasters.Keys.Cast<long>().OrderBy(k => k));
                Assert.Equal(new[] { "Message Flow", "Sequence Flow", "Association" }, new long[] { 781, 782, 783 }.Select(k => ((SAMaster)sink.SAMasters[k]).Name));
                // A fresh drawing from the template gets diagram minor type 142 and is flagged as
                // new; the same file reopened below is not.
                Assert.Equal(142, sink.saDiagram.MinorTypeNumber);
                Assert.True(sink.IsNewDocument);
                Assert.Equal(602L, ((SAMaster)sink.SAMasters[12L]).DefinitionTypeNumber);
                var shape = addIn.Drop(doc, "Process", 3, 4);
                // Symbols are keyed by the shape's unique ID; get_UniqueID with flag 0 reads the
                // existing ID without making one.
                Assert.Equal("Process_1", ((SASymbol)sink.SASymbols[shape.get_UniqueID(0)]).Name);
                Shape next = addIn.Drop(doc, "Process", 6, 2), flow = addIn.Drop(doc, "Dynamic connector", 4, 2);
                // Gluing BeginX and EndX to each process's PinX connects the connector's two ends
                // to the two shapes, which the dependents and end GUID checks after reopening rely
                // on.
                flow.get_Cells("BeginX").GlueTo(shape.get_Cells("PinX"));
                flow.get_Cells("EndX").GlueTo(next.get_Cells("PinX"));

                string file = Path.Combine(addIn.Dir, "Order.vsd");
                // Saving and closing removes the document's sink, as the empty table shows, so the
                // sink found after reopening is built from the file.
                doc.SaveAsEx(file, 0);
                doc.Close();
                Assert.Empty(AppEventSink.myDocSinkHash);
                doc = addIn.App.Documents.Open(file);
                sink = addIn.Sink(doc);
                Assert.False(sink.IsNewDocument);
                Assert.Equal(14, sink.SAMasters.Count);
                // Symbol names survive the save under the same unique-ID keys.
                Assert.Equal("Process_1", ((SASymbol)sink.SASymbols[shape.get_UniqueID(0)]).Name);
                // Connections are kept: the process's dependent is the flow, which ends at the other process.
                Assert.Equal(new[] { flow.get_UniqueID(0) }, ((SASymbol)sink.SASymbols[shape.get_UniqueID(0)]).Dependents);
                Assert.Equal(next.get_UniqueID(0), ((SASymbol)sink.SASymbols[flow.get_UniqueID(0)]).EndGuid);
                shape = addIn.Drop(doc, "Process", 6, 4);
                // This is the third process dropped in total and the first after reopening, and it
                // is named Process_3, so numbering continues from the saved file instead of
                // restarting.
                Assert.Equal("Process_3", ((SASymbol)sink.SASymbols[shape.get_UniqueID(0)]).Name);
            }
        }

        /// <summary>
        /// Recurses depth-first, each parent before its children, so controls nested inside panels
        /// are found too.
        /// </summary>
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>
        /// Single throws unless exactly one open form has that type.
        /// </summary>
        static T Open<T>() where T : Form => System.Windows.Forms.Application.OpenForms.OfType<T>().Single();

        [Fact]
        public void ShapeMenuMarkerOpensThePropertiesDialog()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var shape = addIn.Drop(doc, "Process", 3, 4);
                // The answer fills the dialog's first text box and presses its accept button on
                // the form's own thread.
                using (var dialogs = new Dialogs(f =>
                {
                    All(f).OfType<TextBox>().First().Text = "Check order";
                    f.AcceptButton.PerformClick();
                }))
                    addIn.App.QueueMarkerEvent("SOLUTION=SADesigner /CMD=10 /doc=1 /page=1 /shape=" + shape.Name);
                // The entered name is written both to the shape's text and to its symbol.
                Assert.Equal("Check order", shape.Text);
                Assert.Equal("Check order", ((SASymbol)addIn.Sink(doc).SASymbols[shape.get_UniqueID(0)]).Name);
            }
        }

        [Fact]
        public void PropertiesButtonWritesAllThatTheDialogHolds()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var shape = addIn.Drop(doc, "Process", 3, 4);
                // Selection mode 2 adds the shape to the selection, which the Properties button
                // acts on.
                addIn.App.ActiveWindow.Select(shape, 2);
                using (new Dialogs(f =>
                {
                    var texts = All(f).OfType<TextBox>().ToArray();
                    texts[0].Text = "Check order";
                    texts[1].Text = "From the web shop";
                    // The combo box is picked by its "User" item because the form has several; the
                    // choice is read back as SubTypeIndex1 1 and written to the Prop.TaskType
                    // cell.
                    All(f).OfType<ComboBox>().Single(c => c.Items.Contains("User")).SelectedItem = "User";
                    f.AcceptButton.PerformClick();
                }))
                    addIn.Click("P&roperties...");
                var symbol = (SASymbol)addIn.Sink(doc).SASymbols[shape.get_UniqueID(0)];
                Assert.Equal(("Check order", "From the web shop", 1), (symbol.Name, symbol.Description, symbol.SubTypeIndex1));
                Assert.Equal("User", shape.get_Cells("Prop.TaskType").get_ResultStr(""));
            }
        }

        [Fact]
        public void ShapeMenuMarkerOpensTheErrorsWindowWhoseErrorSelectsItsShape()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var connector = addIn.Drop(doc, "Dynamic connector", 2, 2);
                var process = addIn.Drop(doc, "Process", 6, 4);
                // Command 5 on the unconnected connector opens the errors window with that
                // connector's error row already selected.
                addIn.App.QueueMarkerEvent("SOLUTION=SADesigner /CMD=5 /doc=1 /page=1 /shape=" + connector.Name);
                var list = All(Open<ErrorsAnchorBarForm>()).OfType<ListView>().Single();
                var row = list.SelectedItems.Cast<ListViewItem>().Single();
                // Column 2 of the row holds the message text.
                Assert.Equal("The connector should be connected to shapes at both ends", row.SubItems[2].Text);

                addIn.App.ActiveWindow.Select(process, 2);
                // Deselecting and reselecting raises a selection change even though the row was
                // already selected; the handler then selects the row's shape, replacing the
                // process selected just before.
                row.Selected = false;
                row.Selected = true;
                Assert.Same(connector, addIn.App.ActiveWindow.Selection.PrimaryItem);
            }
        }

        [Fact]
        public void ExplorerButtonOpensTheExplorerWhoseSymbolSelectsItsShape()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var process = addIn.Drop(doc, "Process", 3, 4);
                var gateway = addIn.Drop(doc, "Gateway", 6, 4);
                addIn.Click("E&xplorer");
                var tree = All(Open<ExplorerAnchorBarForm>()).OfType<TreeView>().First();
                // The two symbols appear as top-level nodes; they are sorted descending because
                // the tree's own order is not checked.
                Assert.Equal(new[] { "Process_1", "Gateway_1" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderByDescending(n => n));
                // Nodes are keyed by the shape's unique ID, and setting SelectedNode selects that
                // shape in the window.
                tree.SelectedNode = tree.Nodes.Find(process.get_UniqueID(0), true)[0];
                Assert.Same(process, addIn.App.ActiveWindow.Selection.PrimaryItem);
            }
        }

        [Fact]
        public void DiagrammingModeButtonSwitchesTheBpmnMode()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                var sink = addIn.Sink(doc);
                // The answer picks item 1 in the mode dialog and confirms it; any other form that
                // appears is closed.
                using (new Dialogs(f =>
                {
                    if (f.Text == "BPMN Diagramming Mode")
                    {
                        ((ComboBox)f.Controls.Find("cmbDiagrammingMode", true)[0]).SelectedIndex = 1;
                        ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
                    }
                    else
                        f.Close();
                }))
                {
                    addIn.Click("Diagramming &Mode");
                    // Item 1 is the descriptive BPMN type, stored both in the application settings
                    // and in the page's Prop.DiagrammingMode formula.
                    Assert.Equal(bpmndiagramtype.descriptive, sink.saApplication.CurrSettingBPMNDiagramType);
                    Assert.Equal("INDEX(1,Prop.DiagrammingMode.Format)", doc.Pages[1].PageSheet.get_Cells("Prop.DiagrammingMode").FormulaU);
                    var group = addIn.Drop(doc, "Group", 5, 5);
                    var process = addIn.Drop(doc, "Process", 3, 3);
                    // Of the two shapes dropped in this mode, only one symbol is recorded, of
                    // minor type 777.
                    Assert.Equal(new[] { 777L }, sink.SASymbols.Values.Cast<SASymbol>().Select(s => s.MinorTypeNumber));
                }
                // A second fixture started after shutdown reads the same mode, so the mode
                // survives a restart through the registry; the inner fixture saves and restores
                // the changed value, and the outer one later puts back the original.
                addIn.Shutdown();
                using (var next = new DesignerAddIn())
                    Assert.Equal(bpmndiagramtype.descriptive, next.Sink(next.NewDiagram()).saApplication.CurrSettingBPMNDiagramType);
            }
        }
    }
}
