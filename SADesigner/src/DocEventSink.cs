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
            Visio.Selection ShapeSelection = app.ActiveWindow.Selection;
            Visio.Page pge = app.ActiveWindow.Document.Pages[1];
            ArrayList addShapeList = new ArrayList();
            int oldEventsEnabled = app.EventsEnabled;
            ArrayList PasteParentList = new ArrayList();
            ArrayList PasteBeginList = new ArrayList();
            ArrayList PasteEndList = new ArrayList();

            ArrayList PasteOffPageList = new ArrayList();
            ArrayList TestClashOffPageList_UniqId = new ArrayList();

            double left = 0, top = 0, right = 0, bottom = 0;
            Hashtable DropShapeList = new Hashtable();
            _saApplication.LogPasteMessage("Entered DoDropPastedSymbol Operation function");
            try
            {

                foreach (Visio.Shape shape in ShapeSelection)
                {
                    SASymbol saSymbol = new SASymbol(this, _saDiagram);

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

                            string vsUniqId = shape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                            string name = "";

                            long minorType = (long)shape.get_Cells("User.SAMinorTypeNum").ResultIU;

                            foreach (handleShapePaste item in PasteItemList)
                            {
                                if (item.ShapeSAId == lOldMajorId)
                                {
                                    name = item.ShapeName;
                                    if (item.ShapeMinorType == 780 || item.ShapeMinorType == 779)    //	MINOR_TYPE_SWIMLANE_HORIZONTAL or MINOR_TYPE_SWIMLANE_VERTICAL
                                    {
                                        PinX = item.NewLocationX;
                                    }
                                    else
                                    {
                                        PinX = item.NewLocationX + item.LocXPosition;
                                    }

                                    if (item.ShapeMinorType == 780 || item.ShapeMinorType == 779) //	MINOR_TYPE_SWIMLANE_HORIZONTAL or MINOR_TYPE_SWIMLANE_VERTICAL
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

                            if (IsConnectorShape(shape))
                            {
                                bool bUpdateConnector = true;

                                Visio.Shape sStartShape = null, sEndShape = null;

                                getStartEndShapes(shape, ref sStartShape, ref sEndShape);

                                string sUniqIdStart = sStartShape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                                string sUniqIdEnd = sEndShape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);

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

                            addShapeList.Add(shape); // add the shape to addShapeList

                            SAMaster saMaster = (SAMaster)this.SAMasters[minorType];

                            Visio.Master draggedMaster = saMaster.Master;

                            app.Application.EventsEnabled = 0;

                            // ShpReturnGet new any created by the Drop "now created by the drop" 
                            Visio.Shape newShp = pge.Drop(draggedMaster, PinX, PinY);

                            DropShapeList.Add(shape, newShp);

                            // group paste: create sub lists for start, parent and end shapes to use later while updating connectors
                            if (IsConnectorShape(shape)) // updating start, end and parent lists if dropped shape is connector
                            {
                                Visio.Shape sStartShape = null, sEndShape = null;

                                getStartEndShapes(shape, ref sStartShape, ref sEndShape);

                                string sUniqIdStart = sStartShape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                                string sUniqIdEnd = sEndShape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);

                                PasteParentList.Add(newShp);
                                PasteBeginList.Add(sUniqIdStart);
                                PasteEndList.Add(sUniqIdEnd);
                            }

                            if (minorType != 1)
                            {
                                newShp.Text = name;  //	copy name over to pasted shape
                            }

                            string comment = newShp.get_CellsU("Prop.Name").get_ResultStr("");

                            //	set the shape size
                            newShp.get_Cells("Height").ResultIUForce = Height;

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

                            String oldUniqId = shape.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                            saSymbol.MinorTypeNumber = saMaster.MinorTypeNumber;
                            String newUniqId = newShp.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                            _saSymbols.Add(newUniqId, saSymbol);
                            DropShapeList.Add(oldUniqId, newUniqId);

                            bool isUpdateFromApplicationBuffer = false;
                            isUpdateFromApplicationBuffer = FindFromApplicationBuffer(shape);
                            if (isUpdateFromApplicationBuffer)
                            {
                                saSymbol.Id = (symbolIdGenerator.Next(1, 32000) * -1);
                                newShp.get_Cells("User.SAObjId").FormulaU = saSymbol.Id.ToString();
                            }
                            else
                            {
                                StringValueInCell cc = new StringValueInCell();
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
                                string[] commentSplitForm = graphicComment.Split('(');
                                if (commentSplitForm != null && commentSplitForm.Length >= 3)
                                {
                                    string[] commentShapeSplit = commentSplitForm[2].Split('!');
                                    if (saSymbol.MinorTypeNumber == 1152)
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
                            saSymbol.SetShapeFromProperties();

                            if (!IsConnectorShape(newShp))
                            {
                                addShape_myShapeAddedQueue(newShp);
                            }
                        }
                    }
                }

                int iItemNo = 0;
                foreach (Visio.Shape sp in PasteParentList)
                {
                    string begId = (string)PasteBeginList[iItemNo];
                    string endId = (string)PasteEndList[iItemNo];

                    // using ids from bufput create Ids for connector
                    string new_begId = (string)DropShapeList[begId];
                    string new_endId = (string)DropShapeList[endId];

                    // add new Ids to connector
                    sp.get_Cells("User.StartShapeId").Formula = new_begId;
                    sp.get_Cells("User.EndShapeId").Formula = new_endId;

                    SASymbol saSymbol_connector = (SASymbol)_saSymbols[sp.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID)];
                    SASymbol saSymbol_begin = (SASymbol)_saSymbols[new_begId];
                    SASymbol saSymbol_end = (SASymbol)_saSymbols[new_endId];

                    // setup id of connector shape
                    long minorId = saSymbol_connector.MinorTypeNumber;

                    // setup type index of connector (for some reason it is not handled by properties)
                    switch (minorId)
                    {
                        case 781:
                            {
                                saSymbol_connector.TypeIndex = 0;

                                break;
                            }
                        case 782:
                            {
                                saSymbol_connector.TypeIndex = 1;

                                break;
                            }
                        case 783:
                            {
                                saSymbol_connector.TypeIndex = 2;

                                break;
                            }
                    }

                    _saDiagram.HandleConnectDroppedShape(saSymbol_connector, saSymbol_begin, saSymbol_end);
                   
                    // update the symbol on page
                    saSymbol_connector.SetShapeFromProperties();

                    iItemNo++;
                }

                // display warning messages to user if there were failed items in paste
                if (PasteOffPageList != null && PasteOffPageList.Count > 0)
                {
                    string OffPage_ItemList = string.Empty;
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

                Visio.Selection NewlyAddedSelection = app.ActiveWindow.Selection;
                NewlyAddedSelection.BoundingBox((short)Visio.VisBoundingBoxArgs.visBBoxExtents, out left, out top, out right, out bottom);

                if ((left > 0) && (bottom > 0) && ((right - left) > 0) && ((bottom - top) > 0))
                {
                    double wintop = 0, winleft = 0, winbottom = 0, winright = 0;
                    NewlyAddedSelection.Application.ActiveWindow.GetViewRect(out winleft, out wintop, out winright, out winbottom);
                    wintop = lastyposition;
                    NewlyAddedSelection.Application.ActiveWindow.SetViewRect(winleft, wintop, winright, winbottom);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("The paste stopped before all symbols were pasted.\r\n" + ex.Message, "Process Integrator",
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                app.Application.EventsEnabled = (short)oldEventsEnabled;
            }
        }
        
        // for Keyboard the mouse command each time the first symbol pasted will be at the center
        public void SetCenterPostionForKeyboardEvent()
        {
            double left = 0, top = 0, width = 0, height = 0;

            visioApplication.ActiveWindow.GetViewRect(out left, out top, out width, out height);

            lastxposition = left + width / 2.0;
            lastyposition = top - height / 2.0;
            currpastetype = PasteType.keyboard;
        }


        /// <summary>Method to do calculation for the pasted symbol.</summary>
        /// <param name="ShapeSelection"> Parameter for Visio Selection</param>        
        /// <param name="bIsPoolLaneInPasteSel"> Boolean Parameter for determining IsPoolLaneInPasteSel</param>
        private void DoPasteCalculation(Visio.Selection ShapeSelection, ref bool bIsPoolLaneInPasteSel)
        {
            handleShapePaste prev = null;
            bool bAllProcessed = false;
            int iCnt = 0;

            if (ShapeSelection.Count <= 0)
                return;

            _saApplication.LogPasteMessage("Entered DoPasteCalculation function");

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

            while (!bAllProcessed)
            {
                bAllProcessed = true;   // until a non processed item is found in this pass
                for (int i = 0; i < PasteItemList.Count; i++)
                {
                    if (!((handleShapePaste)PasteItemList[i]).bProcessed)
                    {
                        bAllProcessed = false; // found new non processed item in loop

                        handleShapePaste item = (handleShapePaste)PasteItemList[i];

                        handleShapePaste pSrcParentShape = GetParentShape((handleShapePaste)PasteItemList[i]);

                        if (pSrcParentShape == null)
                            pSrcParentShape = prev;

                        if (pSrcParentShape.bProcessed)
                        {
                            CalculateShapePosition(ref item, 2, pSrcParentShape, true, ref bIsPoolLaneInPasteSel);

                            ((handleShapePaste)PasteItemList[i]).bProcessed = item.bProcessed;
                            ((handleShapePaste)PasteItemList[i]).NewLocationX = item.NewLocationX;
                            ((handleShapePaste)PasteItemList[i]).NewLocationY = item.NewLocationY;
                        }
                    }

                    if (((handleShapePaste)PasteItemList[i]).bProcessed)
                        prev = (handleShapePaste)PasteItemList[i];
                }
            }
        }

        private void DumpToFile()
        {
            if (PasteItemList.Count > 0)
            {
                double posX = 0;
                double posY = 0;
                string Message;
                foreach (handleShapePaste pasteitem in PasteItemList)
                {
                    if (pasteitem.ShapeMinorType == 780 || pasteitem.ShapeMinorType == 779)
                    {
                        posX = pasteitem.NewLocationX;
                    }
                    else
                    {
                        posX = pasteitem.NewLocationX + pasteitem.LocXPosition;
                    }

                    if (pasteitem.ShapeMinorType == 780 || pasteitem.ShapeMinorType == 779)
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
            Visio.Page pge = ShapeSelection.Application.ActiveDocument.Pages[1];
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
            return true;
        }
        /// <summary>Method to populate the symbol in Visio.</summary>
        /// <param name="app"> Parameter for Visio Application</param>
        public void PopulatePasteSelection(Visio.Application app)
        {
            Visio.Selection ShapeSelection = app.ActiveWindow.Selection;
            bool bIsPoolLaneInPasteSel = false;
            bool bISBIsAllSymbolSelected = false;

            _saApplication.ClearPasteBuffer();
            _saApplication.LogPasteMessage("Entered PopulatePasteSelection function");
            if (lastyposition == 0)
            {
                _saApplication.LogPasteMessage("The Y Position has been set to the begining of the page if it is not set properly");
                lastyposition = 60.5;
            }

            DoPasteCalculation(ShapeSelection, ref bIsPoolLaneInPasteSel);

            bISBIsAllSymbolSelected = IsAllSymbolSelected(ShapeSelection);

            if (bIsPoolLaneInPasteSel && !bISBIsAllSymbolSelected)
            {
                bool bCoordinateClash = false;
                bCoordinateClash = TestForPasteCoordinateClash(ShapeSelection);
                if (!bCoordinateClash)
                    bCoordinateClash = TestForCoordinateClashInDocSink(ShapeSelection);
                if (bCoordinateClash)   //	some coordinates clash - need to re-calculate positions
                {
                    _saApplication.LogPasteMessage("Recalculating the paste shape is necessary");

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
            bool bClash = false;
            _saApplication.LogPasteMessage("Entered DoTestForSymbolInDocSink function");
            foreach (DictionaryEntry de in SASymbols)
            {
                SASymbol symbol = (SASymbol)de.Value;

                Visio.Shape vsShp = symbol.Shape;

                double lY = 0, hY = 0;

                // compute new bounds of symbol (same lesmaster)
                if (symbol.MinorTypeNumber == 779 || symbol.MinorTypeNumber == 780)
                {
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
                    bClash = true;
                }
                if (hY <= upperypos && lY >= lowerypos)
                {
                    bClash = true;
                }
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
                    if (hitRetVal == (int)Visio.VisHitTestResults.visHitInside || hitRetVal == (int)Visio.VisHitTestResults.visHitOnBoundary)
                    {
                        bClash = true;
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                bClash = false;
            }

            _saApplication.LogPasteReturnMessage("Returned DoHitTestForSYmbolInDocSink function", bClash.ToString());
            return bClash;
        }

        private void UpdatePasteCoordinateLocation()
        {
            double lowestpos = 60.5;

            _saApplication.LogPasteMessage("Entered UpdatePasteCoordinateLocation function");
            if (visioApplication.ActiveWindow != null)
            {

                foreach (DictionaryEntry de in SASymbols)
                {
                    double PinY = 0;
                    double height = 0;
                    double LocPinY = 0;
                    double ypos = 60.5;
                    string parentshapeid = "";

                    SASymbol symbol = (SASymbol)de.Value;

                    Visio.Shape shape = symbol.Shape;

                    PinY = shape.get_Cells("PinY").get_Result("");

                    height = shape.get_Cells("Height").get_Result("");

                    LocPinY = shape.get_Cells("LocPinY").get_Result("");

                    // the duplicated shape id minor type of the original shape
                    long minorid = (long)shape.get_Cells("User.SAMinorTypeNum").get_Result("");
                    if (shape.get_CellExists("User.ParentShapeId", 0) != 0)
                    {
                        parentshapeid = shape.get_Cells("User.ParentShapeId").get_ResultStr("");
                    }

                    if (minorid == 779)  //	MINOR_TYPE_SWIMLANE_HORIZONTAL)
                    {
                        ypos = PinY - height;
                    }
                    else if (minorid == 780 && parentshapeid == "")    //	MINOR_TYPE_SWIMLANE_VERTICAL)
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
                lastyposition = lowestpos - 1;
                _saApplication.LogPasteMessage("The last symbol y position in UpdatePasteCoordinateLocation is ", this.lastyposition.ToString());
            }
        }

        private bool TestForCoordinateClashInDocSink(Visio.Selection ShapeSelection)
        {
            bool clash = false;
            foreach (handleShapePaste item in PasteItemList)
            {
                double lowerypos = 0, upperypos = 0;

                if (item.ShapeMinorType == 779 || item.ShapeMinorType == 780)    //	MINOR_TYPE_SWIMLANE_HORIZONTAL or MINOR_TYPE_SWIMLANE_VERTICAL)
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
            bool bCoordinateClash = false;
            _saApplication.LogPasteMessage("Entered TestForPasteCoordinateClash function");
            foreach (handleShapePaste item in PasteItemList)
            {
                bool bClash = false;
                double shapeXPos = 0;
                double shapeLower = 0, shapeUpper = 0;
                //find the new calculated x and y for each item PinX
                shapeXPos = item.NewLocationX;

                //MINOR_TYPE_SWIMLANE_HORIZONTAL or MINOR_TYPE_SWIMLANE_VERTICAL)
                //calculating lower y and upper y position for each item
                if (item.ShapeMinorType == 779 || item.ShapeMinorType == 780)
                {
                    shapeLower = item.NewLocationY - item.ShapeHeight;
                    shapeUpper = item.NewLocationY;
                }
                else
                {
                    shapeLower = item.NewLocationY - item.LocYPosition;
                    shapeUpper = item.NewLocationY;
                }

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

namespace SADesigner
{
/*
 * Handles Visio drawing events for the diagram designer: it works out where pasted shapes land,
 * fills a shared cut/copy buffer from the selection, and answers Visio's query-cancel events for
 * grouping, ungrouping and deleting. Before a delete or cut goes ahead, any selected container
 * symbol whose children are not all selected triggers a prompt. The answer decides which shapes
 * are added to the selection or queued for deletion. Deleted shapes and connectors, and added or
 * removed connections, are pushed onto queues without duplicates, so later processing sees each
 * GUID once. The first pasted shape is placed relative to the point stored by the last mouse-up.
 */
using Microsoft.Office.Interop.Visio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using SAService;
using Visio = Microsoft.Office.Interop.Visio;
    /// <summary>
    /// The DocEventSink class implements the IVisEventProc interface so that you
    /// can process Visio events.
    /// </summary>
    public partial class DocEventSink : IVisEventProc, IDisposable
    {
        /// <summary>
        /// Sets NewLocationX/NewLocationY for one pasted shape so the pasted group keeps its layout
        /// around the last mouse-up point. A Count of 1 marks the anchor shape, and every later
        /// shape is placed by its offset from PrevShpObj. VisioPasteObj is passed by ref so the new
        /// location and bProcessed reach the caller's variable. bIsPoolLaneInPasteSel is set true
        /// whenever a pool or lane is placed, and is never reset here.
        /// </summary>
        private void CalculateShapePosition(ref handleShapePaste VisioPasteObj, int Count, handleShapePaste PrevShpObj,
                                        bool bForceCalc, ref bool bIsPoolLaneInPasteSel)
        {
            // The anchor shape: pools and lanes are pinned to fixed X columns (0.5 and 1.4) at the
            // click's Y. Any other shape lands at the click point plus its
            // LocXPosition/LocYPosition offsets; for example, a click at (4, 6) with offsets
            // (0.25, -0.5) gives (4.25, 5.5).
            if (Count == 1) 
            {
            
                if (VisioPasteObj.ShapeMinorType == (long)enumMinorType.POOL)
                {
                    VisioPasteObj.NewLocationX = 0.5;
                    VisioPasteObj.NewLocationY = lastyposition;
                    bIsPoolLaneInPasteSel = true;
                }
                else if (VisioPasteObj.ShapeMinorType == (long)enumMinorType.LANE)
                {
                    VisioPasteObj.NewLocationX = 1.4;
                    VisioPasteObj.NewLocationY = lastyposition;
                    bIsPoolLaneInPasteSel = true;
                }
                else
                {
                    VisioPasteObj.NewLocationX = (lastxposition + VisioPasteObj.LocXPosition);
                    VisioPasteObj.NewLocationY = (lastyposition + VisioPasteObj.LocYPosition);
                }
                // Marking the anchor as processed lets the next shape, which checks
                // PrevShpObj.bProcessed, be positioned from it.
                VisioPasteObj.bProcessed = true;
                return;
            }
            // Shapes that have a parent GUID are skipped unless bForceCalc is set, and they stay
            // unprocessed.
            if (VisioPasteObj.ShapeParentGuid != string.Empty && bForceCalc == false) 
            {
                return;
            }

            // Positions are chained: if the previous shape was not placed, this one cannot be
            // either. It is left with bProcessed false, which in turn blocks the shape after it.
            if (PrevShpObj.bProcessed == false) 
            {
                return;
            }
            double deltax, deltay, oldyposition, oldxpos, prevyposition, prevxposition;
            // Old reference points: pools and lanes use their raw XPosition/YPosition, while other
            // shapes add LocYPosition to Y and subtract LocXPosition from X. The same rule is
            // applied to the previous shape below, so both points are measured alike.
            if ((VisioPasteObj.ShapeMinorType == (long)enumMinorType.LANE) || (VisioPasteObj.ShapeMinorType == (long)enumMinorType.POOL))
            {
                oldyposition = VisioPasteObj.YPosition;
                oldxpos = VisioPasteObj.XPosition;
            }
            else
            {
                oldyposition = (VisioPasteObj.YPosition + VisioPasteObj.LocYPosition);
                oldxpos = (VisioPasteObj.XPosition - VisioPasteObj.LocXPosition);
            }

            if (PrevShpObj.ShapeMinorType == (long)enumMinorType.LANE || 
                PrevShpObj.ShapeMinorType == (long)enumMinorType.POOL)
            {
                prevyposition = PrevShpObj.YPosition;
                prevxposition = PrevShpObj.XPosition;
            }
            else
            {
                prevyposition = (PrevShpObj.YPosition + PrevShpObj.LocYPosition);
                prevxposition = (PrevShpObj.XPosition - PrevShpObj.LocXPosition);
            }
            VisioPasteObj.bProcessed = true;

            // Both branches of each test below give the same result, previous new position + (old
            // - previous old), so the shape keeps its original distance from the previous shape.
            // Example: the previous shape had old X 3 and new X 10, and this shape has old X 5;
            // deltax = -2 is negated to 2, and NewLocationX = 12.
            deltax = prevxposition - oldxpos;
            deltay = prevyposition - oldyposition;

            // Pools and lanes ignore deltax and keep their fixed columns, but they still take the
            // relative Y computed below.
            if ((VisioPasteObj.ShapeMinorType == (long)enumMinorType.LANE))
            {
                VisioPasteObj.NewLocationX = 1.4;
                bIsPoolLaneInPasteSel = true;
            }
            else if (VisioPasteObj.ShapeMinorType == (long)enumMinorType.POOL)
            {
                VisioPasteObj.NewLocationX = 0.5;
                bIsPoolLaneInPasteSel = true;
            }
            else if (deltax > 0)
            {
                VisioPasteObj.NewLocationX = PrevShpObj.NewLocationX - deltax;
            }
            else
            {
                deltax = deltax * -1;
                VisioPasteObj.NewLocationX = PrevShpObj.NewLocationX + deltax;
            }
            if (deltay > 0)
            {
                VisioPasteObj.NewLocationY = PrevShpObj.NewLocationY - deltay;
            }
            else
            {
                deltay = deltay * -1;
                VisioPasteObj.NewLocationY = PrevShpObj.NewLocationY + deltay;
            }
        }

        /// <summary>
        /// Records the pending cut or copy in saApplication._lastaction, then replaces the contents
        /// of saApplication._cutcopybuffer with one handleShapeCutCopy per shape in the active
        /// window's selection. When the buffer or the selection is null, only the action is
        /// recorded and the buffer keeps its previous contents.
        /// </summary>
        public void PopulateVisioCutCopyShapeList(Microsoft.Office.Interop.Visio.Application app, lastaction action)
        {
            Microsoft.Office.Interop.Visio.Selection visioselection = app.ActiveWindow.Selection;
            saApplication._lastaction = action;
            if (saApplication._cutcopybuffer != null && visioselection != null)
            {
                // Clearing first means the buffer holds only the latest cut or copy;
                // SelectAllPossChildrenForCut appends to it afterwards.
                saApplication._cutcopybuffer.Clear();
                foreach (Microsoft.Office.Interop.Visio.Shape item in visioselection)
                {
                    if (item != null)
                    {
                        handleShapeCutCopy handleCutCopyShape = new handleShapeCutCopy(item);
                        saApplication._cutcopybuffer.Add(handleCutCopyShape);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the mouse-up point in drawing coordinates, where CalculateShapePosition places the
        /// first pasted shape. currpastetype marks the next paste as coming from the context menu.
        /// </summary>
        private void visioApplication_MouseUp(int Button, int KeyButtonState, double x, double y, ref bool CancelDefault)
        {
            lastxposition = x;
            lastyposition = y;
            currpastetype = PasteType.contextmenu;

        }

        /// <summary>
        /// Tells the application sink whether the active window has any selected shape; with no
        /// Visio application or no active window it reports false.
        /// </summary>
        private void visioApplication_SelectionChanged(Microsoft.Office.Interop.Visio.Window Window)
        {

            bool bstatus = false;
            if ((visioApplication != null) && (visioApplication.ActiveWindow != null) && (visioApplication.ActiveWindow.Selection.Count > 0))
            {
                bstatus = true;
            }
            else
            {
                bstatus = false;
            }
            _saApplication._appSink.handleNoSelectionOnPage(bstatus);
        }

        /// <summary>
        /// Cut, copy and paste of the user interface reach the sink of the active document: a cut or copy
        /// records its shapes in the application's buffer before the cut asks about deleting them; a paste,
        /// reported once Visio has pasted and selected the shapes, lays them out around the last mouse-up
        /// point and drops the symbols in their place.
        /// </summary>
        private void visioApplication_EnterScope(Microsoft.Office.Interop.Visio.Application app, int nScopeID, string bstrDescription)
        {
            if (app.ActiveDocument != visioDocument)
            {
                return;
            }
            if (nScopeID == (int)visExtendedScope.visScopeCut || nScopeID == (int)visExtendedScope.visScopeCopy)
            {
                PopulateVisioCutCopyShapeList(app, nScopeID == (int)visExtendedScope.visScopeCut ? lastaction.cut : lastaction.copy);
            }
            else if (nScopeID == (int)visExtendedScope.visScopePaste)
            {
                PopulatePasteSelection(app);
                DoDropPastedSymbol(app);
            }
        }

        private void visioApplication_ExitScope(Microsoft.Office.Interop.Visio.Application app, int nScopeID,
                                string bstrDescription, bool bErrOrCancelled)
        {
        }

        /// <summary>
        /// Answers Visio's query before a shape is converted to a group by returning
        /// IsValidShape(subject). Visio treats a true answer as cancelling the operation, so shapes
        /// that pass IsValidShape are not converted.
        /// </summary>
        private bool handleQueryCancelConvertToGroup(Microsoft.Office.Interop.Visio.Shape subject)
        {
            bool status = false;
            try
            {
                status = IsValidShape(subject);
                return status;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same rule as the convert-to-group query: a shape that passes IsValidShape makes this
        /// return true, which cancels the ungroup.
        /// </summary>
        private bool handleQueryCancelUngroup(Microsoft.Office.Interop.Visio.Shape subject)
        {
            bool status = false;
            try
            {
                status = IsValidShape(subject);
                return status;
            }
            catch (Exception)
            {
                throw;
            }
        }
        private void handlePageAdded(Microsoft.Office.Interop.Visio.Page subject)
        {
        }

        /// <summary>
        /// Always returns false, so page deletion is never vetoed here.
        /// </summary>
        private bool handleQueryCancelPageDelete(Microsoft.Office.Interop.Visio.Page subject)
        {
            return (false);
        }
        /// <summary>
        /// Cancels a group operation when at least one selected shape passes IsValidShape, but only
        /// while the group scope is open. Outside that scope it returns false and lets grouping
        /// proceed.
        /// </summary>
        private bool handleQueryCancelGroup(Microsoft.Office.Interop.Visio.Selection subject)
        {
            bool status = false;
            try
            {
                if (subject.Application.get_IsInScope((short)visExtendedScope.visScopeGroup))
                {
                    foreach (Microsoft.Office.Interop.Visio.Shape item in subject)
                    {
                        if (IsValidShape(item))
                        {
                            status = true;
                            break;
                        }
                    }
                }
                return status;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Answers Visio's query before a selection is deleted or cut; a true result cancels the
        /// operation. For each selected symbol whose children are not all selected, the user is
        /// asked. Depending on the answer and on _saApplication._lastaction, missing descendants
        /// are either added to the selection and the cut buffer or queued in myShapesToDeleteQueue,
        /// and the active window's selection is then rebuilt. status starts true, and only Yes, No,
        /// OK or a childless symbol set it to false.
        /// </summary>
        private bool handleQueryCancelSelectionDelete(Microsoft.Office.Interop.Visio.Selection subject)
        {
            // UIDs of the selected shapes that pass IsValidShape. setAllChildrenToSelection skips
            // children found here, since they are already part of the deletion.
            Queue<string> selectedShapeUids = new Queue<string>();  // for checking selected
            // Shapes that should form the active selection when this handler finishes.
            ArrayList ChangedSelection = new ArrayList();
            bool status = true;
            bool bDelLane = false;
            // The same object as subject; SelectAllPossChildrenForCut adds shapes to it through
            // its ref argument.
            Microsoft.Office.Interop.Visio.Selection visioselection = subject;
            try
            {
                // All checks run only inside a delete or cut scope; otherwise status is returned
                // unchanged as true.
                if (subject.Application.get_IsInScope((short)visExtendedScope.visScopeDelete) || 
                        subject.Application.get_IsInScope((short)visExtendedScope.visScopeCut))
                {
                    foreach (Microsoft.Office.Interop.Visio.Shape item in subject)
                    {
                        string uid = item.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                        if (IsValidShape(item))
                        {
                            selectedShapeUids.Enqueue(item.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID));
                        }
                    }
                    //check to see if all children of selected symbols also selected
                    foreach (Microsoft.Office.Interop.Visio.Shape item in subject)
                    {
                        string uid = item.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                        // Each shape is handled in its own try block. An exception is discarded
                        // and the loop moves on to the next selected shape, keeping whatever
                        // status and selection changes were already made.
                        try
                        {                            
                            // _saSymbols is looked up by the shape's unique ID; only symbols with
                            // children are checked for partial selection.
                            SASymbol aSym = (SASymbol)_saSymbols[uid];
                            if (aSym != null && aSym.Children.Count > 0)
                            {
                                // CheckAllChildrenSelected reads the active window's selection
                                // rather than subject, and it checks direct children only.
                                bool bEntireChildSelected = CheckAllChildrenSelected(uid);
                                if (bEntireChildSelected == false)
                                {
                                    
                                    string msg = string.Empty;
                                    //ask confirmation to delete shape with lane inside and delete lane too
                                    if (aSym.MinorTypeNumber == (long)enumMinorType.POOL)
                                    {
                                        if (_saApplication._lastaction == lastaction.cut)
                                        {
                                            msg = "The Pool " + aSym.Name + " is selected, but not all its content.\n\n" +
                                                "Select \"Yes\" to cut the Pool and all its contents. \n" +
                                                " Select \"No\" to cut the Pool but not the contents. " +
                                                "Unselected content will be deleted. \n" +
                                                "Select \"Cancel\" to not cut anything at all.";
                                        }
                                        else
                                        {
                                            msg = "The Pool " + aSym.Name + " is selected, but not all its content.\n" +
                                            "If the Pool is deleted, all its Lanes, whether selected or not, will be deleted too. " +
                                            "Other unselected content need not be deleted\n\n" +
                                            "Select \"Yes\" to delete the Pool and all its content. \n" +
                                            " Select \"No\" to delete the Pool and all its selected contents. " +
                                            "Unselected content will not be deleted. \n" +
                                            "Select \"Cancel\" to not delete anything at all.";
                                        }

                                     
                                        DialogResult returnvalue = MessageBox.Show(msg, "Process Integrator",
                                                                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);
                                        
                                        if (returnvalue == DialogResult.Yes)
                                        {
                                            status = false; // prevent any extra deletion
                                            //add all children and sub children to the selection for deletion
                                            if(_saApplication._lastaction == lastaction.cut){
                                                // On cut, the whole subtree is pulled into the
                                                // selection and the cut buffer. bDelLane asks for
                                                // the window selection to be rebuilt from
                                                // visioselection after the loop.
                                                bDelLane = true;
                                                SelectAllPossChildrenForCut(aSym, ref visioselection);
                                            }
                                            else
                                            {
                                                // On delete, the pool stays in the rebuilt selection
                                                // and every unselected descendant, at all levels, is
                                                // queued for deletion.
                                                ChangedSelection.Add(aSym.Shape);
                                                setAllChildrenToSelection(aSym,selectedShapeUids, true);
                                            }
                                        }
                                        else if (returnvalue == DialogResult.No)
                                        {
                                            // No: the pool is kept in the rebuilt selection, and
                                            // only its unselected direct Lane children are queued
                                            // for deletion. Other unselected content is left in
                                            // place.
                                            status = false;
                                            ChangedSelection.Add(aSym.Shape);
                                            setAllChildrenToSelection(aSym, selectedShapeUids, false);
                                        }
                                    }
                                    else
                                    {
                                        if (_saApplication._lastaction == lastaction.cut) 
                                        {
                                            msg = "The symbol \"" + aSym.Name + "\" is being cut, but not all its content is selected.\n"+ 
                                            "Select \"OK\" to cut the symbol and all its contents\n. " +
                                            "Select \"Cancel\" to not cut anything at all.";
                                        }
                                        else
                                        {
                                            msg = "The symbol \"" + aSym.Name + "\" is selected, but not all its content is selected. " +
                                            "Select \"OK\" to delete the symbol and all its content. \n" +
                                            "Select \"Cancel\" to not delete anything at all.";
                                        }
                                        
                                        DialogResult returnvalue = MessageBox.Show(msg, "Process Integrator",
                                                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                                        if (returnvalue == DialogResult.OK)
                                        {
                                            status = false; // prevent any extra deletion
                                                            //add all children to the selection for deletion
                                            if (_saApplication._lastaction == lastaction.cut)
                                            {
                                                // The OK answer works like the pool's Yes: a cut
                                                // pulls in all descendants, while a delete keeps the
                                                // symbol selected and queues its unselected
                                                // descendants.
                                                bDelLane = true;
                                                SelectAllPossChildrenForCut(aSym, ref visioselection);
                                            }
                                            else
                                            {
                                                ChangedSelection.Add(aSym.Shape);
                                                setAllChildrenToSelection(aSym, selectedShapeUids, true);
                                            }
                                            int nSelectedItemsc = subject.Count;
                                        }
                                    }

                                }
                                else
                                {
                                    // A symbol selected with all its children is kept in the
                                    // rebuilt selection too.
                                    ChangedSelection.Add(aSym.Shape);
                                }
                            }
                            else
                            {
                                // A selected symbol without children is kept in the rebuilt
                                // selection and also clears status.
                                status = false;
                                ChangedSelection.Add(aSym.Shape);
                            }
                        }
                        catch (Exception) 
                        {
                        }
                    }

                    // After a cut with added children, the active selection is cleared and
                    // refilled from visioselection, so the window holds the full subtree.
                    if (bDelLane) 
                    {
                        Microsoft.Office.Interop.Visio.Selection visioActiveSelection;
                        visioActiveSelection = visioApplication.ActiveWindow.Selection;
                        visioActiveSelection.DeselectAll();

                        foreach (Microsoft.Office.Interop.Visio.Shape shapeItem in visioselection)
                        {
                            visioActiveSelection.Select(shapeItem, (short)Microsoft.Office.Interop.Visio.VisSelectArgs.visSelect);
                        }
                        visioApplication.ActiveWindow.Selection = visioActiveSelection;
                    }

                    // Otherwise the selection is rebuilt from ChangedSelection. After a cut rebuild
                    // it is left alone, as visioselection already holds every shape in
                    // ChangedSelection.
                    else if (ChangedSelection.Count > 0)
                    {
                        Microsoft.Office.Interop.Visio.Selection visioActiveSelection;
                        visioActiveSelection = visioApplication.ActiveWindow.Selection;
                        visioActiveSelection.DeselectAll();

                        foreach (Microsoft.Office.Interop.Visio.Shape shapeItem in ChangedSelection)
                        {
                            visioActiveSelection.Select(shapeItem, 
                            (short)Microsoft.Office.Interop.Visio.VisSelectArgs.visSelect);
                        }
                        visioApplication.ActiveWindow.Selection = visioActiveSelection;
                    }

                }
                return status;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Walks a symbol's children depth-first, adding each child's shape to the cut buffer and
        /// to shapeselection, then doing the same for that child's own children. For each child,
        /// only its first dependent and first precedent symbol are also selected; those two are not
        /// added to the cut buffer.
        /// </summary>
        private void SelectAllPossChildrenForCut(SASymbol aSym, 
                        ref Microsoft.Office.Interop.Visio.Selection shapeselection)
        {
            if (aSym.Children.Count == 0)
                return;

            foreach (string item in aSym.Children)
            {
                SASymbol aChildSym = (SASymbol)_saSymbols[item];
                handleShapeCutCopy handleCutCopyShape = new handleShapeCutCopy(aChildSym.Shape);
                saApplication._cutcopybuffer.Add(handleCutCopyShape);
                shapeselection.Select(aChildSym.Shape, (short)VisSelectArgs.visSelect);
                SelectAllPossChildrenForCut(aChildSym, ref shapeselection);
                if (aChildSym.Dependents.Count > 0) 
                {
                    SASymbol AssocSym = (SASymbol)_saSymbols[aChildSym.Dependents[0]];
                    shapeselection.Select(AssocSym.Shape, (short)VisSelectArgs.visSelect);
                }

                if (aChildSym.Precedents.Count > 0)
                {
                    SASymbol AssocSym = (SASymbol)_saSymbols[aChildSym.Precedents[0]];
                    shapeselection.Select(AssocSym.Shape, (short)VisSelectArgs.visSelect);
                }
            }

        }

        /// <summary>
        /// Queues into myShapesToDeleteQueue the UIDs of aSym's children that are not in forDelete.
        /// With bDelSecondLevelChildren true it recurses through every level; a child found in
        /// forDelete is skipped, and its own children are not visited either. With false, only
        /// direct children whose minor type is Lane are queued, and there is no recursion. Example:
        /// pool P has lanes L1 (selected) and L2, and L2 holds task T; true queues L2 then T, while
        /// false queues L2 only.
        /// </summary>
        private void setAllChildrenToSelection(SASymbol aSym, Queue<string> forDelete, Boolean bDelSecondLevelChildren)
        {
            for (int i = 0; i < aSym.Children.Count; ++i)
            {
                string value = aSym.Children[i];
                if (!forDelete.Contains(value))
                {
                    SASymbol aChildSym = (SASymbol)_saSymbols[value];
                    if (bDelSecondLevelChildren == true)
                    {
                        myShapesToDeleteQueue.Enqueue(value);
                        setAllChildrenToSelection(aChildSym, forDelete, true);
                    }
                    else
                    {
                        if (aChildSym.MinorTypeNumber == (long)enumMinorType.LANE)
                        {
                            myShapesToDeleteQueue.Enqueue(value);
                        }
                    }			
                }

            }
        }

        /// <summary>
        /// Runs before Visio deletes a selection. Every valid shape is queued once in
        /// myShapeDeletedQueue. Connectors are also queued for connection removal and their link is
        /// reset. For other shapes, any glued shape that is not itself in the selection is deleted.
        /// Non-connector shapes then release their sequence number. canEmbed is called for every
        /// selected item, valid or not.
        /// </summary>
        private void handleBeforeSelectionDelete(Microsoft.Office.Interop.Visio.Selection subject)
        {
            int nSelectedItems = subject.Count;

            try
            {
                foreach (Microsoft.Office.Interop.Visio.Shape item in subject)
                {
                    if (IsValidShape(item))
                    {

                        string uid = item.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                        if (!myShapeDeletedQueue.Contains(uid))
                        {
                            myShapeDeletedQueue.Enqueue(uid);
                        }
                        //delete connectors originating "from"

                        #region Dlete Connectors
                        if (IsConnectorShape(item))
                        {
                            Microsoft.Office.Interop.Visio.Shape cnx = item;
                            if (!myConnectionDeleteQueue.Contains(uid))
                            {
                                myConnectionDeleteQueue.Enqueue(uid);
                            }
                            Microsoft.Office.Interop.Visio.Shape fromObject = null;
                            Microsoft.Office.Interop.Visio.Shape toObject = null;
                            getStartEndShapes(cnx, ref fromObject, ref toObject);
                            string fromObjUid = "";
                            string toObjUid = "";
                            string connectorUid = "";
                            // getConnectorGuids may leave an end UID empty. The UID is then taken
                            // from the end shape found by getStartEndShapes, but only if that
                            // shape passes IsValidShape.
                            getConnectorGuids(cnx, ref connectorUid, ref fromObjUid, ref toObjUid);
                            if ((fromObject != null) && (fromObjUid == "") && IsValidShape(fromObject))
                            {
                                fromObjUid = fromObject.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                            }
                            if ((toObject != null) && (toObjUid == "") && IsValidShape(toObject))
                            {
                                toObjUid = toObject.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                            }
                            resetConnection(connectorUid, fromObjUid, toObjUid);
                            ChangeEventState(fromObject);
                            ChangeEventState(toObject);
                        }
                        else
                        {
                            // FromConnects lists the connections glued to this shape, and
                            // FromSheet is the shape glued on. That shape is deleted only when
                            // neither it nor, for a sub-shape, its parent shape is also in the
                            // selection; a selected connector is handled in its own pass of this
                            // loop.
                            foreach (Microsoft.Office.Interop.Visio.Connect cnx in item.FromConnects)
                            {
                                bool bisPresentinSelection = false;
                                foreach (Microsoft.Office.Interop.Visio.Shape selectedItem in subject)
                                {
                                    if (cnx.FromSheet.Parent is Microsoft.Office.Interop.Visio.Shape)
                                    {
                                        if (selectedItem != (Microsoft.Office.Interop.Visio.Shape)cnx.FromSheet.Parent)
                                            continue;
                                        bisPresentinSelection = true;
                                        break;
                                    }
                                    else if(selectedItem==cnx.FromSheet)
                                    {
                                        bisPresentinSelection = true;
                                        break;
                                    }
                                }
                                if (bisPresentinSelection == false)
                                {
                                    deleteConnectors(cnx);
                                }
                            }

                            // Connections glued to the shape's direct sub-shapes are checked the
                            // same way, so glue on inner shapes is covered too.
                            foreach (Microsoft.Office.Interop.Visio.Shape childItem in item.Shapes)
                            {
                                foreach (Microsoft.Office.Interop.Visio.Connect cnx in childItem.FromConnects)
                                {
                                    bool bisPresentinSelection = false;
                                    foreach (Microsoft.Office.Interop.Visio.Shape selectedItem in subject)
                                    {
                                        if (cnx.FromSheet.Parent is Microsoft.Office.Interop.Visio.Shape)
                                        {
                                            if (selectedItem != (Microsoft.Office.Interop.Visio.Shape)cnx.FromSheet.Parent)
                                                continue;
                                            bisPresentinSelection = true;
                                            break;
                                        }
                                        else if (selectedItem == cnx.FromSheet)
                                        {
                                            bisPresentinSelection = true;
                                            break;
                                        }
                                    }
                                    if (bisPresentinSelection == false)
                                    {
                                        deleteConnectors(cnx);
                                    }
                                }
                            }

                        }
                        #endregion Dlete Connectors


                        //update sequence number
                        if (IsConnectorShape(item) == false)
                        {
                            // The minor type comes from the formula of the User.SAMinorTypeNum
                            // cell. A formula that is not a plain integer makes int.Parse throw;
                            // the outer catch rethrows it, which stops the handler for the
                            // remaining shapes. A minor type of 0 has no sequence number to
                            // release.
                            string aMinorType = item.get_Cells("User.SAMinorTypeNum").Formula;
                            long minorType = int.Parse(item.get_Cells("User.SAMinorTypeNum").Formula);
                            if (minorType != 0)
                            {
                                // The shape's number is found by minor type and shape name, and
                                // DecrementSequenceNumber is then called with it.
                                long sqnumber = _saDiagram.FindSequenceNumber(minorType, item.Name);
                                DecrementSequenceNumber(minorType, sqnumber);

                            }
                        }
                    }
                    canEmbed(item);
                }
            }
            catch (Exception)
            {
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the shape glued on by one connection. The glued shape is FromSheet's parent when
        /// that parent is a shape, otherwise FromSheet itself if it passes IsValidShape; if neither
        /// applies, nothing happens. Before deletion, its UID is queued once in
        /// myShapeDeletedQueue. When the glued shape, the connector, has both a start and an end
        /// shape, resetConnection is called with its GUIDs.
        /// </summary>
        private void deleteConnectors(Microsoft.Office.Interop.Visio.Connect cnx)
        {
            try
            {
                Microsoft.Office.Interop.Visio.Shape cnxToDelete = cnx.ToSheet;
                Microsoft.Office.Interop.Visio.Shape cnxToDeleteFromobj = null; ;
                if (cnx.FromSheet.Parent is Microsoft.Office.Interop.Visio.Shape)
                {
                    cnxToDeleteFromobj = (Microsoft.Office.Interop.Visio.Shape)cnx.FromSheet.Parent;
                }
                else if (IsValidShape(cnx.FromSheet))
                {
                    cnxToDeleteFromobj = cnx.FromSheet;
                }

                if (cnxToDeleteFromobj != null)
                {
                    //Queue Shape object to be deleted
                    string frmUid=cnxToDeleteFromobj.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                    if (IsValidShape(cnxToDeleteFromobj) && !myShapeDeletedQueue.Contains(frmUid))
                    {
                        myShapeDeletedQueue.Enqueue(frmUid);
                    }

                    Microsoft.Office.Interop.Visio.Shape fromObject = null;
                    Microsoft.Office.Interop.Visio.Shape toObject = null;
                    getStartEndShapes(cnxToDeleteFromobj, ref fromObject, ref toObject);
                    if ((fromObject != null) && (toObject != null))
                    {
                        string fromObjUid = "";
                        string toObjUid = "";
                        string connectorUid = "";
                        getConnectorGuids(cnxToDeleteFromobj, ref connectorUid, ref fromObjUid, ref toObjUid);
                        resetConnection(connectorUid, fromObjUid, toObjUid);
                    }
                    // Deletion comes last, after the UID and connection data have been read.
                    cnxToDeleteFromobj.Delete();
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Always returns false, so closing the document is never vetoed here.
        /// </summary>
        private bool handleQueryCancelDocumentClose(Microsoft.Office.Interop.Visio.Document subject)
        {
            return (false);
        }

        private void handleBeforeDocumentClose(Microsoft.Office.Interop.Visio.Document subject)
        {
        }

        private void handleBeforeDocumentSave(Microsoft.Office.Interop.Visio.Document subject)
        {
        }

        private void handleBeforeDocumentSaveAs(Microsoft.Office.Interop.Visio.Document subject)
        {
        }

        /// <summary>
        /// Queues the connector's UID in myConnectionAddedQueue when the connection starts from a
        /// connector shape. A UID already queued is not added again, so repeated glue events for
        /// one connector give one entry.
        /// </summary>
        private void handleConnectionAdded(Microsoft.Office.Interop.Visio.Connects aConnectSubject)
        {
            try
            {
                if (IsConnectorShape(aConnectSubject.FromSheet))
                {
                    string uid = aConnectSubject.FromSheet.get_UniqueID(
                        (short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                    if (!myConnectionAddedQueue.Contains(uid))
                    {
                        myConnectionAddedQueue.Enqueue(uid);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Queues the connector's UID once in myConnectionDeleteQueue, the same queue that
        /// handleBeforeSelectionDelete fills for deleted connectors, so a connector reported by
        /// both handlers appears only once.
        /// </summary>
        private void handleConnectionDelete(Microsoft.Office.Interop.Visio.Connects aConnectSubject)
        {
            try
            {
                if (IsConnectorShape(aConnectSubject.FromSheet))
                {
                    Microsoft.Office.Interop.Visio.Shape aCnxShape = aConnectSubject.FromSheet;
                    string uid= aCnxShape.get_UniqueID(
                        (short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                    if (!myConnectionDeleteQueue.Contains(uid))
                    {
                        myConnectionDeleteQueue.Enqueue(uid);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        

        /// <summary>
        /// Looks up the symbol for guid and reports whether its shape is in myShapeMovedQueue; a
        /// GUID with no symbol gives false.
        /// </summary>
        public bool IsShapeInMoveCollection(string guid)
        {
            bool retvalue = false;

            SASymbol aSymbol = (SASymbol)_saSymbols[guid];
            if (aSymbol != null)
            {
                if (myShapeMovedQueue.Contains(aSymbol.Shape))
                {
                    retvalue = true;
                }
            }

            return retvalue;
        }

        /// <summary>
        /// Returns true only when every direct child UID of the symbol is found in the active
        /// window's selection. The scan stops at the first missing child. A symbol with no children
        /// returns false, because retValue is never set. The selection is read again for each
        /// child.
        /// </summary>
        private bool CheckAllChildrenSelected(string guid)
        {
            bool retValue = false;
            try
            {
                SASymbol aSym = (SASymbol)_saSymbols[guid];
                foreach (string item in aSym.Children)
                {
                    Microsoft.Office.Interop.Visio.Selection visioselection =
                                visioApplication.ActiveWindow.Selection;
                    retValue = false;
                    if (visioselection != null)
                    {
                        foreach (Microsoft.Office.Interop.Visio.Shape selectedItem in visioselection)
                        {
                            string selectedChildUid = selectedItem.get_UniqueID((short)Visio.VisUniqueIDArgs.
                                                visGetOrMakeGUID);
                            if (item == selectedChildUid)
                            {
                                retValue = true;
                                break;
                            }
                        }
                    }
                    if (retValue == false)
                    {
                        break;
                    }
                }
                return retValue;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

namespace SADesigner
{
/*
 * Turns document events into queued work and replays that work later against the symbol model. The
 * event handlers check the shape, do nothing while suspendEvents is set, and put the shape or its
 * GUID on a queue for its kind of change. processQueues then drains the queues in a fixed order:
 * deletions, additions, pastes, removed connections, added connections, general deletions, text
 * edits, formula changes, resizes and moves. Each queue goes through its _Asynch handler and is
 * then cleared. Shared state is _saSymbols (SASymbol objects keyed by shape GUID) and the
 * suspendEvents flag. Handlers also switch off the application's EventsEnabled around their own
 * cell writes, so those writes raise no new events, and restore it afterwards.
 */
#region

using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Office.Interop.Visio;
using SAService;
using SAVisioUtils;
using Application = System.Windows.Forms.Application;
using eventType = SADesigner.Utilities.VisioEventType;

#endregion
  public partial class DocEventSink : IVisEventProc, IDisposable
  {
    /// <summary>
    /// Routes a changed cell by its name. For 2-D shapes: the page cells User.MaxX and User.LastX
    /// are reset when the page is empty, Width and Height either roll back an invalid resize or
    /// queue a resize, PinX and PinY queue a move, and the listed Prop cells queue a formula
    /// change. For 1-D shapes only Prop.Type is queued. Nothing is queued while suspendEvents is
    /// true.
    /// </summary>
    private void handleFormulaChange(Cell aSubjectCell)
    {
      try
      {
        if (IsValidShape(aSubjectCell.Shape))
        {
          if ((aSubjectCell.Shape.OneD == 0) && !suspendEvents)
          {
            switch (aSubjectCell.Name)
            {
              case "User.MaxX":
              case "User.LastX":

                // The reset happens only while the page holds no shapes, so edits to these cells
                // on a populated page are left alone.
                if (aSubjectCell.Shape.ContainingPage.Shapes.Count == 0)
                {
                  //For Page Resize - Initially with no Shapes there is an update to properties  - Resetting it to its old values
                  short oldValue = aSubjectCell.Application.EventsEnabled;
                  // Events are off so the two writes below do not re-enter this handler; the old
                  // value is restored right after.
                  aSubjectCell.Application.EventsEnabled = 0;
                  double len1 = 10.6;
                  double len2 = 9.7;
                  // ResultIUForce sets the result even when the cell's formula is guarded.
                  aSubjectCell.Shape.ContainingPage.PageSheet.get_Cells("User.MaxX").ResultIUForce = len1;
                  aSubjectCell.Shape.ContainingPage.PageSheet.get_Cells("User.LastX").FormulaU = len2.ToString();
                  aSubjectCell.Application.EventsEnabled = oldValue;
                }
                break;

              case "Width":
              case "Height":
                {
                  bool invalid = false;
                  SASymbol tempSymbol = null;

                  // Both calls use visGetOrMakeGUID, so they return the same GUID, and a shape
                  // without one is given one by the first call.
                  if (_saSymbols.Contains(aSubjectCell.Shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)))
                  {
                    tempSymbol = (SASymbol)_saSymbols[aSubjectCell.Shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)];
                    invalid = tempSymbol.isResizeInvalid();
                  }

                  // When the symbol reports the resize as invalid, the Height event restores
                  // Height and PinY, and the Width event Width and PinX, from the stored symbol.
                  if (invalid)
                  {
                    short OldValue = aSubjectCell.Application.EventsEnabled;
                    aSubjectCell.Application.EventsEnabled = 0;
                    // The empty catch ensures EventsEnabled is still restored when the rollback
                    // write fails.
                    try
                    {
                      if (aSubjectCell.Name == "Height")
                      {
                        aSubjectCell.Formula = tempSymbol.Height.ToString();
                        if (aSubjectCell.Shape.get_CellExistsU("PinY", (short)VisExistsFlags.visExistsAnywhere) != 0)
                          aSubjectCell.Shape.get_Cells("PinY").ResultIU = tempSymbol.PinY;
                      }
                      else
                      {
                        aSubjectCell.Formula = tempSymbol.Width.ToString();
                        if (aSubjectCell.Shape.get_CellExistsU("PinX", (short)VisExistsFlags.visExistsAnywhere) != 0)
                          aSubjectCell.Shape.get_Cells("PinX").ResultIU = tempSymbol.PinX;
                      }
                    }
                    catch { }
                    aSubjectCell.Application.EventsEnabled = OldValue;
                    break;
                  }
                  // The Contains check means a shape whose width and height both change is resized
                  // only once per batch.
                  if (myShapeResizedQueue.Contains(aSubjectCell.Shape))
                    break;
                  myShapeResizedQueue.Enqueue(aSubjectCell.Shape);
                  break;
                }

              case "PinX":
              case "PinY":
                {
                  // Pin changes on a shape already queued for resize are not queued again as a
                  // move. A shape queued as moved first and resized later stays in both queues.
                  if (!(myShapeMovedQueue.Contains(aSubjectCell.Shape) || myShapeResizedQueue.Contains(aSubjectCell.Shape)))
                  {
                    myShapeMovedQueue.Enqueue(aSubjectCell.Shape);
                  }
                  break;
                }

              case "Prop.Description":
              case "Prop.Stereotype":
              case "Prop.TriggerType":
              case "Prop.Type":
              case "Prop.ProcessCharacter":
              case "Prop.InitiatingEvent":
              case "Prop.EventType":
              case "Prop.Sequential":
              case "Prop.TaskType":
              case "Prop.DataStereotype":
              case "Prop.Collection":
                {
                  if (!myFormulaChangeQueue.Contains(aSubjectCell.Shape))
                  {
                    myFormulaChangeQueue.Enqueue(aSubjectCell.Shape);
                  }
                  break;
                }
            }
          }

          // Connectors react only to Prop.Type; their pin and size changes are not queued here.
          if ((aSubjectCell.Shape.OneD != 0) && !suspendEvents)
          {
            switch (aSubjectCell.Name)
            {
              case "Prop.Type":
                {
                  if (!myFormulaChangeQueue.Contains(aSubjectCell.Shape))
                  {
                    myFormulaChangeQueue.Enqueue(aSubjectCell.Shape);
                  }
                  break;
                }
            }
          }
        }
      }
      catch (Exception)
      {
        // The exception is rethrown unchanged, so callers see the original error.
        throw;
      }
    }

    /// <summary>
    /// Writes only a debug trace and changes no state, both for valid top-level 2-D shapes and for
    /// 2-D shapes whose parent is a shape.
    /// </summary>
    private void handleBeforeShapeTextEdit(Shape aSubjectShape)
    {
      try
      {
        if (IsValidShape(aSubjectShape))
        {
          if (aSubjectShape.OneD == 0)
          {
            // 2d
            if (!suspendEvents)
            {
              Debug.Print("1d - handleBeforeShapeTextEdit Flag:{0}", suspendEvents);
            }
          }
        }

        if (aSubjectShape.Parent is Shape)
        {
          Shape parentShape = (Shape)aSubjectShape.Parent;
          if (aSubjectShape.OneD == 0)
          {
            if (!suspendEvents)
            {
              Debug.Print("1d - handleBeforeShapeTextEdit Flag:{0}", suspendEvents);
            }
          }
        }
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Trims the text after editing and queues the shape for text processing. Valid top-level
    /// shapes are capped at 50 characters, and shapes inside a parent shape at 1200. For example, a
    /// 60-character label on a valid shape keeps its first 50 characters.
    /// </summary>
    private void handleShapeExitTextEdit(Shape aSubjectShape)
    {
      try
      {
        if (IsValidShape(aSubjectShape))
        {
          if (aSubjectShape.OneD == 0)
          {
            if (!suspendEvents)
            {
              // The check uses CharCount before Substring, so Substring is only called with a
              // length the text actually has.
              if (aSubjectShape.Characters.CharCount > 50)
              {
                aSubjectShape.Text = aSubjectShape.Text.Substring(0, 50);
              }

              myShapeTextEditedQueue.Enqueue(aSubjectShape);

            }
          }
        }

        if (aSubjectShape.Parent is Shape)
        {
          Shape parentShape = (Shape)aSubjectShape.Parent;
          if (aSubjectShape.OneD == 0)
          {
            if (!suspendEvents)
            {
              if (aSubjectShape.Characters.CharCount > 1200)
              {
                aSubjectShape.Text = aSubjectShape.Text.Substring(0, 1200);
              }
              myShapeTextEditedQueue.Enqueue(aSubjectShape);
            }
          }
        }
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Runs from processQueues and copies the shape's edited state into its symbol. Errors are
    /// swallowed so one failing shape does not reach processQueues' outer catch and stop the
    /// remaining queues.
    /// </summary>
    private void handleShapeExitTextEdit_Asynch(Shape aSubjectShape)
    {
      try
      {
        updateSymbolFromShape(aSubjectShape);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Decides whether an added shape counts as a paste. It returns false only when the last action
    /// was a cut, the first buffer entry's document matches the shape's document, and some buffer
    /// entry carries the shape's GUID. Example: after cutting shapes A and B in document 3, a shape
    /// with A's GUID in document 3 gives false, while a new GUID, or any shape in another document,
    /// gives true. An empty buffer, or any other last action, leaves the default true.
    /// </summary>
    private bool FindFromApplicationBuffer(Shape aSubjectShape)
    {
      bool paste = true;
      _saApplication.LogPasteMessage("Entered FindFromApplicationBuffer function");
      switch (saApplication._lastaction)
      {
        case lastaction.cut:
          if (saApplication._cutcopybuffer.Count >= 1)
          {
            if (aSubjectShape.Document.ID == ((handleShapeCutCopy)(saApplication._cutcopybuffer[0])).documentid)
            {
              //Find if the current processing shape is a part of Cut Buffer. Then its is not a paste operation
              string ShapeGuid = aSubjectShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
              // The loop does not stop at the first match, but the result is the same because it
              // only ever sets paste to false.
              foreach (handleShapeCutCopy h in saApplication._cutcopybuffer)
              {
                if (h.ShapeGuid == ShapeGuid)
                {
                  paste = false;
                }
              }
            }
            else
            {
              // The Cut Paste Request is not in the same Document
              paste = true;
            }
          }
          break;

        case lastaction.copy:
          paste = true;
          break;
      }
      _saApplication.LogPasteReturnMessage("Returned FindFromApplicationBuffer function", paste.ToString());
      return paste;
    }

    /// <summary>
    /// EventsEnabled is captured first and restored in the finally, on every path including the
    /// early returns after Delete. Shapes added while the application is in scope 1022 are deleted.
    /// Shapes added in scope 1184 are registered directly as symbols and are not queued. Shapes
    /// that must have a parent survive only when their pin lies inside a symbol of minor type 779.
    /// Survivors get a dragged type or a generated name and are queued.
    /// </summary>
    private void handleShapeAdded(Shape aSubjectShape)
    {
      short oldValue = aSubjectShape.Application.EventsEnabled;
      try
      {
        if (IsValidShape(aSubjectShape))
        {
          if (aSubjectShape.Application.get_IsInScope(1022))
          {
            aSubjectShape.Delete();
            return;
          }
          if (aSubjectShape.Application.get_IsInScope(1184))
          {
            SASymbol sasymbol = new SASymbol(this, _saDiagram);
            sasymbol.Shape = aSubjectShape;
            string guid = aSubjectShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
            // Random.Next(1, 32000) returns 1 to 31999, so the Id ranges from -1 to -31999. The
            // same value is written to User.SAObjId.
            sasymbol.Id = symbolIdGenerator.Next(1, 32000) * -1;
            aSubjectShape.get_Cells("User.SAObjId").FormulaU = sasymbol.Id.ToString();
            sasymbol.SetPropertiesFromShape();
            if (IsConnectorShape(aSubjectShape))
            {
              Shape tempEnd = null;
              Shape tempStart = null;
              getStartEndShapes(aSubjectShape, ref tempEnd, ref tempStart);
              // Endpoint ids are written only when both ends are found, so a half-glued connector
              // keeps its old cells.
              if ((tempEnd != null) && (tempStart != null))
              {
                aSubjectShape.get_Cells("User.StartShapeId").Formula = tempEnd.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                aSubjectShape.get_Cells("User.EndShapeId").Formula = tempStart.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
              }
            }
            // Passing true also blanks Prop.Description along with the link cells.
            CleanupShapeProperties(aSubjectShape, true);
            // Hashtable.Add throws on a duplicate GUID, and the outer catch rethrows that
            // exception.
            _saSymbols.Add(guid, sasymbol);
            return;
          }
          if (IsValidShape(aSubjectShape) && mustHaveParent(aSubjectShape))
          {
            bool found = false;
            SASymbol sasymbol;
            foreach (DictionaryEntry symbol in _saSymbols)
            {
              sasymbol = (SASymbol)symbol.Value;
              // HitTest with tolerance 0 returns 2 when the point lies inside the shape. The pin
              // counts only if it is strictly inside a symbol of minor type 779.
              if ((sasymbol.MinorTypeNumber == 779) && (sasymbol.Shape.HitTest(aSubjectShape.get_Cells("PinX").ResultIU, aSubjectShape.get_Cells("PinY").ResultIU, 0.0) == 2))
              {
                found = true;
                break;
              }
            }
            if (!found)
            {
              aSubjectShape.Delete();
              return;
            }
          }
          // A drop from the explorer sets the type cell to the chosen list entry. For example,
          // DragType 3 with TypeCell Prop.Type writes INDEX(3,Prop.Type.Format). A DragType of -1
          // or lower leaves the cell alone.
          if (explorerForm != null)
          {
            if (explorerForm.DragMaster != null)
            {
              SAMaster dragMaster = explorerForm.DragMaster;
              if ((dragMaster.Master.Name == aSubjectShape.Master.Name) && (explorerForm.DragType > -1))
              {
                aSubjectShape.get_Cells(dragMaster.TypeCell).FormulaU = "INDEX(" + explorerForm.DragType.ToString() + "," + dragMaster.TypeCell + ".Format)";
              }
            }
          }
          else
          {
            // Names are generated only when no explorer form exists and no XML read is running.
            if (!_xmlreadOperation)
            {
              //Fresh Symbol. Generate the Sequence Number for the Symbol, and Translate the MinorType Number back to the Symbol Name
              long minorTypeNumber = Convert.ToInt64(aSubjectShape.get_Cells("User.SAMinorTypeNum").get_Result(""));
              if (minorTypeNumber != 0)
              {
                long seq = GenerateSequenceNumber(minorTypeNumber);
                string Name = _saDiagram.GetSymbolName(minorTypeNumber);
                // Text and Name become the symbol name plus the sequence, for example "Task" and 4
                // give "Task4". Naming is skipped when the name is empty or the sequence is -1.
                if ((Name != string.Empty) && (seq != -1))
                {
                  //Set the Text and Name attributes to the value of the current symbol.
                  aSubjectShape.Text = Name + seq.ToString();
                  aSubjectShape.Name = Name + seq.ToString();
                }
              }
            }
          }
          addShape_myShapeAddedQueue(aSubjectShape);
        }
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        visioApplication.EventsEnabled = oldValue;
      }
    }

    /// <summary>
    /// Returns true when the spatial search finds neighbours and at least one of them qualifies as
    /// a logical parent. It relies on IdentifyPossParentsAndChildren filling aLogicalPossParents
    /// whenever aAdjacentShapes is not null.
    /// </summary>
    private bool CheckForNearByParents(SASymbol aSymbol)
    {
      Selection aAdjacentShapes = null;
      Hashtable aLogicalPossParents = null;
      Hashtable aLogicalPossChild = null;

      GetShapeSpatialRelation(aSymbol, ref aAdjacentShapes);

      if (aAdjacentShapes != null)
      {
        IdentifyPossParentsAndChildren(aSymbol, ref aAdjacentShapes, ref aLogicalPossParents, ref aLogicalPossChild);

        if (aLogicalPossParents.Count > 0)
          return true;
        return false;
      }
      return false;
    }

    /// <summary>
    /// Uses the same neighbour search as CheckForNearByParents, then hands the possible parents to
    /// ArrangeSymbolAndResetParentParentage as a ShapeAdded event. Nothing changes when no
    /// neighbours are found.
    /// </summary>
    private void UpdateParentageForCutCopy(SASymbol aSymbol)
    {
      //Called during the Cut Copy Process to create the Actual Parentage for the Object
      Selection aAdjacentShapes = null;
      Hashtable aLogicalPossParents = null;
      Hashtable aLogicalPossChild = null;
      _saApplication.LogPasteMessage("Upadting the parentage for the current processing symbol", aSymbol.Name);
      GetShapeSpatialRelation(aSymbol, ref aAdjacentShapes);

      if (aAdjacentShapes != null)
      {
        IdentifyPossParentsAndChildren(aSymbol, ref aAdjacentShapes, ref aLogicalPossParents, ref aLogicalPossChild);
        ArrangeSymbolAndResetParentParentage(aSymbol, ref aLogicalPossParents, eventType.ShapeAdded);
      }
    }

    /// <summary>
    /// Empties the definition id, parent id, precedents and dependents cells, plus Prop.Description
    /// when bRequireCleaning is true. Each cell is written only if it exists, so shapes lacking a
    /// cell do not throw. The formula "\"\"" stores an empty string.
    /// </summary>
    private void CleanupShapeProperties(Shape aSubjectShape, bool bRequireCleaning)
    {
      if ((aSubjectShape != null))
      {
        if (aSubjectShape.get_CellExistsU("User.SASymDefId", (short)VisExistsFlags.visExistsAnywhere) != 0)
        {
          aSubjectShape.get_Cells("User.SASymDefId").FormulaU = "\"\"";
        }
        if (aSubjectShape.get_CellExistsU("User.ParentShapeId", (short)VisExistsFlags.visExistsAnywhere) != 0)
        {
          aSubjectShape.get_Cells("User.ParentShapeId").FormulaU = "\"\"";
        }
        if (aSubjectShape.get_CellExistsU("User.Precedents", (short)VisExistsFlags.visExistsAnywhere) != 0)
        {
          aSubjectShape.get_Cells("User.Precedents").FormulaU = "\"\"";
        }
        if (aSubjectShape.get_CellExistsU("User.Dependents", (short)VisExistsFlags.visExistsAnywhere) != 0)
        {
          aSubjectShape.get_Cells("User.Dependents").FormulaU = "\"\"";
        }
        if (bRequireCleaning)
        {
          if (aSubjectShape.get_CellExistsU("Prop.Description", (short)VisExistsFlags.visExistsAnywhere) != 0)
          {
            // FormulaForceU writes even when the cell's formula is guarded.
            aSubjectShape.get_Cells("Prop.Description").FormulaForceU = "\"\"";
          }
        }
      }
    }

    #region queue processing

    /// <summary>
    /// Returns untouched during a mid-read XML operation or while events are suspended, and the
    /// queues stay filled for the next call. An exception escaping any loop ends the whole pass: it
    /// is shown in a message box and every queue is emptied. disabelUndo runs in every
    /// non-returning case.
    /// </summary>
    public void processQueues()
    {
      if (_xmlMidReadOperation)
      {
        return;
      }
      if (suspendEvents)
      {
        return;
      }

      try
      {
        //process ShapesToDelete queue
        foreach (string shapeId in myShapesToDeleteQueue)
        {
          try
          {
            // A shape is looked up by id on the active page. A failure is shown in a message box
            // and the loop moves on to the next id.
            Shape shape = visioApplication.ActivePage.Shapes.get_Item(shapeId);
            if (shape != null)
            {
              Shape Start = null;
              Shape End = null;
              getStartEndShapes(shape, ref Start, ref End);
              // Each endpoint's trigger behaviour is adjusted before the connector is deleted,
              // while both ends can still be resolved.
              ChangeEventState(Start);
              ChangeEventState(End);
              shape.Delete();
              shape = null;
            }
          }
          catch (Exception ex)
          {
            MessageBox.Show(ex.Message);
          }
        }
        myShapesToDeleteQueue.Clear();

        // Each queue is cleared only after its loop ends. Handlers must not add to the queue being
        // enumerated, because enumerating a modified queue throws.
        foreach (string ShapeId in myShapeAddedQueue)
        {
          handleShapeAdded_Asynch(ShapeId);
        }
        myShapeAddedQueue.Clear();

        foreach (string ShapeId in myShapesPastedQueue)
        {
          handleShapePasted_Asynch(ShapeId);
        }
        myShapesPastedQueue.Clear();

        //process ConnectorDeleteShapeIds
        foreach (string ConId in myConnectionDeleteQueue)
        {
          handleConnectionDeleted_Asynch(ConId);
        }
        myConnectionDeleteQueue.Clear();

        // process ConnectorAddShapeIds
        foreach (string ConId in myConnectionAddedQueue)
        {
          handleConnectionAdded_Asynch(ConId);
        }
        myConnectionAddedQueue.Clear();

        // process GeneralDeleteShapeIds
        foreach (string ShapeId in myShapeDeletedQueue)
        {
          handleShapeDeleted_Asynch(ShapeId);
        }
        myShapeDeletedQueue.Clear();

        //process TextEdit
        foreach (Shape queueActionItem in myShapeTextEditedQueue)
        {
          handleShapeExitTextEdit_Asynch(queueActionItem);
        }
        myShapeTextEditedQueue.Clear();

        //process FormulaChanges
        foreach (Shape queueActionItem in myFormulaChangeQueue)
        {
          handleFormulaChange_Asynch(queueActionItem);
        }
        myFormulaChangeQueue.Clear();

        //process ShapeResized
        foreach (Shape queueActionItem in myShapeResizedQueue)
        {
          handleShapeResized_Asynch(queueActionItem);
        }
        myShapeResizedQueue.Clear();

        //process ShapeMoved
        foreach (Shape queueActionItem in myShapeMovedQueue)
        {
          handleShapeMoved_Asynch(queueActionItem);
        }
        myShapeMovedQueue.Clear();
      }
      catch (Exception ex)
      {
        // The queues are emptied, so the work that failed is not replayed on every later pass.
        myShapesToDeleteQueue.Clear();
        myShapeAddedQueue.Clear();
        myShapesPastedQueue.Clear();
        myConnectionDeleteQueue.Clear();
        myConnectionAddedQueue.Clear();
        myShapeDeletedQueue.Clear();
        myShapeTextEditedQueue.Clear();
        myFormulaChangeQueue.Clear();
        myShapeResizedQueue.Clear();
        myShapeMovedQueue.Clear();
        MessageBox.Show(ex.Message);
      }
      disabelUndo();
    }

    /// <summary>
    /// Gives the connector its symbol's name, reads the endpoint GUIDs stored on it, then
    /// reconciles links with events suppressed. If the ends qualify as start and end, a changed
    /// stored endpoint is unlinked before the new ones are set; otherwise both stored links are
    /// reset. Example: stored start A now glued to B gives resetConnection(con, A, "") then
    /// setConnection(con, B, end).
    /// </summary>
    private void handleConnectionAdded_Asynch(string guid)
    {
      short oldValue = visioApplication.EventsEnabled;
      try
      {
        Shape start = null;
        Shape end = null;
        Shape connection = getShape(guid);
        if (connection != null && _saSymbols.ContainsKey(guid))
        {
          SASymbol sasymbol = (SASymbol)_saSymbols[guid];
          connection.Text = sasymbol.Name;
          connection.Name = sasymbol.Name;
        }
        if (connection == null)
        {
          return;
        }
        getStartEndShapes(connection, ref start, ref end);
        // These stay empty if getConnectorGuids fails, because its exceptions are swallowed.
        string connectionGuid = "";
        string startGuid = "";
        string endGuid = "";
        getConnectorGuids(connection, ref connectionGuid, ref startGuid, ref endGuid);
        SASymbol sasymbolConnection = (SASymbol)_saSymbols[connectionGuid];
        if (!IsXMLReadOperation)
        {
          sasymbolConnection.SetPropertiesFromShape();
        }
        // suspendEvents and EventsEnabled are both switched off here and restored once
        // reconciliation completes.
        suspendEvents = true;
        visioApplication.EventsEnabled = (short)0;
        if (canBeStart(start) && canBeEnd(end))
        {
          string startNewGuid = start.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
          string endNewGuid = end.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
          if ((startNewGuid != startGuid) && (startGuid.Length > 0 && startGuid.Length > 0))
          {
            resetConnection(connectionGuid, startGuid, "");
          }
          if ((endNewGuid != endGuid) && (endGuid.Length > 0))
          {
            resetConnection(connectionGuid, "", endGuid);
          }
          setConnection(connectionGuid, startNewGuid, endNewGuid);
        }
        else
        {
          resetConnection(connectionGuid, startGuid, endGuid);
        }
        visioApplication.EventsEnabled = oldValue;
        suspendEvents = false;

        // now our connection object is complete
        if (start != null && end != null)
        {
          ChangeEventState(start);
          ChangeEventState(end);
        }
      }
      catch (Exception)
      {
        // A failure while reconciling must not leave event handling switched off.
        visioApplication.EventsEnabled = oldValue;
        suspendEvents = false;
      }
    }

    /// <summary>
    /// Acts only on shapes whose User.SAMinorTypeNum is 12 and that have User.EventTypeIndex. With
    /// event type 2 and TriggerBehaviorIndex 1, the behaviour is set to list entry 0. With event
    /// type 0 and TriggerBehaviorIndex 0, it is set to entry 1. Other combinations, a null shape
    /// and any error leave the shape unchanged.
    /// </summary>
    private void ChangeEventState(Shape aAdjacentShape)
    {
      try
      {
        if (aAdjacentShape != null)
        {
          long symbolMinorTypeNumber = -1;
          if (aAdjacentShape.get_CellExistsU("User.SAMinorTypeNum", (short)VisExistsFlags.visExistsAnywhere) != 0)
          {
            // Casting ResultIU to long truncates any fractional part before the comparison with
            // 12.
            symbolMinorTypeNumber = (long)aAdjacentShape.get_Cells("User.SAMinorTypeNum").ResultIU;
            if (symbolMinorTypeNumber == 12)
            {
              if (aAdjacentShape.get_CellExistsU("User.EventTypeIndex", (short)VisExistsFlags.visExistsAnywhere) != 0)
              {
                long eventType = (long)aAdjacentShape.get_Cells("User.EventTypeIndex").ResultIU;
                long triggerBehaviorType = 0;

                if (eventType == 2)
                {
                  // If the Trigger Behavior Index for the Start Attached Event
                  // is found   on Source on Target, then toggle it to the other value
                  if (aAdjacentShape.get_CellExistsU("User.TriggerBehaviorIndex", (short)VisExistsFlags.visExistsAnywhere) != 0)
                  {
                    triggerBehaviorType = (long)aAdjacentShape.get_Cells("User.TriggerBehaviorIndex").ResultIU;
                    if (triggerBehaviorType == 1)
                    {
                      aAdjacentShape.get_Cells("Prop.TriggerBehavior").FormulaU = "INDEX(0,Prop.TriggerBehavior.Format)";
                    }
                  }
                }

                // IF the Event Type for the Event is Attached then Block to Start and End for Behavior Value
                if (eventType == 0)
                {
                  if (aAdjacentShape.get_CellExistsU("User.TriggerBehaviorIndex", (short)VisExistsFlags.visExistsAnywhere) != 0)
                  {
                    triggerBehaviorType = (long)aAdjacentShape.get_Cells("User.TriggerBehaviorIndex").ResultIU;
                    if (triggerBehaviorType == 0)
                    {
                      aAdjacentShape.get_Cells("Prop.TriggerBehavior").FormulaU = "INDEX(1,Prop.TriggerBehavior.Format)";
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch { /* Do nothing for Exception */}
    }

    /// <summary>
    /// Reads the stored endpoint GUIDs as strings. Any error leaves all three refs as they were.
    /// </summary>
    private void getConnectorGuids(Shape connector, ref string conId, ref string startId, ref string endId)
    {
      try
      {
        startId = connector.get_Cells("User.StartShapeId").get_ResultStr("");
        endId = connector.get_Cells("User.EndShapeId").get_ResultStr("");
        // The string "0.0000" is treated as no endpoint and becomes empty, so callers can test
        // Length > 0.
        if (startId == "0.0000")
        {
          startId = "";
        }
        if (endId == "0.0000")
        {
          endId = "";
        }

        // conId is assigned last, so a failure reading the endpoint cells leaves it unchanged.
        conId = connector.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
      }
      catch (Exception) { }
    }

    #endregion
  }
}

namespace SADesigner
{
using System;
using System.Collections;
using Microsoft.Office.Interop.Visio;
   public partial class DocEventSink : IVisEventProc, IDisposable
   {


      #region IDisposable Members

      private void getStartEndShapes(Shape connector, ref Shape shpStart, ref Shape shpEnd)
      {
         try
         {
            Connects connects = connector.Connects;
            if (connects.Count == 0)
               return;
            if (connects[1].FromCell.Name == "BeginX")
            {

               shpStart = connects[1].ToSheet;
               if (shpStart.Parent is Shape)
                  shpStart = (Shape)shpStart.Parent;

               for (short i = 1; i <= connector.Connects.Count; i++)
               {
                  Connect connect = connector.Connects[i];
                  if (connect.FromCell.Name == "EndX")
                  {
                     shpEnd = connect.ToSheet;
                     if (shpEnd.Parent is Shape)
                        shpEnd = (Shape)shpEnd.Parent;
                     break;
                  }
               }
            }

            if (connects[1].FromCell.Name == "EndX")
            {
               shpEnd = connects[1].ToSheet;
               if (shpEnd.Parent is Shape)
                  shpEnd = (Shape)shpEnd.Parent;

               for (short i = 1; i <= connector.Connects.Count; i++)
               {
                  Connect connect = connector.Connects[i];
                  if (connect.FromCell.Name == "BeginX")
                  {
                     shpStart = connect.ToSheet;
                     if (shpStart.Parent is Shape)
                        shpStart = (Shape)shpStart.Parent;
                     break;
                  }
               } 
            }            
         }
         catch (Exception)
         {
         }            
      }

      private void handleConnectionDeleted_Asynch(string guid)
      {
         try
         {
            Shape shpStart = null;
            Shape shpEnd = null;
            Shape connector = getShape(guid);
            if (connector == null)
               return;
            getStartEndShapes(connector, ref shpStart, ref shpEnd);

            string strStart, strEnd, strConnector;
            strStart = strEnd = strConnector = string.Empty;
            getConnectorGuids(connector, ref strConnector, ref strStart, ref strEnd);

            SASymbol aSymbol = (SASymbol)_saSymbols[strConnector];
            StringValueInCell fnconversion = new StringValueInCell();

            suspendEvents = true;
            //Disable events
            short originalEventsEnabledFlag;
            originalEventsEnabledFlag = visioApplication.EventsEnabled;
            visioApplication.EventsEnabled = 0;
            resetConnection(strConnector, strStart, strEnd);
            visioApplication.EventsEnabled = originalEventsEnabledFlag;
            suspendEvents = false;            
         }
         catch (Exception)
         { 
         }
      }

      //Function to be called that resets the connection and hnadles all the errors that may occur during the connection / disconnection
      private void resetConnection(string conGuid, string startGuid, string endGuid)
      {
         // Suspend processing

         suspendEvents = true;
         short originalEventsEnabledFlag;

         //Get events enabled flag
         originalEventsEnabledFlag = visioApplication.EventsEnabled;
         //Disable events
         visioApplication.EventsEnabled = 0;

         try
         {

            SASymbol connector = (SASymbol)_saSymbols[conGuid];
            if (startGuid != string.Empty) //Start and End guid are found on every asynchronous call
            {
               SASymbol startShape = (SASymbol)_saSymbols[startGuid];
               if (startShape != null)
               {

                  if (startShape.Dependents.Contains(conGuid))
                     startShape.RemoveDependent(conGuid);
               }
               if (connector != null)
               {
                  if (connector.Precedents.Contains(startGuid))
                     connector.RemovePrecedent(startGuid);
               }
               if (explorerForm != null)
               {
                  explorerForm.SymbolChange(ChangeActionType.SymbolChanged, startGuid);
               }
            }
            if (endGuid != string.Empty)
            {
               SASymbol endShape = (SASymbol)_saSymbols[endGuid];
               if (endShape != null)
               {
                  if (endShape.Precedents.Contains(conGuid))
                     endShape.RemovePrecedent(conGuid);
               }
               if (connector != null)
               {

                  if (connector.Dependents.Contains(endGuid))
                     connector.RemoveDependent(endGuid);

                  SADesignerError strError = new SADesignerError();
               }
               if (explorerForm != null)
               {
                  explorerForm.SymbolChange(ChangeActionType.SymbolChanged, endGuid);
               }
            }

            if (myRuleEngine != null && connector != null)
            {
               removeError(connector.Guid);
               connector.ClearErrors();
               //Check common rules for connector

               string errorMessage = null;
               string errorMessage1 = null;
               string errorMessage2 = null;
               string errorMessage3 = null;

               SADesignerError[] arrErrors = myRuleEngine.CheckRule(0, connector.MinorTypeNumber, 0, ref errorMessage, ref errorMessage1, ref errorMessage2, ref errorMessage3);
               foreach (SADesignerError error in arrErrors)
               {
                  if (error.ErrorSeverity == ErrorSeverity.None)
                     continue;
                  error.AssociatedShapeGuid = connector.Guid;
                  connector.AddError(error);
                  logError(error);
               }

               //Check special connectivity rules for startShape, endShape and connecto

               SADesignerError chkError1 = myRuleEngine.CheckSpecialConnectivity((SASymbol)_saSymbols[startGuid], (SASymbol)_saSymbols[endGuid], (SASymbol)_saSymbols[conGuid]);
               if (chkError1.ErrorSeverity != ErrorSeverity.None)
               {
                  chkError1.AssociatedShapeGuid = conGuid;
                  connector.AddError(chkError1);
                  logError(chkError1);
               }

               //check parent containment rules. Here the start symbol and end symbol should be having the same parent
               SADesignerError containmentError1 = myRuleEngine.ParentContainmentCheck((SASymbol)_saSymbols[startGuid], (SASymbol)_saSymbols[conGuid], (SASymbol)_saSymbols[endGuid]);

               if (containmentError1.ErrorSeverity != ErrorSeverity.None)
               {
                  containmentError1.AssociatedShapeGuid = connector.Guid;
                  connector.AddError(containmentError1);
                  logError(containmentError1);
               }

               if (errorsForm != null)
               {
                  errorsForm.finishErrorLogging();
               }

            }         


         }
         catch (System.Exception)
         {
         }
         // Restore processing
         visioApplication.EventsEnabled = originalEventsEnabledFlag;
         suspendEvents = false;
      }

      private void setConnection(string conGuid, string startGuid, string endGuid)
      {
         // Suspend processing

         suspendEvents = true;
         short originalEventsEnabledFlag;

         //Get events enabled flag
         originalEventsEnabledFlag = visioApplication.EventsEnabled;
         //Disable events
         visioApplication.EventsEnabled = 0;

         try
         {
            StringValueInCell fnconversion = new StringValueInCell();

            SASymbol connector = (SASymbol)_saSymbols[conGuid];

            //Here we need to handle a special case for error updation.
            //Consider that the user is changing a connection from one shape type to another shape type whiled keeping the connector as it is
            //In this case the symbol can be reused for the second time as well . But we need to recheck errors for the symbol

            SASymbol startShape = null;
            if (startGuid != string.Empty)
            {
               startShape = (SASymbol)_saSymbols[startGuid];
            }

            SASymbol endShape = null;
            if (endGuid != string.Empty)
            {
               endShape = (SASymbol)_saSymbols[endGuid];
            }

            SADesignerError[] arrErrors;
            SADesignerError MyErrors = null;

            if (startShape != null && endShape != null && connector != null && myRuleEngine != null)
            {
               //check the rule engine

               string errorMessage = null;
               string errorMessage1 = null;
               string errorMessage2 = null;
               string errorMessage3 = null;

               arrErrors = myRuleEngine.CheckRule(startShape.MinorTypeNumber, connector.MinorTypeNumber, endShape.MinorTypeNumber, ref errorMessage, ref errorMessage1, ref errorMessage2, ref errorMessage3);
               removeError(connector.Guid);
               connector.ClearErrors();
               foreach (SADesignerError error in arrErrors)
               {
                  if (error.ErrorSeverity == ErrorSeverity.None)
                     continue;
                  error.AssociatedShapeGuid = connector.Guid;
                  connector.AddError(error);
                  logError(error);
               }

               //Check special connectivity rules for startShape, endShape and connecto
               SADesignerError chkError1 = myRuleEngine.CheckSpecialConnectivity(startShape, endShape, connector);
               if (chkError1.ErrorSeverity != ErrorSeverity.None)
               {
                  chkError1.AssociatedShapeGuid = connector.Guid;
                  connector.AddError(chkError1);
                  logError(chkError1);
               }

               //check parent containment rules. Here the start symbol and end symbol should be having the same parent
               SADesignerError containmentError1 = myRuleEngine.ParentContainmentCheck(startShape, connector, endShape);

               if (containmentError1.ErrorSeverity != ErrorSeverity.None)
               {
                  containmentError1.AssociatedShapeGuid = connector.Guid;
                  connector.AddError(containmentError1);
                  logError(containmentError1);
               }

               if (errorsForm != null)
               {
                  errorsForm.finishErrorLogging();
               }
            }
            if (MyErrors == null)
            {
               if (startShape != null)
               {
                  startShape.AddDependent(conGuid);
               }
               if (connector != null)
               {
                  connector.AddPrecedent(startGuid);
               }
               if (explorerForm != null)
               {
                  explorerForm.SymbolChange(ChangeActionType.SymbolChanged, startGuid);
               }
               if (endShape != null)
               {
                  endShape.AddPrecedent(conGuid);
               }
               if (connector != null)
               {
                  connector.AddDependent(endGuid);
               }

               if (explorerForm != null)
               {
                  explorerForm.SymbolChange(ChangeActionType.SymbolChanged, endGuid);
               }
            }
         }
         catch (System.Exception)
         {
         }
         // Restore processing
         visioApplication.EventsEnabled = originalEventsEnabledFlag;
         suspendEvents = false;
      }


      //Function handles the FormulaChange Event and handles it asynchronously
      private void handleFormulaChange_Asynch(Shape aSubjectShape)
      {
         try
         {
            updateSymbolFromShape(aSubjectShape);
         }
         catch (System.Exception)
         {
            throw;
         }
      }

      //Function handles the shape moved event
      private void handleShapeMoved_Asynch(Shape aSubjectShape)
      {
         try
         {

            SASymbol aSymbol = null;
            try
            {
               //Get object from hashtable
               aSymbol = (SASymbol)_saSymbols[aSubjectShape.get_UniqueID((short)1)];
            }
            catch
            {
            }

            if (aSymbol == null)
               return;

            handleShapeMove(aSymbol);
         }
         catch (System.Exception)
         {
         }
      }

      private void handleShapeResized_Asynch(Shape aSubjectShape)
      {
         try
         {
            Utilities.VisioEventType visioEventType = Utilities.VisioEventType.ShapeResized;
            SASymbol aSymbol = null;

            try
            {
               //Get object from hashtable
               aSymbol = (SASymbol)_saSymbols[aSubjectShape.get_UniqueID((short)1)];
            }
            catch
            {
            }

            if (aSymbol == null)
               return;

            handleShapeResize(aSymbol);
            if (aSymbol.Width != aSubjectShape.get_Cells("Width").ResultIU)
            {
               aSymbol.Width = aSubjectShape.get_Cells("Width").ResultIU;
            }

            if (aSymbol.Height != aSubjectShape.get_Cells("Height").ResultIU)
            {
               aSymbol.Height = aSubjectShape.get_Cells("Height").ResultIU;
            }  
                    
            saDiagram.ResizePoolIWidthfNeeded(aSymbol, visioEventType);
         }
         catch (System.Exception)
         {
         }
      }

      private void handleShapePasted_Asynch(string guid)
      {
         try
         {
            typeButtonClicked = false;
            if(guid != string.Empty)
            {
               SASymbol newSymb = null;
               if (_saSymbols.ContainsKey(guid))
               {
                  bool positionChanged = false;
                  newSymb = (SASymbol)_saSymbols[guid];
                  Shape aSymbol = newSymb.Shape;
                  _saApplication.LogPasteMessage("Processing the pasted symbol in handleShapePasted_Asynch Function", newSymb.Name);
                  double X = 0;
                  double y = 0;
                  short originalEventsEnabledFlag;
                  originalEventsEnabledFlag = aSymbol.Application.EventsEnabled;
                  String parentGuid = "";
                  parentGuid = newSymb.ParentGuid;

                  X = aSymbol.get_Cells("PinX").get_Result(("inch"));
                  y = aSymbol.get_Cells("PinY").get_Result(("inch"));

                  if (X != newSymb.PasteXPosition)
                  {
                     _saApplication.LogPasteMessage("The X coordinates differ for the current processing symbol.Changing the coordinates for it now", X.ToString());
                     aSymbol.Application.EventsEnabled = 0;
                     aSymbol.get_Cells("PinX").ResultIUForce = newSymb.PasteXPosition;
                     aSymbol.Application.EventsEnabled = originalEventsEnabledFlag;
                     positionChanged = true;
                  }

                  if (y != newSymb.PasteYPosition)
                  {
                     _saApplication.LogPasteMessage("The Y coordinates differ for the current processing symbol.Changing the coordinates for it now", y.ToString());
                     aSymbol.Application.EventsEnabled = 0;
                     aSymbol.get_Cells("PinY").ResultIUForce = newSymb.PasteYPosition;
                     aSymbol.Application.EventsEnabled = originalEventsEnabledFlag;
                     positionChanged = true;
                  }

                  if (parentGuid == string.Empty && !positionChanged)
                  {
                     bool parentFound = CheckForNearByParents(newSymb);


                     if (parentFound)
                     {
                        _saApplication.LogPasteMessage("There are near by parents for the current processing symbol");
                        positionChanged = true;
                     }
                  }
                  if(positionChanged)
                  {
                     UpdateParentageForCutCopy(newSymb);
                     if (parentGuid != string.Empty)
                     {
                        SASymbol currSymbol = (SASymbol)_saSymbols[guid] ;
                        currSymbol.RefreshChildren();
                     }
                  }
               }
            }
         }
         catch (System.Exception)
         {
            throw;
         }
      }

      private bool CheckIfSymbolCanbeAdded(SASymbol CurrSymbol)
      {
         bool returnvalue = false;
         if (_xmlreadOperation)
         {
            return true;
         }
         if (_saApplication != null)
         {
            switch (_saApplication.CurrSettingBPMNDiagramType)
            {
               case bpmndiagramtype.simple:
                  {
                     if ((CurrSymbol.MinorTypeNumber == 6) || (CurrSymbol.MinorTypeNumber == 12) || (CurrSymbol.MinorTypeNumber == 777) || 
                        (CurrSymbol.MinorTypeNumber == 782) || (CurrSymbol.MinorTypeNumber == 1) || (CurrSymbol.MinorTypeNumber == 2) || (CurrSymbol.MinorTypeNumber == 4))
                     {
                        returnvalue = true;
                     }
                     break;

                  }
               case bpmndiagramtype.descriptive:
                  {
                     if(CurrSymbol.MinorTypeNumber != 848)
                     {
                        returnvalue = true;
                     }
                     break;
                  }
               case bpmndiagramtype.analytical:
                  {
                     returnvalue = true;
                     break;
                  }
            }
         }
         return returnvalue;
      }


      private void handleShapeAdded_Asynch(string guid)
      {
         try
         {
            typeButtonClicked = false;
            if (guid != string.Empty)
            {
               currentpasteoperation = false;
               SASymbol newSymb = null;
               if (!_saSymbols.ContainsKey(guid))
               {
                  bool dictionary = false;
               
                  Shape aSymbol = visioApplication.ActivePage.Shapes.get_Item(guid);
                  newSymb = new SASymbol(this,_saDiagram);
                  newSymb.Shape = aSymbol;

                  dictionary = CheckIfSymbolCanbeAdded(newSymb);

                  if (dictionary == true)
                  {
                     _saSymbols.Add(guid, newSymb);
                  }
                  else
                  {
                     aSymbol.Delete();
                     newSymb = null;
                     return;      
                  }
               }
               else
               {
                  newSymb = (SASymbol)_saSymbols[guid];
                  Shape aSymbol = newSymb.Shape;
                  if (newSymb.MinorTypeNumber != 1)
                  {
                     aSymbol.Text = newSymb.Name;
                  }

                  if (newSymb.pasteoperation == true)
                  {
                     currentpasteoperation = true;
                  }
                  
               }

               short originalEventsEnabledFlag;
               originalEventsEnabledFlag = newSymb.Shape.Application.EventsEnabled;


               handleShapeAdd(newSymb);

               if (currentpasteoperation == true)
               {
                  myShapesPastedQueue.Enqueue(guid);
               }
               currentpasteoperation = false;

               if (explorerForm != null)
               {
                  explorerForm.SymbolChange(ChangeActionType.SymbolAdded, guid);
                  explorerForm.SymbolChange(ChangeActionType.SymbolMoved, guid);
               }

               CheckConnectorErrors(newSymb);
            }
            
            
            
            disabelUndo();
         }
         catch (System.Exception)
         {
            throw;
         }         
      }
      private void CheckConnectorErrors(SASymbol aSymbol)
      {
         if (IsConnectorShape(aSymbol.Shape))
         {
            removeError(aSymbol.Guid);
            aSymbol.ClearErrors();
            //Check common rules for connector

            string errorMessage = null;
            string errorMessage1 = null;
            string errorMessage2 = null;
            string errorMessage3 = null;

            long srcSymbolMinorType = 0;
            long destSymbolMinorType = 0;
            SASymbol SourceSymbol = null;
            SASymbol DestinationSymbol = null;
            if ((aSymbol.StartGuid != string.Empty))
            {
               SourceSymbol = (SASymbol)SASymbols[aSymbol.StartGuid];
               if (SourceSymbol != null)
                  srcSymbolMinorType = SourceSymbol.MinorTypeNumber;
            }
            if ((aSymbol.EndGuid != string.Empty))
            {
               DestinationSymbol = (SASymbol)SASymbols[aSymbol.EndGuid];
               if (DestinationSymbol != null)
                  destSymbolMinorType = DestinationSymbol.MinorTypeNumber;
            }

            SADesignerError[] arrErrors;
            if (myRuleEngine != null)
            {
               arrErrors = myRuleEngine.CheckRule(srcSymbolMinorType, aSymbol.MinorTypeNumber, destSymbolMinorType, ref errorMessage, ref errorMessage1, ref errorMessage2, ref errorMessage3);
               foreach (SADesignerError error in arrErrors)
               {
                  if (error.ErrorSeverity == ErrorSeverity.None)
                     continue;
                  error.AssociatedShapeGuid = aSymbol.Guid;
                  aSymbol.AddError(error);
                  logError(error);
               }

               //Check special connectivity rules for startShape, endShape and connecto
               if (SourceSymbol != null && DestinationSymbol != null)
               {

                  SADesignerError chkError1 = myRuleEngine.CheckSpecialConnectivity(SourceSymbol, DestinationSymbol, aSymbol);
                  if (chkError1.ErrorSeverity != ErrorSeverity.None)
                  {
                     chkError1.AssociatedShapeGuid = aSymbol.Guid;
                     aSymbol.AddError(chkError1);
                     logError(chkError1);
                  }

                  //check parent containment rules. Here the start symbol and end symbol should be having the same parent
                  SADesignerError containmentError1 = myRuleEngine.ParentContainmentCheck(SourceSymbol, aSymbol, DestinationSymbol);

                  if (containmentError1.ErrorSeverity != ErrorSeverity.None)
                  {
                     containmentError1.AssociatedShapeGuid = aSymbol.Guid;
                     aSymbol.AddError(containmentError1);
                     logError(containmentError1);
                  }

               }

               if (errorsForm != null)
               {
                  errorsForm.finishErrorLogging();
               }

            }             

         }
      }
      private void handleShapeDeleted_Asynch(string guid)
      {
         try
         {
            if (guid != string.Empty)
            {
               if (_saSymbols.ContainsKey(guid))
               {
                  SASymbol aSymbol = (SASymbol)_saSymbols[guid];
                  //Add the code for the resize of Pool and lane depending on the deletion of the symbol   
                  saDiagram.ResizePoolIWidthfNeeded(aSymbol, Utilities.VisioEventType.ShapeDeleted);

                  //Add the code for the elements inside the pools and lanes if there is shape returned and settled in the activity we need to reorder the shapes for that activity
                  if(aSymbol.ParentGuid != string.Empty)
                  {
                     SASymbol parentSymbol = (SASymbol)_saSymbols[aSymbol.ParentGuid];
                     if (parentSymbol != null)
                     {
                        _saDiagram.RepositionSymbolsAccordingToParent(aSymbol, parentSymbol, Utilities.VisioEventType.ShapeDeleted);
                     }
                  }

                  //check for updation of the children if the given symbol is an expanded sub process.
                  if((aSymbol.MinorTypeNumber == 779) || (aSymbol.MinorTypeNumber == 780))
                  {
                     updateChildrens(guid, Utilities.VisioEventType.ShapeDeleted);                     
                  }
                  //Check if it is a common artifact shape then queue deletion of precedent and dependent connectors else they would create trouble on the diagram.
                  if(!aSymbol.saMaster.IsConnector)
                  {
                     //Queue the delete of the precedents and dependents object from the page
                     if(aSymbol.Precedents.Count > 0)
                     {
                        for (int i=0;i<aSymbol.Precedents.Count;i++)
                        {
                           myShapesToDeleteQueue.Enqueue(aSymbol.Precedents[i]);
                        }
                     }
                     if(aSymbol.Dependents.Count > 0)
                     {
                        for (int i = 0; i < aSymbol.Dependents.Count; i++)
                        {
                           myShapesToDeleteQueue.Enqueue(aSymbol.Dependents[i]);
                        }
                     }
                  }
                  if (explorerForm != null)
                  {
                     explorerForm.SymbolChange(ChangeActionType.SymbolDeleted, guid);
                  }
                  _saSymbols.Remove(guid);
               }
               removeError(guid);
               if (errorsForm != null)
                  errorsForm.removeError(guid);                                              
            }
         }
         catch (System.Exception)
         {
            throw;
         }
      }

      private bool updateChildrens(string aSymGuid,Utilities.VisioEventType visioEventType)
      {
         SASymbol aSym = (SASymbol)_saSymbols[aSymGuid];
         if(visioEventType == Utilities.VisioEventType.ShapeDeleted)
         {
            if(aSym.Children.Count > 0)
            {
               string parentGuid = aSym.ParentGuid;
               foreach(string childGuid in aSym.Children)
               {
                  SASymbol child = (SASymbol)_saSymbols[childGuid];
                  child.ParentGuid = parentGuid;
                  if (IsValidShape(child.Shape))
                  {
                     if (child.Shape.get_Cells("User.ParentShapeId").get_ResultStr("") != string.Empty)
                     {
                        suspendEvents = true;
                        child.Shape.get_Cells("User.ParentShapeId").Formula = "\"\"";
                        suspendEvents = false;
                     }
                  }
               }
               RefreshErrors();
               return true;
            }
            return true;
         }
         return true;
      }

      public void RefreshErrors()
      {
         if (myRuleEngine != null)
         {
            //Refresh the errors of all the shapes in the _saSymbols Hashtable
            foreach (DictionaryEntry entry in _saSymbols)
            {
               SASymbol aSymbol = (SASymbol)(entry.Value);
               if (IsConnectorShape(aSymbol.Shape) == false)
               {

                  SASymbol parentShape = (SASymbol)_saSymbols[aSymbol.ParentGuid];
                  long parentMinorType = 0;
                  if (parentShape != null)
                     parentMinorType = parentShape.MinorTypeNumber;
                  SADesignerError MyError = null;

                  removeError((string)entry.Key);
                  aSymbol.ClearErrors();

                  string errorMessage = null;
                  string errorMessage1 = null;
                  MyError = myRuleEngine.CheckRule(parentMinorType, aSymbol.MinorTypeNumber, ref errorMessage, ref errorMessage1);
                  if (MyError.ErrorSeverity != ErrorSeverity.None)
                  {
                     MyError.AssociatedShapeGuid = aSymbol.Guid;
                     aSymbol.AddError(MyError);
                     logError(MyError);
                  }

                  //check for the connections
                  //For this we get all the connectors that the present symbol have connections to (both precedents and dependents) and check the rules for all of them

                  foreach (string connectorGuid in aSymbol.Precedents)
                  {
                     SASymbol connector = (SASymbol)_saSymbols[connectorGuid];
                     if (connector != null)
                     {
                        Shape Shape1, Shape2;
                        Shape1 = Shape2 = null;
                        getStartEndShapes(connector.Shape, ref Shape1, ref Shape2);
                        if (Shape1 != null)
                        {
                           SASymbol StartShape = (SASymbol)_saSymbols[Shape1.get_UniqueID((short)1)];
                           if (StartShape != null && Shape2 != null)
                           {
                              SASymbol EndShape = (SASymbol)_saSymbols[Shape2.get_UniqueID((short)1)];
                              if (EndShape != null)
                              {
                                 removeError(connector.Guid);
                                 connector.ClearErrors();
                                 //Check common rules for connector

                                 string strmsg = null;
                                 string strmsg1 = null;
                                 string strmsg2 = null;
                                 string strmsg3 = null;




                                 SADesignerError[] arrErrors = myRuleEngine.CheckRule(StartShape.MinorTypeNumber, connector.MinorTypeNumber, EndShape.MinorTypeNumber, ref strmsg, ref strmsg1, ref strmsg2, ref strmsg3);
                                 foreach (SADesignerError error in arrErrors)
                                 {
                                    if (error.ErrorSeverity == ErrorSeverity.None)
                                       continue;
                                    error.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(error);
                                    logError(error);
                                 }

                                 //Check special connectivity rules for startShape, endShape and connecto
                                 SADesignerError chkError1 = myRuleEngine.CheckSpecialConnectivity(StartShape, EndShape, connector);
                                 if (chkError1.ErrorSeverity != ErrorSeverity.None)
                                 {
                                    chkError1.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(chkError1);
                                    logError(chkError1);
                                 }

                                 //check parent containment rules. Here the start symbol and end symbol should be having the same parent
                                 SADesignerError containmentError1 = myRuleEngine.ParentContainmentCheck(StartShape, connector, EndShape);

                                 if (containmentError1.ErrorSeverity != ErrorSeverity.None)
                                 {
                                    containmentError1.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(containmentError1);
                                    logError(containmentError1);
                                 }

                                 if (errorsForm != null)
                                 {
                                    errorsForm.finishErrorLogging();
                                 }


                              }
                           }
                        }
                     }
                  }

                  foreach (string connectorGuid in aSymbol.Dependents)
                  {
                     SASymbol connector = (SASymbol)_saSymbols[connectorGuid];
                     if (connector != null)
                     {
                        Shape Shape1, Shape2;
                        Shape1 = Shape2 = null;
                        getStartEndShapes(connector.Shape, ref Shape1, ref Shape2);
                        if (Shape1 != null)
                        {
                           SASymbol StartShape = (SASymbol)_saSymbols[Shape1.get_UniqueID((short)1)];
                           if (StartShape != null && Shape2 != null)
                           {
                              SASymbol EndShape = (SASymbol)_saSymbols[Shape2.get_UniqueID((short)1)];
                              if (EndShape != null)
                              {
                                 removeError(connector.Guid);
                                 connector.ClearErrors();
                                 //Check common rules for connector

                                 string strmsg = null;
                                 string strmsg1 = null;
                                 string strmsg2 = null;
                                 string strmsg3 = null;


                                 SADesignerError[] arrErrors = myRuleEngine.CheckRule(StartShape.MinorTypeNumber, connector.MinorTypeNumber, EndShape.MinorTypeNumber, ref strmsg, ref strmsg1, ref strmsg2, ref strmsg3);
                                 foreach (SADesignerError error in arrErrors)
                                 {
                                    if (error.ErrorSeverity == ErrorSeverity.None)
                                       continue;
                                    error.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(error);
                                    logError(error);
                                 }


                                 //Check special connectivity rules for startShape, endShape and connecto
                                 SADesignerError chkError1 = myRuleEngine.CheckSpecialConnectivity(StartShape, EndShape, connector);
                                 if (chkError1.ErrorSeverity != ErrorSeverity.None)
                                 {
                                    chkError1.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(chkError1);
                                    logError(chkError1);
                                 }

                                 //check parent containment rules. Here the start symbol and end symbol should be having the same parent
                                 SADesignerError containmentError1 = myRuleEngine.ParentContainmentCheck(StartShape, connector, EndShape);

                                 if (containmentError1.ErrorSeverity != ErrorSeverity.None)
                                 {
                                    containmentError1.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(containmentError1);
                                    logError(containmentError1);
                                 }

                                 if (errorsForm != null)
                                 {
                                    errorsForm.finishErrorLogging();
                                 }

                                 if (errorsForm != null)
                                 {
                                    errorsForm.finishErrorLogging();
                                 }
                              }
                           }
                        }
                     }
                  }
               }
               else
               {
                  CheckConnectorErrors(aSymbol);                     
               }
            }

            if (errorsForm != null)
            {
               errorsForm.finishErrorLogging();
            }
         }
      }


      /// <summary>
      /// Releases all resources (dialog boxes, etc.)/ associated with this document.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);

         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Dispose unmanaged and managed resources.
      /// </summary>
      /// <param name="disposing"></param>
      private void Dispose(bool disposing)
      {

         if (!disposed)
         {
            // Unregister event handlers

            DocUnAdvise();
            if (explorerForm != null)
            {
               explorerForm.Close();
               explorerForm.Dispose();
               explorerForm = null;
            }
            if (errorsForm != null)
            {
               errorsForm.Close();
               errorsForm.Dispose();
               errorsForm = null;
            }
            if (myRuleEngine != null)
            {
               myRuleEngine = null;
            }

            if (visioDocument != null)
            {
               if (System.Runtime.InteropServices.Marshal.IsComObject(visioDocument))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(visioDocument);
               visioDocument = null;
            }

            if (visioApplication != null)
            {
               if (System.Runtime.InteropServices.Marshal.IsComObject(visioApplication))
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(visioApplication);
               visioApplication = null;
            }

            disposed = true;

            Utilities.RemoveTempFile();
         }
      }

      #endregion


      //OpenProperties
      public void OpenProperties(string shapeNameId)
      {
         Shape aSymbol = visioApplication.ActivePage.Shapes.get_Item(shapeNameId);
         if (IsValidShape(aSymbol))
         {

            //get physical symbol object

            SASymbol physSymbol = (SASymbol)_saSymbols[aSymbol.get_UniqueID((short)1)];
            SAPropertiesForm propForm = new SAPropertiesForm(this);

            propForm.Symbol = physSymbol;

            propForm.ShowDialog();
            propForm.Dispose();
            if (physSymbol.MinorTypeNumber == 777)
            {
               RefreshErrors();
            }
         }






      }

      //OpenFlyOut
      public void OpenErrors(string shapeNameId)
      {
         Shape aSymbol = visioApplication.ActivePage.Shapes.get_Item(shapeNameId);
         if (IsValidShape(aSymbol))
         {
            OpenErrorAnchorBar(true);
            SASymbol phySymbol =(SASymbol)_saSymbols[aSymbol.get_UniqueID((short)1)];
            if (errorsForm != null)
            {
               errorsForm.SelectError(phySymbol.Guid);
            }
         }
      }




   }
}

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
                Object lWinType = (Visio.VisWinTypes)Visio.VisWinTypes.visAnchorBarAddon;
                global::SAVisioUtils.AnchorBarsUsage anchorbars = new SAVisioUtils.AnchorBarsUsage();
                Visio.Window AnchorWindow = anchorbars.AddAnchorWindow(visioApplication, SADesigner.Properties.Resources.ExplorerAnchorBarTitle, lPosFlags, lWinType);

                ExplorerAnchorBarForm frm = new ExplorerAnchorBarForm();
                frm.ParentVisioApplication = visioApplication;
                frm.DocumentSink = this;
                explorerForm = frm;
                anchorbars.AddFormToAnchorWindow(AnchorWindow, frm);
                AnchorWindow.MergeID = anchorbars.GetMergeID(0);
                AnchorWindow.MergeClass = "";
                AnchorWindow.MergeCaption = SADesigner.Properties.Resources.ExplorerAnchorBarMergeTitle;

                explorerForm.AnchorWindow = AnchorWindow;
                bChanged = true;
            }
            catch (Exception ex)
            {
                explorerForm = null;
                Utilities.HandleError(Resources.AddInName, ex.Message, ex);
            }
            return bChanged;
        }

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
            ErrorsAnchorBarForm frm = new ErrorsAnchorBarForm(this);
            bool bChanged = false;
            try
            {
                Object lPosFlags = (Visio.VisWindowStates)134218248;
                Object lWinType = (Visio.VisWinTypes)Visio.VisWinTypes.visAnchorBarAddon;
                global::SAVisioUtils.AnchorBarsUsage anchorbars = new SAVisioUtils.AnchorBarsUsage();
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
                errorsForm = null;
                Utilities.HandleError(Resources.AddInName, ex.Message, ex);
            }
            return bChanged;
        }

        #endregion

        #region Private Methods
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

        private void getTypes()
        {
            //fill info from SADefinitionData.xml
            try
            {
                string xmlDefinitionResourceName = "SADefinitionData.xml";
                RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\Elvator\\SAProcessIntegrator");
                string processIntegratorHome = regKey.GetValue("PROCESSINTEGRATOR_HOME", string.Empty, RegistryValueOptions.None).ToString();
                string xmlDefinitionPath = processIntegratorHome + "\\" + xmlDefinitionResourceName;

                if (File.Exists(xmlDefinitionPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(xmlDefinitionPath);
                    
                    XPathNavigator xpNav = doc.CreateNavigator();

                    xpNav.MoveToChild(XPathNodeType.Element);

                    XPathNavigator nav;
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
                            long t = SATypeFound.MajorTypeNum;
                            key = t.ToString() + "," + SATypeFound.MinorTypeNum;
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
                    if (_saTypes.ContainsKey("3," + NewSAMaster.DefinitionTypeNumber))
                    {
                        SAType type = (SAType)_saTypes["3," + NewSAMaster.DefinitionTypeNumber];
                        NewSAMaster.DefinitionTypeName = type.MinorTypeName;
                    }
                }
                NewSAMaster.Name = Name;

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

        private void getDefinitions()
        {
            //fill info from .xml
            try
            {
                string xmlDefinitionResourceName = "Defintion_Sample.xml";
                string defFileDir = Directory.GetCurrentDirectory();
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
                Int64 minorTypeNum = (Int64)(shpIn.get_Cells("User.SAMinorTypeNum")).ResultIU;
                return AddRequiredCells(minorTypeNum, shpIn);
            }
        }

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
                if (shpIn.get_Cells("User.SAMinorTypeNum").ResultIU == 780)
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

        public void SetEmptyParentage(SASymbol aNewSymbol)
        {
            Visio.Shape aNewShape = aNewSymbol.Shape;

            if (canHaveParent(aNewShape))
            {
                if (aNewShape.get_Cells("User.ParentShapeId").get_ResultStr("") != "")
                {
                    suspendEvents = true;
                    aNewShape.get_Cells("User.ParentShapeId").Formula = "\"\"";
                    suspendEvents = false;
                }
            }

        }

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
                    if (currShape_minAreaIU < Parents_minAreaIU || pCount == 1)
                    {
                        Parents_minAreaIU = currShape_minAreaIU;
                        suspendEvents = true;
                        short eventsPoint = visioApplication.EventsEnabled;
                        visioApplication.EventsEnabled = 0;
                        if (canBeEmbedded(aNewShape))
                        {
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

                        double newShapeOldPosX = shape.get_Cells("PinX").ResultIU - aNewShape.get_Cells("PinX").ResultIU;
                        double newShapeOldPosY = shape.get_Cells("PinY").ResultIU - aNewShape.get_Cells("PinY").ResultIU;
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
                saDiagram.ResizeParentHeightIfNeeded(aNewSymbol, anEventType);
            }
        }

        public void ArrangeChildrensAndResetParentage(SASymbol aNewSymbol, ref Hashtable possParents, ref Hashtable possChildren, Utilities.VisioEventType anEventType)
        {
            bool hasChildsBeenMoved = false;
            if (!saDiagram.ArrangeParentsChildrenIfFirstLaneInPool(aNewSymbol, possChildren, possParents, ref hasChildsBeenMoved))
            {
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
                    SASymbol aSymbol = (SASymbol)SASymbols[childId];

                    // Verify Symbol has no other parent
                    if (saDiagram.isImmediateChild(aNewSymbol, aSymbol, possChildren) && !aNewSymbol.Children.Contains(childId))
                    {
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
                    && (shape.HitTest(aNewShape.get_Cells("PinX").ResultIU, aNewShape.get_Cells("PinY").ResultIU, 0.0) == 2))
                {
                        possParents.Add(shape.get_UniqueID((int)Visio.VisUniqueIDArgs.visGetOrMakeGUID), shape);
                }
                if (canEmbed(aNewShape) && (shape.get_AreaIU(true) < aNewShape.get_AreaIU(true))
                        && (aNewShape.HitTest(shape.get_Cells("PinX").ResultIU, shape.get_Cells("PinY").ResultIU, 0.0) == 2))
                {
                        possChildren.Add(shape.get_UniqueID((int)Visio.VisUniqueIDArgs.visGetOrMakeGUID), shape);
                }
            }
        }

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
            Distance = aNewShape.Application.ConvertResult(Distance, Unit, Visio.VisUnitCodes.visInches);
            try
            {
                aselectedShapes = aNewShape.get_SpatialNeighbors((short)relationCode, Distance, (short)relationFlags, Query);
            }
            catch (Exception ex)
            {
            }
        }

        public void handleShapeAdd(SASymbol aNewSymbol)
        {
            Visio.Shape aNewShape = aNewSymbol.Shape;
            Visio.Selection aselectedShapes = null;

            if (aNewShape == null) 
            {
               return;
            } 
            string oldParentID = "";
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
                if (!IsXMLReadOperation && !canBeEmbedded(aNewShape) && !currentpasteoperation)
                {
                    foreach (Visio.Shape shape in aselectedShapes)
                    {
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
                    shapeMinorTypeNum = FoundParent.MinorTypeNumber;
                    if (!IsXMLReadOperation && !currentpasteoperation)
                    {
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

                aNewSymbol.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(NewParent != null ? NewParent.Guid : newParentID), true, true);
            }
        }
        

        #endregion

    }
}

namespace SADesigner
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.Office.Interop.Visio;
using Visio = Microsoft.Office.Interop.Visio;
    public partial class DocEventSink :
        IVisEventProc, IDisposable
    {
        #region Methods

        #region HandleMethods
        public void handleShapeMove(SASymbol aSymbolMove)
        {
            Shape shapeMove = aSymbolMove.Shape;
            Visio.Selection selection = null;
            string oldParentId = "";
            string parentId = "";
            List<string> listOfSym;
            Hashtable possParsAndChildren = null; //maps sym.ID to sym
            Hashtable possChildrenAtParent = null; //maps sym.ID to sym

            if (shapeMove == null) { return; }
            if (canHaveParent(shapeMove))
            {
                oldParentId = shapeMove.get_Cells("User.ParentShapeId").get_ResultStr("");
            }

            GetShapeSpatialRelation(aSymbolMove, ref selection);

            if (selection.Count == 0)
            {
                SetEmptyParentage(aSymbolMove);
            }
            else
            {
                if (!IsXMLReadOperation && !canBeEmbedded(shapeMove) && !currentpasteoperation)
                {
                    aSymbolMove.RefreshChildren();
                }
                IdentifyPossParentsAndChildren(aSymbolMove, ref selection, ref possParsAndChildren, ref possChildrenAtParent);
                ArrangeChildrensAndResetParentage(aSymbolMove, ref possParsAndChildren, ref possChildrenAtParent,
                                                  Utilities.VisioEventType.ShapeMoved);

                listOfSym = new List<string>(aSymbolMove.Children);
                foreach (string guid in listOfSym)
                {
                    SASymbol temp = (SASymbol)SASymbols[guid];
                    if (temp != null)
                    {
                        saDiagram.ResizeParentHeightIfNeeded((SASymbol)SASymbols[guid],
                                                             Utilities.VisioEventType.ShapeMoved);
                    }
                }
                ArrangeSymbolAndResetParentParentage(aSymbolMove, ref possParsAndChildren, Utilities.VisioEventType.ShapeMoved);
            }

            if (canHaveParent(shapeMove))
            {
                long parentNum = 0;
                string guid = shapeMove.get_UniqueID(1);
                SASymbol newParent = null;
                SASymbol oldParent = null;

                parentId = shapeMove.get_Cells("User.ParentShapeId").get_ResultStr("");

                if (oldParentId != "" && oldParentId != parentId)
                {
                    oldParent = _saSymbols[oldParentId] as SASymbol;
                    if (oldParent != null && oldParent.Children.Contains(guid))
                    {
                        oldParent.RemoveChild(guid);
                    }
                }
                if (oldParent != null)
                {
                    foreach (string childguid in oldParent.Children)
                    {
                        SASymbol oldChild = _saSymbols[childguid] as SASymbol;
                        if (oldChild != null)
                        {
                            _saDiagram.RepositionSymbolsAccordingToParent(oldChild, oldParent,
                                                                         Utilities.VisioEventType.ShapeMoved);
                        }
                    }
                }

                if (parentId != "")
                {
                    SASymbol parent = _saSymbols[parentId] as SASymbol;
                    parentNum = parent.MinorTypeNumber;
                    if (!IsXMLReadOperation)
                    {
                        newParent = _saDiagram.RepositionSymbolsAccordingToParent(aSymbolMove, parent,
                                                                             Utilities.VisioEventType.ShapeMoved);
                    }
                    else

                    {
                        newParent = parent;
                    }
                    aSymbolMove.ParentGuid = parentId;
                    if (newParent != null)
                    {
                        if (parent.Guid != newParent.Guid)
                        {
                            if (parent.Children.Contains(guid))
                            {
                                parent.RemoveChild(guid);
                            }
                        }
                        else
                        {
                            if (!IsXMLReadOperation && !currentpasteoperation)
                            {
                                newParent.RefreshChildren();
                            }
                        }
                        aSymbolMove.ParentGuid = newParent.Guid;
                        parent = newParent;
                        parentNum = parent.MinorTypeNumber;
                    }
                    if (!parent.Children.Contains(guid))
                    {
                        parent.AddChild(guid);
                        if (explorerForm != null)
                        {
                            explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolMoved, guid);
                        }
                    }
                }
                RuleEngineCheck(aSymbolMove, parentNum, guid);
                aSymbolMove.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(newParent != null ? newParent.Guid : parentId), true, true);
            }
            saDiagram.ResizePoolIWidthfNeeded(aSymbolMove, Utilities.VisioEventType.ShapeMoved);
        }

        public void handleShapeResize(SASymbol aSymbolResize)
        {
            Shape shapeResize = aSymbolResize.Shape;
            Visio.Selection selection = null;
            string oldParentId = "";
            string parentId = "";
            List<string> listOfSym;
            Hashtable possParsAndChildren = null; //maps sym.ID to shape visio library
            Hashtable possChildrenAtParent = null; //maps sym.ID to shape visio library

            if (shapeResize == null) { return; }
            if (canHaveParent(shapeResize))
            {
                oldParentId = shapeResize.get_Cells("User.ParentShapeId").get_ResultStr("");
            }

            GetShapeSpatialRelation(aSymbolResize, ref selection);

            if (selection.Count == 0)
            {
                SetEmptyParentage(aSymbolResize);
            }
            else
            {
                if (!canBeEmbedded(shapeResize) && !IsXMLReadOperation && !currentpasteoperation)
                {
                    double oldPinY = aSymbolResize.PinY;
                    double oldHeight = aSymbolResize.Height;
                    if (aSymbolResize.Children.Count > 0 &&
                        aSymbolResize.PinY != aSymbolResize.Shape.get_Cells("PinY").ResultIU)
                    {
                        aSymbolResize.SetShapeProperty("PinY", oldPinY.ToString(), true, true);
                    }
                }
                IdentifyPossParentsAndChildren(aSymbolResize, ref selection, ref possParsAndChildren, ref possChildrenAtParent);
                ArrangeChildrensAndResetParentage(aSymbolResize, ref possParsAndChildren, ref possChildrenAtParent,
                                                  Utilities.VisioEventType.ShapeResized);
                if (oldParentId.Length > 0 && !possParsAndChildren.Contains(oldParentId))
                {
                    Shape parentShape = aSymbolResize.Shape.ContainingPage.Shapes.get_Item(oldParentId);
                    possParsAndChildren.Add(oldParentId, parentShape);
                    double parentPYplusDiff = parentShape.get_Cells("PinY").ResultIU
                        - parentShape.get_Cells("LocPinY").ResultIU
                        + parentShape.get_Cells("Height").ResultIU;
                    double pyplusdiff = shapeResize.get_Cells("PinY").ResultIU
                        - shapeResize.get_Cells("LocPinY").ResultIU
                        + shapeResize.get_Cells("Height").ResultIU;
                    if (pyplusdiff > parentPYplusDiff)
                    {
                        short eventsEnabled = shapeResize.Application.EventsEnabled;
                        shapeResize.Application.EventsEnabled = 0;
                        SASymbol parentSym = (SASymbol)_saSymbols[oldParentId];
                        parentSym.SetShapeProperty("PinY", (parentShape.get_Cells("PinY").ResultIU + pyplusdiff - parentPYplusDiff).ToString(), true, true);
                        shapeResize.Application.EventsEnabled = eventsEnabled;
                        parentSym.SetShapeProperty("Height", (parentShape.get_Cells("Height").ResultIU +
                                                                     pyplusdiff - parentPYplusDiff).ToString(), true, true);
                    }
                }

                listOfSym = new List<string>(aSymbolResize.Children);
                foreach (string guid in listOfSym)
                {
                    SASymbol temp = (SASymbol)SASymbols[guid];
                    if (temp != null)
                    {
                        saDiagram.ResizeParentHeightIfNeeded((SASymbol)SASymbols[guid],
                                                             Utilities.VisioEventType.ShapeResized);
                    }
                }
                ArrangeSymbolAndResetParentParentage(aSymbolResize, ref possParsAndChildren, Utilities.VisioEventType.ShapeResized);

            }

            if (canHaveParent(shapeResize))
            {
                long parentNum = 0;
                string guid = shapeResize.get_UniqueID(1);
                SASymbol newParent = null;
                SASymbol oldParent = null;

                parentId = shapeResize.get_Cells("User.ParentShapeId").get_ResultStr("");

                if (oldParentId != "" && oldParentId != parentId)
                {
                    oldParent = _saSymbols[oldParentId] as SASymbol;
                    if (oldParent != null && oldParent.Children.Contains(guid))
                    {
                        oldParent.RemoveChild(guid);
                    }
                }

                if (parentId != "")
                {
                    SASymbol parent = _saSymbols[parentId] as SASymbol;
                    parentNum = parent.MinorTypeNumber;
                    if (!IsXMLReadOperation && !currentpasteoperation)
                    {
                        newParent = _saDiagram.RepositionSymbolsAccordingToParent(aSymbolResize, parent,
                                                                             Utilities.VisioEventType.ShapeResized);
                    }
                    else
                    {
                        newParent = parent;
                    }
                    aSymbolResize.ParentGuid = parentId;
                    parent.RefreshChildren();
                    if (newParent != null)
                    {
                        if (parent.Guid != newParent.Guid)
                        {
                            if (parent.Children.Contains(guid))
                            {
                                parent.RemoveChild(guid);
                            }
                        }
                        aSymbolResize.ParentGuid = newParent.Guid;
                        parent = newParent;
                        parentNum = newParent.MinorTypeNumber;
                    }
                    if (!parent.Children.Contains(guid))
                    {
                        parent.AddChild(guid);
                        if (explorerForm != null)
                        {
                            explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolMoved, guid);
                        }
                    }
                }
                RuleEngineCheck(aSymbolResize, parentNum, guid);
                aSymbolResize.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(newParent != null ? newParent.Guid : parentId), true, true);
            }
        }
        #endregion handle methods

        public void RuleEngineCheck(SASymbol saSymbol, long embedsTypeNum, string guid)
        {
            if (myRuleEngine != null)
            {
                SADesignerError error = null;
                removeError(guid);
                saSymbol.ClearErrors();

                //Check errors with embed shapes
                string message1 = null, message2 = null;
                error = myRuleEngine.CheckRule(embedsTypeNum, saSymbol.MinorTypeNumber, ref message1, ref message2);
                if (error.ErrorSeverity != 0)
                {
                    error.AssociatedShapeGuid = saSymbol.Guid;
                    saSymbol.AddError(error);
                    logError(error);
                }

                foreach (string dependentID in saSymbol.Precedents)
                {
                    SASymbol dependent = _saSymbols[dependentID] as SASymbol;
                    if (dependent != null)
                    {
                        Shape startShape = null, endShape = null;
                        getStartEndShapes(dependent.Shape, ref startShape, ref endShape);
                        if (startShape != null)
                        {
                            SASymbol saStart = _saSymbols[startShape.get_UniqueID(1)] as SASymbol;
                            if (saStart != null)
                            {
                                if (endShape != null)
                                {
                                    SASymbol saEnd = _saSymbols[endShape.get_UniqueID(1)] as SASymbol;
                                    if (saEnd != null)
                                    {
                                        removeError(dependent.Guid);
                                        dependent.ClearErrors();
                                        string error1b = null, error2b = null, error3b = null, error4b = null;

                                        SADesignerError[] errors = myRuleEngine.CheckRule(saStart.MinorTypeNumber, dependent.MinorTypeNumber, saEnd.MinorTypeNumber, ref error1b, ref error2b, ref error3b, ref error4b);

                                        foreach (SADesignerError err in errors)
                                        {
                                            if (err.ErrorSeverity != 0)
                                            {
                                                err.AssociatedShapeGuid = dependent.Guid;
                                                dependent.AddError(err);
                                                logError(err);
                                            }
                                        }

                                        SADesignerError error2 = myRuleEngine.CheckSpecialConnectivity(saStart, saEnd, dependent);
                                        if (error2.ErrorSeverity != 0)
                                        {
                                            error2.AssociatedShapeGuid = dependent.Guid;
                                            dependent.AddError(error2);
                                            logError(error2);
                                        }

                                        SADesignerError error3 = myRuleEngine.ParentContainmentCheck(saStart, dependent, saEnd);
                                        if (error3.ErrorSeverity != 0)
                                        {
                                            error3.AssociatedShapeGuid = dependent.Guid;
                                            dependent.AddError(error3);
                                            logError(error3);
                                        }
                                        if (errorsForm != null)
                                        {
                                            errorsForm.finishErrorLogging();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (string precedentID in saSymbol.Dependents)
                {
                    SASymbol precedent = _saSymbols[precedentID] as SASymbol;
                    if (precedent != null)
                    {
                        Shape startShape = null, endShape = null;
                        getStartEndShapes(precedent.Shape, ref startShape, ref endShape);
                        if (startShape != null)
                        {
                            SASymbol saStart = _saSymbols[startShape.get_UniqueID(1)] as SASymbol;
                            if (saStart != null)
                            {
                                if (endShape != null)
                                {
                                    SASymbol saEnd = _saSymbols[endShape.get_UniqueID(1)] as SASymbol;
                                    if (saEnd != null)
                                    {
                                        removeError(precedent.Guid);
                                        precedent.ClearErrors();
                                        string error1c = null, error2c = null, error3c = null, error4c = null;

                                        SADesignerError[] errors = myRuleEngine.CheckRule(saStart.MinorTypeNumber, precedent.MinorTypeNumber, saEnd.MinorTypeNumber, ref error1c, ref error2c, ref error3c, ref error4c);

                                        foreach (SADesignerError err in errors)
                                        {
                                            if (err.ErrorSeverity != 0)
                                            {
                                                err.AssociatedShapeGuid = precedent.Guid;
                                                precedent.AddError(err);
                                                logError(err);
                                            }
                                        }

                                        SADesignerError error2 = myRuleEngine.CheckSpecialConnectivity(saStart, saEnd, precedent);
                                        if (error2.ErrorSeverity != 0)
                                        {
                                            error2.AssociatedShapeGuid = precedent.Guid;
                                            precedent.AddError(error2);
                                            logError(error2);
                                        }

                                        SADesignerError error3 = myRuleEngine.ParentContainmentCheck(saStart, precedent, saEnd);
                                        if (error3.ErrorSeverity != 0)
                                        {
                                            error3.AssociatedShapeGuid = precedent.Guid;
                                            precedent.AddError(error3);
                                            logError(error3);
                                        }
                                        if (errorsForm != null)
                                        {
                                            errorsForm.finishErrorLogging();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (errorsForm != null)
                {
                    errorsForm.finishErrorLogging();
                }
            }
        }
        #endregion Methods
    }
}

namespace SADesigner {
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Visio;
    public partial class DocEventSink : Microsoft.Office.Interop.Visio.IVisEventProc, System.IDisposable {

        public void updateParentShape(SASymbol aSymIn, Utilities.VisioEventType anEventType) {
            short eventsEnabled = visioApplication.EventsEnabled;
            try {
                Shape shpIn = aSymIn.Shape;
                if (shpIn == null)
                    return;

                string myCurrentParentShapeIDProp = "";

                //**************************************************************************************
                //Handle any parents and children
                //**************************************************************************************

                if (canHaveParent(shpIn))
                    myCurrentParentShapeIDProp = shpIn.Cells["User.ParentShapeId"].get_ResultStr("");

            
                //**************************************************************************************
                //Find shapes that are overlapping with us.
                //**************************************************************************************

                VisSpatialRelationCodes coord = 0;
                VisSpatialRelationFlags flag = 0;
                Microsoft.Office.Interop.Visio.Selection mySel;
                object outOfRange = null;
                double searchFrame = 0.0;
                object spatialOption = null;

                searchFrame = ((Microsoft.Office.Interop.Visio.IVApplication)shpIn.Application).ConvertResult
                                        (searchFrame, spatialOption, VisUnitCodes.visInches);
                
                mySel = (Microsoft.Office.Interop.Visio.Selection)shpIn.SpatialNeighbors[(short)coord, searchFrame,
                                (short)flag, outOfRange];

                if (mySel.Count == 0) {
                    if (canHaveParent(shpIn) && shpIn.Cells["User.ParentShapeId"].get_ResultStr("") != "") { //if we have a parent but the current check says otherwise
                                                //Deselect parent, we got moved out
                        suspendEvents = true;
                        shpIn.Cells["User.ParentShapeId"].Formula = "\"\"";
                        suspendEvents = false;
                    }
                }
                else {
                    if (!canBeEmbedded(shpIn)) { //Shape is not a guard, therefore it can't be embedded. 
                                                   //Update any embedding shapes within and exit.

                        //If shape added and is not a child of another shape in the movedOut collection, 
                        //move the children of the containing shape out.
                        if (anEventType == Utilities.VisioEventType.ShapeAdded && !IsXMLReadOperation) {
                            foreach (Shape shp in mySel) {
                                string shpID = shp.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID];
                                //check if shape being resized is embedding, then move it inside and suspend events
                                if(shp.AreaIU < aSymIn.Shape.AreaIU)
                                    _saDiagram.RepositionSymbolsAccordingToParent(aSymIn, (SASymbol)_saSymbols[shpID], anEventType);
                            }
                        }


                        if (anEventType == Utilities.VisioEventType.ShapeMoved && !IsXMLReadOperation) {
                            //Shape update if it is not a guard
                            aSymIn.RefreshChildren();
                        }

                        if (anEventType == Utilities.VisioEventType.ShapeResized && !IsXMLReadOperation) {

                            //Keep bottom border intact
                            double PinY = aSymIn.PinY;
                            double myHeight = aSymIn.Height;
                            if (aSymIn.Children.Count > 0) {
                                if (aSymIn.PinY != aSymIn.Shape.Cells["PinY"].ResultIU) {
                                    aSymIn.SetShapeProperty("PinY", PinY.ToString(), true, true);
                                }
                                double hgt1 = aSymIn.Height;
                                double hgt2 = aSymIn.Shape.Cells["Height"].ResultIU;
                            }
                        }

                        if (mySel.Count == 0)
                            return;
                    }

                    //**************************************************************************************
                    //Find matches for overlapping shapes and us using the hitTest function
                    //**************************************************************************************

                    Hashtable candidateParentsHash = new Hashtable();
                    Hashtable candidateChildrenHash = new Hashtable();

                    foreach (Shape shp in mySel) {
                        //We assume the potential parent is at least slightly bigger than this shape.
                        //Otherwise two big shapes would have equal chance of containing a smaller shape,
                        //which could cause pratical problems with embeddings that are almost equal to containments.

                        //look for potential new parent
                        if (canEmbed(shp) && shp.AreaIU > shpIn.AreaIU &&
                            shp.HitTest(shpIn.Cells["PinX"].ResultIU, shpIn.Cells["PinY"].ResultIU, 0.0) == (Int16)VisHitResults.visHitInside) {
                            candidateParentsHash.Add(shp.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID], shp);
                        }

                        //look for potential new children 
                        if (canEmbed(shpIn) && shp.AreaIU < shpIn.AreaIU && shpIn.HitTest(shp.Cells["PinX"].ResultIU, shp.Cells["PinY"].ResultIU, 0.0) == (Int16)VisHitResults.visHitInside) {
                            candidateChildrenHash.Add(shp.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID], shp);
                        }
                    }

                    //**************************************************************************************
                    //Reconcile current and potential children, if needed
                    //**************************************************************************************

                    bool shpWasMoved = false; //this flag is used as a pass-through from the lane rearrangement function to the maximum width 
                    //calculation function downstream.

                    if (!saDiagram.ArrangeParentsChildrenIfFirstLaneInPool(aSymIn, candidateChildrenHash, candidateParentsHash, ref shpWasMoved)) {

                        //Remove any children that may have gone
                        for (int i = aSymIn.Children.Count - 1; i >= 0; i--) {
                            string shpID = aSymIn.Children[i];

                            if (!candidateChildrenHash.Contains(shpID)) {
                                aSymIn.RemoveChild(shpID);
                            }

                        }

                        //Add found children to new parentMinorTypeNumber

                        foreach (DictionaryEntry dictEntry in candidateChildrenHash) {

                            string shpID = (string)dictEntry.Key;
                            SASymbol saChildSymbol = (SASymbol)SASymbols[shpID];
                            if (saDiagram.isImmediateChild(aSymIn, saChildSymbol, candidateChildrenHash) && !aSymIn.Children.Contains(shpID)) {

                                if (saChildSymbol.ParentGuid != "") { //Need to remove from old parent's list of children, too
                                    SASymbol saOldParentSymbol = (SASymbol)SASymbols[saChildSymbol.ParentGuid];
                                    if (saOldParentSymbol != null)
                                        saOldParentSymbol.RemoveChild(shpID);
                                }

                                //add to new parent's list of children
                                aSymIn.AddChild(shpID);
                                saChildSymbol.ParentGuid = aSymIn.Guid;

                                //Bring child and its children to front
                                bringContainedShapesToFront(aSymIn.Shape);

                                //Dynamically resize parent's height if needed
                                saDiagram.ResizeParentHeightIfNeeded(saChildSymbol, anEventType);
                            }
                        }

                        //We force the window width not to decrease.
                        if (anEventType == Utilities.VisioEventType.ShapeResized && myCurrentParentShapeIDProp.Length > 0 &&
                              !candidateParentsHash.Contains(myCurrentParentShapeIDProp)) {
                            Shape prntShp = aSymIn.Shape.ContainingPage.Shapes.get_Item(myCurrentParentShapeIDProp);
                            candidateParentsHash.Add(myCurrentParentShapeIDProp, prntShp);

                            double oldHeight = prntShp.Cells["PinY"].ResultIU - prntShp.Cells["LocPinY"].ResultIU +
                                prntShp.Cells["Height"].ResultIU;

                            double newHeight = shpIn.Cells["PinY"].ResultIU - shpIn.Cells["LocPinY"].ResultIU +
                                shpIn.Cells["Height"].ResultIU;

                            if (newHeight > oldHeight) {
                                short oldState1 = shpIn.Application.EventsEnabled;
                                shpIn.Application.EventsEnabled = 0;
                                SASymbol saParent = (SASymbol)_saSymbols[myCurrentParentShapeIDProp];
                                saParent.SetShapeProperty("PinY", ((prntShp.Cells["PinY"].ResultIU + newHeight - oldHeight).ToString()), true, true);
                                shpIn.Application.EventsEnabled = oldState1;

                                saParent.SetShapeProperty("Height", ((prntShp.Cells["Height"].ResultIU + newHeight - oldHeight).ToString()), true, true);

                            }
                        }
                    }
                    //Resize children so parent knows how to resise
                    ArrayList resizeChildren = new ArrayList(aSymIn.Children);
                    foreach (string childGuid in resizeChildren) {
                        SASymbol saChildSymbol = (SASymbol)SASymbols[childGuid];
                        if (saChildSymbol != null) {
                            saDiagram.ResizeParentHeightIfNeeded(saChildSymbol, anEventType);
                        }
                    }

                    //We have the possibility to contain a shape and/or have a shape contain us.
                    //We pick the smallest parent to which belongs this shape

                    if (candidateParentsHash.Count == 0) { //no parents were found...
                        if (canBeEmbedded(shpIn)) {
                            if (shpIn.Cells["User.ParentShapeId"].get_ResultStr("") != "") { //if we have a parent but the current check says otherwise
                                                        //Deselect parent, we got moved out
                                suspendEvents = true;
                                shpIn.Cells["User.ParentShapeId"].Formula = "\"\"";
                                suspendEvents = false;
                            }

                            //Force guard to the closest parent
                            saDiagram.MoveSymbolOutIfNotContained(aSymIn);
                        }
                    }
                    else { //parents found, implicating us too
                           //unless we are off, find the smallest containing shape and select it!    
                        double smallestParentArea = 0.0;
                        int numShapes = 0;

                        foreach (DictionaryEntry dictEntry in candidateParentsHash) {

                            double currentParentArea = 0.0;
                            numShapes++;

                            StringValueInCell fmlCvt = new StringValueInCell();
                            string parShpID = (string)dictEntry.Key;
                            Shape parShp = (Shape)dictEntry.Value;
                            currentParentArea = parShp.AreaIU;
                            if (currentParentArea < smallestParentArea || numShapes == 1) {
                                smallestParentArea = currentParentArea;

                                suspendEvents = true;
                                //We disable Visio Events so when we change the parent shape, 
                                //the parent doesn't try to move this shape into itself!

                                //This should only happen for drag and drops.

                                short myEvents = visioApplication.EventsEnabled;
                                visioApplication.EventsEnabled = (short)0;

                                if (canBeEmbedded(shpIn)) {
                                    if (shpIn.Cells["User.ParentShapeId"].get_ResultStr("") != parShpID) {
                                        aSymIn.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(parShpID), true, true);
                                        shpIn.BringToFront();
                                        bringContainedShapesToFront(shpIn);
                                    }
                                }
                                else {
                                    shpIn.BringToFront();
                                }

                                double xmove = parShp.Cells["PinX"].ResultIU - shpIn.Cells["PinX"].ResultIU;
                                double ymove = parShp.Cells["PinY"].ResultIU - shpIn.Cells["PinY"].ResultIU;



                                if (!shpIn.Cells["PinX"].FormulaU.Contains("GUARD") &&
                                    (!shpIn.Cells["PinX"].FormulaU.Contains(parShp.NameU + "!PinX") ||
                                    shpIn.Cells["PinX"].ResultIU != parShp.Cells["PinX"].ResultIU - Convert.ToDouble(xmove.ToString("0.000")))) {

                                    aSymIn.SetShapeProperty("PinX", (parShp.NameID + "!PinX - " + xmove.ToString("0.000")), true, true);
                                }

                                if (!shpIn.Cells["PinY"].FormulaU.Contains("GUARD") &&
                                    (!shpIn.Cells["PinY"].FormulaU.Contains(parShp.NameU + "!PinY") ||
                                    shpIn.Cells["PinY"].ResultIU != parShp.Cells["PinY"].ResultIU - Convert.ToDouble(ymove.ToString("0.000")))) {

                                    aSymIn.SetShapeProperty("PinY", (parShp.NameID + "!PinY - " + ymove.ToString("0.000")), false, false);

                                }

                                visioApplication.EventsEnabled = myEvents;
                                suspendEvents = false;
                            }
                        }
                        saDiagram.ResizeParentHeightIfNeeded(aSymIn, anEventType);
                    }
                }

                //**************************************************************************************
                //Reconcile current and potential parent pointers
                //**************************************************************************************

                if (canHaveParent(shpIn)) {
                    string realParentID = "";
                    realParentID = shpIn.Cells["User.ParentShapeId"].get_ResultStr("");

                    long parMinType = 0;
                    string guidToChange = shpIn.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID];
                    SASymbol saSymToChange = (SASymbol)_saSymbols[guidToChange];

                    SASymbol saFinalParentSym = null;
                    SASymbol saCurParentSym = null;
                    if (myCurrentParentShapeIDProp != "" && myCurrentParentShapeIDProp != realParentID) {
                        saCurParentSym = (SASymbol)_saSymbols[myCurrentParentShapeIDProp];
                        if (saCurParentSym != null && saCurParentSym.Children.Contains(guidToChange))
                            saCurParentSym.RemoveChild(guidToChange);
                    }

                    if (saCurParentSym != null) {
                        if (anEventType == Utilities.VisioEventType.ShapeMoved) {
                            foreach (string childGuid in saCurParentSym.Children) {
                                SASymbol saChildSymbol = (SASymbol)_saSymbols[childGuid];
                                if (saChildSymbol != null) {
                                    _saDiagram.RepositionSymbolsAccordingToParent(saChildSymbol, saCurParentSym, Utilities.VisioEventType.ShapeMoved);
                                }
                            }
                        }
                    }

                    //instead of using tested values for the new parent GUID, for performance gains, we test and go for the smallest GUID.
                    if (realParentID != "" && _saSymbols[realParentID] != null) {
                        SASymbol saRealParentSym = (SASymbol)_saSymbols[realParentID];
                        parMinType = saRealParentSym.MinorTypeNumber;

                        if (IsXMLReadOperation || currentpasteoperation)
                            saFinalParentSym = saRealParentSym;
                        else
                            saFinalParentSym = _saDiagram.RepositionSymbolsAccordingToParent(saSymToChange, saRealParentSym, anEventType);

                        saSymToChange.ParentGuid = realParentID;

                        //Update children in parent, after it has been resized or expanded or repositioned

                        if (anEventType == Utilities.VisioEventType.ShapeResized && saRealParentSym != null)
                            saRealParentSym.RefreshChildren();

                        if (saFinalParentSym != null) {
                            if (saRealParentSym.Guid != saFinalParentSym.Guid) {
                                if (saRealParentSym.Children.Contains(guidToChange))
                                    saRealParentSym.RemoveChild(guidToChange);
                            }
                            else if (anEventType == Utilities.VisioEventType.ShapeMoved && !IsXMLReadOperation && !currentpasteoperation)
                                saFinalParentSym.RefreshChildren();

                            saSymToChange.ParentGuid = saFinalParentSym.Guid;

                            saRealParentSym = saFinalParentSym;
                            parMinType = saFinalParentSym.MinorTypeNumber;

                        }

                        if (!saRealParentSym.Children.Contains(guidToChange)) {
                            saRealParentSym.AddChild(guidToChange);
                            if (anEventType == Utilities.VisioEventType.ShapeResized || saRealParentSym.Children.Count > 1) {
                                saRealParentSym.RefreshChildren();
                            }
                            if (explorerForm != null)
                                explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolMoved, guidToChange);
                        }

                    }

                    saSymToChange.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(saFinalParentSym != null ? saFinalParentSym.Guid : realParentID), true, true);

                    if (explorerForm != null)
                        explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolMoved, guidToChange);

                    //******************************************************************************
                    // Apply any rule changes or updates

                    if (myRuleEngine != null) //can't use until initialized
                    {
                        SADesignerError myError = null;
                        removeError(guidToChange);
                        saSymToChange.ClearErrors(); //clear symbol's errors list, are we the only symbol who can set errors on it?

                        String errLocStr = null;
                        String newErrLocStr = null;
                        myError = myRuleEngine.CheckRule(parMinType, saSymToChange.MinorTypeNumber, ref errLocStr, ref newErrLocStr);

                        if (myError.ErrorSeverity != 0) {
                            myError.AssociatedShapeGuid = saSymToChange.Guid;
                            saSymToChange.AddError(myError);
                            logError(myError);
                        }

                        foreach (string dependentGUIDStr in saSymToChange.Precedents) {
                            SASymbol currSymbol = (SASymbol)_saSymbols[dependentGUIDStr];
                            if (currSymbol != null) {
                                Shape startConShape = null; Shape endConShape = null;
                                getStartEndShapes(currSymbol.Shape, ref startConShape, ref endConShape);
                                if (startConShape != null) {
                                    SASymbol startSym = (SASymbol)_saSymbols[startConShape.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID]];

                                    if (startSym != null) {
                                        if (endConShape != null) {
                                            SASymbol endSym = (SASymbol)_saSymbols[endConShape.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID]];

                                            if (endSym != null) {
                                                SASymbol connSym = currSymbol;
                                                removeError(connSym.Guid);
                                                connSym.ClearErrors(); //here we are assuming everything is consistent "before" the move/drag as well. This is an expensive call, though
                                                errLocStr = null;
                                                newErrLocStr = null;
                                                String srclockerDesc = null, dstlockerDesc = null;

                                                SADesignerError[] myDependentErrors = myRuleEngine.CheckRule(startSym.MinorTypeNumber, connSym.MinorTypeNumber, endSym.MinorTypeNumber,
                                                    ref errLocStr, ref newErrLocStr, ref srclockerDesc, ref dstlockerDesc);

                                                foreach (SADesignerError newError in myDependentErrors) {
                                                    if (newError.ErrorSeverity != 0) {
                                                        newError.AssociatedShapeGuid = connSym.Guid;
                                                        connSym.AddError(newError);
                                                        logError(newError);
                                                    }
                                                }

                                                SADesignerError specialConstraintError = myRuleEngine.CheckSpecialConnectivity(startSym, endSym, connSym);

                                                if (specialConstraintError.ErrorSeverity != 0) {
                                                    specialConstraintError.AssociatedShapeGuid = connSym.Guid;
                                                    connSym.AddError(specialConstraintError);
                                                    logError(specialConstraintError);
                                                }

                                                SADesignerError parentContConstraintError = myRuleEngine.ParentContainmentCheck(startSym, connSym, endSym);

                                                if (parentContConstraintError.ErrorSeverity != 0) {
                                                    parentContConstraintError.AssociatedShapeGuid = connSym.Guid;
                                                    connSym.AddError(parentContConstraintError);
                                                    logError(parentContConstraintError);
                                                }
                                                if (errorsForm != null) errorsForm.finishErrorLogging();

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        foreach (string dependentGUIDStr in saSymToChange.Dependents) {
                            SASymbol currSymbol = (SASymbol)_saSymbols[dependentGUIDStr];
                            if (currSymbol != null) {
                                Shape startConShape = null; Shape endConShape = null;
                                getStartEndShapes(currSymbol.Shape, ref startConShape, ref endConShape);
                                if (startConShape != null) {
                                    SASymbol startSym = (SASymbol)_saSymbols[startConShape.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID]];

                                    if (startSym != null) {
                                        if (endConShape != null) {
                                            SASymbol endSym = (SASymbol)_saSymbols[endConShape.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID]];

                                            if (endSym != null) {
                                                SASymbol connSym = currSymbol;
                                                removeError(connSym.Guid);
                                                connSym.ClearErrors(); //here we are assuming everything is consistent "before" the move/drag as well. This is an expensive call, though
                                                errLocStr = null;
                                                newErrLocStr = null;
                                                String srclockerDesc = null, dstlockerDesc = null;

                                                SADesignerError[] myDependentErrors = myRuleEngine.CheckRule(startSym.MinorTypeNumber, connSym.MinorTypeNumber, endSym.MinorTypeNumber,
                                                    ref errLocStr, ref newErrLocStr, ref srclockerDesc, ref dstlockerDesc);

                                                foreach (SADesignerError newError in myDependentErrors) {
                                                    if (newError.ErrorSeverity != 0) {
                                                        newError.AssociatedShapeGuid = connSym.Guid;
                                                        connSym.AddError(newError);
                                                        logError(newError);
                                                    }
                                                }

                                                SADesignerError specialConstraintError = myRuleEngine.CheckSpecialConnectivity(startSym, endSym, connSym);

                                                if (specialConstraintError.ErrorSeverity != 0) {
                                                    specialConstraintError.AssociatedShapeGuid = connSym.Guid;
                                                    connSym.AddError(specialConstraintError);
                                                    logError(specialConstraintError);
                                                }

                                                SADesignerError parentContConstraintError = myRuleEngine.ParentContainmentCheck(startSym, connSym, endSym);

                                                if (parentContConstraintError.ErrorSeverity != 0) {
                                                    parentContConstraintError.AssociatedShapeGuid = connSym.Guid;
                                                    connSym.AddError(parentContConstraintError);
                                                    logError(parentContConstraintError);
                                                }
                                                if (errorsForm != null) errorsForm.finishErrorLogging();

                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (errorsForm != null) errorsForm.finishErrorLogging();

                    }
                }


                aSymIn.SetPropertiesFromShape();
            }
            catch (Exception e1) {
                suspendEvents = false;
                visioApplication.EventsEnabled = eventsEnabled;
                throw;
            }
        }

        //This function recursively brings everything that this shape 
        //embeds to front, followed by its children.
        private void bringContainedShapesToFront(Shape shpIn) {
            try {
                if (!IsValidShape(shpIn))
                    return;
            
                if (shpIn == null)
                    return;

                //**************************************************************************************
                //Find shapes being contained by us
                //**************************************************************************************
            
                foreach (Connect myConnect in shpIn.FromConnects) {
                    myConnect.FromSheet.BringToFront();//bring itself and any connected shapes to front
                }

                if (!canEmbed(shpIn))
                    return;

                VisSpatialRelationCodes coord = VisSpatialRelationCodes.visSpatialContainedIn;
                VisSpatialRelationFlags flag = VisSpatialRelationFlags.visSpatialIgnoreVisible;
                Microsoft.Office.Interop.Visio.Selection mySel;
                object outOfRange = null;
                double searchFrame = 0.0;
                object spatialOption = null;

                searchFrame = ((Microsoft.Office.Interop.Visio.IVApplication)shpIn.Application).ConvertResult
                    (searchFrame, spatialOption, VisUnitCodes.visInches);

                mySel = (Microsoft.Office.Interop.Visio.Selection)shpIn.SpatialNeighbors[(short)coord, searchFrame,
                                (short)flag, outOfRange];

                foreach (Shape containedShp in mySel) {
                        containedShp.BringToFront();

                    bringContainedShapesToFront(containedShp);
                }

                SASymbol saToAnalyze = (SASymbol)SASymbols[(string)shpIn.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID]];

                if (saToAnalyze != null)
                    if (saToAnalyze.Children.Count > 0) //there are children, bring them to front
                        foreach (string childGuid in saToAnalyze.Children) {
                            SASymbol saChildSym = (SASymbol)SASymbols[childGuid];
                            if (saChildSym != null)
                                saChildSym.Shape.BringToFront();//bring to front
                        }
            }
            catch (Exception e) {
                
            }
        }


        //Assumes that it is better to prioritize refreshing over quality of ID matching.
        private void updateSymbolFromShape(Shape shpIn) {
            try {
                if (!IsValidShape(shpIn))
                    return;

                String shpID = shpIn.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID];
                SASymbol saToChange = (SASymbol)_saSymbols[shpID];
                if (saToChange == null)
                    return;
                string tvalue = saToChange.TypeValue;
                saToChange.SetPropertiesFromShape();

                if (explorerForm != null)
                    explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolChanged, saToChange.Guid);
                if (saToChange.MinorTypeNumber == 777) RefreshErrors();



                if (tvalue != saToChange.TypeValue && IsConnectorShape(shpIn) && saToChange.Precedents.Count == 1 && saToChange.Dependents.Count == 1) {
                    string source = saToChange.Precedents[0]; string dest = saToChange.Dependents[0];
                    resetConnection(saToChange.Guid, source, dest);
                    setConnection(saToChange.Guid, source, dest);

                    if (errorsForm != null)
                        errorsForm.finishErrorLogging();
                }

            }
            catch (Exception e1) {
                
            }
        }

        //Checks if the page exists, and if it does then returns the shape form the active page of the visio doc
        //Otherwise return null
        public Shape getShape(string guid) {
            try {
                if (guid != "") {
                    Page myPage = (Page)visioApplication.ActivePage;

                    //Page may be non-existant in a lot of real life situations
                    return (myPage.Shapes.get_Item(guid));
                }
                return null;
            }
            catch (Exception err) {
                return null;
            }
        }

        //Request a symbol to be selected in the symbol explorer, without
        //firing the eventsink.SelectShape method
        public void SelectInExplorer(string guid) {
            if (explorerForm != null)
                explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolSelected, guid);
        }

        //Center given symbol on screen and select it, deselecting everything else.
        public void SelectShape(string guid, bool deselectFirst, bool zoom) {
            try {
                if (visioApplication == null)
                    return;

                Page myPage = (Page)visioApplication.ActivePage;
                Shape myShape = getShape(guid); //may return null if guid == ""

                if (guid == "" || myShape == null) {
                    if (deselectFirst)
                        visioApplication.ActiveWindow.DeselectAll();

                    if (zoom) {
                        ZoomUsedArea();
                    }
                }
                else if (visioApplication.ActiveWindow.Selection.PrimaryItem != myShape) {
                    if (deselectFirst)
                        visioApplication.ActiveWindow.DeselectAll();

                    visioApplication.ActiveWindow.Select(myShape, 2);
                }
                else {
                    if (deselectFirst)
                        visioApplication.ActiveWindow.DeselectAll();

                    visioApplication.ActiveWindow.Select(myShape, 2); //select shape without deselecting anything else if this is a CTRL click
                }
            }
            catch (Exception e) {
            }
        }

        public void DropMasterType(string masterName, int typeIndex) {
            int minorType = 0;
            foreach (DictionaryEntry dictEntry in _saMasters) {
                SAMaster mm = (SAMaster)dictEntry.Value;
                if (mm.Name == masterName) {
                    minorType = (int)mm.MinorTypeNumber;
                    break;
                }
            }


            DropMasterType(minorType, typeIndex);
        }
    }
}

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
