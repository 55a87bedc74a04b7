/*
 * The add-in's application object, shared by every diagram and document sink: the last cut or copy
 * and its shape buffer, the BPMN diagramming mode, the server and encyclopedia in use, the
 * application event sink and the paste log.
 */
using System;
using System.Collections;
using System.IO;

namespace SADesigner
{
    public class SAApplication
    {
        /// <summary>handleShapeCutCopy snapshots of the last cut or copy.</summary>
        public ArrayList _cutcopybuffer = new ArrayList();
        /// <summary>Nothing is cut before the user cuts: until then a delete asks about children as a delete.</summary>
        public lastaction _lastaction = lastaction.copy;
        public AppEventSink _appSink = new AppEventSink();

        /// <summary>Written when paste logging is switched on in SAPIAppConfig.xml; emptied at each paste.</summary>
        private static readonly string PasteLogFile = Path.Combine(Path.GetTempPath(), "SAPIPaste.log");

        public SAApplication()
        {
            Server = Utilities.LOCAL;
            saEncylcopedia = new SAEncyclopedia(Utilities.UNASSIGNED, Utilities.LOCAL, string.Empty);
            CurrSettingBPMNDiagramType = bpmndiagramtype.analytical;
        }

        /// <summary>The SA server in use, or Utilities.LOCAL ("Offline folders") when working offline.</summary>
        public string Server { get; set; }

        /// <summary>The open encyclopedia; the Unassigned Encyclopedia of the offline folders until one is opened.</summary>
        public SAEncyclopedia saEncylcopedia { get; set; }

        public bpmndiagramtype CurrSettingBPMNDiagramType { get; set; }

        public void LogPasteMessage(string message)
        {
            if (Utilities.AllowSAPIPasteLogging)
            {
                File.AppendAllText(PasteLogFile, DateTime.Now.ToString("HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
        }

        public void LogPasteMessage(string message, string value)
        {
            LogPasteMessage(message + " : " + value);
        }

        public void LogPasteReturnMessage(string message, string returnValue)
        {
            LogPasteMessage(message + " returned " + returnValue);
        }

        /// <summary>Starts the paste log afresh, so it holds the messages of the latest paste only.</summary>
        public void ClearPasteBuffer()
        {
            if (File.Exists(PasteLogFile))
            {
                File.Delete(PasteLogFile);
            }
        }
    }
}
