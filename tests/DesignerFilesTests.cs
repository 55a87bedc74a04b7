/*
 * Drives the add-in's file and encyclopedia commands the way a user would: each test clicks
 * toolbar buttons and answers the dialogs that follow through a handler built by User, which reads
 * from one queue of answers. Each test then checks what the command left behind, such as the XML
 * written, the shapes and cells of the drawing opened, the files in the offline folders, and what
 * the service wrapper and VisioFolderManager now hold. Files and Cell turn folders and shape cells
 * into strings the assertions can compare. Every test works inside its own DesignerAddIn, and the
 * encyclopedia tests also work inside a BehindTheLicence scope, both disposed when the test ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Interop.Visio;
using Microsoft.Win32;
using SADesigner;
using Xunit;

namespace Tests
{
    // The add-in's file and encyclopedia commands, each pressed on its toolbar, the dialogs answered as a user would.
    public class DesignerFilesTests
    {
        // OK on messages, Cancel on the configuration form; the picker's entry, the file dialog's file: the next of answers.
        static Action<Form> User(params string[] answers)
        {
            // The queue is shared by every call of the returned handler, so answers are used in
            // the order in which pickers and file dialogs appear. Messages and the configuration
            // form use none. If one more picker or file dialog turns up after the queue is empty,
            // Dequeue throws InvalidOperationException and the test fails there.
            var next = new Queue<string>(answers);
            return f =>
            {
                // Find with searchAllChildren true reaches a list nested in panels. Pickers are
                // recognised by this list before the title is checked.
                var list = f.Controls.Find("lstItems", true).FirstOrDefault() as ListBox;
                if (list != null)
                {
                    string pick = next.Dequeue();
                    // Single throws unless exactly one entry's display text equals the answer, so
                    // a missing or doubled entry fails here instead of selecting the wrong row.
                    // For example, User("localhost", "Encyclopedia2") selects the localhost row in
                    // the first picker.
                    list.SelectedIndex = Enumerable.Range(0, list.Items.Count).Single(i => list.GetItemText(list.Items[i]) == pick);
                    ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
                }
                else if (f.Text == "Save As" || f.Text == "Open")
                {
                    // The file name box is the only ComboBox with DropDown style. The answer,
                    // usually a full path, is typed there before Save or Open is pressed.
                    f.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = next.Dequeue();
                    f.Controls.OfType<Button>().Single(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                }
                else if (f is ConfigurationForm)
                    f.Close();
                else
                    f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
        }

        /// <summary>
        /// Gives paths relative to dir: the Substring drops dir and the separator after it. They
        /// are sorted ordinally, so a test can state its expected array in a fixed order.
        /// </summary>
        static string[] Files(string dir) =>
            Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(dir.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToArray();

        /// <summary>
        /// Reads the cell's result as a string, which is the form needed to compare id cells such
        /// as User.ParentShapeId with get_UniqueID(0).
        /// </summary>
        static string Cell(Shape shape, string name) => shape.get_Cells(name).get_ResultStr("");

        [Fact]
        public void XmlExportWritesTheDrawnDiagramAndIsRefusedWhileErrorsRemain()
        {
            using (var addIn = new DesignerAddIn())
            {
                var doc = addIn.NewDiagram();
                // Two processes sit at x = 3 and x = 6, with a connector between them. Gluing
                // BeginX to take and EndX to ship makes take the start and ship the end.
                Shape take = addIn.Drop(doc, "Process", 3, 4), ship = addIn.Drop(doc, "Process", 6, 4), flow = addIn.Drop(doc, "Dynamic connector", 4, 4);
                flow.get_Cells("BeginX").GlueTo(take.get_Cells("PinX"));
                flow.get_Cells("EndX").GlueTo(ship.get_Cells("PinX"));
                // 8 pt and 10.5 pt come back as 0X50 and 0X69, which are 80 and 105 tenths of a
                // point.
                take.get_Cells("Char.Size").FormulaU = "8 pt";
                ship.get_Cells("Char.Size").FormulaU = "10.5 pt";
                ship.get_Cells("LineWeight").FormulaU = "3 pt";
                string file = Path.Combine(addIn.Dir, "Orders.xml");
                var user = User(file);
                // If an ExceptionForm appears, it is accepted through its AcceptButton. Every
                // other form goes to user, which types the path into Save As.
                using (new Dialogs(f => { if (f is ExceptionForm) f.AcceptButton.PerformClick(); else user(f); }))
                    addIn.Click("Export to &XML...");
                var xml = new XmlDocument();
                xml.Load(file);
                // Joins the values of every node the XPath matches with commas, or gives "" when
                // none match, so a list of attributes compares as one string.
                string Values(string path) => string.Join(",", xml.SelectNodes(path).Cast<XmlNode>().Select(n => n.Value));
                Assert.Equal(("142", "Drawing1"), (xml.SelectSingleNode("/Classes/Class/SADiagram/@SAObjMinorTypeNum").Value, xml.SelectSingleNode("//SADiagram/@SAObjName").Value));
                // Process_1 carries relation 6 and Process_2 carries relation 8. The connector,
                // minor type 782, carries 7 and 9, one for each glued end; the import test reads 7
                // as the start and 9 as the end.
                Assert.Equal(("6", "8", "7,9"), (Values("//SASymbol[@SAObjName='Process_1']/SARelation/@SARelTypeNum"),
                    Values("//SASymbol[@SAObjName='Process_2']/SARelation/@SARelTypeNum"), Values("//SASymbol[@SAObjMinorTypeNum='782']/SARelation/@SARelTypeNum")));
                // The connector's two locations are the processes' pins: 3 and 6 inches, in
                // hundredths of an inch, give 300 and 600.
                Assert.Equal("300,600", Values("//SASymbol[@SAObjMinorTypeNum='782']/SALocation/@SALocX"));
                // Font sizes in tenths of a point, and the pen of a 3 pt line.
                Assert.Equal(("0X50", "0X69", "0X40"), (Values("//SASymbol[@SAObjName='Process_1']/@SASymFontHeight"),
                    Values("//SASymbol[@SAObjName='Process_2']/@SASymFontHeight"), Values("//SASymbol[@SAObjName='Process_2']/@SASymPenStyle")));
                // Each process also gets an SADefinition of minor type 603 named like its symbol.
                // The names are sorted, so the order in the file does not matter.
                Assert.Equal(new[] { "Process_1", "Process_2" }, Values("/Classes/Class/SADefinition[@SAObjMinorTypeNum='603']/@SAObjName").Split(',').OrderBy(n => n));
                Assert.Equal("Process,Process", Values("/Classes/Class/SADefinition[@SAObjMinorTypeNum='603']/@SAObjMinorTypeName"));

                // With the file deleted, the final File.Exists check covers both the refused
                // export and the export with no drawing open.
                File.Delete(file);
                // A connector dropped at (8, 2) and glued to nothing leaves the drawing with
                // errors.
                addIn.Drop(doc, "Dynamic connector", 8, 2);
                using (var dialogs = new Dialogs(User(file)))
                {
                    addIn.Click("Export to &XML...");
                    // Save As is seen before the message, so the file name is chosen before the
                    // export is refused.
                    Assert.Equal(new[] { "Save As", Utilities.MESSAGE_RESOLVE_ERRORS_BEFORE_EXPORTXML }, dialogs.Seen);
                }
                // With no drawing open there is nothing to export.
                var saApplication = addIn.Sink(doc).saApplication;
                doc.Close();
                // With the drawing closed, ConvertToXMLAndSave returns null and writes no file.
                Assert.Null(new SADiagram(saApplication, Utilities.ImpExpFlag.Export, file).ConvertToXMLAndSave("Orders", addIn.App));
                Assert.False(File.Exists(file));
            }
        }

        // Sales pool > Desk lane > two processes, joined by a sequence flow; positions in hundredths of an inch from the top left.
        const string OrdersXml = @"<Classes><Class><SADiagram SAObjId='-5' SAObjName='Orders' SAObjMinorTypeNum='142'>
  <SASymbol SAObjId='-1' SAObjName='Sales' SAObjMinorTypeNum='779' SASymLocX='1090' SASymLocY='500' SASymSizeX='1040' SASymSizeY='250'><SARelation SARelId='-2' SARelTypeNum='28' SARelTypeName='embeds'/></SASymbol>
  <SASymbol SAObjId='-2' SAObjName='Desk' SAObjMinorTypeNum='780' SASymLocX='1090' SASymLocY='510' SASymSizeX='950' SASymSizeY='250'>
    <SARelation SARelId='-3' SARelTypeNum='28' SARelTypeName='embeds'/><SARelation SARelId='-4' SARelTypeNum='28' SARelTypeName='embeds'/></SASymbol>
  <SASymbol SAObjId='-3' SAObjName='Take order' SAObjMinorTypeNum='777' SASymLocX='362.5' SASymLocY='417.5' SASymSizeX='125' SASymSizeY='75'/>
  <SASymbol SAObjId='-4' SAObjName='Ship order' SAObjMinorTypeNum='777' SASymLocX='662.5' SASymLocY='417.5' SASymSizeX='125' SASymSizeY='75'/>
  <SASymbol SAObjId='-6' SAObjName='' SAObjMinorTypeNum='782'><SARelation SARelId='-3' SARelTypeNum='7' SARelTypeName='connects'/><SARelation SARelId='-4' SARelTypeNum='9' SARelTypeName='connects'/></SASymbol>
</SADiagram></Class></Classes>";

        [Fact]
        public void XmlImportDrawsTheFileAsANewDiagramWithContainmentAndConnectors()
        {
            using (var addIn = new DesignerAddIn())
            {
                string file = Path.Combine(addIn.Dir, "Orders.xml");
                // A 603 definition for "Take order" is appended after the diagram. Its Description
                // property ends up on the imported symbol.
                File.WriteAllText(file, OrdersXml.Replace("</SADiagram>", "</SADiagram><SADefinition SAObjName='Take order' SAObjMinorTypeNum='603'><SAProperty SAPrpName='Description' SAPrpValue='Phoned in'/></SADefinition>"));
                using (new Dialogs(User(file)))
                    addIn.Click("&Import from XML...");
                var doc = addIn.App.ActiveDocument;
                // The drawing is saved beside the XML and named after the diagram's SAObjName,
                // "Orders".
                Assert.Equal("Orders.vsd", doc.Name);
                Assert.True(File.Exists(Path.Combine(addIn.Dir, "Orders.vsd")));
                var shapes = new List<Shape>();
                foreach (Shape shape in doc.Pages[1].Shapes) shapes.Add(shape);
                // Single requires exactly one shape with that text. The connector is found by its
                // empty text.
                Shape Named(string text) => shapes.Single(s => s.Text == text);
                Shape pool = Named("Sales"), lane = Named("Desk"), take = Named("Take order"), ship = Named("Ship order"), flow = Named("");
                // The embeds relations become parent links: Sales embeds -2 (Desk), and Desk
                // embeds -3 and -4 (the processes). Each ParentShapeId cell holds the parent's
                // unique id.
                Assert.Equal(pool.get_UniqueID(0), Cell(lane, "User.ParentShapeId"));
                Assert.Equal(new[] { lane.get_UniqueID(0), lane.get_UniqueID(0) }, new[] { Cell(take, "User.ParentShapeId"), Cell(ship, "User.ParentShapeId") });
                // Relation 7 toward -3 and relation 9 toward -4 make take the start and ship the
                // end. Two Connects mean both ends of the connector are glued.
                Assert.Equal((take.get_UniqueID(0), ship.get_UniqueID(0), 2), (Cell(flow, "User.StartShapeId"), Cell(flow, "User.EndShapeId"), flow.Connects.Count));
                // The sink's SASymbols is keyed by the shape's unique id.
                Assert.Equal(782, ((SASymbol)addIn.Sink(doc).SASymbols[flow.get_UniqueID(0)]).MinorTypeNumber);
                Assert.Equal("Phoned in", ((SASymbol)addIn.Sink(doc).SASymbols[take.get_UniqueID(0)]).Description);
                Assert.Empty(addIn.Sink(doc).Errors);

                // Two connectors that join nothing: each begins and ends where its own locations put it. The file is of a drawing
                // never saved to the encyclopedia (id 0): the new drawing's page gets the new id the diagram takes.
                File.WriteAllText(file, @"<Classes><Class><SADiagram SAObjId='0' SAObjName='Returns' SAObjMinorTypeNum='142'>
  <SASymbol SAObjId='-8' SAObjName='' SAObjMinorTypeNum='782'><SALocation SALocType='1' SALocX='100' SALocY='100'/><SALocation SALocType='0' SALocX='300' SALocY='100'/></SASymbol>
  <SASymbol SAObjId='-9' SAObjName='' SAObjMinorTypeNum='782'><SALocation SALocType='1' SALocX='100' SALocY='400'/><SALocation SALocType='0' SALocX='300' SALocY='500'/></SASymbol>
</SADiagram></Class></Classes>");
                using (new Dialogs(User(file)))
                    addIn.Click("&Import from XML...");
                var returns = addIn.App.ActiveDocument.Pages[1].Shapes;
                // Reads both ends in inches, rounded to 6 places so that small conversion
                // differences do not fail the comparison.
                double[] Ends(Shape s) => new[] { "BeginX", "BeginY", "EndX", "EndY" }.Select(c => Math.Round(s.get_Cells(c).ResultIU, 6)).ToArray();
                double[] one = Ends(returns.get_Item(1)), two = Ends(returns.get_Item(2));
                // The first connector runs from x 100 to x 300 at y 100, so its end lies 2 inches
                // right of its begin at the same height.
                Assert.Equal((one[0] + 2, one[1]), (one[2], one[3]));
                // The second begins 300 hundredths lower on the page (y 400 from the top), so its
                // BeginY is 3 less. It ends at y 500, so its EndY is 4 less; its x values match
                // the first connector's.
                Assert.Equal(new[] { one[0], one[1] - 3, one[2], one[3] - 4 }, two);
                // The page's User.SAObjId must hold a negative id in the range -31999 to -1.
                Assert.InRange(long.Parse(addIn.App.ActiveDocument.Pages[1].PageSheet.get_Cells("User.SAObjId").get_ResultStr("")), -31999, -1);
            }
        }

        [Fact]
        public void ImportOfAWrongXmlFileReachesTheExceptionFormAndTheToolbarGoesOn()
        {
            using (var addIn = new DesignerAddIn())
            {
                string file = Path.Combine(addIn.Dir, "notes.xml");
                // Plain text with no XML in it, so the import fails while the file is parsed.
                File.WriteAllText(file, "Call the supplier on Monday");
                var user = User(file);
                string details = null;
                using (var dialogs = new Dialogs(f =>
                {
                    // The ExceptionForm's only TextBox holds the exception text, which is kept for
                    // the assertion before the form is accepted.
                    if (!(f is ExceptionForm)) user(f);
                    else { details = f.Controls.OfType<TextBox>().Single().Text; f.AcceptButton.PerformClick(); }
                }))
                {
                    addIn.Click("&Import from XML...");
                    // A second toolbar command is clicked after the failure. With no encyclopedia
                    // open, its last message is the offline one.
                    addIn.Click("Connection Status");
                    Assert.StartsWith("System.Xml.XmlException", details);
                    Assert.Equal(Utilities.MESSAGE_SA_OFFLINE, dialogs.Seen.Last());
                }
            }
        }

        // Opens the encyclopedia from the toolbar on the service session, picking the server and the encyclopedia; gives the lists shown.
        static List<string[]> OpenEncyclopedia(DesignerAddIn addIn, string encyclopedia)
        {
            // Every form raised here must be a picker: the hard cast to ListBox throws on any
            // other form. The first entry is the server list and the second the encyclopedia list.
            var lists = new List<string[]>();
            var user = User("localhost", encyclopedia);
            using (new Dialogs(f => { var l = (ListBox)f.Controls.Find("lstItems", true)[0]; lists.Add(l.Items.Cast<object>().Select(l.GetItemText).ToArray()); user(f); }))
                addIn.Click("&Open Encyclopedia...");
            return lists;
        }

        [Fact]
        public void BehindTheLicenceAnOpenEncyclopediaTakesDiagramsWithTheirDefinitionsDrawingAndPicture()
        {
            using (var addIn = new DesignerAddIn())
            using (new BehindTheLicence())
            {
                var lists = OpenEncyclopedia(addIn, "Encyclopedia2");
                // The server picker offers localhost and the LOCAL entry.
                Assert.Equal(new[] { "localhost", Utilities.LOCAL }, lists[0]);
                Assert.Equal(new[] { "Encyclopedia1", "Encyclopedia2" }, lists[1]);
                var folders = new VisioFolderManager();
                // Opening the encyclopedia records it among localhost's offline encyclopedias.
                Assert.Contains("Encyclopedia2", folders.GetOfflineEncyclopediaArrayList("localhost").Cast<string>());

                var doc = addIn.NewDiagram();
                Shape take = addIn.Drop(doc, "Process", 3, 4), ship = addIn.Drop(doc, "Process", 6, 4), flow = addIn.Drop(doc, "Dynamic connector", 4, 4);
                flow.get_Cells("BeginX").GlueTo(take.get_Cells("PinX"));
                flow.get_Cells("EndX").GlueTo(ship.get_Cells("PinX"));
                // No answers are queued, so only messages may appear. A picker or file dialog
                // would throw on the empty queue.
                using (new Dialogs(User()))
                    addIn.Click("&Save to Encyclopedia");
                var wrapper = SAServiceWrapper.Initialize();
                // Single fails unless SA holds exactly one diagram of minor type 142 named
                // Drawing1. Its DDID is the id used below.
                long id = wrapper.GetAllDiagramForMinorType(142).Cast<SAObjectInfo>().Single(d => d.Name == "Drawing1").DDID;
                var saved = new XmlDocument();
                saved.LoadXml(wrapper.GetDiagramByID(id));
                Assert.Equal(new[] { "Process_1", "Process_2" }, saved.SelectNodes("//SASymbol[@SAObjMinorTypeNum='777']/@SAObjName").Cast<XmlNode>().Select(n => n.Value).OrderBy(n => n));
                Assert.Equal(new[] { "7", "9" }, saved.SelectNodes("//SASymbol[@SAObjMinorTypeNum='782']/SARelation/@SARelTypeNum").Cast<XmlNode>().Select(n => n.Value));
                // The offline folder of Drawing1 is found from the path where its .vsd is kept.
                string local = Path.GetDirectoryName(folders.GetFilePath("Encyclopedia2", "localhost", "Drawing1", ".vsd"));
                // The metafile stored in SA must match the Drawing1.wmf kept offline byte for
                // byte. The .vsd is fetched the same way through GetFile's ref buffer.
                Assert.Equal(File.ReadAllBytes(Path.Combine(local, "Drawing1.wmf")), wrapper.GetMetaFile(id));
                byte[] drawing = null;
                wrapper.NetworkManager.RemoteSAObject.GetFile(id, ".vsd", ref drawing);
                Assert.Equal(File.ReadAllBytes(Path.Combine(local, "Drawing1.vsd")), drawing);
                // The offline record links Drawing1 to the DDID it has in SA.
                Assert.Equal(id, folders.GetDDIDForObjectCheckedOutFromSA("Encyclopedia2", "localhost", "Drawing1", 142, DiagramItems.Diagram));

                // A name SA holds already is refused; renamed, the diagram reuses the definitions SA has of its symbols.
                wrapper.CreateDiagram("Drawing2", 142);
                doc = addIn.NewDiagram();
                take = addIn.Drop(doc, "Process", 3, 4);
                ship = addIn.Drop(doc, "Process", 6, 4);
                flow = addIn.Drop(doc, "Dynamic connector", 4, 4);
                flow.get_Cells("BeginX").GlueTo(take.get_Cells("PinX"));
                flow.get_Cells("EndX").GlueTo(ship.get_Cells("PinX"));
                using (var dialogs = new Dialogs(User()))
                {
                    addIn.Click("&Save to Encyclopedia");
                    // SaveAsEx renames the drawing to Order, so the second save is not refused. It
                    // lists the definitions it checks: two processes and the sequence flow.
                    doc.SaveAsEx(Path.Combine(addIn.Dir, "Order.vsd"), 0);
                    addIn.Click("&Save to Encyclopedia");
                    Assert.Equal(new[] { Utilities.MESSSAGE_DIAGRAMNAME_OFFLINE_CLASH, Utilities.MESSAGE_DEFINITION_CHECK + "\n1)  Process_1\n2)  Process_2\n3)  SequenceFlow_1\n" }, dialogs.Seen);
                }
                Assert.Contains(wrapper.GetAllDiagramForMinorType(142).Cast<SAObjectInfo>(), d => d.Name == "Order");
                // Only two 603 definitions exist, so the second diagram added no new process
                // definitions.
                Assert.Equal(new[] { "Process_1", "Process_2" }, wrapper.GetFilterDefForMinorType("*", 603).Cast<SAObjectInfo>().Select(d => d.Name).OrderBy(n => n));

                // A name SA holds whose offline record cannot be read: the save stops and says why.
                doc = addIn.NewDiagram();
                wrapper.CreateDiagram(Path.GetFileNameWithoutExtension(doc.Name), 142);
                // The offline record one level above the diagram folder is given an unclosed root
                // element, so it cannot be parsed.
                File.WriteAllText(Path.Combine(Path.GetDirectoryName(local), "Encyclopedia2_Offline.xml"), "<SAEncyclopedia Name=\"Encyclopedia2\">");
                using (var dialogs = new Dialogs(User()))
                {
                    addIn.Click("&Save to Encyclopedia");
                    Assert.StartsWith("Can not save diagram to SA!", dialogs.Seen.Single());
                }
            }
        }

        [Fact]
        public void BehindTheLicenceADiagramOfTheEncyclopediaOpensDrawnCheckedOutAndKeptOffline()
        {
            using (var addIn = new DesignerAddIn())
            using (new BehindTheLicence())
            {
                var wrapper = SAServiceWrapper.Initialize();
                string audit = "";
                wrapper.OpenEMEncyclopedia(1, "localhost", "Encyclopedia1", ref audit);
                // The GUID makes the diagram's name unlike any other in the encyclopedia.
                string name = "Orders " + Guid.NewGuid().ToString("N");
                long id = wrapper.CreateDiagram(name, 142);
                wrapper.CheckOutDiagram(id);
                // The diagram's SAObjId and name in OrdersXml are replaced with "_" plus the new
                // id and the new name before the XML is stored, between check-out and check-in.
                wrapper.SaveDiagram(id, OrdersXml.Replace("SAObjId='-5' SAObjName='Orders'", "SAObjId='_" + id + "' SAObjName='" + name + "'"));
                wrapper.CheckInDiagram(id);

                // The encyclopedia is also opened through the toolbar, so that the browse picker
                // lists its diagrams.
                OpenEncyclopedia(addIn, "Encyclopedia1");
                System.Drawing.Size preview = default;
                // The preview picture is read while the picker is showing, and then the new
                // diagram is selected.
                using (new Dialogs(f => { preview = ((PictureBox)f.Controls.Find("picPreview", true)[0]).Image.Size; User(name)(f); }))
                    addIn.Click("&Browse Encyclopedia...");
                Assert.Equal(new System.Drawing.Size(16, 16), preview);
                var doc = addIn.App.ActiveDocument;
                var texts = new List<string>();
                foreach (Shape shape in doc.Pages[1].Shapes) texts.Add(shape.Text);
                // Five shapes, sorted by text: the connector with no text, then the lane, the pool
                // and the two processes.
                Assert.Equal(new[] { "", "Desk", "Sales", "Ship order", "Take order" }, texts.OrderBy(t => t));
                var folders = new VisioFolderManager();
                // The opened diagram is recorded as checked out under its id, and both its XML and
                // its drawing are kept offline.
                Assert.Equal(id, folders.GetDDIDForObjectCheckedOutFromSA("Encyclopedia1", "localhost", name, 142, DiagramItems.Diagram));
                Assert.NotNull(folders.GetFilePath("Encyclopedia1", "localhost", name, ".xml"));
                Assert.NotNull(folders.GetFilePath("Encyclopedia1", "localhost", name, ".vsd"));
                Assert.Equal(name + ".vsd", doc.Name);
            }
        }

        [Fact]
        public void OfflineFoldersTakeDiagramsIntoUnassignedOrALocalEncyclopediaAndOpenThemAgain()
        {
            using (var addIn = new DesignerAddIn())
            using (var reg = new RegValues(Registry.CurrentUser, "PROCESSINTEGRATOR_SERVER_NAME"))
            {
                // PROCESSINTEGRATOR_SERVER_NAME is set to null for this test, which leads to the
                // missing-configuration message later in the test.
                reg.Set("PROCESSINTEGRATOR_SERVER_NAME", null);
                var folders = new VisioFolderManager();
                // Single requires exactly one subfolder of Dir at this point. Its name is the
                // unassigned encyclopedia's folder.
                string unassigned = Path.GetFileName(Directory.GetDirectories(addIn.Dir).Single());
                var doc = addIn.NewDiagram();
                addIn.Drop(doc, "Process", 3, 4);
                using (var dialogs = new Dialogs(User()))
                    addIn.Click("&Save to Encyclopedia");
                // With no encyclopedia open, the save writes the drawing, its picture and its XML
                // under Business Process, next to the encyclopedia's offline record.
                Assert.Equal(new[] { "Business Process/Drawing1.vsd", "Business Process/Drawing1.wmf", "Business Process/Drawing1.xml", "Unassigned Encyclopedia_Offline.xml" },
                    Files(Path.Combine(addIn.Dir, unassigned)));
                Assert.True(folders.CheckInOfflineXML(Utilities.UNASSIGNED, Utilities.LOCAL, "Drawing1", 142, DiagramItems.Diagram));

                // An encyclopedia of a server connected to before keeps its folder; offline it is opened from there.
                string local = folders.CreateEncyclopediaFolder("Ency1", "SRV1");
                folders.AddEncyclopediaInfoToConf("Ency1", "SRV1", "Enterprise", local);
                folders.AddMRUConnection("SRV1", "SRV1", "SQL Server", 0, true);
                // The drawing begun before the encyclopedia is opened is saved into the encyclopedia then in use.
                doc = addIn.NewDiagram();
                addIn.Drop(doc, "Event", 2, 4);
                // SRV1 answers the server picker and Ency1 the encyclopedia picker. The seen list
                // shows the message, the configuration form that User closes, then the two
                // pickers.
                using (var dialogs = new Dialogs(User("SRV1", "Ency1")))
                {
                    addIn.Click("&Open Encyclopedia...");
                    Assert.Equal(new[] { Utilities.MESSAGE_SASERVER_CONFIGURATION_MISSING, "SA Process Integrator Configuration", "SA Process Integrator", "SA Process Integrator" }, dialogs.Seen);
                }
                using (var dialogs = new Dialogs(User()))
                {
                    addIn.Click("&Save to Encyclopedia");
                    // With no connection, the save goes to Ency1's local folder and says so.
                    Assert.Equal(new[] { Utilities.MESSSAGE_NO_CONNECTION_DIAGRAM_SAVE_LOCALLY }, dialogs.Seen);
                }
                Assert.True(File.Exists(Path.Combine(addIn.Dir, local, "Business Process", "Drawing2.vsd")));

                // The drawing is closed so that Browse must open it again from the offline folder.
                addIn.App.ActiveDocument.Close();
                ListBox listed = null;
                using (var dialogs = new Dialogs(f => { listed = (ListBox)f.Controls.Find("lstItems", true)[0]; User("Drawing2")(f); }))
                    addIn.Click("&Browse Encyclopedia...");
                // Only Drawing2 is offered, since it is the one diagram saved into Ency1.
                Assert.Equal(new[] { "Drawing2" }, listed.Items.Cast<object>().Select(listed.GetItemText));
                Assert.Equal("Drawing2.vsd", addIn.App.ActiveDocument.Name);
                Assert.Equal("Event_1", addIn.App.ActiveDocument.Pages[1].Shapes.get_Item(1).Text);
                // The reopened document gets its own document sink.
                Assert.NotNull(addIn.Sink(addIn.App.ActiveDocument));
            }
        }
    }
}
