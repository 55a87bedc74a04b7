/*
 * The add-in's application-level sink: the DocEventSink of each SA document, keyed by its Visio
 * document, and whether the active window has shapes selected. Advised on Visio's application, it
 * gives each SA document (one made from the add-in's template, created or opened) its diagram and
 * advised document sink, lets them go when the document closes, and runs the commands that shape
 * menus send as marker events ("SOLUTION=SADesigner /CMD=n", to which Visio adds /DOC=, /PAGE= and
 * /SHAPE= of the shape).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SADesigner.Properties;
using Visio = Microsoft.Office.Interop.Visio;

namespace SADesigner
{
    public class AppEventSink : Visio.IVisEventProc
    {
        // Visio's event codes.
        private const short EvtDocumentCreated = 1, EvtDocumentOpened = 2, EvtBeforeDocumentClose = 0x4002, EvtMarker = 0x1100;

        /// <summary>Visio.Document to its DocEventSink.</summary>
        public static Hashtable myDocSinkHash = new Hashtable();

        private Visio.Application visioApplication;
        private SAApplication saApplication;
        private readonly List<Visio.Event> advisedEvents = new List<Visio.Event>();

        /// <summary>True while the active window has at least one shape selected.</summary>
        public bool SelectionOnPage { get; private set; }

        public void handleNoSelectionOnPage(bool selectionOnPage)
        {
            SelectionOnPage = selectionOnPage;
        }

        public void AppAddAdvise(Visio.Application application, SAApplication saApp)
        {
            visioApplication = application;
            saApplication = saApp;
            foreach (short code in new short[] { EvtDocumentCreated, EvtDocumentOpened, EvtBeforeDocumentClose, EvtMarker })
            {
                advisedEvents.Add(application.EventList.AddAdvise(code, this, "", ""));
            }
        }

        /// <summary>Stops listening and lets every document sink go.</summary>
        public void AppUnAdvise()
        {
            foreach (Visio.Event advised in advisedEvents)
            {
                advised.Delete();
            }
            advisedEvents.Clear();
            foreach (DocEventSink sink in new ArrayList(myDocSinkHash.Values))
            {
                sink.Dispose();
            }
            myDocSinkHash.Clear();
        }

        public object VisEventProc(short nEventCode, object pSourceObj, int nEventID, int nEventSeqNum, object pSubjectObj, object vMoreInfo)
        {
            switch (nEventCode)
            {
                case EvtDocumentCreated:
                case EvtDocumentOpened:
                    AddDocSink((Visio.Document)pSubjectObj, nEventCode == EvtDocumentCreated);
                    break;
                case EvtBeforeDocumentClose:
                    DocEventSink sink = (DocEventSink)myDocSinkHash[pSubjectObj];
                    if (sink != null)
                    {
                        myDocSinkHash.Remove(pSubjectObj);
                        sink.Dispose();
                    }
                    break;
                case EvtMarker:
                    handleMarker((string)vMoreInfo);
                    break;
            }
            return false;
        }

        private void AddDocSink(Visio.Document document, bool created)
        {
            if (myDocSinkHash.ContainsKey(document) || !document.Template.Contains(Resources.TemplateName))
            {
                return;
            }
            SADiagram diagram = new SADiagram(saApplication);
            diagram.VisioApplication = visioApplication;
            DocEventSink sink = new DocEventSink(visioApplication, diagram);
            diagram.DocSink = sink;
            sink.saApplication = saApplication;
            sink.Document = document;
            sink.IsNewDocument = created;
            myDocSinkHash.Add(document, sink);
            if (!created)
            {
                ReadSymbols(sink, diagram, document);
            }
            sink.DocAddAdvise();
        }

        /// <summary>
        /// The symbols an SA document was saved with: each shape of the add-in's, with its parent and
        /// connections as its cells keep them; new symbols are numbered on from the names these took.
        /// </summary>
        private static void ReadSymbols(DocEventSink sink, SADiagram diagram, Visio.Document document)
        {
            List<SASymbol> symbols = new List<SASymbol>();
            foreach (Visio.Shape shape in document.Pages[1].Shapes)
            {
                if (!sink.IsValidShape(shape))
                {
                    continue;
                }
                SASymbol symbol = new SASymbol(sink, diagram);
                symbol.Shape = shape;
                symbol.SetPropertiesFromShape();
                sink.SASymbols[symbol.Guid] = symbol;
                symbols.Add(symbol);
                long minorType = symbol.MinorTypeNumber, number = diagram.FindSequenceNumber(minorType, shape.Name);
                if (sink.SymbolSequenceNum.ContainsKey(minorType) && number >= (long)sink.SymbolSequenceNum[minorType])
                {
                    sink.SymbolSequenceNum[minorType] = number + 1;
                }
            }
            foreach (SASymbol symbol in symbols)
            {
                SASymbol parent = (SASymbol)sink.SASymbols[symbol.ParentGuid];
                if (parent != null)
                {
                    parent.AddChild(symbol.Guid);
                }
                bool connector = symbol.Shape.OneD != 0;
                // Both are read before either is added: adding stores both lists in the shape.
                string dependents = CellText(symbol.Shape, connector ? Utilities.USEREndShapeId : Utilities.USERDependents);
                foreach (string guid in CellText(symbol.Shape, connector ? Utilities.USERStartShapeId : Utilities.USERPrecedents).Split(','))
                {
                    if (guid != string.Empty)
                    {
                        symbol.AddPrecedent(guid);
                    }
                }
                foreach (string guid in dependents.Split(','))
                {
                    if (guid != string.Empty)
                    {
                        symbol.AddDependent(guid);
                    }
                }
            }
        }

        private static string CellText(Visio.Shape shape, string cellName)
        {
            return Utilities.CellExists(shape, cellName) ? shape.get_Cells(cellName).get_ResultStr("") : string.Empty;
        }

        /// <summary>Runs a shape menu's command on the shape, in the active SA document; other markers are not commands.</summary>
        private void handleMarker(string context)
        {
            string command = MarkerArgument(context, Utilities.ContextCommand);
            if (command == null || MarkerArgument(context, Utilities.ContextSolution) != Utilities.ContextSAD
                || visioApplication.ActiveDocument == null)
            {
                return;
            }
            DocEventSink sink = (DocEventSink)myDocSinkHash[visioApplication.ActiveDocument];
            string shape = MarkerArgument(context, Utilities.ContextShape);
            if (sink == null || shape == null)
            {
                return;
            }
            switch ((Utilities.CommandId)int.Parse(command))
            {
                case Utilities.CommandId.Errors:
                    sink.OpenErrors(shape);
                    break;
                case Utilities.CommandId.Properties:
                    sink.OpenProperties(shape);
                    break;
            }
        }

        /// <summary>
        /// The value of NAME= in the marker (SOLUTION= first, then /NAME= words; Visio writes its own in lower
        /// case), up to the next " /": a shape's name may hold spaces. Null when the marker has none.
        /// </summary>
        private static string MarkerArgument(string context, string name)
        {
            string text = " " + context;
            int skip = 2;
            int at = text.IndexOf(" /" + name, StringComparison.OrdinalIgnoreCase);
            if (at < 0)
            {
                skip = 1;
                at = text.IndexOf(" " + name, StringComparison.OrdinalIgnoreCase);
            }
            if (at < 0)
            {
                return null;
            }
            int from = at + skip + name.Length;
            int end = text.IndexOf(" /", from);
            return (end < 0 ? text.Substring(from) : text.Substring(from, end - from)).Trim();
        }
    }
}
