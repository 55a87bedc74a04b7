using System;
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
        public static readonly string Home = AppDomain.CurrentDomain.BaseDirectory + "data/";
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "sapi-" + Guid.NewGuid().ToString("N"));
        readonly RegValues reg = new RegValues(Registry.CurrentUser, "PROCESSINTEGRATOR_HOME", "PROCESSINTEGRATOR_OFFLINE_ROOT");
        public readonly ApplicationClass App = new ApplicationClass();
        public readonly SADesignerAddIn AddIn = new SADesignerAddIn();
        bool shut;

        public DesignerAddIn()
        {
            Directory.CreateDirectory(Dir);
            reg.Set("PROCESSINTEGRATOR_HOME", Home);
            reg.Set("PROCESSINTEGRATOR_OFFLINE_ROOT", Dir);
            Array custom = new object[0];
            AddIn.OnConnection(App, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            AddIn.OnStartupComplete(ref custom);
        }

        public CommandBar Toolbar => ((CommandBars)App.CommandBars)["SA Process Integrator"];

        /// <summary>Clicks the toolbar button of that caption.</summary>
        public void Click(string caption) => Toolbar.Controls[caption].Execute();

        /// <summary>A new drawing from the add-in's template, as File > New makes it.</summary>
        public Document NewDiagram() => App.Documents.Add(Home + "SADesigner.vst");

        public DocEventSink Sink(Document doc) => (DocEventSink)AppEventSink.myDocSinkHash[doc];

        public Shape Drop(Document doc, string master, double x, double y) =>
            doc.Pages[1].Drop(App.Documents["SADesigner.vss"].Masters[master], x, y);

        public void Shutdown()
        {
            if (shut) return;
            shut = true;
            Array custom = new object[0];
            AddIn.OnBeginShutdown(ref custom);
            AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }

        public void Dispose()
        {
            Shutdown();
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
                var buttons = Enumerable.Range(1, bar.Controls.Count).Select(i => (CommandBarButton)bar.Controls[i]).ToList();
                Assert.Equal(new[] { ("E&xplorer", 2585), ("&Errors Window", 2101), ("Diagramming &Mode", 2605), ("P&roperties...", 855),
                    ("Export to &XML...", 3825), ("&Import from XML...", 3826), ("&Open Encyclopedia...", 9207), ("&Save to Encyclopedia", 9206),
                    ("&Browse Encyclopedia...", 800), ("&Configuration...", 2575), ("Connection Status", 1716), ("&About SA Process Integrator...", 1954) },
                    buttons.Select(b => (b.Caption, b.FaceId)));
                Assert.Equal("Not connected to the SA server", buttons[10].TooltipText);

                var doc = addIn.NewDiagram();
                Assert.NotNull(addIn.Sink(doc));
                addIn.Shutdown();
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => addIn.Toolbar);
                Assert.Empty(AppEventSink.myDocSinkHash);
                addIn.NewDiagram();
                Assert.Empty(AppEventSink.myDocSinkHash);
            }
        }
    }
}
