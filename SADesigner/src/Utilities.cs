/*
 * Collects, in one static holder, the constants the add-in shares (ShapeSheet cell names, XML
 * templates, numeric codes and user messages) and small helpers around Visio and the file system.
 * Feature switches are read on demand: each public Allow… or VisioLineRouting getter calls a
 * private Enable… wrapper, which passes an XPath to CheckSAPIKeyStatus; that method finds a folder
 * through a current-user registry value and reads an Enable flag from an XML file there. Document,
 * master and shape lookups turn a Visio COMException into null, and GetStencil builds on
 * GetDocumentItem and DisplayException. The temporary-file helpers share two static fields, so
 * InitializeTempFile must run before GetTempFileName or RemoveTempFile.
 */
namespace SADesigner
{
    using SADesigner.Properties;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;

    using Microsoft.Office.Interop.Visio;
    using System.Collections;
    using Microsoft.Win32;

    /// <summary>
    /// Hidden from COM type export; being sealed with a private constructor, the class is never
    /// instantiated from outside and serves only as a holder for constants and static members.
    /// </summary>
    [ComVisible(false)]
    public sealed class Utilities
    {
        private Utilities()
        { }
        /// <summary>
        /// Command codes. ShapeRmaConnects (100) is the same number written literally as CMD=100
        /// inside RmaMenuFormula, so the two have to be changed together to stay in step.
        /// </summary>
        public enum CommandId
        {
            DocumentCreate = 1,
            DocumentOpen = 2,
            Errors = 5,
            Properties = 10,
            ShapeRmaConnects = 100,
        }

        /// <summary>
        /// No explicit values are given, so String is 0 and Currency is 7 in declaration order;
        /// inserting or reordering members renumbers every later entry, which matters wherever
        /// these are stored or compared as integers.
        /// </summary>
        public enum DataType
        {
            String,
            ListFixed,
            Number,
            Boolean,
            ListVar,
            Date,
            Duration,
            Currency,
        }

        public const double VisioMargin = 0.5;
        public const double SADefaultPoolWidth = 10.4;
        public const string DiagraShapeTabText = "Diagram Shapes";

        public const string XML_ATTRIBUTE_LAST_USED = "lastUsed";

        public const string LOCAL = "Offline folders";
        public const string UNASSIGNED = "Unassigned Encyclopedia";

        public const string INVALIDCONNECTION = "invalid";
        public const string VALIDCONNECTION = "valid";

        // For Identifying the type of diagram while opening
        public const string ONLINE_DIAGRAM = "Online";
        public const string CHECKEDOUT_DIAGRAM = "CheckedOut";
        public const string OFFLINENEW_DIAGRAM = "OfflineNew";
        public const string LOCAL_STATUS = "-- Local";
        public const string CONNECTED_STATUS = "-- SA Server";

        /// <summary>
        /// Opened under HKEY_CURRENT_USER by CheckSAPIKeyStatus through CreateSubKey, so merely
        /// reading a feature switch creates this key for the current user when it is absent. The
        /// home value named below holds the folder in which the feature-switch XML file is looked
        /// for.
        /// </summary>
        public const string SADesigner_RegSubKey = "Software\\Elvator\\SAProcessIntegrator";
        public const string SADesignerHome_key = "PROCESSINTEGRATOR_HOME";
        //added in 5.8
        public const string SADesignerOfflineRoot_key = "PROCESSINTEGRATOR_OFFLINE_ROOT";
        public const string SADesignerDefaultServer = "PROCESSINTEGRATOR_DEFAULT_SERVER";
        public const string SADesignerDefaultEncylopedia = "PROCESSINTEGRATOR_DEFAULT_ENCYLOPEDIA";
        public const string SADesignerServerName = "PROCESSINTEGRATOR_SERVER_NAME";
        public const string SADesignerServerPort = "PROCESSINTEGRATOR_SERVER_PORT";
        public const string SADesignerEncyStatus = "PROCESSINTEGRATOR_ENCY_STATUS"; //For getting the current opened encyclopedia's name in the Excel workbook
        public const string SADesignerServerType = "PROCESSINTEGRATOR_SERVER_TYPE";

        public const string SADefinitionXMLFileLocation = "PROCESSINTEGRATOR_DEFINITIONXMLFILELOCATION";
        public const string SABPMNDiagrammingStatus = "PROCESSINTEGRATOR_BPMNDIAGRAMMINGMODE";

        /// <summary>
        /// The feature switches are not read from this file: CheckSAPIKeyStatus opens
        /// SAPIOnlineConfigFileName in the folder named by the registry home value instead.
        /// </summary>
        public const string ConfigFileName = "ProcessIntegratorConfiguration.xml";
       
        // Added for WCF Online mode
        public const string SAPIOnlineConfigFileName = "SAPIAppConfig.xml";
        public const string SAServerName = "SAServer";
        public const string SARemoteObject = "SAService.SAVisioNetworkWrapper";

        /// <summary>
        /// The MinorType 142 here equals DiagramType.BusinessProcess and SA_DIAGRAM_BPMN_ID, and
        /// the Type text equals SA_DIAGRAM_BPMN_NAME; all four describe the same diagram kind and
        /// must agree.
        /// </summary>
        public const string SupportedOfflineEncyclopedia = "<Supported>"
            + "<Diagram><Type>Business Process</Type><MinorType>142</MinorType><Class>1</Class>"
            + "</Diagram></Supported>";

        /// <summary>
        /// The check template has a bare Class root, while SaveXMLTemplate wraps Class inside a
        /// Classes element; code that navigates either one has to use the matching path.
        /// </summary>
        public const string CheckXMLTemplate = "<Class></Class>";

        /// <summary>
        /// Every attribute starts empty. Because the template is a const string it never changes;
        /// filling it means loading it into an XML node and setting the attributes on that copy.
        /// </summary>
        public const string CheckDefinitionTagTemplate = "<SADefinition SAObjId=\"\" SAVisioGuid=\"\" SAObjName=\"\" SAObjMinorTypeName=\"\" SAObjMinorTypeNum=\"\" SAObjMajorTypeNum=\"\" SAObjDefCheck=\"\"></SADefinition>";

        public const string SaveXMLTemplate = "<Classes><Class></Class></Classes>";

        /// <summary>
        /// The identity attributes start empty, while the last three display attributes carry
        /// preset values that stay in the output unless a caller overwrites them.
        /// </summary>
        public const string SaveDiagramTagTemplate = "<SADiagram SAObjId=\"\" SAObjName=\"\" SAObjMinorTypeName=\"\" SAObjMinorTypeNum=\"\" SAObjMajorTypeNum=\"\" SAObjAuditId=\"\" SAObjUpdateDate=\"\" SAObjUpdateTime=\"\" SAObjFQName=\"\" SADgmBIsHierarchy=\"\" SADgmBBackgroundColorOn=\"0\" SADgmRGBBackgroundColor=\"0x00ffffff\" SADgmWLinePenStyle=\"0x0003\" />";

        /// <summary>
        /// The pieces are all constants, so the concatenation is folded at compile time into one
        /// const string. Each piece ends with a space; dropping one runs two attributes together
        /// and makes the result malformed XML.
        /// </summary>
        public const string SaveSymbolTagTemptate = "<SASymbol "
            + "SAObjId=\"\" "
            + "SAVisioGuid=\"\" "
            + "SAObjName=\"\" "
            + "SAObjMinorTypeName=\"\" "
            + "SAObjMinorTypeNum=\"\" "
            + "SAObjMajorTypeNum=\"\" "
            + "SAObjFQName=\"\" "
            + "SASymIdDgm=\"\" "
            + "SASymOtherSymbology=\"0\" "
            + "SASymOrder=\"0\" "
            + "SASymXPEntity=\"0\" "
            + "SASymXPLink=\"65535\" "
            + "SASymXPGroup=\"65535\" "
            + "SASymXPSibling=\"65535\" "
            + "SASymXPSubordinate=\"65535\" "
            + "SASymPenStyle=\"0x0010\" "
            + "SASymFontName=\"\" "
            + "SASymFontHeight=\"0x0000\" "
            + "SASymFontFlags=\"0x0000\" "
            + "SASymLineStyle=\"0x0003\" "
            + "SASymFlags=\"0x0002\" "
            + "SASymFlags2=\"0x0000\" "
            + "SASymFlags3=\"0x0000\" "
            + "SASymTextFlags=\"0x082a\" "
            + "SASymFGColor=\"0x00\" "
            + "SASymSeqNum=\"0\" "
            + "SASymHidden=\"0\" "
            + "SASymHasDspMode=\"0\" "
            + "SASymPenColorOn=\"0\" "
            + "SASymPenColorRed=\"0\" "
            + "SASymPenColorGreen=\"0\" "
            + "SASymPenColorBlue=\"0\" "
            + "SASymFillColorOn=\"1\" "
            + "SASymFillColorRed=\"64\" "
            + "SASymFillColorGreen=\"128\" "
            + "SASymFillColorBlue=\"128\" "
            + "SASymFontColorOn=\"1\" "
            + "SASymFontColorRed=\"0\" "
            + "SASymFontColorGreen=\"0\" "
            + "SASymFontColorBlue=\"0\" "
            + "SASymLocX=\"\" "
            + "SASymLocY=\"\" "
            + "SASymSizeX=\"\" "
            + "SASymSizeY=\"\" "
            + "SASymNameLocX=\"\" "
            + "SASymNameLocY=\"\" "
            + "SASymNameSizeX=\"\" "
            + "SASymNameSizeY=\"\" "
            + "SASymDescLocX=\"\" "
            + "SASymDescLocY=\"\" "
            + "SASymDescSizeX=\"\" "
            + "SASymDescSizeY=\"\" "
            + "SASymZPDesc=\"\" ></SASymbol>";

        /// <summary>
        /// Compared with the symbol template this one adds style, occurrence and prompt attributes,
        /// leaves the pen, fill and font colour attributes empty instead of preset, and has no
        /// SASymSeqNum, SASymHidden or SASymOrder.
        /// </summary>
        public const string SaveTextSymbolTagTemplate = "<SASymbol SAObjId=\"\" SAVisioGuid=\"\" SAObjName=\"\" SAObjMinorTypeName=\"\" SAObjMinorTypeNum=\"\" SAObjMajorTypeNum=\"\" SAObjFQName=\"\" SASymIdDgm=\"\" SASymXPEntity=\"0\" SASymXPLink=\"65535\" SASymXPGroup=\"65535\" SASymXPSibling=\"65535\" SASymXPSubordinate=\"65535\" SASymPenStyle=\"0x0010\" SASymFontName=\"\" SASymFontHeight=\"0x0000\" SASymFontFlags=\"0x0000\" SASymLineStyle=\"0x0403\" SASymFlags=\"0x0004\" SASymFlags2=\"0x0000\" SASymFlags3=\"0x0000\" SASymTextFlags=\"0x0022\" SASymStyle=\"0\" SASymOccurs=\"0x01\" SASymOccOffset=\"0x00\" SASymBGColor=\"0x00\" SASymFGColor=\"0x00\" SASymPrompt=\"0x00\" SASymFrExArcChar=\"0x00\" SASymToExArcChar=\"0x00\" SASymStyleFlags=\"0x0004\" SASymPenColorOn=\"\" SASymPenColorRed=\"\" SASymPenColorGreen=\"\" SASymPenColorBlue=\"\" SASymFillColorOn=\"\" SASymFillColorRed=\"\" SASymFillColorGreen=\"\" SASymFillColorBlue=\"\" SASymFontColorOn=\"\" SASymFontColorRed=\"\" SASymFontColorGreen=\"\" SASymFontColorBlue=\"\" SASymLocX=\"\" SASymLocY=\"\" SASymSizeX=\"\" SASymSizeY=\"\" SASymNameLocX=\"\" SASymNameLocY=\"\" SASymNameSizeX=\"\" SASymNameSizeY=\"\" SASymDescLocX=\"\" SASymDescLocY=\"\" SASymDescSizeX=\"\" SASymDescSizeY=\"\" SASymZPDesc=\"\"></SASymbol>";

        /// <summary>
        /// Connectors carry SASymStartLocX/Y and SASymEndLocX/Y in place of a location and size,
        /// preset the arrow attributes to F at the start and T at the end, and preset the font name
        /// and height.
        /// </summary>
        public const string SaveConnectorTagTemptate = "<SASymbol "
        + "SAObjId=\"\" "
        + "SAVisioGuid=\"\" "
        + "SAObjName=\"\" "
        + "SAObjMinorTypeName=\"\" "
        + "SAObjMinorTypeNum=\"\" "
        + "SAObjMajorTypeNum=\"\" "
        + "SAObjFQName=\"\" "
        + "SASymIdDgm=\"\" "
        + "SASymArrangement=\"0\" "
        + "SASymOtherSymbology=\"0\" "
        + "SASymOrder=\"0\" "
        + "SASymXPEntity=\"0\" "
        + "SASymXPLink=\"65535\" "
        + "SASymXPGroup=\"65535\" "
        + "SASymXPSibling=\"65535\" "
        + "SASymXPSubordinate=\"65535\" "
        + "SASymPenStyle=\"0x0010\" "
        + "SASymFontName=\"Arial\" "
        + "SASymFontHeight=\"0x008c\" "
        + "SASymFontFlags=\"0x0003\" "
        + "SASymLineStyle=\"0x0003\" "
        + "SASymFlags=\"0x8001\" "
        + "SASymFlags2=\"0x0000\" "
        + "SASymFlags3=\"0x0000\" "
        + "SASymFGColor=\"0x00\" "
        + "SASymSeqNum=\"0\" "
        + "SASymHidden=\"0\" "
        + "SASymHasDspMode=\"0\" "
        + "SASymPenColorOn=\"0\" "
        + "SASymPenColorRed=\"0\" "
        + "SASymPenColorGreen=\"0\" "
        + "SASymPenColorBlue=\"0\" "
        + "SASymFillColorOn=\"1\" "
        + "SASymFillColorRed=\"64\" "
        + "SASymFillColorGreen=\"128\" "
        + "SASymFillColorBlue=\"128\" "
        + "SASymFontColorOn=\"1\" "
        + "SASymFontColorRed=\"0\" "
        + "SASymFontColorGreen=\"0\" "
        + "SASymFontColorBlue=\"0\" "
        + "SASymStartLocX=\"\" "
        + "SASymStartLocY=\"\" "
        + "SASymEndLocX=\"\" "
        + "SASymEndLocY=\"\" "
        + "SASymHasFromArrow=\"F\" "
        + "SASymHasToArrow=\"T\" "
        + "SASymNameLocX=\"\" "
        + "SASymNameLocY=\"\" "
        + "SASymNameSizeX=\"\" "
        + "SASymNameSizeY=\"\" "
        + "SASymDescLocX=\"\" "
        + "SASymDescLocY=\"\" "
        + "SASymDescSizeX=\"\" "
        + "SASymDescSizeY=\"\" "
        + "SASymZPDesc=\"\" ></SASymbol>";

        /// <summary>
        /// Adds audit and update-date attributes to those of CheckDefinitionTagTemplate and leaves
        /// out SAObjDefCheck, so a definition written for saving and one written for checking
        /// differ in shape.
        /// </summary>
        public const string SaveDefinitionTagTemplate = "<SADefinition "
            + "SAObjId=\"\" "
            + "SAVisioGuid=\"\" "
            + "SAObjName=\"\" "
            + "SAObjMinorTypeName=\"\" "
            + "SAObjMinorTypeNum=\"\" "
            + "SAObjMajorTypeNum=\"\" "
            + "SAObjAuditId=\"\" "
            + "SAObjUpdateDate=\"\" "
            + "SAObjUpdateTime=\"\" "
            + "SAObjFQName=\"\"></SADefinition>";

        /// <summary>
        /// The property, relation and location templates are self-closing one-row elements; one
        /// copy is filled per property, relation or location.
        /// </summary>
        public const string SavePropertyTagTemplate = "<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />";

        public const string SaveRelationTagTemplate = "<SARelation SARelId=\"\" SARelTypeNum=\"\" SARelTypeName=\"\"/>";

        public const string SaveLocationTagTemplate = "<SALocation SALocType=\"\" SALocX=\"\" SALocY=\"\"/>";

        /// <summary>
        /// Added for XML Export and Import
        /// </summary>
        public enum ImpExpFlag
        {
            /// <summary>
            /// Export gets the implicit value 2, one more than Import.
            /// </summary>
            Import = 1,
            Export
        }

        //For Changes as per Collaboration feature.
        //This enum has all flags for the possible events that can be used to queue the marker events.
        public enum VisioEventType
        {
            /// <summary>
            /// The later members follow on from ShapeAdded, so the codes run 1 to 4 in declaration
            /// order.
            /// </summary>
            ShapeAdded = 1,
            ShapeDeleted,
            ShapeMoved,
            ShapeResized
        }

        // The swimlane minor types, where the containment code compares them as SATypeNumbers.
        public enum SATypeNumbers : long
        {
            Pool = SA_POOL_MINORTYPENUM,
            Lane = SA_LANE_MINORTYPENUM
        }

        public enum DiagramType
        {
            /// <summary>
            /// The non-zero values are the same numbers used as diagram minor types elsewhere in
            /// this class; Unknown is 0, which is also what an uninitialised field of this enum
            /// holds.
            /// </summary>
            Unknown = 0,
            OrganizationChart = 93,
            BusinessProcess = 142,
        }

        #region 4.3 Definitions
        //This comes from MetaModel
        public const int ddidMinValue = 1;
        /// <summary>
        /// Both bounds fit within a short, whose maximum is 32767.
        /// </summary>
        public const int ddidMaxValue = 32000;
        /// <summary>
        /// Names of rows in a shape's User-defined Cells section. They can be passed straight to
        /// CellExists; a misspelt name makes that call return false rather than throw.
        /// </summary>
        public const string USERDiagramType = "User.SADiagramType";
        public const string USERObjID = "User.SAObjId";
        public const string USERSymDefId = "User.SASymDefId";
        public const string USERMinorTypeNum = "User.SAMinorTypeNum";
        public const string USERRelIdStart = "User.SARelIdStart";
        public const string USERRelIdEnd = "User.SARelIdEnd";
        public const string USERRelIdEmbeddedIn = "User.SARelIdEmbeddedIn";
        public const string USERRelIdEmbeds = "User.SARelIdEmbeds";

        /// <summary>
        /// These rows hold shape ids that link one shape to another (parent, start, end, initiating
        /// shape), so each stays meaningful only while the shape it names is on the same page.
        /// </summary>
        public const string USERParentShapeId = "User.ParentShapeId";
        public const string USERStartShapeId = "User.StartShapeId";
        public const string USEREndShapeId = "User.EndShapeId";
        public const string USERInitiatingShapeId = "User.InitiatingShapeId";

        //To Display the Last Parameter, which is the X Coordinate on a shape.
        public const string EventXFMod = "EventXFMod";
        /// <summary>
        /// Pairs with EventXFMod above: the row name under which a shape's last X coordinate is
        /// kept.
        /// </summary>
        public const string UserLastXFormula = "User.LastX";

        //These two user properties are used to populate the shape data for "Precedent" and "Dependents". 
        //When shape is created or connect in Visio, SADesigner will refer to these data to display the relation in SA, such as,
        //Collaboration or Decesion centric in "Properties" window.
        public const string USERPrecedents = "User.Precedents";
        public const string USERDependents = "User.Dependents";
        
        public const string USERDefMinorTypeNumber = "User.SADefMinorTypeNum";

        /// <summary>
        /// Names of rows in the Shape Data section. A name of the form Prop.Row.Format, as in
        /// several constants below, addresses the Format cell of that row, where a list row keeps
        /// its semicolon-separated choices; Prop.Row.Value addresses the value cell.
        /// </summary>
        public const string PROPName = "Prop.Name";
        public const string PROPDescription = "Prop.Description";
        public const string PROPGraphicComment = "Prop.GraphicComment";

        // Supports errors and their severity level
        public const string PROPErrors = "Prop.Errors";
        public const string PROPErrorSeverity = "Prop.ErrorSeverity";

        /// <summary>
        /// Stored in Prop.ErrorSeverity and read back by ErrorFaceIDFormula, which uses that value
        /// as a list position; 0 to 2 are the only values defined here.
        /// </summary>
        public const short SA_ERRORSEVERITY_ERROR = 2;
        public const short SA_ERRORSEVERITY_WARNING = 1;
        public const short SA_ERRORSEVERITY_SUCCESS = 0;
        
        public const string PROPType = "Prop.Type";
        public const string PROPInitEvtName = "Prop.InitiatingEventName";
        public const string PROPSequential = "Prop.Sequential";
        public const string PROPStereoType = "Prop.Stereotype";
        //ttp 67068 added:
        public const string PROPStereoTypeFormat = "Prop.Stereotype.Format";
        public const string PROPTriggerType = "Prop.TriggerType";
        public const string PROPPoolType = "Prop.PoolType";

        /// <summary>
        /// Index rows kept in the User section next to the matching Prop rows above; the spelling
        /// of each row name must match the shape masters exactly.
        /// </summary>
        public const string USERTypeIdx = "User.TypeIdx";
        public const string USERStereoTypeIdx = "User.StereotypeIdx";
        public const string USERTriggerTypeIdx = "User.TriggerTypeIndex";
        public const string USERPoolTypeIdx = "User.PoolTypeIdx";

        
        public const string PROPEventType = "Prop.EventType";
        public const string PROPProcessCharacter = "Prop.ProcessCharacter";
        // newly added for 67068:
        public const string PROPProcessCharacterFormat = "Prop.ProcessCharacter.Format";
        
        public const string PROPTaskType = "Prop.TaskType";
        //ttp 67068 added:
        public const string PROPTaskTypeFormat = "Prop.TaskType.Format";
        public const string PROPDataStereotype = "Prop.DataStereotype";
        //ttp 67068 added:
        public const string PROPDataStereotypeFormat = "Prop.DataStereotype.Format";
        public const string PROPCollection = "Prop.Collection";
        //ttp 67068 added:
        public const string PROPCollectionFormat = "Prop.Collection.Format";
        public const string PROPTriggerBehavior = "Prop.TriggerBehavior";
        //ttp 67068 added:
        public const string PROPTriggerBehaviorFormat = "Prop.TriggerBehavior.Format";


        /// <summary>
        /// The constant name and the row name differ: PROPStartType addresses the InitiatingEvent
        /// row, and the Value and Format variants address the cells of that same row.
        /// </summary>
        public const string PROPStartType = "Prop.InitiatingEvent";
        //ttp 67068 added:
        public const string PROPStartTypeValue = "Prop.InitiatingEvent.Value";
        //ttp 67068 added:
        public const string PROPStartTypeFormat = "Prop.InitiatingEvent.Format";


        /// <summary>
        /// The row names are irregular (EventTypeIndex, TasktypeIdx, StartIdx) and are kept exactly
        /// as written, since a lookup with any other spelling finds no cell.
        /// </summary>
        public const string USEREventTypeIdx = "User.EventTypeIndex";
        public const string USERProcessCharacterIdx = "User.ProcessCharacterIdx";
        public const string USERTaskTypeIdx = "User.TasktypeIdx";
        public const string USERStartTypeIdx = "User.StartIdx";
        public const string USERDataStereotypeIdx = "User.DataStereotypeIndex";
        public const string USERTriggerbehaviorIdx = "User.TriggerBehaviorIndex";
        public const string USERCollection = "User.Collection";


        /// <summary>
        /// A bare Controls.Row name addresses the X cell of a control handle row and the .Y suffix
        /// its Y cell, which is why the X constants carry no suffix.
        /// </summary>
        public const string CONTROLSLabelX = "Controls.Label";
        public const string CONTROLSLabelY = "Controls.Label.Y";
        public const string CONTROLSCommentX = "Controls.Comment";
        public const string CONTROLSCommentY = "Controls.Comment.Y";
        public const string CONTROLSTextCommentX = "Controls.TextPosition";
        public const string CONTROLSTextCommentY = "Controls.TextPosition.Y";

        /// <summary>
        /// Standard ShapeSheet cells. BeginX, BeginY, EndX and EndY exist on one-dimensional shapes
        /// such as connectors; PinX, PinY, LocPinX and LocPinY place any shape.
        /// </summary>
        public const string SHAPEWidth = "Width";
        public const string SHAPEHeight = "Height";
        public const string SHAPEBeginX = "BeginX";
        public const string SHAPEBeginY = "BeginY";
        public const string SHAPEEndX = "EndX";
        public const string SHAPEEndY = "EndY";
        public const string SHAPEPinX = "PinX";
        public const string SHAPEPinY = "PinY";
        public const string SHAPELocPinX = "LocPinX";
        public const string SHAPELocPinY = "LocPinY";
        
        public const string SHAPETxtWidth = "TxtWidth";
        public const string SHAPETxtHeight = "TxtHeight"; 
        
        // Supports errors and their severity level
        public const string SHAPESmartTagFaceID = "SmartTags.Errors.ButtonFace";
        /// <summary>
        /// The smart-tag button face above is driven by ErrorFaceIDFormula.
        /// </summary>
        public const string PROPHasChild = "Prop.HasChild";

        // Place-holders for the Severity symbols are (7492 ==> SA_ASSERTSUCCESS), (11182 => SA_ASSERTWARNING), (3627 => SA_ASSERTERROR)
        // and (1074 ==> SA_QMARK_ERROR). Order of these place-holders is significant: the SA_ERRORSEVERITY_* value is the position.
        public const string ErrorFaceIDFormula = "INDEX(Prop.ErrorSeverity,\"7492;11182;3627;1074\")";

        //These constants are used to specify the event-click callback for the context menu of SA Designer 
        //These will be invoked when a context menu item is clicked on .
        public const string CLICK_Explorer = "DocExplorer_ClickEvent";
        public const string CLICK_Errors = "DocErrors_ClickEvent";
        public const string ICN_DocProperties = "855";
        public const string ICN_SelectSimilar = "7461";

        #endregion

        //Icon ids for stencil buttons: "Explorer","Errors","Zoom In", "Zoom Out", "Print","Save","About".
        public const string ICN_Explorer = "2585";

        //BPMN Diagramming mode
        public const string ICN_DIAGRAMMINGMODE = "2605";

        public const string ICN_Errors = "2101";
        public const string ICN_Zoom = "6277";
        public const string ICN_Print = "172";
        public const string ICN_Save = "16011";
        public const string ICN_About = "1954";

        public const string ICN_XMLExport = "3825";
        public const string ICN_XMLImport = "3826";
        public const string ICN_OpenEnc = "9207";
        public const string ICN_BrowseEnc = "800";
        public const string ICN_SaveEnc = "9206";
        public const string ICN_Config = "2575";

        public const string ICN_ConStatus = "1715";
        public const string ICN_ConStatusOff = "1716";
        public const string ICN_Help = "49";

        public const int IdxOfWindowMenu = 30009;

        public const double PixelToInchFormat = 0.01;
        public const double VISIO_RELATIVE_COORDINATE_DIFF = 60.0; //Applied for a fix for a defect 55493
        /// <summary>
        /// Distinct bits that combine with OR; bold plus underline is 2 | 8 = 10, and testing for
        /// italic means checking whether value &amp; 4 is non-zero.
        /// </summary>
        public const int FONT_BOLD = 2;
        public const int FONT_ITALIC = 4;
        public const int FONT_UNDERLINE = 8;
        /// <summary>
        /// TEXT_CENTER_ALIGN has the same value as FONT_BOLD, so the two can be told apart only by
        /// the field they are tested against.
        /// </summary>
        public const int TEXT_NAME_OUTSIDE = 16;
        public const int DESC_OUTSIDE = 32;
        public const int TEXT_CENTER_ALIGN = 2;
        /// <summary>
        /// PEN_STYLE_6 to PEN_STYLE_NONE are consecutive small integers, not separate bits, while
        /// PEN_STYLE_2 (48) equals 16 + 32 and so shares the bit of PEN_STYLE_1 (16).
        /// </summary>
        public const int PEN_STYLE_6 = 1;
        public const int PEN_STYLE_7 = 2;
        public const int PEN_STYLE_8 = 3;
        public const int PEN_STYLE_9 = 4;
        public const int PEN_STYLE_NONE = 5;
        public const int PEN_STYLE_1 = 16;
        public const int PEN_STYLE_2 = 48;
        public const int PEN_STYLE_3 = 64;
        public const int PEN_STYLE_4 = 128;
        /// <summary>
        /// 32768 is 0x8000 and 2048 is 0x0800, each a single bit.
        /// </summary>
        public const int ARROW_HEAD = 32768;
        public const int ARROW_BASE = 2048;
        /// <summary>
        /// Two double-quote characters, which a ShapeSheet formula reads as an empty string
        /// literal; StringToFormulaForString also uses it as the replacement for each embedded
        /// quote.
        /// </summary>
        public const string NoFormula = "\"\"";
        public const string Separator = ",";
        public const short MinVisioVersion = 11;
        /// <summary>
        /// The name of Visio's built-in connector master.
        /// </summary>
        public const string DYN_CNCTR = "Dynamic connector";

        /// <summary>
        /// Parts of the argument string passed to the add-on. For example, ContextSolution +
        /// ContextSAD + " " + ContextBeginMarker + ContextCommand + "100" gives
        /// "SOLUTION=SADesigner /CMD=100".
        /// </summary>
        public const string ContextSAD_BPMN = "SAD_BPMN";
        public const string ContextSAD = "SADesigner";
        public const string ContextBeginMarker = "/";
        public const string ContextDocument = "DOC=";
        public const string ContextEvent = "EVENT=";
        public const string ContextCommand = "CMD=";
        public const string ContextPage = "PAGE=";
        public const string ContextShape = "SHAPE="; //For Changes as per Collaboration feature.
        public const string ContextShapeID = "SHAPEID="; //For Changes as per Collaboration feature.
        public const string ContextSolution = "SOLUTION=";
        /// <summary>
        /// Built at compile time; only ContextSAD is spliced in, while "SOLUTION=" and "CMD=100"
        /// are written out literally, so changing ContextSolution, ContextCommand or
        /// CommandId.ShapeRmaConnects does not change this formula. RUNADDONWARGS runs the named
        /// add-on with the given argument string.
        /// </summary>
        public const string RmaMenuFormula = "RUNADDONWARGS(\"QueueMarkerEvent\",\"SOLUTION=" + ContextSAD + " /CMD=100\")";

        /// <summary>
        /// Extensions are upper case with no leading dot, whereas Path.GetExtension returns ".vsd";
        /// a comparison needs the dot removed and case ignored.
        /// </summary>
        public const string TemplateExtensionVst = "VST";
        public const string TemplateExtensionVtx = "VTX";

        //File extensions for drawings.
        public const string DrawingExtensionVsd = "VSD";
        public const string DrawingExtensionVdx = "VDX";

        /// <summary>
        /// The 0x8000 event flag held in a short, where it reads as -32768; added to another event
        /// code it sets that code's high bit.
        /// </summary>
        public const short visEvtAdd = -32768;

        //Tolerence value considered for lane, pool and group bounding boxes for overlapping
        public const double POOL_TOLERENCE = 0.5; //Fix for 57684. Earlier they were 0.375. Now it is changed to 0.5.
        /// <summary>
        /// Offsets used as starting coordinates for pools and lanes, next to the overlap tolerance
        /// above.
        /// </summary>
        public const double POOL_STARTING_POINT = 0.5;
        public const double LANE_STARTING_POINT = 1.4;


        // Because of the fix for the defect number 67308
        // the following constants are included

        // SA minor type numbers
        public const long SA_POOL_MINORTYPENUM = 779;
        /// <summary>
        /// Minor type numbers that identify symbol kinds. All fifteen values in this group are
        /// distinct, so a number maps back to exactly one kind; they are long, so they compare with
        /// int values only through widening.
        /// </summary>
        public const long SA_LANE_MINORTYPENUM = 780;
        public const long SA_GROUP_MINORTYPENUM = 848;
        public const long SA_PROCESS_MINORTYPENUM = 777;
        public const long SA_DATAOBJECT_MINORTYPENUM = 778;
        public const long SA_GATEWAY_MINORTYPENUM = 6;
        public const long SA_EVENT_MINORTYPENUM = 12;
        public const long SA_MESSAGEFLOW_MINORTYPENUM = 781;
        public const long SA_SEQUENCEFLOW_MINORTYPENUM = 782;
        public const long SA_ASSOCIATION_MINORTYPENUM = 783;

        // Ticket #72854
        public const long SA_DOCBLOCK_MINORTYPENUM = 4; // Int: 4
        public const long SA_DATASTORE_MINORTYPENUM = 1152; // Int: 1152
        public const long SA_RECTANGLE_MINORTYPENUM = 2; // Int: 2
        public const long SA_TEXT_MINORTYPE = 1;
        public const long SA_EVENTDEFINITION_MINORTYPENUM = 602;  // Int: 602
        //End 72854

        public const int SA_DIAGRAM_BPMN_ID = 142;
        /// <summary>
        /// Must equal the Type element in SupportedOfflineEncyclopedia, which pairs the same name
        /// with minor type 142.
        /// </summary>
        public const string SA_DIAGRAM_BPMN_NAME = "Business Process";
        public const string SA_DIAGRAM_BPMN_SIMPLE_DIAGRAMMING_TYPE = "Simple";
        public const string SA_DIAGRAM_BPMN_DIAGRAMMING_TYPE = "DiagrammingMode";

        /// <summary>
        /// Upper-case symbol subtype keywords; string comparison is ordinal and case-sensitive
        /// unless a caller asks otherwise.
        /// </summary>
        public const string SA_SYMBOL_GATEWAY_XOR = "XOR";
        public const string SA_SYMBOL_GATEWAY_AND = "AND";
        public const string SA_SYMBOL_EVENT_MESSAGE = "MESSAGE";
        public const string SA_SYMBOL_EVENT_TERMINATE = "TERMINATE";
        public const string SA_SYMBOL_EVENT_TIMER = "TIMER";
        public const string SA_SYMBOL_PROCESS_USER = "USER";
        public const string SA_SYMBOL_PROCESS_SERVICE = "SERVICE";

        public const string SA_BPMN_DIAGRAMMING_TITLE = "BPMN Diagramming Mode";
        public const string SA_BPMN_DIAGRAMMING_SIMPLE = "Simple";
        public const string SA_BPMN_DIAGRAMMING_DESCRIPTIVE = "Descriptive";
        public const string SA_BPMN_DIAGRAMMING_ANALYTIC = "Analytical";
        public const string SA_DIAGRAM_OTHER_NAME = "Other Diagram";

        /// <summary>
        /// Fixed English texts for connector validation; unlike text fetched through LoadString
        /// they do not vary with the user interface culture.
        /// </summary>
        public const string SA_TEXT_NOTVALIDCONNECTION = "The connector should be connected to shapes at both ends";
        public const string SA_ASSOCIATION_DATASTOREBOTHENDS = "Association connector cannnot be connected between two datastore shapes";
        public const string SA_ASSOCIATION_EVENTBOTHENDS = "Association connector cannnot be connected between two event shapes";
        public const string SA_ASSOCIATION_PROCESSEVENT = "Association connector cannnot be connected between process and event shapes";
        public const string SA_ASSOCIATION_DATASTOREOBJECT = "Association connector cannnot be connected between datastore and dataobject shapes";
        public const string SA_ASSOCIATION_DATAOBJECT = "Association connector cannnot be connected between two dataobject shapes";
        public const string SA_ASSOCIATION_EVENTDATASTOREOBJECT = "Association connector cannnot be connected between datastore and event shapes";
        /// <summary>
        /// The %0, %1 and %2 markers are not composite format items, so String.Format leaves them
        /// untouched; they must be replaced by text, for example "%0" with "Association", "%1" with
        /// "process" and "%2" with "event".
        /// </summary>
        public const string SA_CONNECTIVITY_ERROR = "%0 connector cannnot be connected between %1 and %2 shapes";

        // User messages
        public const string MESSAGE_ONLY_BPMN_DIAGRAMS_EDITABLE = "Only diagram(s) of BPMN type can be edited.";
        /// <summary>
        /// Constant user messages shown in dialogs. Those containing "\n" break the dialog text at
        /// that point.
        /// </summary>
        public const string MESSAGE_RESOLVE_ERRORS_BEFORE_SAVE = "Diagram cannot be saved to System Architect, unless all the errors are resolved.";
        public const string MESSAGE_RESOLVE_ERRORS_BEFORE_EXPORTXML = "Diagram XML cannot be exported unless all the errors are resolved.";
        public const string MESSAGE_SA_ONLINE = "A System Architect encyclopedia is open for use.";
        public const string MESSAGE_SA_OFFLINE = "A local encyclopedia folder is open for use.";
        public const string MESSAGE_NO_ACTIVE_DOC = "There is no active document opened.";
        public const string MESSAGE_DIAGRAM_SAVED_TO_UNASSIGNED = "No encyclopedia is opened! Diagram will be saved to the Unassigned Encyclopedia folder.";
        public const string MESSSAGE_NO_CONNECTION_DIAGRAM_SAVE_LOCALLY = "Diagram will be saved to local encyclopedia folder currently open for use.";
        public const string MESSAGE_DIAGRAM_TYPE_NOT_SUPPORTED = "Diagram type is not supported for editing.";
        public const string MESSSAGE_WRONG_ENCYCLOPEDIA = "The currently opened document(s) belongs to a different encyclopedia. Please load the correct encyclopedia or close the document(s).";
        public const string MESSAGE_FAILED_TO_GET_DEF_LIST = "Failed to get the list of definitions from the System Architect encyclopedia.";
        public const string MESSAGE_FAILED_TO_GET_DIAGRAM = "Failed to read the diagram from the System Architect encyclopedia.";
        public const string MESSAGE_FAILED_TO_GET_DIAG_LIST = "Failed to get the list of diagrams from the System Architect encyclopedia.";
        public const string MESSAGE_DIAGRAM_MISSING = "This diagram was not read from System Architect encyclopedia earlier. Please connect to System Architect to read the diagram.";
        public const string MESSSAGE_SELECT_ENCYCLOPEDIA = "Please select the encyclopedia to be loaded.";
        public const string MESSSAGE_SELECT_REMOVE_ENCYCLOPEDIA = "Please select the encyclopedia to be removed.";
        public const string MESSSAGE_CANNOT_REMOVE_UNASSIGNENCYCLOPEDIA = "Unassigned Encyclopedia cannot be removed.";
        public const string PROCESS_INTEGRATOR = "SA Process Integrator";
        public const string MESSAGE_NO_ACTIVE_ENCY = "Please load the encyclopedia to be browsed.";
        public const string MESSAGE_DEFINITION_CHECK = "The following definition(s) exist in System Architect. Do you want to reuse the System Architect Definition here?";
        public const string MESSAGE_DEFINITION_RENAME = "The following definition(s) should be renamed in System Architect.";
        public const string MESSAGE_DIAGRAM_LENGTH = "The length of the diagram name should not exceed 80 characters.";
        public const string MESSAGE_SYMBOL_LENGTH = "The length of the symbol name should not exceed 80 characters.";
        public const string MESSAGE_LICENSE = "SA Process Integrator is not licensed to run.";
        public const string MESSAGE_FEATURE_NAME = "SA-PROCESS-INTEGRATOR";
        public const string MESSAGE_VERSION = "NO LONGER USED";
        public const string MESSAGE_LICENSE_EVALUATION = "The evaluation period expired.";
        public const string MESSAGE_LICENSE_SERVER_ERRORCODE = "The License Server returned error code.";
        public const string MESSAGE_DIAGRAM_NAME = "Diagram name cannot be empty.";
        public const string MESSAGE_DIAGRAM_BEGINWHITESPACE = "Diagram name should not start with whitespace characters.";
        public const string MESSAGE_DIAGRAM_ENDWHITESPACE = "Diagram name should not end with whitespace characters.";
        public const string MESSAGE_DEFINITION_NAME_EMPTY = "Definition will not be saved for symbol(s) whose name is empty in System Architect. Do you want to continue with the diagram Saving?";
        public const string MESSAGE_DEFINITION_NAME_EMPTY_SOLUTION = "Please name the symbol(s) whose name are empty.";
        public const string MESSSAGE_CONNECTION_DELETION = "New Connection Row cannot be deleted.";
        public const string MESSSAGE_CONNECTIONNAME_NOTUNIQUE = "Connection Names are not unique.";
        public const string MESSSAGE_DIAGRAMNAME_OFFLINE_CLASH = "Diagram with the same name already exists in SA. Please rename the diagram and save.";
        public const string MESSSAGE_DIAGRAM_SA_OVERWRITE = "Diagram was opened from SA. Do you wish to save these changes back to SA?";
        public const string MESSSAGE_RENAME_DIAGRAM = "Diagram should be renamed.";
        public const string MESSAGE_DEFN_RETRIEVE_FAILED = "Failed to read the definition for the list(s) mentioned below from System Architect.";
        public const string MESSAGE_SASERVER_CONFIGURATION_MISSING = "SA Process Integrator Server needs to be configured.";
        public const string MESSAGE_SA_CANNOTBECLOSED = "System Architect cannot be closed on the SA server.";
        public const string MESSAGE_CONFIGURATIONFILE_MISSING = "Configuration file containing SA Server credentials is missing.";
        public const string MESSAGE_CONNECTION_FAILED = "Connection to SA server failed.";
        public const string MESSAGE_SERVICE_SERVER_NOTRUNNING = "No connection could be made because the target machine actively refused it.\n This could happen if SA Process Integrator server is down or a firewall is blocking access.";
        public const string MESSAGE_FAILED_TO_GET_WMF = "Failed to get the diagram WMF file from the System Architect encyclopedia.";
        public const string MESSAGE_FAILED_TO_GET_SVG = "Failed to get the diagram SVG file from the System Architect encyclopedia.";
        public const string MESSAGE_FAILED_TO_WMF_NOTEXISTS = "The WMF file for this diagram does not exist in the System Architect encyclopedia.";
        public const string MESSAGE_FAILED_TO_SVG_NOTEXISTS = "The SVG file for this diagram does not exist in the System Architect encyclopedia.";
        public const string MESSAGE_FAILED_TO_WMF_LOCAL_NOTEXISTS = "The WMF file for this diagram does not exist in the local encyclopedia folder.";
        public const string MESSAGE_FAILED_TO_SVG_LOCAL_NOTEXISTS = "The SVG file for this diagram does not exist in the local encyclopedia folder.";
        public const string MESSAGE_SA_NOTAVIALABLE = "The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.";
        public const string MESSAGE_SASERVER_Value_MISSING = "SA Server address value field is empty in SA Connection tab.";
        public const string MESSAGE_SAPORT_Value_MISSING = "SA Server port number value field is empty in SA Connection tab.";
        public const string MESSAGE_SASERVER_SAPORT_Value_MISSING = "SA Server port number and SA Server address value fields are empty in SA Connection tab.";
        public const string MESSAGE_SADIAGRAM_EDIT_MESSAGE = "Diagram was last modified in System Architect. Any changes might affect the System Architect user when they edit the diagram.";
        public const string MESSAGE_SADIAGRAM_NEWCHECKOUT_EDIT_MESSAGE = "New diagram created in SA could not be checked out from SA and therefore the diagram could not be saved.";
        public const string MESSAGE_SA_VISIODESIGNER_REGISTRY_KEY_MISSING = "Registry key is not configured properly for SA Process Integrator. Please contact your System Administrator.";
        public const string MESSAGE_SA_VISIODESIGNER_OFFLINE_PATH_EMPTY = "Offline folder path for SA Process Integrator is empty.\nPlease specify offline folder path in order to work with SA Process Integrator.";
        public const string MESSAGE_SADEFINITION_XMLFILE_Value_MISSING = "Definition XML File is empty in Definition location tab.";
        public const string MESSAGE_SYMBOLPASTED_BEYOND_BOUNDARY = "Symbol(s) listed below when pasted go beyond the page boundary and therefore cannot be pasted.";
        public const string MESSAGE_DIAGRAMNAME_SPECIAL_CHARACTERS = "The diagram has been imported successfully. But there are special characters in the diagram name, and hence the file has not been saved. You can save the file from the Visio menu.";
        public const string MESSAGE_DIAGRAMNAME_SPECIAL_CHARACTERS_NONIMPORT = "The diagram cannot be opened for editing since there are special characters in the diagram name";
        public const string MESSAGE_DIAGRAMNAME_SPECIAL_CHARACTERS_CANNOTVIEW = "The diagram cannot be opened since there are special characters in the diagram name";
        /// <summary>
        /// The seven about-box lines read as one paragraph when joined in order; the trailing
        /// spaces on most lines supply the word gaps at each join.
        /// </summary>
        public const string MESSAGE_ABOUTBOX_IBM_LINE1 = "© Copyright IBM Corporation 1986, 2011. All Rights Reserved. IBM, the IBM logo, ";
        public const string MESSAGE_ABOUTBOX_IBM_LINE2 = "ibm.com, Rational, System Architect, are trademarks or registered trademarks of ";
        public const string MESSAGE_ABOUTBOX_IBM_LINE3 = "International Business Machines Corporation in the United States, other countries,";
        public const string MESSAGE_ABOUTBOX_IBM_LINE4 = "or both. Other product and service names might be trademarks of IBM or other";
        public const string MESSAGE_ABOUTBOX_IBM_LINE5 = "companies. A current list of IBM trademarks is available on the Web at ";
        public const string MESSAGE_ABOUTBOX_IBM_LINE6 = "www.ibm.com/legal/copytrade.shtml. U.S. Government Users Restricted Rights:  Use, ";
        public const string MESSAGE_ABOUTBOX_IBM_LINE7 = "duplication or disclosure restricted by GSA ADP Schedule Contract with IBM Corp. ";
        public const string MESSAGE_STUPID_MESSAGE = "Unknown message";

        private static System.Resources.ResourceManager theResourceManager
           = new System.Resources.ResourceManager("Resources", System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Returns the folder of the executing assembly with a trailing separator guaranteed, so a
        /// file name can be appended directly: a location of C:\Addin\Designer.dll gives
        /// "C:\Addin\".
        /// </summary>
        internal static string AppPath()
        {
            string strPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string str = System.IO.Path.GetDirectoryName(strPath);
            if (!str.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                str += System.IO.Path.DirectorySeparatorChar.ToString();
            }
            return str;
        }

        /// <summary>
        /// Unlike the three-argument overload, this one displays nothing; it returns at once for a
        /// ThreadAbortException and ends the same way for every other exception.
        /// </summary>
        internal static void HandleError(Exception ex)
        {
            //SA70028
            if (ex.GetType() == typeof(System.Threading.ThreadAbortException))
            {
                     return;
            }
        }
        
        /// <summary>
        /// Ignores ThreadAbortException, which the runtime raises again at the end of any catch
        /// block that handles it; the type test is exact, so only that class matches. For every
        /// other exception a modal form shows the caption, the message and ex.ToString(), which
        /// includes the stack trace. A null ex throws at GetType.
        /// </summary>
        internal static void HandleError(string caption, string userMessage, Exception ex)
        {
            //SA70028
            if (ex.GetType() == typeof(System.Threading.ThreadAbortException))
            {
                return;
            }
            // The using block disposes the form once ShowDialog returns, since a form shown
            // modally is not disposed when it closes.
            using (ExceptionForm theExceptionForm = new ExceptionForm(false, caption, userMessage, ex.ToString()))
            {
                theExceptionForm.ShowDialog();
            }
        }

        /// <summary>
        /// visExistsAnywhere counts a cell that is inherited from a master or style as well as a
        /// local one. The short returned by the interop call is non-zero when the cell exists, and
        /// Convert.ToBoolean maps that to true.
        /// </summary>
        internal static bool CellExists(Shape visioShape, string cellName)
        {
            return Convert.ToBoolean(visioShape.get_CellExistsU(cellName, (short)VisExistsFlags.visExistsAnywhere));
        }

        // Refer Cell Attribute utilities 
        internal static bool IsNumeric(object ObjectToTest)
        {
            // Null is rejected before ToString is called. Otherwise the trimmed text is parsed
            // with NumberStyles.Any in the current culture, which accepts signs, thousands
            // separators, exponents, parentheses and currency symbols.
            if (ObjectToTest == null)
            {
                return false;
            }
            double returnNum;
            // Under en-US, " 1,234.5 " and "$5" both count as numeric and "abc" does not; under
            // de-DE, "1,5" parses as one and a half.
            return double.TryParse(ObjectToTest.ToString().Trim(), System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.CurrentCulture, out returnNum);
        }


        //Static string variables to store the tmp file Name
        static string sTempFile;
        //Static string Array to store the tmp files name
        static ArrayList arrSTmpFile;

        /// <summary>
        /// Only an AlertResponse of 0 leads to the message box; a non-zero value from Visio means
        /// alerts are being answered automatically, and the message is then dropped without any
        /// other trace.
        /// </summary>
        public static void DisplayException(int alertResponse, string exceptionMessage)
        {
            string appName = LoadString("AddInName");

            if (alertResponse == 0)
            {
                System.Windows.Forms.MessageBox.Show(exceptionMessage,
                    appName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }


        /// <summary>
        /// Takes the full path of the assembly's first module and keeps everything up to and
        /// including the last backslash.
        /// </summary>
        public static string SAPathFromAddin
        {
            get
            {
                string currentPath = "";
                //Getting the current assembly file name with file path.
                Module module = System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0];
                //get path from the module.
                currentPath = module.FullyQualifiedName;
                // "C:\Addin\Designer.dll" yields "C:\Addin\"; a path with no backslash gives
                // LastIndexOf -1, so Substring(0, 0) returns an empty string.
                currentPath = currentPath.Substring(0, currentPath.LastIndexOf("\\") + 1);
                return currentPath;
            }
        }

        /// <summary>
        /// The Documents indexer throws a COMException when no open document has that name; the
        /// catch turns that into null, so null means either a null argument or a document that is
        /// not open.
        /// </summary>
        public static Document GetDocumentItem(Documents theDocuments, string documentName)
        {
            if (documentName == null || theDocuments == null)
            {
                return null;
            }

            try
            {
                return theDocuments[documentName];
            }
            catch (COMException)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks the master up by its universal name. A missing Masters collection is raised as a
        /// COMException on purpose so the same catch handles it, and every failure yields null.
        /// </summary>
        public static Master GetMasterItem(Document currentDocument, string masterNameU)
        {
            if (currentDocument == null || masterNameU == null)
            {
                return null;
            }

            try
            {
                if (currentDocument.Masters == null)
                {
                    throw new COMException("NoMasters");
                }
                return currentDocument.Masters.get_ItemU(masterNameU);
            }
            catch (COMException)
            {
                return null;
            }
        }

         /// <summary>
         /// The id is handed to the Visio Shapes indexer unchanged, so it may be an index or a
         /// name; an unknown id raises a COMException, which becomes null.
         /// </summary>
         public static Shape GetShapeItem(Shapes shapesInPage, object id)
        {
            if (shapesInPage == null)
            {
                return null;
            }
            try
            {
                return shapesInPage.get_Item(id);
            }
            catch (COMException)
            {
                return null;
            }
        }
        
   

        /// <summary>
        /// Returns a stencil that is already open, otherwise opens it; null is returned when the
        /// Documents collection or its Application is missing, or when opening fails.
        /// </summary>
        public static Document GetStencil(Documents applicationDocuments, string stencilName)
        {
            Document stencil = null;
            if (applicationDocuments == null || applicationDocuments.Application == null)
            {
                return null;
            }

            try
            {
                stencil = GetDocumentItem(applicationDocuments, stencilName);

                // Not among the open documents, so it is opened read-only and docked in the
                // drawing window.
                if (stencil == null)
                {
                    //Open the document docked in read only mode.
                    stencil = applicationDocuments.OpenEx(stencilName, (short)(VisOpenSaveArgs.visOpenRO | VisOpenSaveArgs.visOpenDocked));
                }  
            }
            catch (COMException)
            {
                // A failed open leaves stencil null; the message goes through DisplayException and
                // therefore appears only when Visio's AlertResponse is 0.
                string strMessage = "Stencil not found: " + "\r\n" + stencilName;
                Utilities.DisplayException(applicationDocuments.Application.AlertResponse, strMessage);
            }
            return stencil;
        }


        /// <summary>
        /// Looks the name up in the project's generated resources for the current UI culture,
        /// falling back to neutral resources; a name that is absent from every set returns null.
        /// </summary>
        public static string LoadString(string resourceName)
        {
            return SADesigner.Properties.Resources.ResourceManager.GetString(resourceName,
                System.Globalization.CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Converts int to hex.
        /// </summary>
        /// <param name="number">The int value to convert to hex string.</param>
        /// <returns>The hex string corresponding to the int value.</returns>
        public static string IntToHex(int number)
        {
            //Added code for Visio 12 changes.
            string value = String.Format("{0:x}", number);
            // Lower-case hex digits after an upper-case "0X": 255 gives "0Xff", and -1 gives
            // "0Xffffffff" because a negative int is shown in two's complement.
            return "0X" + value;
        }

        /// <summary>
        /// Converts hex string to int.
        /// </summary>
        /// <param name="hexString">The hex string to convert to int.</param>
        /// <returns>The int corresponding to the hex string.</returns>
        public static int HexToInt(string hexString)
        {
            // Expects bare hex digits, optionally surrounded by whitespace: "ff" gives 255 and
            // "ffffffff" gives -1. A leading "0X", as IntToHex produces, makes int.Parse throw
            // FormatException, and so do null and text with no digits.
            return int.Parse(hexString, NumberStyles.HexNumber, null);
        }

        /// <summary>
        /// The interop framework expects a visio formula. So, an input string is 
        /// converted to a visio formula by padding it with double quotes and by replacing
        /// occurrences of double quotes in the input string with two consecutive double quotes.
        /// </summary>
        public static string StringToFormulaForString(string input)
        {
            // Given say "hi", the result is "say ""hi""" with an outer quote at each end, because
            // every quote inside doubles to NoFormula before the wrapping quotes are added.
            string formulaForString = "";
            if (input == null)
            {
                return null;
            }

            //Replace double quotes in the string with two consecutive double quotes if there is any.
            formulaForString = input.Replace("\"", NoFormula);

            //Add closing and beginning double quotes to the formula.
            formulaForString = "\"" + formulaForString + "\"";

            //Return the formula.
            return formulaForString;
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty .tmp file in the user's temp folder and returns
        /// its full path. The path becomes the current name served by GetTempFileName and is also
        /// remembered in the shared list, created on first use, which RemoveTempFile later walks.
        /// </summary>
        public static void InitializeTempFile()
        {
            //Set the bool flag to false
            bool addTempFileToCollection = false;
            //Creates the temp file name.
            sTempFile = Path.GetTempFileName();

            // The same path is recorded only once, so repeated calls that return a reused name do
            // not make RemoveTempFile visit it twice.
            if (arrSTmpFile != null)
            {
                //Check whether the temp file exests already in the array.
                //If it does not exists in the Array then add it into the collection
                if (arrSTmpFile.IndexOf(sTempFile) < 0)
                {
                    //previously removed files have been removed from memory now
                    //add the new temp file name into the collection.
                    addTempFileToCollection = true;
                }
            }
            else
            {
                arrSTmpFile = new ArrayList();
                addTempFileToCollection = true;
            }

            if (addTempFileToCollection)
            {
                arrSTmpFile.Add(sTempFile);
            }
        }

        /// <summary>
        /// Returns the path set by the most recent InitializeTempFile, or null if that method has
        /// not yet run.
        /// </summary>
        public static string GetTempFileName()
        {
            return sTempFile;
        }

        /// <summary>
        /// For each recorded path the deletes target files of the same bare name in the path's own
        /// folder. File.Delete on a missing file does nothing; any other
        /// error, or a list that was never created, ends the loop in the catch, leaving later
        /// entries untouched. The list is never cleared, so later calls visit the same names again.
        /// </summary>
        public static void RemoveTempFile()
        {
            //delete the temp.vsd & temp.tmp files what is created at
            //SADesigner_ApplicationEvents_Event_DocumentCreated
            try
            {
                string tempFile;
                foreach (string strTempFile in arrSTmpFile)
                {
                    // For C:\Temp\tmp3A7F.tmp the bare name is "tmp3A7F", so the deletes target, in C:\Temp,
                    // "tmp3A7F.tmp", "tmp3A7F.wmf" and, after "tmp" becomes "vsd", "vsd3A7F.vsd".
                    string tempFolder = Path.GetDirectoryName(strTempFile);
                    tempFile = Path.GetFileNameWithoutExtension(strTempFile);
                    File.Delete(Path.Combine(tempFolder, tempFile + ".tmp"));
                    File.Delete(Path.Combine(tempFolder, tempFile + ".wmf"));
                    //Deleting Vsd file that is previously created for wmf to Image
                    File.Delete(Path.Combine(tempFolder, tempFile.Replace("tmp", "vsd") + ".vsd"));
                }
            }
            catch (Exception)
            {
                //InOut failure as temp files are already deleted, So ignore this exception//SA70307
            }
        }

        /// <summary>
        /// SAVisioDesigner Enhancement: New Feature - Option to Export, Import xml instance of a diagram 
        /// </summary>
        private static bool bAllowXMLExportImport = false;
        /// <summary>
        /// Every read recomputes the flag and stores it in the field, so a value assigned through
        /// the setter lasts only until the next read; because EnableXMLExport returns true, reads
        /// always give true.
        /// </summary>
        public static bool AllowXMLExportImport
        {
            get
            {
                bAllowXMLExportImport= EnableXMLExport();
                return bAllowXMLExportImport;
            }
            set
            {
                bAllowXMLExportImport = value;
            }
        }

        private static bool EnableXMLExport()
        {
            try
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// To enable Online Mode capability
        /// Returns the status of the SAPIOnlineConfigFile key
        /// </summary>
        private static bool bAllowSAPIOnlineMode = false;
        /// <summary>
        /// Each read reopens the registry key and parses the settings file again through
        /// EnableSAPIOnlineMode, so a changed file takes effect on the next read, and a value set
        /// here is replaced by that read.
        /// </summary>
        public static bool AllowSAPIOnlineMode
        {
            get
            {
                bAllowSAPIOnlineMode = EnableSAPIOnlineMode();
                return bAllowSAPIOnlineMode;
            }
            set
            {
                bAllowSAPIOnlineMode = value;
            }
        }

        //ticket 73576
        private static bool bVisioLineRouting = false;
        /// <summary>
        /// Same pattern as the other switches: the getter reads the VisioLineRouting node each time
        /// and overwrites whatever the setter stored.
        /// </summary>
        public static bool VisioLineRouting
        {
            get
            {
                bVisioLineRouting = CheckVisioLineRoutingEnabled();
                return bVisioLineRouting;
            }
            set
            {
                bVisioLineRouting = value;
            }
        }

        //This property checks if logging is allowed for the add-in.
        //This property can be used for logging asserts and trace messages..
        private static bool bAllowSAPIAllLogging = false;
        /// <summary>
        /// Reads the LoggingAll switch on every access; callers that check it in a loop repeat the
        /// registry and file read each time.
        /// </summary>
        public static bool AllowSAPIAllLogging
        {
            get
            {
                bAllowSAPIAllLogging = EnableSAPIAllLogging();
                return bAllowSAPIAllLogging;
            }
            set
            {
                bAllowSAPIAllLogging = value;
            }
        }

        //This property checks if paste logging is allowed for the add-in.
        //This property can be used for logging paste elapsed time.
        private static bool bAllowSAPIPasteLogging = false;
        /// <summary>
        /// Reads the LoggingPaste switch on every access, with the same overwrite of any value set
        /// earlier.
        /// </summary>
        public static bool AllowSAPIPasteLogging
        {
            get
            {
                bAllowSAPIPasteLogging = EnableSAPIPasteLogging();
                return bAllowSAPIPasteLogging;
            }
            set
            {
                bAllowSAPIPasteLogging = value;
            }
        }

        //This property checks if online logging is allowed for the add-in.
        //This property can be used for logging online encyclopedia management operations.
        private static bool bAllowSAPIOnlineLogging = false;
        /// <summary>
        /// Reads the LoggingOnline switch on every access, with the same overwrite of any value set
        /// earlier.
        /// </summary>
        public static bool AllowSAPIOnlineLogging
        {
            get
            {
                bAllowSAPIOnlineLogging = EnableSAPIOnlineLogging();
                return bAllowSAPIOnlineLogging;
            }
            set
            {
                bAllowSAPIOnlineLogging = value;
            }
        }

        /// <summary>
        /// single common routine to read values from configuration xml
        /// </summary>
        /// <param name="NodeToBeSearched"></param>
        /// <returns></returns>
        private static bool CheckSAPIKeyStatus(string NodeToBeSearched)
    {
        // Reads one on/off switch: the registry home value gives a folder, the file
        // SAPIAppConfig.xml in that folder is parsed, and the Enable child of the nodes matching
        // the given XPath decides the result. A missing registry value, missing file, malformed
        // XML or missing Enable element all yield false, since every exception is caught below.
        try
        {
            string strStatus = "F";
            // CreateSubKey opens the key with write access, creating it if absent, so this never
            // returns null for an ordinary user key.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(Utilities.SADesigner_RegSubKey);
            // When the value is absent, GetValue hands back the very string.Empty instance
            // supplied as the default, and this reference comparison then ends the check with
            // false.
            if (key.GetValue(SADesignerHome_key, string.Empty, RegistryValueOptions.None) == (object)string.Empty)
            {
                key.Close();
                return false;
            }

            string SAFolderPath = key.GetValue(SADesignerHome_key, string.Empty, RegistryValueOptions.None).ToString();
            key.Close();

            // The folder and file name are joined with a backslash, so a home value of C:\PI gives
            // C:\PI\SAPIAppConfig.xml.
            if (!File.Exists(SAFolderPath + @"\" + Utilities.SAPIOnlineConfigFileName))
                return false;

            string filePath = SAFolderPath + @"\" + Utilities.SAPIOnlineConfigFileName;

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the document loads without fetching any external DTD or entity it
            // refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(File.ReadAllText(filePath));
            // The XPath is absolute, so with "/Configuration/LoggingAll" only a LoggingAll element
            // directly under the Configuration root matches; if nothing matches, the loop is
            // skipped and strStatus stays "F".
            XmlNodeList xNodeList = xmlDoc.SelectNodes(NodeToBeSearched);

            // Each match overwrites strStatus, so when several nodes match, the last one in
            // document order decides.
            foreach (XmlNode xnode in xNodeList)
            {
                // A matching node with no Enable child makes SelectSingleNode return null, and
                // reading InnerText then throws, which the catch turns into false.
                string strStatusTemp = xnode.SelectSingleNode("Enable").InnerText;
                strStatus = strStatusTemp;
            }

            // Only the exact text "T" enables a switch; "t", "True" or " T " with spaces all give
            // false, because the text is neither trimmed nor compared case-insensitively.
            if (strStatus == "T")
                return true;
            else
                return false;
        }
        catch (Exception Ex)
        {
            // Debug.WriteLine is compiled only into debug builds, so in a release build the
            // failure leaves no trace and the caller simply sees false.
            System.Diagnostics.Debug.WriteLine(Ex.Message);
            return false;
        }
    }
       
        /// <summary>
        /// Check if value in configuration xml is enabled
        /// to enable Paste Logging
        /// </summary>
        /// <returns></returns>
       private static bool EnableSAPIPasteLogging()
       {
           try
           {
                // Enabled by a file such as
                // <Configuration><LoggingPaste><Enable>T</Enable></LoggingPaste></Configuration>.
                return CheckSAPIKeyStatus("/Configuration/LoggingPaste");
           }
           catch (Exception Ex)
           {
               System.Diagnostics.Debug.WriteLine(Ex.Message);
               return false;
           }
       }

    /// <summary>
    /// Checks if value in configuration xml is enabled
    /// to enable Asserts and All other Trace messages
    /// </summary>
    private static bool EnableSAPIAllLogging()
       {
           try
           {
                   // Enabled when /Configuration/LoggingAll has an Enable child whose text is
                   // exactly T.
                   return CheckSAPIKeyStatus("/Configuration/LoggingAll");                 
           }
           catch (Exception Ex)
           {
               System.Diagnostics.Debug.WriteLine(Ex.Message);
               return false;
           }
       }

       /// <summary>
       /// Check if value in configuration xml is enabled
       /// to enable  Online Logging
       /// </summary>
       /// <returns></returns>
       private static bool EnableSAPIOnlineLogging()
       {
           try
           {
               // Enabled when /Configuration/LoggingOnline has an Enable child whose text is
               // exactly T.
               return CheckSAPIKeyStatus("/Configuration/LoggingOnline");

           }
           catch (Exception Ex)
           {
               System.Diagnostics.Debug.WriteLine(Ex.Message);
               return false;
           }
       }

        //ticket 73576
       /// <summary>
        /// This method checks if visio line routing is enabled after reading the config file
       /// </summary>
       /// <returns></returns>
       private static bool CheckVisioLineRoutingEnabled()
        {
         try
         {
            // Enabled when /Configuration/VisioLineRouting has an Enable child whose text is
            // exactly T.
            return CheckSAPIKeyStatus("/Configuration/VisioLineRouting");
         }
         catch (Exception Ex)
         {
             System.Diagnostics.Debug.WriteLine(Ex.Message); 
             return false;
         }
        }

                /// <summary>
        /// Check if Online configuration User Interface has to be displayed
        /// </summary>
        /// <returns></returns>
        private static bool EnableSAPIOnlineMode()
        {
            try
            {
                // Enabled when /Configuration/SAPIOnlineEncyManagement has an Enable child whose
                // text is exactly T.
                return CheckSAPIKeyStatus("/Configuration/SAPIOnlineEncyManagement");
            }
            catch (Exception Ex)
            {
                System.Diagnostics.Debug.WriteLine(Ex.Message);
                return false;
            }
        }

        public static bool ValidInputXML(string sXMLIn)
        {
            return true;
        }

        /// <summary>
        /// Checks Whether the diagram name string has invalid characters 
        /// </summary>
        
        public static bool CheckSplCharsInDiagName(string aDigName)
        {
            // Returns true as soon as any of / \ : ? * | < > appears: "Order/Ship" gives true and
            // "Order Ship" gives false. A double quote is not among the characters tested, and a
            // null name throws NullReferenceException.
            if (aDigName.Contains(@"/") == true || aDigName.Contains(@"\") == true || aDigName.Contains(@":")== true
                || aDigName.Contains(@"?") == true || aDigName.Contains(@"*") == true)
                return true;
            // The second group completes the set; a name without any of these eight characters
            // falls through to false.
            if (aDigName.Contains(@"|") == true || aDigName.Contains(@"<") == true || aDigName.Contains(@">") == true)
                return true;
            else
                return false;
        }
    }
}
