// Plays Visio's part for the add-in, and no more: Visio (the stand-in) starts and loads the add-in as it loads a
// COM add-in, a user makes a new drawing from the add-in's template (the first argument, else the template
// shipped beside this program) and drops a process on it, then closes the drawing and Visio.
using System;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Visio;
using SADesigner;

static class Program
{
    static int Main(string[] args)
    {
        string template = args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory + "data/SADesigner.vst";
        var visio = new ApplicationClass();
        var addIn = new SADesignerAddIn();
        Array custom = new object[0];
        addIn.OnConnection(visio, ext_ConnectMode.ext_cm_Startup, null, ref custom);
        addIn.OnStartupComplete(ref custom);

        var bars = (CommandBars)visio.CommandBars;
        if (bars.Count == 0)
        {
            Console.WriteLine("The add-in did not start: see its registry values (README).");
            return 1;
        }
        CommandBar toolbar = bars[1];
        Console.WriteLine("Toolbar " + toolbar.Name + ":");
        for (int i = 1; i <= toolbar.Controls.Count; i++)
            Console.WriteLine("  " + toolbar.Controls[i].Caption.Replace("&", "") + " - " + toolbar.Controls[i].TooltipText);

        Document drawing = visio.Documents.Add(template);
        Shape process = drawing.Pages[1].Drop(visio.Documents["SADesigner.vss"].Masters["Process"], 3, 4);
        Console.WriteLine(drawing.Name + ": the add-in named the dropped process " + process.Text);

        drawing.Close();
        addIn.OnBeginShutdown(ref custom);
        addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        return 0;
    }
}
