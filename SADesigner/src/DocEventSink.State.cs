namespace SADesigner
{
using System;
using System.Collections;
using System.Collections.Generic;
using SADesigner.Properties;
using Visio = Microsoft.Office.Interop.Visio;
    /*
     * The sink's state: the document, diagram and application it serves, the symbols, masters and
     * types of the diagram, the queues the event handlers fill, the logged errors and the sequence
     * numbers of auto-naming. VisEventProc hands Visio's events to the handle... methods; once a
     * handler has queued work, a marker event is queued, and when Visio sends it back processQueues
     * drains the queues.
     */
    public partial class DocEventSink : Visio.IVisEventProc, IDisposable
    {
        // Visio's event codes.
        private const short EvtShapeAdded = Utilities.visEvtAdd + 0x40, EvtPageAdded = Utilities.visEvtAdd + 0x10,
            EvtConnectionsAdded = Utilities.visEvtAdd + 0x100, EvtConnectionsDeleted = 0x4100, EvtCellChanged = 0x2800,
            EvtBeforeDocumentClose = 0x4002, EvtBeforeDocumentSave = 7, EvtBeforeDocumentSaveAs = 8,
            EvtQueryCancelDocumentClose = 9, EvtQueryCancelPageDelete = 500, EvtBeforeSelectionDelete = 901,
            EvtQueryCancelSelectionDelete = 903, EvtQueryCancelUngroup = 905, EvtQueryCancelConvertToGroup = 907,
            EvtQueryCancelGroup = 909, EvtBeforeShapeTextEdit = 803, EvtShapeExitedTextEdit = 804,
            EvtSelectionChanged = 701, EvtMouseUp = 711, EvtMarker = 0x1100, EvtEnterScope = 202;
        private static readonly short[] documentEvents = { EvtShapeAdded, EvtPageAdded, EvtConnectionsAdded, EvtConnectionsDeleted,
            EvtCellChanged, EvtBeforeDocumentClose, EvtBeforeDocumentSave, EvtBeforeDocumentSaveAs, EvtQueryCancelDocumentClose,
            EvtQueryCancelPageDelete, EvtBeforeSelectionDelete, EvtQueryCancelSelectionDelete, EvtQueryCancelUngroup,
            EvtQueryCancelConvertToGroup, EvtQueryCancelGroup, EvtBeforeShapeTextEdit, EvtShapeExitedTextEdit };
        private static readonly short[] applicationEvents = { EvtSelectionChanged, EvtMouseUp, EvtMarker, EvtEnterScope };

        private Visio.Application visioApplication;
        private Visio.Document visioDocument;
        private SAApplication _saApplication;
        private SADiagram _saDiagram;
        private SARuleEngine myRuleEngine = new SARuleEngine();
        private ExplorerAnchorBarForm explorerForm;
        private ErrorsAnchorBarForm errorsForm;
        private readonly List<Visio.Event> advisedEvents = new List<Visio.Event>();
        private readonly List<SADesignerError> errors = new List<SADesignerError>();
        private bool markerQueued;

        private Hashtable _saSymbols = new Hashtable();     // shape GUID -> SASymbol
        private Hashtable _saMasters = new Hashtable();     // minor type -> SAMaster
        public List<SAMaster> ListSAMasters = new List<SAMaster>();
        private Hashtable _saTypes = new Hashtable();       // "major,minor" -> SAType
        private Hashtable _saSymbolDefs = new Hashtable();  // symbol minor type -> SADiagSymDef
        private Hashtable _saDefSymbols = new Hashtable();  // definition minor type -> SADiagSymDef

        /// <summary>While true the handlers leave the add-in's own changes unqueued.</summary>
        public bool suspendEvents;
        private bool _xmlreadOperation, _xmlMidReadOperation, currentpasteoperation, typeButtonClicked, disposed;
        private ArrayList PasteItemList = new ArrayList();
        private double lastxposition, lastyposition;
        private PasteType currpastetype;

        private Queue<string> myShapesToDeleteQueue = new Queue<string>(), myShapeAddedQueue = new Queue<string>(),
            myShapesPastedQueue = new Queue<string>(), myConnectionDeleteQueue = new Queue<string>(),
            myConnectionAddedQueue = new Queue<string>(), myShapeDeletedQueue = new Queue<string>();
        private Queue<Visio.Shape> myShapeTextEditedQueue = new Queue<Visio.Shape>(), myFormulaChangeQueue = new Queue<Visio.Shape>(),
            myShapeResizedQueue = new Queue<Visio.Shape>(), myShapeMovedQueue = new Queue<Visio.Shape>();

        public DocEventSink(Visio.Application application, SADiagram diagram)
        {
            visioApplication = application;
            _saDiagram = diagram;
            SymbolSequenceNum = new Hashtable();
            diagram.InitialiseSequenceNumber(SymbolSequenceNum);
        }

        public Visio.Application Application
        {
            get { return visioApplication; }
        }

        /// <summary>
        /// The SA document served, the diagram's. Setting it takes the diagram type from the document, then the SA
        /// types from SADefinitionData.xml, the masters of the add-in's stencil and the sample definitions.
        /// </summary>
        public Visio.Document Document
        {
            get { return visioDocument; }
            set
            {
                visioDocument = value;
                _saDiagram.Document = value;
                _saDiagram.MinorTypeNumber = (long)getDiagramType(value);
                getTypes();
                Visio.Document stencil = Utilities.GetStencil(visioApplication.Documents, Resources.StencilName);
                if (stencil != null)
                {
                    foreach (Visio.Master master in stencil.Masters)
                    {
                        if (master.Name != Utilities.DYN_CNCTR)
                        {
                            setMaster(master, null, -1, -1);
                            continue;
                        }
                        // The connector master stands for each connector type of its type list.
                        SAMaster connector = new SAMaster(this);
                        connector.Master = master;
                        connector.SetPropertiesFromShape(-1, -1);
                        for (int typeIndex = 0; typeIndex < connector.TypeList.Length; typeIndex++)
                        {
                            setMaster(master, null, typeIndex, -1);
                        }
                    }
                }
                getDefinitions();
            }
        }

        public SAApplication saApplication
        {
            get { return _saApplication; }
            set { _saApplication = value; }
        }

        public SADiagram saDiagram
        {
            get { return _saDiagram; }
        }

        public Hashtable SASymbols
        {
            get { return _saSymbols; }
        }

        public Hashtable SAMasters
        {
            get { return _saMasters; }
        }

        /// <summary>SADefinition by id, of the definitions read with the diagram.</summary>
        public Hashtable SADefSymbols { get; } = new Hashtable();

        public SARuleEngine RuleEngine
        {
            get { return myRuleEngine; }
        }

        public bool IsXMLReadOperation
        {
            get { return _xmlreadOperation; }
            set { _xmlreadOperation = value; }
        }

        /// <summary>True while a symbol read from XML is being dropped; the queues wait meanwhile.</summary>
        public bool IsMidXMLReadOperation
        {
            get { return _xmlMidReadOperation; }
            set { _xmlMidReadOperation = value; }
        }

        public bool IsOpenedFromSA { get; set; }
        public bool IsNewDocument { get; set; }

        /// <summary>Minor type to the sequence number the next symbol of that type is named with.</summary>
        public Hashtable SymbolSequenceNum { get; set; }

        /// <summary>The errors logged for the diagram's symbols, as the errors window lists them.</summary>
        public List<SADesignerError> Errors
        {
            get { return errors; }
        }

        public object VisEventProc(short nEventCode, object pSourceObj, int nEventID, int nEventSeqNum, object pSubjectObj, object vMoreInfo)
        {
            bool cancel = false;
            switch (nEventCode)
            {
                case EvtShapeAdded: handleShapeAdded((Visio.Shape)pSubjectObj); break;
                case EvtPageAdded: handlePageAdded((Visio.Page)pSubjectObj); break;
                case EvtCellChanged: handleFormulaChange((Visio.Cell)pSubjectObj); break;
                case EvtConnectionsAdded: handleConnectionAdded((Visio.Connects)pSubjectObj); break;
                case EvtConnectionsDeleted: handleConnectionDelete((Visio.Connects)pSubjectObj); break;
                case EvtBeforeDocumentClose: handleBeforeDocumentClose((Visio.Document)pSubjectObj); break;
                case EvtBeforeDocumentSave: handleBeforeDocumentSave((Visio.Document)pSubjectObj); break;
                case EvtBeforeDocumentSaveAs: handleBeforeDocumentSaveAs((Visio.Document)pSubjectObj); break;
                case EvtQueryCancelDocumentClose: cancel = handleQueryCancelDocumentClose((Visio.Document)pSubjectObj); break;
                case EvtQueryCancelPageDelete: cancel = handleQueryCancelPageDelete((Visio.Page)pSubjectObj); break;
                case EvtBeforeSelectionDelete: handleBeforeSelectionDelete((Visio.Selection)pSubjectObj); break;
                case EvtQueryCancelSelectionDelete: cancel = handleQueryCancelSelectionDelete((Visio.Selection)pSubjectObj); break;
                case EvtQueryCancelUngroup: cancel = handleQueryCancelUngroup((Visio.Shape)pSubjectObj); break;
                case EvtQueryCancelConvertToGroup: cancel = handleQueryCancelConvertToGroup((Visio.Shape)pSubjectObj); break;
                case EvtQueryCancelGroup: cancel = handleQueryCancelGroup((Visio.Selection)pSubjectObj); break;
                case EvtBeforeShapeTextEdit: handleBeforeShapeTextEdit((Visio.Shape)pSubjectObj); break;
                case EvtShapeExitedTextEdit: handleShapeExitTextEdit((Visio.Shape)pSubjectObj); break;
                case EvtSelectionChanged: visioApplication_SelectionChanged((Visio.Window)pSubjectObj); break;
                case EvtEnterScope:
                    string[] scope = ((string)vMoreInfo).Trim('[', ']').Split(';');
                    visioApplication_EnterScope((Visio.Application)pSubjectObj, int.Parse(scope[0]), scope[2]);
                    break;
                case EvtMouseUp:
                    Visio.MouseEvent mouse = (Visio.MouseEvent)pSubjectObj;
                    visioApplication_MouseUp(mouse.Button, mouse.KeyButtonState, mouse.x, mouse.y, ref cancel);
                    break;
                case EvtMarker:
                    // Work queued while the queues could not be drained waits for the next event.
                    if ((string)vMoreInfo == MarkerContext)
                    {
                        markerQueued = false;
                        processQueues();
                    }
                    return false;
            }
            if (!markerQueued && HasQueuedWork())
            {
                markerQueued = true;
                visioApplication.QueueMarkerEvent(MarkerContext);
            }
            return cancel;
        }

        /// <summary>"SOLUTION=SADesigner /DOC=id": the marker that has this sink drain its queues.</summary>
        private string MarkerContext
        {
            get { return Utilities.ContextSolution + Utilities.ContextSAD + " " + Utilities.ContextBeginMarker + Utilities.ContextDocument + visioDocument.ID; }
        }

        private bool HasQueuedWork()
        {
            return myShapesToDeleteQueue.Count + myShapeAddedQueue.Count + myShapesPastedQueue.Count + myConnectionDeleteQueue.Count
                + myConnectionAddedQueue.Count + myShapeDeletedQueue.Count + myShapeTextEditedQueue.Count + myFormulaChangeQueue.Count
                + myShapeResizedQueue.Count + myShapeMovedQueue.Count > 0;
        }

        public void DocAddAdvise()
        {
            foreach (short code in documentEvents)
            {
                advisedEvents.Add(visioDocument.EventList.AddAdvise(code, this, "", ""));
            }
            foreach (short code in applicationEvents)
            {
                advisedEvents.Add(visioApplication.EventList.AddAdvise(code, this, "", ""));
            }
        }

        public void DocUnAdvise()
        {
            foreach (Visio.Event advised in advisedEvents)
            {
                advised.Delete();
            }
            advisedEvents.Clear();
        }

        public void logError(SADesignerError error)
        {
            errors.Add(error);
        }

        public void removeError(string guid)
        {
            errors.RemoveAll(error => error.AssociatedShapeGuid == guid);
        }

        public bool hasErrors()
        {
            return errors.Count > 0;
        }

        /// <summary>The number the next symbol of the type is named with, or -1 for a type not numbered.</summary>
        public long GenerateSequenceNumber(long minorType)
        {
            if (!SymbolSequenceNum.ContainsKey(minorType))
            {
                return -1;
            }
            long sequenceNumber = (long)SymbolSequenceNum[minorType];
            SymbolSequenceNum[minorType] = sequenceNumber + 1;
            return sequenceNumber;
        }

        /// <summary>Gives back the number of a deleted symbol when it was the last one handed out.</summary>
        public void DecrementSequenceNumber(long minorType, long sequenceNumber)
        {
            if (SymbolSequenceNum.ContainsKey(minorType) && sequenceNumber == (long)SymbolSequenceNum[minorType] - 1)
            {
                SymbolSequenceNum[minorType] = sequenceNumber;
            }
        }

        /// <summary>
        /// Every SA symbol but pools and connectors can sit inside another: such a shape gets the
        /// parent cells it lacks, and true is returned.
        /// </summary>
        public bool AddRequiredCells(long minorType, Visio.Shape shape)
        {
            if (minorType == 0 || minorType == ST_Constants.ST_Pool || minorType == ST_Constants.ST_MessageFlow
                || minorType == ST_Constants.ST_SequenceFlow || minorType == ST_Constants.ST_Association)
            {
                return false;
            }
            foreach (string cellName in new string[] { Utilities.USERParentShapeId, Utilities.USERRelIdEmbeddedIn })
            {
                if (shape.get_CellExistsU(cellName, (short)Visio.VisExistsFlags.visExistsAnywhere) == 0)
                {
                    shape.AddNamedRow((short)Visio.VisSectionIndices.visSectionUser, cellName.Substring("User.".Length), 0);
                    shape.get_CellsU(cellName).FormulaU = Utilities.NoFormula;
                }
            }
            return true;
        }

        private void addShape_myShapeAddedQueue(Visio.Shape shape)
        {
            string guid = shape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
            if (!myShapeAddedQueue.Contains(guid))
            {
                myShapeAddedQueue.Enqueue(guid);
            }
        }

        /// <summary>The add-in's own changes must not be undone apart from the model it keeps of them.</summary>
        private void disabelUndo()
        {
            visioApplication.UndoEnabled = false;
        }

        /// <summary>Fits the active window's view to the shapes on the page.</summary>
        public void ZoomUsedArea()
        {
            double left = double.MaxValue, bottom = double.MaxValue, right = double.MinValue, top = double.MinValue;
            foreach (Visio.Shape shape in visioApplication.ActivePage.Shapes)
            {
                double l, b, r, t;
                shape.BoundingBox((short)Visio.VisBoundingBoxArgs.visBBoxExtents, out l, out b, out r, out t);
                left = Math.Min(left, l);
                bottom = Math.Min(bottom, b);
                right = Math.Max(right, r);
                top = Math.Max(top, t);
            }
            if (right > left)
            {
                visioApplication.ActiveWindow.SetViewRect(left, top, right - left, top - bottom);
            }
        }

        /// <summary>Drops the master of the minor type in the middle of the view, of the given type (-1: the master's own).</summary>
        public void DropMasterType(int minorType, int typeIndex)
        {
            SAMaster master = (SAMaster)_saMasters[(long)minorType];
            if (master == null)
            {
                return;
            }
            double left, top, width, height;
            visioApplication.ActiveWindow.GetViewRect(out left, out top, out width, out height);
            Visio.Shape shape = visioApplication.ActivePage.Drop(master.Master, left + width / 2, top - height / 2);
            if (typeIndex > -1)
            {
                shape.get_Cells(master.TypeCell).FormulaU = "INDEX(" + typeIndex + "," + master.TypeCell + ".Format)";
            }
        }
    }
}
