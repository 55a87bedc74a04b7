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
            var next = new Queue<string>(answers);
            return f =>
            {
                var list = f.Controls.Find("lstItems", true).FirstOrDefault() as ListBox;
                if (list != null)
                {
                    string pick = next.Dequeue();
                    list.SelectedIndex = Enumerable.Range(0, list.Items.Count).Single(i => list.GetItemText(list.Items[i]) == pick);
                    ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
                }
                else if (f.Text == "Save As" || f.Text == "Open")
                {
                    f.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = next.Dequeue();
                    f.Controls.OfType<Button>().Single(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                }
                else if (f is ConfigurationForm)
                    f.Close();
                else
                    f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
        }

        static string[] Files(string dir) =>
            Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => f.Substring(dir.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToArray();

        [Fact]
        public void OfflineFoldersTakeDiagramsIntoUnassignedOrALocalEncyclopediaAndOpenThemAgain()
        {
            using (var addIn = new DesignerAddIn())
            using (var reg = new RegValues(Registry.CurrentUser, "PROCESSINTEGRATOR_SERVER_NAME"))
            {
                reg.Set("PROCESSINTEGRATOR_SERVER_NAME", null);
                var folders = new VisioFolderManager();
                string unassigned = Path.GetFileName(Directory.GetDirectories(addIn.Dir).Single());
                var doc = addIn.NewDiagram();
                addIn.Drop(doc, "Process", 3, 4);
                using (var dialogs = new Dialogs(User()))
                    addIn.Click("&Save to Encyclopedia");
                Assert.Equal(new[] { "Business Process/Drawing1.vsd", "Business Process/Drawing1.wmf", "Business Process/Drawing1.xml", "Unassigned Encyclopedia_Offline.xml" },
                    Files(Path.Combine(addIn.Dir, unassigned)));
                Assert.True(folders.CheckInOfflineXML(Utilities.UNASSIGNED, Utilities.LOCAL, "Drawing1", 142, DiagramItems.Diagram));

                // An encyclopedia of a server connected to before keeps its folder; offline it is opened from there.
                string local = folders.CreateEncyclopediaFolder("Ency1", "SRV1");
                folders.AddEncyclopediaInfoToConf("Ency1", "SRV1", "Enterprise", local);
                folders.AddMRUConnection("SRV1", "SRV1", "SQL Server", 0, true);
                using (var dialogs = new Dialogs(User("SRV1", "Ency1")))
                {
                    addIn.Click("&Open Encyclopedia...");
                    Assert.Equal(new[] { Utilities.MESSAGE_SASERVER_CONFIGURATION_MISSING, "SA Process Integrator Configuration", "SA Process Integrator", "SA Process Integrator" }, dialogs.Seen);
                }
                doc = addIn.NewDiagram();
                addIn.Drop(doc, "Event", 2, 4);
                using (var dialogs = new Dialogs(User()))
                {
                    addIn.Click("&Save to Encyclopedia");
                    Assert.Equal(new[] { Utilities.MESSSAGE_NO_CONNECTION_DIAGRAM_SAVE_LOCALLY }, dialogs.Seen);
                }
                Assert.True(File.Exists(Path.Combine(addIn.Dir, local, "Business Process", "Drawing2.vsd")));

                addIn.App.ActiveDocument.Close();
                ListBox listed = null;
                using (var dialogs = new Dialogs(f => { listed = (ListBox)f.Controls.Find("lstItems", true)[0]; User("Drawing2")(f); }))
                    addIn.Click("&Browse Encyclopedia...");
                Assert.Equal(new[] { "Drawing2" }, listed.Items.Cast<object>().Select(listed.GetItemText));
                Assert.Equal("Drawing2.vsd", addIn.App.ActiveDocument.Name);
                Assert.Equal("Event_1", addIn.App.ActiveDocument.Pages[1].Shapes.get_Item(1).Text);
                Assert.NotNull(addIn.Sink(addIn.App.ActiveDocument));
            }
        }
    }
}
