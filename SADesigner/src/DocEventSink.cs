/*
 * Rebuilds a Visio paste with the add-in's own symbols. PopulatePasteSelection first computes a
 * target position for each selected shape and stores it in PasteItemList. When a pool or lane is
 * part of a partial selection and a clash with existing shapes is found, it moves lastyposition
 * below the lowest existing top-level shape and computes the positions again. DoDropPastedSymbol
 * later drops a fresh master instance for each selected shape at its stored position, registers it
 * in _saSymbols under its new unique id, then rewires connectors in a second pass. Items that
 * would fall past fixed page limits are skipped and listed to the user in one message.
 */
namespace SADesigner
{
using Microsoft.Office.Interop.Visio;
using System;
using System.Collections;
using System.Windows.Forms;
using Visio = Microsoft.Office.Interop.Visio;
    public partial class DocEventSink : IVisEventProc, IDisposable
    {
        /// <summary>
        /// Gives the temporary ids of new symbols. It is made once: Random objects made in quick
        /// succession take the same time-based seed and would give the same ids.
        /// </summary>
        private static readonly Random symbolIdGenerator = new Random();

        /// <summary>Method to drop the pasted symbol in Visio.</summary>
        /// <param name="app"> Parameter for Visio Application</param>
        public void DoDropPastedSymbol(Visio.Application app)
        {
            // The current selection holds the pasted copies; each one is matched to its
            // PasteItemList entry and replaced by a newly dropped master instance on page 1.
            Visio.Selection ShapeSelection = app.ActiveWindow.Selection;
            Visio.Page pge = app.ActiveWindow.Document.Pages[1];
            ArrayList addShapeList = new ArrayList();
            // Saved so the finally block can restore event firing even if a drop throws partway.
            int oldEventsEnabled = app.EventsEnabled;
            ArrayList PasteParentList = new ArrayList();
            ArrayList PasteBeginList = new ArrayList();
            ArrayList PasteEndList = new ArrayList();

            // Names of skipped symbols for the user message, and in the next list the unique ids
            // of skipped non-connectors so that connectors attached to them can be skipped as
            // well.
            ArrayList PasteOffPageList = new ArrayList();
            ArrayList TestClashOffPageList_UniqId = new ArrayList();

            double left = 0, top = 0, right = 0, bottom = 0;
            // Holds two kinds of mapping: the pasted shape to its dropped shape, and the old
            // unique id to the new unique id; the second kind is what the connector pass reads.
            Hashtable DropShapeList = new Hashtable();
            _saApplication.LogPasteMessage("Entered DoDropPastedSymbol Operation function");
            try
            {

                // An exception on any shape ends the whole loop, and the catch reports that only
                // part of the paste was done.
                foreach (Visio.Shape shape in ShapeSelection)
                {
                    SASymbol saSymbol = new SASymbol(this, _saDiagram);

                    // Nothing is dropped unless DoPasteCalculation has filled PasteItemList
                    // beforehand.
                    if (PasteItemList.Count > 0)
                    {
                        if (IsValidShape(shape))
                        {
                            double PinX = 0;
                            double PinY = 0;
                            double Height = 0;
                            double LocPinY = 0;
                            double LocPinX = 0;

                            // the duplicated shape id minor type of the original shape
                            long lOldMajorId = (long)shape.get_Cells("User.SAObjId").get_Result("");

                            // visGetOrMakeGUID assigns a GUID to a shape that has none, so this id
                            // is always a usable key.
                            string vsUniqId = shape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                            string name = "";

                            long minorType = (long)shape.get_Cells("User.SAMinorTypeNum").ResultIU;

                            // The match is made on the copied User.SAObjId; the first matching
                            // item wins. With no match, PinX, PinY and Height stay 0 and the name
                            // stays empty.
                            foreach (handleShapePaste item in PasteItemList)
                            {
                                if (item.ShapeSAId == lOldMajorId)
                                {
                                    name = item.ShapeName;
                                    // Pools and lanes are placed directly at the computed
                                    // location; other shapes are offset by their local pin.
                                    // Example: NewLocationX 10, LocXPosition 1.5, NewLocationY 40,
                                    // LocYPosition 0.75 give a pin of 11.5, 39.25.
                                    if (item.ShapeMinorType == Utilities.SA_LANE_MINORTYPENUM || item.ShapeMinorType == Utilities.SA_POOL_MINORTYPENUM)
                                    {
                                        PinX = item.NewLocationX;
                                    }
                                    else
                                    {
                                        PinX = item.NewLocationX + item.LocXPosition;
                                    }

                                    if (item.ShapeMinorType == Utilities.SA_LANE_MINORTYPENUM || item.ShapeMinorType == Utilities.SA_POOL_MINORTYPENUM)
                                    {
                                        PinY = item.NewLocationY;
                                    }
                                    else
                                    {
                                        PinY = item.NewLocationY - item.LocYPosition;
                                    }

                                    Height = item.ShapeHeight;
                                    LocPinY = item.LocYPosition;
                                    LocPinX = item.LocXPosition;
                                    saSymbol.PinX = PinX;
                                    saSymbol.PinY = PinY;
                                    saSymbol.Height = Height;
                                    saSymbol.Width = item.ShapeWidth;
                                    saSymbol.LocPinX = LocPinX;
                                    saSymbol.LocPinY = LocPinY;
                                    saSymbol.PasteXPosition = PinX;
                                    saSymbol.PasteYPosition = PinY;
                                    saSymbol.Name = item.ShapeName;
                                    saSymbol.FillColor = item.SymbolFillColor;
                                    break;
                                }
                            }


                            //	check if drop point is off page
                            if (!IsConnectorShape(shape))
                            {
                                // A non-connector is skipped when its pin or right edge (PinX +
                                // LocPinX) passes 65.0, its pin passes 60.5, or its bottom (PinY -
                                // LocPinY) goes below 0. Its unique id is kept so the connector
                                // check below can see it.
                                if ((PinX > 65.0) || saSymbol.PinX + saSymbol.LocPinX > 65.0)
                                {
                                    PasteOffPageList.Add(saSymbol.Name);

                                    TestClashOffPageList_UniqId.Add(vsUniqId);

                                    continue;
                                }
                                else if ((PinY > 60.5) || saSymbol.PinY - saSymbol.LocPinY < 0)
                                {
                                    PasteOffPageList.Add(saSymbol.Name);

                                    TestClashOffPageList_UniqId.Add(vsUniqId);

                                    continue;
                                }
                            }

                            // A connector whose start or end shape was skipped as off page is
                            // skipped too, so no connector is left pointing at a shape that was
                            // never dropped.
                            if (IsConnectorShape(shape))
                            {
                                bool bUpdateConnector = true;

                                Visio.Shape sStartShape = null, sEndShape = null;

                                getStartEndShapes(shape, ref sStartShape, ref sEndShape);

                                string sUniqIdStart = sStartShape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                                string sUniqIdEnd = sEndShape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);

                                // This only finds end shapes that come before the connector in the
                                // selection, since later shapes are not yet in the list.
                                foreach (string uniqid in TestClashOffPageList_UniqId)
                                {
                                    if ((uniqid == sUniqIdStart) || (uniqid == sUniqIdEnd))
                                    {
                                        PasteOffPageList.Add(saSymbol.Name);

                                        bUpdateConnector = false;

                                        break;
                                    }
                                }


                                if (!bUpdateConnector)
                                    continue;
                            }

                            // addShapeList is only filled here and is not read again within this
                            // method.
                            addShapeList.Add(shape); // add the shape to addShapeList

                            // SAMasters is keyed by minor type number; the master found here
                            // decides what kind of shape is dropped.
                            SAMaster saMaster = (SAMaster)this.SAMasters[minorType];

                            Visio.Master draggedMaster = saMaster.Master;

                            // Events are turned off around the drop and the resize so the add-in's
                            // own shape-added handling does not run on a half-configured shape.
                            app.Application.EventsEnabled = 0;

                            // ShpReturnGet new any created by the Drop "now created by the drop" 
                            Visio.Shape newShp = pge.Drop(draggedMaster, PinX, PinY);

                            // The connector's end ids are recorded as the old unique ids of the
                            // pasted ends; the pass after the loop translates them to new ids.
                            DropShapeList.Add(shape, newShp);

                            // group paste: create sub lists for start, parent and end shapes to use later while updating connectors
                            if (IsConnectorShape(shape)) // updating start, end and parent lists if dropped shape is connector
                            {
                                Visio.Shape sStartShape = null, sEndShape = null;

                                getStartEndShapes(shape, ref sStartShape, ref sEndShape);

                                string sUniqIdStart = sStartShape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                                string sUniqIdEnd = sEndShape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);

                                // These three lists stay index-aligned: entry i of each belongs to
                                // the same connector.
                                PasteParentList.Add(newShp);
                                PasteBeginList.Add(sUniqIdStart);
                                PasteEndList.Add(sUniqIdEnd);
                            }

                            // Text symbols keep the text that comes with their master instead of
                            // taking the item name.
                            if (minorType != Utilities.SA_TEXT_MINORTYPE)
                            {
                                newShp.Text = name;  //	copy name over to pasted shape
                            }

                            string comment = newShp.get_CellsU("Prop.Name").get_ResultStr("");

                            //	set the shape size
                            newShp.get_Cells("Height").ResultIUForce = Height;

                            // Event firing is restored here for each shape, and again in the
                            // finally block.
                            app.Application.EventsEnabled = (short)oldEventsEnabled;
                            saSymbol.pasteoperation = true;
                            saSymbol.Shape = newShp;
                            saSymbol.saMaster = saMaster;

                            if (shape.get_CellExists("User.StereotypeIdx", 0) != 0)
                            {
                                int typeIndex = (int)shape.get_Cells("User.StereotypeIdx").ResultIU;
                                saSymbol.TypeIndex = typeIndex;
                            }
                            if (shape.get_CellExists("User.ProcessCharacterIdx", 0) != 0)
                            {
                                int subTypeIndex = (int)shape.get_Cells("User.ProcessCharacterIdx").ResultIU;
                                saSymbol.SubTypeIndex = subTypeIndex;
                            }

                            // The new symbol is registered under its new unique id. The old-to-new
                            // id pair is what later lets a connector find its dropped end shapes.
                            String oldUniqId = shape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                            saSymbol.MinorTypeNumber = saMaster.MinorTypeNumber;
                            String newUniqId = newShp.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                            _saSymbols.Add(newUniqId, saSymbol);
                            DropShapeList.Add(oldUniqId, newUniqId);

                            bool isUpdateFromApplicationBuffer = false;
                            // A shape found in the application buffer gets a new negative id from
                            // -1 to -31999, since Next(1, 32000) returns 1 to 31999. The id is
                            // written into the new shape's cell; otherwise the pasted shape's own
                            // id is kept.
                            isUpdateFromApplicationBuffer = FindFromApplicationBuffer(shape);
                            if (isUpdateFromApplicationBuffer)
                            {
                                saSymbol.Id = (symbolIdGenerator.Next(1, 32000) * -1);
                                newShp.get_Cells("User.SAObjId").FormulaU = saSymbol.Id.ToString();
                            }
                            else
                            {
                                StringValueInCell cc = new StringValueInCell();
                                // cc is created here but never used afterwards.
                                saSymbol.Id = (long)shape.get_Cells("User.SAObjId").ResultIU;
                            }

                            if (shape.get_CellExists("Prop.Description", 0) != 0)
                            {
                                string description = shape.get_Cells("Prop.Description").get_ResultStr("");
                                saSymbol.Description = description;
                            }

                            if (shape.get_CellExists("Prop.GraphicComment", 0) != 0)
                            {
                                string graphicComment = shape.get_Cells("Prop.GraphicComment").FormulaU;
                                // The GraphicComment formula is split on '('; with at least three
                                // parts, the text after the second '(' up to the first '!' names
                                // the subshape whose text is the comment. For F(G(Sheet.3!X)) the
                                // subshape is Sheet.3. Data stores always read the subshape named
                                // Comment.
                                string[] commentSplitForm = graphicComment.Split('(');
                                if (commentSplitForm != null && commentSplitForm.Length >= 3)
                                {
                                    string[] commentShapeSplit = commentSplitForm[2].Split('!');
                                    if (saSymbol.MinorTypeNumber == Utilities.SA_DATASTORE_MINORTYPENUM)
                                    {
                                        saSymbol.Comment = (shape.Shapes.get_Item("Comment")).Text;
                                    }
                                    else
                                    {
                                        saSymbol.Comment = (shape.Shapes.get_Item(commentShapeSplit[0])).Text;
                                    }
                                }
                            }

                            // typeList
                            if (saMaster.TypeList != null && shape.get_CellExistsU(saMaster.TypeIndexCell, 0)
                                != 0 && saSymbol.TypeIndex != (int)shape.get_Cells(saMaster.TypeIndexCell).ResultIU)
                            {
                                // Each type and subtype index is copied from the pasted shape only
                                // when its master defines that list, the cell exists, and the
                                // value differs from the one already set.
                                saSymbol.TypeIndex = (int)shape.get_Cells(saMaster.TypeIndexCell).ResultIU;
                            }
                            //subtypelist
                            if (saMaster.SubTypeList != null && shape.get_CellExistsU(saMaster.SubTypeIndexCell, 0)
                                != 0 && saSymbol.SubTypeIndex != (int)shape.get_Cells(saMaster.SubTypeIndexCell).ResultIU)
                            {
                                saSymbol.SubTypeIndex = (int)shape.get_Cells(saMaster.SubTypeIndexCell).ResultIU;
                            }

                            if (saMaster.SubTypeList1 != null && shape.get_CellExistsU(saMaster.SubTypeIndexCell1, 0)
                                != 0 && saSymbol.SubTypeIndex1 != (int)shape.get_Cells(saMaster.SubTypeIndexCell1).ResultIU)
                            {
                                saSymbol.SubTypeIndex1 = (int)shape.get_Cells(saMaster.SubTypeIndexCell1).ResultIU;
                            }

                            if (saMaster.SubTypeList2 != null && shape.get_CellExistsU(saMaster.SubTypeIndexCell2, 0)
                                != 0 && saSymbol.SubTypeIndex2 != (int)shape.get_Cells(saMaster.SubTypeIndexCell2).ResultIU)
                            {
                                saSymbol.SubTypeIndex2 = (int)shape.get_Cells(saMaster.SubTypeIndexCell2).ResultIU;
                            }
                            // Pushes the collected properties onto the dropped shape; only
                            // non-connectors are then queued as added shapes.
                            saSymbol.SetShapeFromProperties();

                            if (!IsConnectorShape(newShp))
                            {
                                addShape_myShapeAddedQueue(newShp);
                            }
                        }
                    }
                }

                // Second pass: it runs after all drops, so every end shape that was dropped
                // already has a new unique id in DropShapeList.
                int iItemNo = 0;
                foreach (Visio.Shape sp in PasteParentList)
                {
                    // iItemNo walks PasteBeginList and PasteEndList in step with PasteParentList.
                    string begId = (string)PasteBeginList[iItemNo];
                    string endId = (string)PasteEndList[iItemNo];

                    // using ids from bufput create Ids for connector
                    string new_begId = (string)DropShapeList[begId];
                    // The old unique ids of the end shapes are turned into new ones; the
                    // connector's symbol and its end symbols are then looked up in _saSymbols by
                    // these new ids.
                    string new_endId = (string)DropShapeList[endId];

                    // add new Ids to connector
                    sp.get_Cells("User.StartShapeId").Formula = new_begId;
                    // The start and end ids are written as formulas so the connector cells refer
                    // to the dropped shapes, not to the pasted ones.
                    sp.get_Cells("User.EndShapeId").Formula = new_endId;

                    SASymbol saSymbol_connector = (SASymbol)_saSymbols[sp.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID)];
                    SASymbol saSymbol_begin = (SASymbol)_saSymbols[new_begId];
                    SASymbol saSymbol_end = (SASymbol)_saSymbols[new_endId];

                    // setup id of connector shape
                    long minorId = saSymbol_connector.MinorTypeNumber;

                    // setup type index of connector (for some reason it is not handled by properties)
                    switch (minorId)
                    {
                        // Connector type indexes are fixed per minor type: message flow 0,
                        // sequence flow 1, association 2. Other minor types keep the index they
                        // already have.
                        case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
                            {
                                saSymbol_connector.TypeIndex = 0;

                                break;
                            }
                        case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
                            {
                                saSymbol_connector.TypeIndex = 1;

                                break;
                            }
                        case Utilities.SA_ASSOCIATION_MINORTYPENUM:
                            {
                                saSymbol_connector.TypeIndex = 2;

                                break;
                            }
                    }

                    // The diagram is given the connector together with both end symbols, then the
                    // connector shape is refreshed from its properties.
                    _saDiagram.HandleConnectDroppedShape(saSymbol_connector, saSymbol_begin, saSymbol_end);
                   
                    // update the symbol on page
                    saSymbol_connector.SetShapeFromProperties();

                    iItemNo++;
                }

                // display warning messages to user if there were failed items in paste
                if (PasteOffPageList != null && PasteOffPageList.Count > 0)
                {
                    string OffPage_ItemList = string.Empty;
                    // Lists every skipped name numbered from 1, e.g. "1) Task A" and "2) Task B",
                    // in one information box after all drops are done.
                    String MessageText = "Symbol(s) listed below when pasted go beyond the page boundary and therefore cannot be pasted.\r\n";

                    int c = 1;
                    foreach (string item in PasteOffPageList)
                    {
                        OffPage_ItemList = OffPage_ItemList + c + ") " + item + "\r\n";
                        c++;
                    }

                    MessageText += OffPage_ItemList;

                    System.Windows.Forms.MessageBox.Show(MessageText, "Process Integrator",
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }

                // Visio returns BoundingBox values in the order left, bottom, right, top. So the
                // variable named top holds the bottom edge and bottom holds the top edge, and the
                // test requires a box with positive width and height.
                Visio.Selection NewlyAddedSelection = app.ActiveWindow.Selection;
                NewlyAddedSelection.BoundingBox((short)Visio.VisBoundingBoxArgs.visBBoxExtents, out left, out top, out right, out bottom);

                if ((left > 0) && (bottom > 0) && ((right - left) > 0) && ((bottom - top) > 0))
                {
                    double wintop = 0, winleft = 0, winbottom = 0, winright = 0;
                    // GetViewRect and SetViewRect use left, top, width and height. Only the top
                    // edge is replaced with lastyposition, which scrolls the view and leaves its
                    // size unchanged.
                    NewlyAddedSelection.Application.ActiveWindow.GetViewRect(out winleft, out wintop, out winright, out winbottom);
                    wintop = lastyposition;
                    NewlyAddedSelection.Application.ActiveWindow.SetViewRect(winleft, wintop, winright, winbottom);
                }
            }
            catch (Exception ex)
            {
                // Shapes dropped before the failure stay on the page; the message reports that the
                // paste is incomplete.
                System.Windows.Forms.MessageBox.Show("The paste stopped before all symbols were pasted.\r\n" + ex.Message, "Process Integrator",
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success and on failure, so event firing is never left off.
                app.Application.EventsEnabled = (short)oldEventsEnabled;
            }
        }
        
        // for Keyboard the mouse command each time the first symbol pasted will be at the center
        public void SetCenterPostionForKeyboardEvent()
        {
            // GetViewRect returns left, top, width and height. Since y grows upward, the centre is
            // left + width / 2 and top - height / 2.
            double left = 0, top = 0, width = 0, height = 0;

            visioApplication.ActiveWindow.GetViewRect(out left, out top, out width, out height);

            // Example: left 0, top 60, width 40, height 30 give a centre of 20, 45 as the next
            // paste point.
            lastxposition = left + width / 2.0;
            lastyposition = top - height / 2.0;
            currpastetype = PasteType.keyboard;
        }


        /// <summary>Method to do calculation for the pasted symbol.</summary>
        /// <param name="ShapeSelection"> Parameter for Visio Selection</param>        
        /// <param name="bIsPoolLaneInPasteSel"> Boolean Parameter for determining IsPoolLaneInPasteSel</param>
        private void DoPasteCalculation(Visio.Selection ShapeSelection, ref bool bIsPoolLaneInPasteSel)
        {
            // First pass: one handleShapePaste is made per non-null selected shape. Each is
            // positioned against the item made just before it, with a running count starting at 1
            // and the child flag false.
            handleShapePaste prev = null;
            bool bAllProcessed = false;
            int iCnt = 0;

            // An empty selection leaves PasteItemList untouched.
            if (ShapeSelection.Count <= 0)
                return;

            _saApplication.LogPasteMessage("Entered DoPasteCalculation function");

            // Items from an earlier calculation are dropped, so the list always mirrors the
            // current selection.
            PasteItemList.Clear();

            foreach (Visio.Shape item in ShapeSelection)
            {
                if (item != null)
                {
                    iCnt++;

                    handleShapePaste cur = new handleShapePaste(item,this);

                    CalculateShapePosition(ref cur, iCnt, prev, false, ref bIsPoolLaneInPasteSel);

                    prev = cur;

                    PasteItemList.Add(cur);
                }
            }

            //	process in PasteItemList item if not processed but parent is processed; an item without
            //	a parent in the list is placed from the last processed item before it
            prev = null;

            // The loop repeats until a full pass finds no unprocessed item; each pass can only
            // place items whose reference item was already processed.
            while (!bAllProcessed)
            {
                bAllProcessed = true;   // until a non processed item is found in this pass
                for (int i = 0; i < PasteItemList.Count; i++)
                {
                    if (!((handleShapePaste)PasteItemList[i]).bProcessed)
                    {
                        bAllProcessed = false; // found new non processed item in loop

                        handleShapePaste item = (handleShapePaste)PasteItemList[i];

                        // The reference is the item whose ShapeGuid equals this item's
                        // ShapeParentGuid. Without one, prev is used: the most recently processed
                        // item seen while scanning, which carries over from one pass to the next.
                        handleShapePaste pSrcParentShape = GetParentShape((handleShapePaste)PasteItemList[i]);

                        if (pSrcParentShape == null)
                            pSrcParentShape = prev;

                        if (pSrcParentShape.bProcessed)
                        {
                            // Positioned as a child, with the fixed count 2; the new flag and
                            // coordinates are copied back into the list entry in case the call
                            // replaced the reference.
                            CalculateShapePosition(ref item, 2, pSrcParentShape, true, ref bIsPoolLaneInPasteSel);

                            ((handleShapePaste)PasteItemList[i]).bProcessed = item.bProcessed;
                            ((handleShapePaste)PasteItemList[i]).NewLocationX = item.NewLocationX;
                            ((handleShapePaste)PasteItemList[i]).NewLocationY = item.NewLocationY;
                        }
                    }

                    // prev is updated after each index, so a later unparented item follows the
                    // nearest processed item before it.
                    if (((handleShapePaste)PasteItemList[i]).bProcessed)
                        prev = (handleShapePaste)PasteItemList[i];
                }
            }
        }

        private void DumpToFile()
        {
            // Writes each item's final pin, computed the same way DoDropPastedSymbol computes it,
            // through LogPasteMessage.
            if (PasteItemList.Count > 0)
            {
                double posX = 0;
                double posY = 0;
                string Message;
                foreach (handleShapePaste pasteitem in PasteItemList)
                {
                    if (pasteitem.ShapeMinorType == Utilities.SA_LANE_MINORTYPENUM || pasteitem.ShapeMinorType == Utilities.SA_POOL_MINORTYPENUM)
                    {
                        posX = pasteitem.NewLocationX;
                    }
                    else
                    {
                        posX = pasteitem.NewLocationX + pasteitem.LocXPosition;
                    }

                    if (pasteitem.ShapeMinorType == Utilities.SA_LANE_MINORTYPENUM || pasteitem.ShapeMinorType == Utilities.SA_POOL_MINORTYPENUM)
                    {
                        posY = pasteitem.NewLocationY;
                    }
                    else
                    {
                        posY = pasteitem.NewLocationY - pasteitem.LocYPosition;
                    }
                    Message = "Coordinates of the symbol :- ";
                    Message += pasteitem.ShapeName;
                    Message += "\r\n";
                    Message = Message + "X Coordinate of the symbol  " + posX.ToString() + "\r\n";
                    Message = Message + "Y Coordinate of the symbol  " + posY.ToString() + "\r\n";
                    _saApplication.LogPasteMessage(Message);
                }
            }
        }
        private bool IsAllSymbolSelected(Visio.Selection ShapeSelection)
        {
            _saApplication.LogPasteMessage("Entered IsAllSymbolSelected function");
            // Only page 1 is compared. visGetOrMakeGUID gives any shape without an id a GUID
            // before the comparison.
            Visio.Page pge = ShapeSelection.Application.ActiveDocument.Pages[1];
            // Every page shape is compared with every selected shape by unique id, and the first
            // page shape not found returns false.
            foreach (Visio.Shape shape in pge.Shapes)
            {
                bool Found = false;
                String pgeUniqId = shape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                foreach (Visio.Shape selShape in ShapeSelection)
                {
                    String selUniqId = selShape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                    if (selUniqId == pgeUniqId)
                    {
                        Found = true;
                        break;
                    }
                }
                if (Found == false)
                {
                    _saApplication.LogPasteReturnMessage("Returned IsAllSymbolSelected function", false.ToString());
                    return false;
                }
            }
            _saApplication.LogPasteReturnMessage("Returned IsAllSymbolSelected function", true.ToString());
            // Also reached when page 1 has no shapes.
            return true;
        }
        /// <summary>Method to populate the symbol in Visio.</summary>
        /// <param name="app"> Parameter for Visio Application</param>
        public void PopulatePasteSelection(Visio.Application app)
        {
            // Must run before DoDropPastedSymbol, which reads the PasteItemList filled here.
            Visio.Selection ShapeSelection = app.ActiveWindow.Selection;
            bool bIsPoolLaneInPasteSel = false;
            bool bAllSymbolsSelected = false;

            // ClearPasteBuffer is called before any position is computed.
            _saApplication.ClearPasteBuffer();
            _saApplication.LogPasteMessage("Entered PopulatePasteSelection function");
            // A value of 0 is taken as unset and replaced with 60.5, the same top limit used by
            // the off-page check and by UpdatePasteCoordinateLocation.
            if (lastyposition == 0)
            {
                _saApplication.LogPasteMessage("The Y Position has been set to the begining of the page if it is not set properly");
                lastyposition = 60.5;
            }

            // Positions are computed once; they are computed again only in the clash branch below.
            DoPasteCalculation(ShapeSelection, ref bIsPoolLaneInPasteSel);

            bAllSymbolsSelected = IsAllSymbolSelected(ShapeSelection);

            // Clash handling runs only when a pool or lane is being pasted and the selection is
            // not the whole page.
            if (bIsPoolLaneInPasteSel && !bAllSymbolsSelected)
            {
                bool bCoordinateClash = false;
                // The point hit test runs first, and the band overlap test runs only when it finds
                // nothing.
                bCoordinateClash = TestForPasteCoordinateClash(ShapeSelection);
                if (!bCoordinateClash)
                    bCoordinateClash = TestForCoordinateClashInDocSink(ShapeSelection);
                if (bCoordinateClash)   //	some coordinates clash - need to re-calculate positions
                {
                    _saApplication.LogPasteMessage("Recalculating the paste shape is necessary");

                    // lastyposition is moved below the lowest existing top-level shape, the
                    // current positions are logged, then DoPasteCalculation runs again.
                    UpdatePasteCoordinateLocation();

                    _saApplication.LogPasteMessage("Now printing the current corodinates of pasted shapes in PopulatePasteSelection");

                    DumpToFile();

                    DoPasteCalculation(ShapeSelection, ref bIsPoolLaneInPasteSel);
                }
            }
            _saApplication.LogPasteMessage("Final calculated position is being printed now in PopulatePasteSelection");
            DumpToFile();
        }

        private bool DoTestForSymbolInDocSink(double lowerypos, double upperypos)
        {
            // bClash becomes true when the symbol's vertical span overlaps the band from lowerypos
            // to upperypos. The loop stops at the first overlap.
            bool bClash = false;
            _saApplication.LogPasteMessage("Entered DoTestForSymbolInDocSink function");
            foreach (DictionaryEntry de in SASymbols)
            {
                SASymbol symbol = (SASymbol)de.Value;

                Visio.Shape vsShp = symbol.Shape;

                double lY = 0, hY = 0;

                // compute new bounds of symbol (same lesmaster)
                if (symbol.MinorTypeNumber == Utilities.SA_POOL_MINORTYPENUM || symbol.MinorTypeNumber == Utilities.SA_LANE_MINORTYPENUM)
                {
                    // Pools and lanes span from PinY - Height up to PinY; other symbols span
                    // LocPinY on each side of PinY.
                    lY = symbol.PinY - symbol.Height;
                    hY = symbol.PinY;
                }
                else
                {
                    lY = symbol.PinY - symbol.LocPinY;
                    hY = symbol.PinY + symbol.LocPinY;
                }

                // shapes are on the page in the same height band - now compute overlapping positions
                if (hY >= upperypos && upperypos >= lY)
                {
                    // Case 1: the band's top lies inside the symbol. Example: band 10 to 14 and
                    // symbol 12 to 16 give 16 >= 14 >= 12, a clash.
                    bClash = true;
                }
                // Case 2: the symbol lies wholly inside the band.
                if (hY <= upperypos && lY >= lowerypos)
                {
                    bClash = true;
                }
                // Case 3: the band's bottom lies inside the symbol.
                if (hY >= lowerypos && lowerypos >= lY)
                {
                    bClash = true;
                }

                if (bClash) // if clash has been found - stop loop - no need to collect next positions
                    break;
            }
            _saApplication.LogPasteReturnMessage("Returned DoTestForSymbolInDocSink function", bClash.ToString());
            return bClash;
        }

        private bool DoHitTestForSYmbolInDocSink(double shapexpos, double shapeypos)
        {
            // Tests one point against the shape of every symbol in SASymbols, with zero tolerance.
            bool bClash = false;
            _saApplication.LogPasteMessage("Entered DoHitTestForSYmbolInDocSink function");
            try
            {
                foreach (DictionaryEntry de in SASymbols)
                {
                    SASymbol symbol = (SASymbol)de.Value;
                    //check if there are currently pasted symbol which overlap with symbols that already exist 
                    Visio.Shape shape = symbol.Shape;
                    int hitRetVal = 0;
                    hitRetVal = shape.HitTest(shapexpos, shapeypos, 0);
                    // A point inside a shape or on its boundary counts as a clash; a point outside
                    // does not.
                    if (hitRetVal == (int)Visio.VisHitTestResults.visHitInside || hitRetVal == (int)Visio.VisHitTestResults.visHitOnBoundary)
                    {
                        bClash = true;
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                // Any exception during the scan is reported as no clash.
                bClash = false;
            }

            _saApplication.LogPasteReturnMessage("Returned DoHitTestForSYmbolInDocSink function", bClash.ToString());
            return bClash;
        }

        private void UpdatePasteCoordinateLocation()
        {
            // Starts at 60.5, so the result is never above that value even when the page is empty
            // or all shapes sit higher.
            double lowestpos = 60.5;

            _saApplication.LogPasteMessage("Entered UpdatePasteCoordinateLocation function");
            if (visioApplication.ActiveWindow != null)
            {

                foreach (DictionaryEntry de in SASymbols)
                {
                    double PinY = 0;
                    double height = 0;
                    double LocPinY = 0;
                    // Child shapes keep 60.5 and so never lower the result; only pools, lanes
                    // without a parent, and other unparented shapes count.
                    double ypos = 60.5;
                    string parentshapeid = "";

                    SASymbol symbol = (SASymbol)de.Value;

                    Visio.Shape shape = symbol.Shape;

                    // Values are read from the live shape cells, not from the cached symbol
                    // fields.
                    PinY = shape.get_Cells("PinY").get_Result("");

                    height = shape.get_Cells("Height").get_Result("");

                    LocPinY = shape.get_Cells("LocPinY").get_Result("");

                    // the duplicated shape id minor type of the original shape
                    long minorid = (long)shape.get_Cells("User.SAMinorTypeNum").get_Result("");
                    if (shape.get_CellExists("User.ParentShapeId", 0) != 0)
                    {
                        parentshapeid = shape.get_Cells("User.ParentShapeId").get_ResultStr("");
                    }

                    // For pools and unparented lanes the bottom is PinY - height; for other
                    // unparented shapes it is PinY - LocPinY.
                    if (minorid == Utilities.SA_POOL_MINORTYPENUM)
                    {
                        ypos = PinY - height;
                    }
                    else if (minorid == Utilities.SA_LANE_MINORTYPENUM && parentshapeid == "")
                    {
                        ypos = PinY - height;
                    }
                    else if (parentshapeid == "")
                    {
                        ypos = PinY - LocPinY;
                    }

                    if (lowestpos > ypos)
                        lowestpos = ypos;
                }
                // Example: if the lowest bottom found is a pool with PinY 50 and height 20, i.e.
                // 30, lastyposition becomes 29, one unit below it.
                lastyposition = lowestpos - 1;
                _saApplication.LogPasteMessage("The last symbol y position in UpdatePasteCoordinateLocation is ", this.lastyposition.ToString());
            }
        }

        private bool TestForCoordinateClashInDocSink(Visio.Selection ShapeSelection)
        {
            // Each pasted item's vertical band is checked against all existing symbols, and the
            // first clash ends the scan.
            bool clash = false;
            foreach (handleShapePaste item in PasteItemList)
            {
                double lowerypos = 0, upperypos = 0;

                // The band top is NewLocationY for every kind; the bottom subtracts the height for
                // pools and lanes and LocYPosition for others.
                if (item.ShapeMinorType == Utilities.SA_POOL_MINORTYPENUM || item.ShapeMinorType == Utilities.SA_LANE_MINORTYPENUM)
                {
                    lowerypos = item.NewLocationY - item.ShapeHeight;
                    upperypos = item.NewLocationY;
                }
                else
                {
                    lowerypos = item.NewLocationY - item.LocYPosition;
                    upperypos = item.NewLocationY;
                }

                clash = DoTestForSymbolInDocSink(lowerypos, upperypos);
                if (clash)
                    break;
            }
            return clash;
        }
        private bool TestForPasteCoordinateClash(Visio.Selection ShapeSelection)
        {
            // Uses point hit tests, at NewLocationX with the band's bottom and then its top,
            // rather than a band overlap.
            bool bCoordinateClash = false;
            _saApplication.LogPasteMessage("Entered TestForPasteCoordinateClash function");
            foreach (handleShapePaste item in PasteItemList)
            {
                bool bClash = false;
                double shapeXPos = 0;
                double shapeLower = 0, shapeUpper = 0;
                //find the new calculated x and y for each item PinX
                shapeXPos = item.NewLocationX;

                //calculating lower y and upper y position for each item
                if (item.ShapeMinorType == Utilities.SA_POOL_MINORTYPENUM || item.ShapeMinorType == Utilities.SA_LANE_MINORTYPENUM)
                {
                    shapeLower = item.NewLocationY - item.ShapeHeight;
                    shapeUpper = item.NewLocationY;
                }
                else
                {
                    shapeLower = item.NewLocationY - item.LocYPosition;
                    shapeUpper = item.NewLocationY;
                }

                // The top point is tested only when the bottom point is clear; the first item that
                // clashes ends the scan.
                bClash = DoHitTestForSYmbolInDocSink(shapeXPos, shapeLower);
                if (!bClash)
                    bClash = DoHitTestForSYmbolInDocSink(shapeXPos, shapeUpper);

                bCoordinateClash = bClash;
                if (bClash)
                    break;
            }
            _saApplication.LogPasteReturnMessage("Returned TestForPasteCoordinateClash function", bCoordinateClash.ToString());
            return bCoordinateClash;
        }

        private handleShapePaste GetParentShape(handleShapePaste aChildObj)
        {
            // Linear search on guid; the first match is returned and null means the item has no
            // parent in this paste.
            handleShapePaste pRetShape;

            foreach (handleShapePaste item in PasteItemList)
            {
                if (aChildObj.ShapeParentGuid == item.ShapeGuid)
                {
                    pRetShape = item;

                    return pRetShape;
                }
            }

            return null;
        }
    }
}
