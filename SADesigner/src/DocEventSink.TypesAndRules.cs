/*
 * Builds and queries the sink's model of SA types, masters and symbol parentage. getTypes fills
 * the SAType table and the diagram's symbol-to-definition maps from a definition file. setMaster
 * reads those maps to give each stencil master its definition type, and getDefinitions files
 * sample definitions under the masters through the same maps, so the Document setter must call
 * them in that order. The can.../must... predicates test a shape's User cells, and two of them add
 * the parent cells through AddRequiredCells. handleShapeAdd ties these together for a new symbol:
 * it finds overlapping shapes, sorts them into possible parents and children by area and hit test,
 * relinks Children and ParentGuid on both sides, pins the shape to its smallest containing parent
 * and passes it to RuleEngineCheck.
 */
namespace SADesigner
{
using System;
using Visio = Microsoft.Office.Interop.Visio;
using System.Runtime.InteropServices;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;
using SAVisioUtils;

#region SADesigner namespaces


using SADesigner.Properties;
using System.Diagnostics;
 #endregion
    public partial class DocEventSink : Visio.IVisEventProc, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// With open true and a form already made, this only makes its anchor window visible and
        /// returns true. With open false, it closes that window if there is one and returns false.
        /// Otherwise it creates the anchor window and the explorer form, wires the form to this
        /// sink and returns true. If any step throws, it reports the error and returns false.
        /// </summary>
        public bool OpenExplorerAnchorBar(Boolean open)
        {
            if (open == true && explorerForm != null)
            {
                if (explorerForm.AnchorWindow.Visible != true)
                {
                    explorerForm.ShowAnchorBar(visioApplication);
                }
                return true;
            }

            else if (open == false)
            {
                if (explorerForm != null)
                {
                    explorerForm.AnchorWindow.Close();
                }
                return false;
            }

            bool bChanged = false;
            try
            {
                Object lPosFlags = (Visio.VisWindowStates)402653792;
                Object lWinType = Visio.VisWinTypes.visAnchorBarAddon;
                AnchorBarsUsage anchorbars = new AnchorBarsUsage();
                // The window state flags and the addon window type are passed unchanged to
                // AnchorBarsUsage.AddAnchorWindow, which creates the Visio window the form is
                // placed in.
                Visio.Window AnchorWindow = anchorbars.AddAnchorWindow(visioApplication, SADesigner.Properties.Resources.ExplorerAnchorBarTitle, lPosFlags, lWinType);

                ExplorerAnchorBarForm frm = new ExplorerAnchorBarForm();
                frm.ParentVisioApplication = visioApplication;
                frm.DocumentSink = this;
                // explorerForm is assigned before the form is attached to its window, which is why
                // the catch block has to clear it again.
                explorerForm = frm;
                anchorbars.AddFormToAnchorWindow(AnchorWindow, frm);
                // Each bar takes its merge ID from AnchorBarsUsage by its own index: 0 here and 1
                // in OpenErrorAnchorBar. Each also gets an empty merge class and its own merge
                // caption.
                AnchorWindow.MergeID = anchorbars.GetMergeID(0);
                AnchorWindow.MergeClass = "";
                AnchorWindow.MergeCaption = SADesigner.Properties.Resources.ExplorerAnchorBarMergeTitle;

                // The form keeps its anchor window, so later calls can show or close the bar
                // through explorerForm.AnchorWindow.
                explorerForm.AnchorWindow = AnchorWindow;
                bChanged = true;
            }
            catch (Exception ex)
            {
                // Clearing the half-built form means the next open call builds the bar again
                // instead of trying to show a window that was never finished.
                explorerForm = null;
                Utilities.HandleError(Resources.AddInName, ex.Message, ex);
            }
            return bChanged;
        }

        /// <summary>
        /// Follows the same three paths as OpenExplorerAnchorBar: show an existing bar, close it,
        /// or build it. The errors form also receives this sink in its constructor, and it uses
        /// merge index 1 and its own window flags.
        /// </summary>
        public bool OpenErrorAnchorBar(Boolean open)
        {
            if (open == true && errorsForm != null)
            {
                //this will ensure that the errors tab appears when navigating from the Explorer tab.
                if (errorsForm.AnchorWindow.Visible != true)
                {
                    errorsForm.ShowAnchorBar(visioApplication);
                }
                return true;
            }
            else if (open == false)
            {
                if (errorsForm != null)
                {
                    errorsForm.AnchorWindow.Close();
                }
                return false;
            }

            Visio.Window AnchorWindow;
            // The form is built outside the try block, so an exception from its constructor
            // reaches the caller rather than Utilities.HandleError.
            ErrorsAnchorBarForm frm = new ErrorsAnchorBarForm(this);
            bool bChanged = false;
            try
            {
                Object lPosFlags = (Visio.VisWindowStates)134218248;
                Object lWinType = Visio.VisWinTypes.visAnchorBarAddon;
                AnchorBarsUsage anchorbars = new AnchorBarsUsage();
                AnchorWindow = anchorbars.AddAnchorWindow(visioApplication, SADesigner.Properties.Resources.ErrorsAnchorBarTitle, lPosFlags, lWinType);

                frm.ParentVisioApplication = visioApplication;
                frm.DocumentSink = this;
                errorsForm = frm;
                anchorbars.AddFormToAnchorWindow(AnchorWindow, frm);
                AnchorWindow.MergeID = anchorbars.GetMergeID(1);
                AnchorWindow.MergeClass = "";
                AnchorWindow.MergeCaption = SADesigner.Properties.Resources.ErrorsAnchorBarMergeTitle;

                errorsForm.AnchorWindow = AnchorWindow;
                bChanged = true;
            }
            catch (Exception ex)
            {
                // This resets the form as in the explorer bar, so the next open call builds the
                // errors bar again.
                errorsForm = null;
                Utilities.HandleError(Resources.AddInName, ex.Message, ex);
            }
            return bChanged;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Reads the diagram type from the User.SADiagramType cell of the document sheet, cast from
        /// the cell's integer result. A null document, or one without that cell, gives
        /// DiagramType.Unknown. The Document setter stores the result as the diagram's minor type
        /// number, which getTypes then uses to choose symbol definitions.
        /// </summary>
        private Utilities.DiagramType getDiagramType(Visio.Document document)
        {
            Utilities.DiagramType diagramType = Utilities.DiagramType.Unknown;
            // See if info already set
            if (((document != null) && (document.DocumentSheet.get_CellExistsU("User.SADiagramType", 0) != 0)))
            {
                diagramType = (Utilities.DiagramType)(document.DocumentSheet.get_CellsU("User.SADiagramType").ResultIU);
            }
            return diagramType;
        }

        /// <summary>
        /// Loads the type tables from SADefinitionData.xml, in the folder named by the
        /// PROCESSINTEGRATOR_HOME value of a per-user registry key. When the file is missing, the
        /// tables stay as they are. The first pass puts every SAType under Class into _saTypes,
        /// keyed "major,minor". The second pass puts each SADiagramSymbolDef of this diagram's type
        /// into _saSymbolDefs by symbol type and into _saDefSymbols by definition type. Errors pass
        /// on to the Document setter.
        /// </summary>
        private void getTypes()
        {
            //fill info from SADefinitionData.xml
            try
            {
                string xmlDefinitionResourceName = "SADefinitionData.xml";
                // CreateSubKey opens the key and creates it when it is absent, so a missing key or
                // value gives an empty home folder. The file is then looked for at the root of the
                // current drive.
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Elvator\\SAProcessIntegrator");
                string processIntegratorHome = regKey.GetValue("PROCESSINTEGRATOR_HOME", string.Empty, RegistryValueOptions.None).ToString();
                string xmlDefinitionPath = processIntegratorHome + "\\" + xmlDefinitionResourceName;

                if (File.Exists(xmlDefinitionPath))
                {
                    XmlDocument doc = new XmlDocument();
                    // With a null XmlResolver, the loader does not fetch external entities or DTDs
                    // that the file refers to.
                    doc.XmlResolver = null;
                    doc.Load(xmlDefinitionPath);
                    
                    XPathNavigator xpNav = doc.CreateNavigator();

                    // Moves from the document root to the top element, so the XPath queries below
                    // are relative to that element.
                    xpNav.MoveToChild(XPathNodeType.Element);

                    XPathNavigator nav;
                    // Class//SAType matches SAType elements at any depth below the Class children
                    // of the top element.
                    XPathNodeIterator SATypeIter = xpNav.Select("Class//SAType");

                    bool doMoveNext;
                    while (SATypeIter.MoveNext())
                    {
                        nav = SATypeIter.Current.Clone();
                        int SATypeIterPosition = SATypeIter.CurrentPosition;
                        if (nav.HasAttributes)
                        {
                            SAType SATypeFound = new SAType();
                            string key = "";
                            // Read the attributes.
                            doMoveNext = nav.MoveToAttribute("SAObjMajorTypeNum", "");
                            if (doMoveNext)
                            {
                                // The value is parsed as a double and then truncated to long, so a
                                // value such as "12.7" gives 12.
                                SATypeFound.MajorTypeNum = (long)Convert.ToDouble(nav.Value);

                                doMoveNext = nav.MoveToParent();
                            }
                            doMoveNext = nav.MoveToAttribute("SAObjMinorTypeNum", "");
                            if (doMoveNext)
                            {
                                SATypeFound.MinorTypeNum = (long)Convert.ToDouble(nav.Value);
                                doMoveNext = nav.MoveToParent();
                            }
                            doMoveNext = nav.MoveToAttribute("SAObjMinorTypeName", "");
                            if (doMoveNext)
                            {
                                SATypeFound.MinorTypeName = nav.Value;
                                doMoveNext = nav.MoveToParent();
                            }
                            // For example, major 3 and minor 17 give the key "3,17", which is the
                            // form setMaster looks up. A later element with the same pair is
                            // ignored, so the first one wins.
                            key = SATypeFound.MajorTypeNum.ToString() + "," + SATypeFound.MinorTypeNum;
                            if (!_saTypes.ContainsKey(key))
                            {
                                _saTypes.Add(key, SATypeFound);
                            }

                            nav = null;
                        }
                    }

                    // Second load data for the specific diagram.
                    SATypeIter = xpNav.Select("Class//SADiagramSymbolDef[@SADiagramTypeNum='" + _saDiagram.MinorTypeNumber + "']"); 

                    while (SATypeIter.MoveNext())
                    {
                        nav = SATypeIter.Current.Clone();
                        int SATypeIterPosition = SATypeIter.CurrentPosition;
                        if (nav.HasAttributes)
                        {
                            SADiagSymDef SADiagSymDefFound = new SADiagSymDef();
                            SADiagSymDefFound.DiagramTypeNum = _saDiagram.MinorTypeNumber;
                            // Read the attributes.
                            doMoveNext = nav.MoveToAttribute("SASymbolTypeNum", "");
                            if (doMoveNext)
                            {
                                SADiagSymDefFound.SymbolTypeNum = (long)Convert.ToDouble(nav.Value);

                                doMoveNext = nav.MoveToParent();
                            }
                            doMoveNext = nav.MoveToAttribute("SADefinitionTypeNum", "");
                            if (doMoveNext)
                            {
                                SADiagSymDefFound.DefinitionTypeNum = (long)Convert.ToDouble(nav.Value);
                                doMoveNext = nav.MoveToParent();
                            }

                            // Each map keeps the first entry for a key. A symbol type listed twice
                            // keeps its first definition type, and a definition type listed twice
                            // keeps its first symbol type.
                            if (!_saSymbolDefs.ContainsKey(SADiagSymDefFound.SymbolTypeNum))
                            {
                                _saSymbolDefs.Add(SADiagSymDefFound.SymbolTypeNum, SADiagSymDefFound);
                            }
                            if (!_saDefSymbols.ContainsKey(SADiagSymDefFound.DefinitionTypeNum))
                            {
                                _saDefSymbols.Add(SADiagSymDefFound.DefinitionTypeNum, SADiagSymDefFound);
                            }
                            nav = null;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Wraps a stencil master, or a shortcut to one, in an SAMaster whose properties come from
        /// the master's shape for the given type and subtype index (-1 means the master's own).
        /// When _saSymbolDefs knows the master's minor type, the master records that definition
        /// type number, plus its name from _saTypes. Any exception drops the master silently.
        /// </summary>
        private void setMaster(Visio.Master masterInStencil, Visio.MasterShortcut masterShortcutInStencil, int typeIndex, int subTypeIndex)
        {
            try
            {
                SAMaster NewSAMaster = new SAMaster(this);
                NewSAMaster.MasterShortcut = masterShortcutInStencil;
                NewSAMaster.Master = masterInStencil;
                string Name = NewSAMaster.SetPropertiesFromShape(typeIndex, subTypeIndex);
                if (_saSymbolDefs.ContainsKey(NewSAMaster.MinorTypeNumber))
                {
                    SADiagSymDef SADiagSymDefFound = (SADiagSymDef)_saSymbolDefs[NewSAMaster.MinorTypeNumber];
                    NewSAMaster.DefinitionTypeNumber = SADiagSymDefFound.DefinitionTypeNum;
                    // Definition types are looked up in _saTypes under major type 3. For example,
                    // definition type 42 is looked up as "3,42". Without a match,
                    // DefinitionTypeName is left unset.
                    if (_saTypes.ContainsKey("3," + NewSAMaster.DefinitionTypeNumber))
                    {
                        SAType type = (SAType)_saTypes["3," + NewSAMaster.DefinitionTypeNumber];
                        NewSAMaster.DefinitionTypeName = type.MinorTypeName;
                    }
                }
                NewSAMaster.Name = Name;

                // A master is registered only when no master of the same minor type is there yet,
                // so the first call for a minor type wins. For the connector's calls, one per type
                // index, the first index that gives a minor type is the one kept. The list and the
                // table are filled together, so ListSAMasters holds exactly the registered masters
                // in registration order.
                if (!_saMasters.ContainsKey(NewSAMaster.MinorTypeNumber))
                {
                    _saMasters.Add(NewSAMaster.MinorTypeNumber, NewSAMaster);
                    ListSAMasters.Add(NewSAMaster);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads sample SADefinition elements from a file in the current directory, with a build
        /// output folder removed from that path. Each definition is filed under the master of its
        /// symbol type: definition minor type, then _saDefSymbols, then symbol type, then
        /// _saMasters, then SAMaster.SADefinitions keyed by Id. It must run after getTypes and
        /// after the stencil masters are registered. A missing file returns at once, and any error
        /// ends the read quietly while keeping the definitions already attached.
        /// </summary>
        private void getDefinitions()
        {
            //fill info from .xml
            try
            {
                string xmlDefinitionResourceName = "Defintion_Sample.xml";
                string defFileDir = Directory.GetCurrentDirectory();
                // Directory.GetCurrentDirectory depends on the host process's working directory,
                // so where the file is found depends on that directory too.
                string xmlDefinitionPath = defFileDir.Replace(@"\bin\Debug", "") + "\\" + xmlDefinitionResourceName;
                if (!File.Exists(xmlDefinitionPath))
                {
                    return;
                }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(xmlDefinitionPath);

                XPathNavigator xpNav = doc.CreateNavigator();
                xpNav.MoveToChild(XPathNodeType.Element);

                XPathNavigator nav;
                // Only SADefinition elements directly under the top element are read.
                XPathNodeIterator SADefinitionIter = xpNav.Select("SADefinition");

                bool doMoveNext;
                while (SADefinitionIter.MoveNext())
                {
                    nav = SADefinitionIter.Current.Clone();
                    int SADefinitionIterPosition = SADefinitionIter.CurrentPosition;
                    if (nav.HasAttributes)
                    {

                        SADefinition SADefinitionFounded = new SADefinition(this);
                        // Read the attributes.
                        doMoveNext = nav.MoveToAttribute("SAObjMajorTypeNum", "");
                        if (doMoveNext)
                        {
                            SADefinitionFounded.MajorTypeNumber = (long)Convert.ToDouble(nav.Value);

                            doMoveNext = nav.MoveToParent();
                        }
                        doMoveNext = nav.MoveToAttribute("SAObjMinorTypeNum", "");
                        if (doMoveNext)
                        {
                            SADefinitionFounded.MinorTypeNumber = (long)Convert.ToDouble(nav.Value);

                            doMoveNext = nav.MoveToParent();
                        }
                        doMoveNext = nav.MoveToAttribute("SAObjId", "");
                        if (doMoveNext)
                        {
                            // Underscores are removed before parsing, so an id such as "1_234"
                            // becomes 1234.
                            SADefinitionFounded.Id = (long)Convert.ToDouble(nav.Value.Replace("_", ""));

                            doMoveNext = nav.MoveToParent();
                        }
                        doMoveNext = nav.MoveToAttribute("SAObjMinorTypeName", "");
                        if (doMoveNext)
                        {
                            SADefinitionFounded.MinorTypeName = nav.Value;
                            doMoveNext = nav.MoveToParent();
                        }
                        doMoveNext = nav.MoveToAttribute("SAObjName", "");
                        if (doMoveNext)
                        {
                            SADefinitionFounded.Name = nav.Value;
                            doMoveNext = nav.MoveToParent();
                        }
                        doMoveNext = nav.MoveToAttribute("SAObjAuditId", "");
                        if (doMoveNext)
                        {
                            SADefinitionFounded.AuditId = nav.Value;
                            doMoveNext = nav.MoveToParent();
                        }
                        doMoveNext = nav.MoveToAttribute("SAObjUpdateDate", "");
                        if (doMoveNext)
                        {
                            SADefinitionFounded.UpdateDate = nav.Value;
                            doMoveNext = nav.MoveToParent();
                        }
                        doMoveNext = nav.MoveToAttribute("SAObjUpdateTime", "");
                        if (doMoveNext)
                        {
                            SADefinitionFounded.UpdateTime = nav.Value;
                            doMoveNext = nav.MoveToParent();
                        }
                        doMoveNext = nav.MoveToAttribute("SAObjFQName", "");
                        if (doMoveNext)
                        {
                            SADefinitionFounded.FQName = nav.Value;
                            doMoveNext = nav.MoveToParent();
                        }

                        // A definition is dropped when no symbol on this diagram has its type, or
                        // when that symbol has no master. When the same Id appears twice on one
                        // master, the first entry is kept.
                        if (_saDefSymbols.ContainsKey(SADefinitionFounded.MinorTypeNumber))
                        {
                            SADiagSymDef SADiagSymDefFound = (SADiagSymDef)_saDefSymbols[SADefinitionFounded.MinorTypeNumber];
                            if (_saMasters.ContainsKey(SADiagSymDefFound.SymbolTypeNum))
                            {
                                SAMaster SAMasterFound = (SAMaster)_saMasters[SADiagSymDefFound.SymbolTypeNum];
                                if (!SAMasterFound.SADefinitions.ContainsKey(SADefinitionFounded.Id))
                                {
                                    SAMasterFound.SADefinitions.Add(SADefinitionFounded.Id, SADefinitionFounded);
                                }
                            }
                        }

                        nav = null;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>What happened to a symbol, as the explorer window is told of it.</summary>
        public enum ChangeActionType
        {
            SymbolAdded,
            SymbolChanged,
            SymbolDeleted,
            SymbolMoved,
            SymbolSelected
        }

        /// <summary>
        /// A shape counts as an SA shape when it has a User.SAObjId cell, whether local or
        /// inherited. null gives false. Each predicate below checks this first.
        /// </summary>
        public bool IsValidShape(Visio.Shape shpIn)
        {
            if (shpIn == null)
            {
                return false;
            }
            else if (shpIn.get_CellExists("User.SAObjId", (short)Visio.VisExistsFlags.visExistsAnywhere) != 0) 
            {
                return true;
            }
            else 
            {
                return false;
            }
        }

            /// <summary>
            /// Returns true only for an SA shape whose master's Name is "Dynamic connector". A
            /// shape without a master is never a connector.
            /// </summary>
            public bool IsConnectorShape(Visio.Shape shpIn)
        {
            if (false == IsValidShape(shpIn))
            {
                return false;
            }

            if (shpIn == null)
            {
                return false;
            }
            else if (shpIn.Master == null)
            {
                return false;
            }
            else if (shpIn.Master.Name == "Dynamic connector")
            {
                return true;
            }
            else 
            {
                return false;
            }
        }

        /// <summary>
        /// An SA shape that already has User.SARelIdEmbeddedIn can be embedded. Otherwise
        /// AddRequiredCells decides, using the shape's minor type, and also adds the cells it lists
        /// when the type allows nesting, so this check can change the shape.
        /// </summary>
        public bool canBeEmbedded(Visio.Shape shpIn)
        {
            if (false == IsValidShape(shpIn))
            {
                return false;
            }

            if (shpIn == null)
            {
                return false;
            }

            if (shpIn.get_CellExists("User.SARelIdEmbeddedIn", (short)Visio.VisExistsFlags.visExistsAnywhere) != 0)
            {
                return true;
            }
            else 
            {
                // The minor type is read as an integer result. For example, a pool's minor type
                // makes AddRequiredCells return false and leaves the shape unchanged.
                Int64 minorTypeNum = (Int64)(shpIn.get_Cells("User.SAMinorTypeNum")).ResultIU;
                return AddRequiredCells(minorTypeNum, shpIn);
            }
        }

        /// <summary>
        /// Only an SA shape that carries User.SARelIdEmbeds may hold other shapes. Unlike
        /// canBeEmbedded, this check never adds cells.
        /// </summary>
        public bool canEmbed(Visio.Shape shpIn)
        {
            if (false == IsValidShape(shpIn))
            {
                return false;
            }

            if (shpIn == null)
            {
                return false;
            }

            if (shpIn.get_CellExists("User.SARelIdEmbeds",(short) Visio.VisExistsFlags.visExistsAnywhere) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as canBeEmbedded but tests User.ParentShapeId. On a shape that
        /// lacks the cell, AddRequiredCells both gives the answer and adds the cells, so later
        /// reads of User.ParentShapeId in handleShapeAdd find it.
        /// </summary>
        public bool canHaveParent(Visio.Shape shpIn)
        {
            if (false == IsValidShape(shpIn))
            {
                return false;
            }

            if (shpIn == null)
            {
                return false;
            }

            if (shpIn.get_CellExists("User.ParentShapeId", (short)Visio.VisExistsFlags.visExistsAnywhere) != 0)
            {
                return true;
            }
            else
            {
                return AddRequiredCells((Int64)(shpIn.get_Cells("User.SAMinorTypeNum")).ResultIU, shpIn);
            }
        }

        /// <summary>
        /// Returns true only for a shape that has User.ParentShapeId and whose minor type equals
        /// Utilities.SA_LANE_MINORTYPENUM. It never adds cells, so a lane shape that has not yet
        /// been given the cell returns false.
        /// </summary>
        public bool mustHaveParent(Visio.Shape shpIn)
        {
            if (false == IsValidShape(shpIn))
            {
                return false;
            }

            if (shpIn == null)
            {
                return false;
            }

            if (shpIn.get_CellExists("User.ParentShapeId", (short)Visio.VisExistsFlags.visExistsAnywhere) != 0)
            { 
                if (shpIn.get_Cells("User.SAMinorTypeNum").ResultIU == Utilities.SA_LANE_MINORTYPENUM)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only for an SA shape that carries the User.SARelIdStart cell. Nothing is
        /// added to the shape.
        /// </summary>
        public bool canBeStart(Visio.Shape shpIn)
        {
            if (false == IsValidShape(shpIn))
            {
                return false;
            }
            if (shpIn == null)  
            {
                return false;
            }

            if (shpIn.get_CellExists("User.SARelIdStart", (short)Visio.VisExistsFlags.visExistsAnywhere) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only for an SA shape that carries the User.SARelIdEnd cell. Nothing is
        /// added to the shape.
        /// </summary>
        public bool canBeEnd(Visio.Shape shpIn)
        {
            if (false == IsValidShape(shpIn))
            {
                return false;
            }

            if (shpIn == null)
            {
                return false;
            }

            if (shpIn.get_CellExists("User.SARelIdEnd", (short)Visio.VisExistsFlags.visExistsAnywhere) != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets User.ParentShapeId to an empty string formula when the shape can have a parent and
        /// the cell is not already empty. canHaveParent may first add the cell to the shape.
        /// </summary>
        public void SetEmptyParentage(SASymbol aNewSymbol)
        {
            Visio.Shape aNewShape = aNewSymbol.Shape;

            if (canHaveParent(aNewShape))
            {
                if (aNewShape.get_Cells("User.ParentShapeId").get_ResultStr("") != "")
                {
                    // suspendEvents is set only around the write, so the handlers do not queue
                    // this change as a user edit.
                    suspendEvents = true;
                    aNewShape.get_Cells("User.ParentShapeId").Formula = "\"\"";
                    suspendEvents = false;
                }
            }

        }

        /// <summary>
        /// With no possible parents, an embeddable shape loses its parent and is moved out by
        /// MoveSymbolOutIfNotContained; a shape that cannot be embedded is left untouched.
        /// Otherwise the method walks possParents and, for each candidate smaller than all earlier
        /// ones, makes it the shape's parent and ties PinX and PinY to it by formula. The smallest
        /// candidate is therefore the parent left in place, and parent heights are adjusted once at
        /// the end.
        /// </summary>
        public void ArrangeSymbolAndResetParentParentage(SASymbol aNewSymbol, ref Hashtable possParents, Utilities.VisioEventType anEventType)
        {
            Visio.Shape aNewShape = aNewSymbol.Shape;
            if (aNewShape == null)
            {
                return;
            }
            if (possParents.Count == 0)
            {
                if (canBeEmbedded(aNewShape))
                {
                    SetEmptyParentage(aNewSymbol);
                    saDiagram.MoveSymbolOutIfNotContained(aNewSymbol);
                    return;
                }
            }
            else
            {
                double Parents_minAreaIU = 0.0;
                int pCount = 0;
                IDictionaryEnumerator en = possParents.GetEnumerator();
                while (en.MoveNext())
                {
                    pCount++;
                    DictionaryEntry de = (DictionaryEntry)en.Current;
                    StringValueInCell strConverter = new StringValueInCell();
                    string shapeId = (string)de.Key;
                    Visio.Shape shape = (Visio.Shape)de.Value;

                    double currShape_minAreaIU = shape.get_AreaIU(true);
                    // The first candidate always counts. For example, candidates of area 50, 20
                    // and 30, in enumeration order, set the parent to the 50 shape, then the 20
                    // shape, and skip the 30 shape. A later shape of equal area does not replace
                    // the current one.
                    if (currShape_minAreaIU < Parents_minAreaIU || pCount == 1)
                    {
                        Parents_minAreaIU = currShape_minAreaIU;
                        suspendEvents = true;
                        // Visio events are switched off and suspendEvents is set, and both are
                        // restored after the writes, so the cell writes below do not feed back
                        // into the sink's queues.
                        short eventsPoint = visioApplication.EventsEnabled;
                        visioApplication.EventsEnabled = 0;
                        if (canBeEmbedded(aNewShape))
                        {
                            // The parent cell is written, and the shape and the shapes it contains
                            // brought to the front, only when the parent actually changes. A shape
                            // that cannot be embedded is only brought to the front.
                            if (aNewShape.get_Cells("User.ParentShapeId").get_ResultStr("") != shapeId)
                            {
                                aNewSymbol.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(shapeId), true, true);
                                aNewShape.BringToFront();
                                bringContainedShapesToFront(aNewShape);
                            }
                        }
                        else
                        {
                            aNewShape.BringToFront();
                        }

                        // Each offset is the parent's pin minus the child's pin. For example, a
                        // parent PinX of 5 and a child PinX of 3.25 give 1.750, and the formula
                        // becomes the parent's NameID followed by "!PinX - 1.750". The child keeps
                        // its place and from then on moves with the parent.
                        double newShapeOldPosX = shape.get_Cells("PinX").ResultIU - aNewShape.get_Cells("PinX").ResultIU;
                        double newShapeOldPosY = shape.get_Cells("PinY").ResultIU - aNewShape.get_Cells("PinY").ResultIU;
                        // A pin formula that contains GUARD is left alone. Otherwise it is
                        // rewritten when it does not refer to the parent's pin yet, or when its
                        // result differs from the parent's pin minus the offset rounded to three
                        // decimals. A pin already set this way is therefore not rewritten.
                        if (!aNewShape.get_Cells("PinX").FormulaU.Contains("GUARD"))
                        {
                            if (!aNewShape.get_Cells("PinX").FormulaU.Contains(shape.NameU + "!PinX") || aNewShape.get_Cells("PinX").ResultIU != shape.get_Cells("PinX").ResultIU - Convert.ToDouble(newShapeOldPosX.ToString("0.000")))
                            {
                                aNewSymbol.SetShapeProperty("PinX", shape.NameID + "!PinX - " + newShapeOldPosX.ToString("0.000"), true, true);
                            }
                        }
                        if (!aNewShape.get_Cells("PinY").FormulaU.Contains("GUARD"))
                        {
                            if (!aNewShape.get_Cells("PinY").FormulaU.Contains(shape.NameU + "!PinY") || aNewShape.get_Cells("PinY").ResultIU != shape.get_Cells("PinY").ResultIU - Convert.ToDouble(newShapeOldPosY.ToString("0.000")))
                            {
                                aNewSymbol.SetShapeProperty("PinY", shape.NameID + "!PinY - " + newShapeOldPosY.ToString("0.000"), false, false);
                            }
                        }
                        visioApplication.EventsEnabled = eventsPoint;
                        suspendEvents = false;
                    }
                }
                // This runs once after all candidates have been checked, whichever parent was
                // kept.
                saDiagram.ResizeParentHeightIfNeeded(aNewSymbol, anEventType);
            }
        }

        /// <summary>
        /// Unless ArrangeParentsChildrenIfFirstLaneInPool returns true, meaning it has handled the
        /// symbol itself, this reconciles aNewSymbol.Children with possChildren. Children no longer
        /// among the candidates are removed. Each candidate that isImmediateChild accepts as a
        /// direct child, and that is not listed yet, is attached, its ParentGuid is set and its
        /// parent's height is adjusted.
        /// </summary>
        public void ArrangeChildrensAndResetParentage(SASymbol aNewSymbol, ref Hashtable possParents, ref Hashtable possChildren, Utilities.VisioEventType anEventType)
        {
            bool hasChildsBeenMoved = false;
            if (!saDiagram.ArrangeParentsChildrenIfFirstLaneInPool(aNewSymbol, possChildren, possParents, ref hasChildsBeenMoved))
            {
                // Iterating from the end keeps the indexes still to be visited valid if
                // RemoveChild shortens Children.
                for (int i = aNewSymbol.Children.Count - 1; i >= 0; i--)
                {
                    string childId = aNewSymbol.Children[i];
                    if (!possChildren.Contains(childId))
                    {
                        aNewSymbol.RemoveChild(childId);
                    }
                }

                IDictionaryEnumerator en = possChildren.GetEnumerator();
                while (en.MoveNext())
                {
                    DictionaryEntry de = (DictionaryEntry)en.Current;

                    string childId = (string)de.Key;
                    // possChildren is keyed by shape GUID, the same key SASymbols uses, so the key
                    // finds the child's symbol.
                    SASymbol aSymbol = (SASymbol)SASymbols[childId];

                    // Verify Symbol has no other parent
                    if (saDiagram.isImmediateChild(aNewSymbol, aSymbol, possChildren) && !aNewSymbol.Children.Contains(childId))
                    {
                        // The child is first detached from its former parent, if that parent is
                        // still known, so no symbol stays listed as a child of two parents.
                        if (aSymbol.ParentGuid != "")
                        {
                            SASymbol oldParent = (SASymbol)SASymbols[aSymbol.ParentGuid];
                            if (oldParent != null)
                            {
                                oldParent.RemoveChild(childId);
                            }
                        }
                        aNewSymbol.AddChild(childId);
                        aSymbol.ParentGuid = aNewSymbol.Guid;
                        bringContainedShapesToFront(aNewSymbol.Shape);
                        saDiagram.ResizeParentHeightIfNeeded(aSymbol, anEventType);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces both tables with new ones and then sorts the overlapping shapes. A possible
        /// parent must satisfy canEmbed, be larger than the new shape and contain the new shape's
        /// pin point. When the new shape satisfies canEmbed, a smaller shape whose pin point lies
        /// inside it is a possible child. Both tables are keyed by shape GUID, and shapes of equal
        /// area go in neither. A null shape returns before the tables are made, leaving them as
        /// they were passed in.
        /// </summary>
        public void IdentifyPossParentsAndChildren(SASymbol aNewSymbol, ref Visio.Selection aselectedShapes,
                                                   ref Hashtable possParents, ref Hashtable possChildren)
        {
            Visio.Shape aNewShape = aNewSymbol.Shape;
            if (aNewShape == null)
            {
                return;
            }
            possParents = new Hashtable();
            possChildren = new Hashtable();

            foreach (Visio.Shape shape in aselectedShapes)
            {
                if ((canEmbed(shape)) &&
                    (shape.get_AreaIU(true) > aNewShape.get_AreaIU(true))
                    && (shape.HitTest(aNewShape.get_Cells("PinX").ResultIU, aNewShape.get_Cells("PinY").ResultIU, 0.0) == (int)Visio.VisHitTestResults.visHitInside))
                {
                        possParents.Add(shape.get_UniqueID((int)Visio.VisUniqueIDArgs.visGetOrMakeGUID), shape);
                }
                if (canEmbed(aNewShape) && (shape.get_AreaIU(true) < aNewShape.get_AreaIU(true))
                        && (aNewShape.HitTest(shape.get_Cells("PinX").ResultIU, shape.get_Cells("PinY").ResultIU, 0.0) == (int)Visio.VisHitTestResults.visHitInside))
                {
                        possChildren.Add(shape.get_UniqueID((int)Visio.VisUniqueIDArgs.visGetOrMakeGUID), shape);
                }
            }
        }

        /// <summary>
        /// Replaces the selection with the shapes that get_SpatialNeighbors reports for the
        /// symbol's shape, passing zero for relation, flags and distance. If that call throws, the
        /// selection is left as it was passed in; handleShapeAdd passes null and treats that as
        /// having no neighbours.
        /// </summary>
        public void GetShapeSpatialRelation(SASymbol aSymbol, ref Visio.Selection aselectedShapes)
        {
            Visio.Shape aNewShape = aSymbol.Shape;
            if (aNewShape == null)
            {
                return;
            }
            Visio.VisSpatialRelationCodes relationCode = (Visio.VisSpatialRelationCodes)0;
            Visio.VisSpatialRelationFlags relationFlags = (Visio.VisSpatialRelationFlags)0;
            object Query = null;
            double Distance = 0;
            object Unit = null;
            // Zero converts to zero in any unit, so the distance passed on stays 0.
            Distance = aNewShape.Application.ConvertResult(Distance, Unit, Visio.VisUnitCodes.visInches);
            try
            {
                aselectedShapes = aNewShape.get_SpatialNeighbors((short)relationCode, Distance, (short)relationFlags, Query);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Places a newly added symbol in the containment tree, updating both the shape's cells and
        /// the symbols' links. It records the old User.ParentShapeId and finds the overlapping
        /// shapes; with none, it clears the parent. Otherwise it identifies parents and children,
        /// attaches and resizes the children, and ties the symbol to its parent. Last, for a shape
        /// that may have a parent, it moves the child link from the old parent to the new one, runs
        /// RuleEngineCheck and writes the final parent GUID back to the cell.
        /// </summary>
        public void handleShapeAdd(SASymbol aNewSymbol)
        {
            Visio.Shape aNewShape = aNewSymbol.Shape;
            Visio.Selection aselectedShapes = null;

            if (aNewShape == null) 
            {
               return;
            } 
            string oldParentID = "";
            // canHaveParent may add the cell, so the read below finds it. A shape that cannot have
            // a parent keeps an empty old parent id.
            if (canHaveParent(aNewShape))
            {
                oldParentID = aNewShape.get_Cells("User.ParentShapeId").get_ResultStr("");
            }

            GetShapeSpatialRelation(aNewSymbol, ref aselectedShapes);  //Find the list shape of the new drawing the shape thet spatually overlaps.

            Hashtable possParents = null;
            Hashtable possChildren = null;
            if (aselectedShapes == null || aselectedShapes.Count == 0)
            {
                SetEmptyParentage(aNewSymbol);
            }
            else
            {
                // During XML reads and pastes, repositioning is skipped both here and in the
                // parent step below.
                if (!IsXMLReadOperation && !canBeEmbedded(aNewShape) && !currentpasteoperation)
                {
                    foreach (Visio.Shape shape in aselectedShapes)
                    {
                        // The GUID finds the overlapping shape's symbol in _saSymbols. A shape
                        // without an SA symbol passes null to RepositionSymbolsAccordingToParent.
                        string shapeId = shape.get_UniqueID((int)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                        // Get Parent shape
                        if (shape.get_AreaIU(true) < aNewShape.get_AreaIU(true))
                        {
                            //Now call the method to shift the shape accordingly.
                            _saDiagram.RepositionSymbolsAccordingToParent(aNewSymbol, (SASymbol)_saSymbols[shapeId], Utilities.VisioEventType.ShapeAdded);
                        }
                    }
                }
                IdentifyPossParentsAndChildren(aNewSymbol, ref aselectedShapes, ref possParents, ref possChildren);

                // Set Parents if any, the upmost: aka set the lowest area
                ArrangeChildrensAndResetParentage(aNewSymbol, ref possParents, ref possChildren, Utilities.VisioEventType.ShapeAdded);

                // Resize for new children
                List<string> childList = new List<string>(aNewSymbol.Children);
                foreach (string id in childList)
                {
                    SASymbol aSymbol = (SASymbol)SASymbols[id];
                    if (aSymbol != null)
                    {
                        saDiagram.ResizeParentHeightIfNeeded(aSymbol, Utilities.VisioEventType.ShapeAdded);
                    }
                }
                // Give parent the proper dimensions.
                ArrangeSymbolAndResetParentParentage(aNewSymbol, ref possParents, Utilities.VisioEventType.ShapeAdded);
            }

            if (canHaveParent(aNewShape))
            {
                Int64 shapeMinorTypeNum = 0;
                string shapeId = aNewShape.get_UniqueID((int)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                SASymbol NewParent = null;
                SASymbol OldParent = null;
                string newParentID = aNewShape.get_Cells("User.ParentShapeId").get_ResultStr("");

                // For example, with old parent A and new parent B, A gives up this child. When old
                // and new are the same, or there was no old parent, nothing is removed.
                if (oldParentID != "" && oldParentID != newParentID) 
                {
                    OldParent = (SASymbol)_saSymbols[oldParentID];
                    if (OldParent != null && OldParent.Children.Contains(shapeId))
                    {
                        OldParent.RemoveChild(shapeId);
                    }
                }

                if (newParentID != "")
                {
                    SASymbol FoundParent = (SASymbol)_saSymbols[newParentID];
                    // shapeMinorTypeNum holds the parent's minor type, not the new shape's, and
                    // this is what RuleEngineCheck receives. It stays 0 when there is no parent.
                    shapeMinorTypeNum = FoundParent.MinorTypeNumber;
                    if (!IsXMLReadOperation && !currentpasteoperation)
                    {
                        // RepositionSymbolsAccordingToParent may return a symbol other than
                        // FoundParent, or null. A non-null result replaces the parent, and the
                        // found parent gives up the child if it held it.
                        NewParent = _saDiagram.RepositionSymbolsAccordingToParent(aNewSymbol, FoundParent, Utilities.VisioEventType.ShapeAdded);
                    }
                    else
                    {
                        NewParent = FoundParent;
                    }
                    aNewSymbol.ParentGuid = newParentID;

                    if (NewParent != null)
                    {
                        if ((FoundParent.Guid != NewParent.Guid) && (FoundParent.Children.Contains(shapeId)))
                        {
                            FoundParent.RemoveChild(shapeId);
                        }

                        aNewSymbol.ParentGuid = NewParent.Guid;
                        FoundParent = NewParent;
                        shapeMinorTypeNum = NewParent.MinorTypeNumber;
                    }


                    // The explorer window is told of a move only when the child link is new.
                    if (!FoundParent.Children.Contains(shapeId))
                    {
                        FoundParent.AddChild(shapeId);
                        if (explorerForm != null)
                        {
                            explorerForm.SymbolChange(ChangeActionType.SymbolMoved, shapeId);
                        }
                    }
                }

                RuleEngineCheck(aNewSymbol, shapeMinorTypeNum, shapeId);

                // The cell ends up holding the repositioned parent's GUID. When no parent was
                // returned, it holds the parent read from the cell, and with no parent at all it
                // holds an empty string.
                aNewSymbol.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(NewParent != null ? NewParent.Guid : newParentID), true, true);
            }
        }
        

        #endregion

    }
}
