namespace SADesigner
{
using System;
using System.Linq;
using SAVisioUtils;
using System.Xml;
using System.Windows.Forms;
using Microsoft.Office.Interop.Visio;
using System.Collections;
using SAService;
using System.Diagnostics;


    public partial class SADiagram : SABase
    {
        public bool ResizePoolWidthIfNeeded(SASymbol aSym, Utilities.VisioEventType anEventType)
        {

            Page aPage;

            double lastx = 0;
            double maxx = 0;

            if (anEventType == Utilities.VisioEventType.ShapeDeleted)
            {
                aPage = aSym.DocSink.Application.ActiveDocument.Pages[1];
                if (aPage.Shapes.Count == 0)
                {
                    maxx = 10.6;
                    lastx = 9.7;
                    aPage.PageSheet.get_Cells("User.MaxX").ResultIUForce = maxx;
                    aPage.PageSheet.get_Cells("User.LastX").FormulaU = lastx.ToString();
                    maxx = aPage.PageSheet.get_Cells("User.MaxX").ResultIU;

                }
                return false;
            }

            aPage = aSym.Shape.ContainingPage;

            double maxX = 10.40; // down below we are assuming it is a pool, therefore subtracting -20 for margin from 10.40 is equivelant to adding +20 for margin to 10.60 
            double marginExists = aPage.PageSheet.get_CellExists("Prop.Margin", 0);
            if (marginExists != 0)
            {
                maxX = aPage.PageSheet.get_Cells("Prop.Margin").ResultIU;
            }

            Debug.Print("Ver. < 5.2.0.0857 : ResizePoolWidthIfNeeded ---> aPage.PageSheet maxX= " + maxX);


            foreach (DictionaryEntry item in _docSink.SASymbols)
            {

                SASymbol s = (SASymbol)item.Value;

                if (s.Shape != null && s != null)
                {
                    double PinXVal = 0;
                    double LocPinXVal = 0;
                    double WidthVal = 0;
                    double calcMax = 0;
                    if (s.Shape.get_CellExistsU("PinX", 0) != 0)
                    {
                        PinXVal = s.Shape.get_Cells("PinX").ResultIU;
                    }
                    if (s.Shape.get_CellExistsU("LocPinX", 0) != 0)
                    {
                        LocPinXVal = s.Shape.get_Cells("LocPinX").ResultIU;
                    }
                    if (s.Shape.get_CellExistsU("Width", 0) != 0)
                    {
                        WidthVal = s.Shape.get_Cells("Width").ResultIU;
                    }
                    // 779 (Name: Pool) - 780 (Name: Lane): This checking is needed because Pools and lanes are already wider then former max for reach x, therefore 
                    // for those ones we are not doing recalculation here (our pune table has negative Pin value because Visio puts it oppo side of the screen)       

                    if (s.MinorTypeNumber != Utilities.SA_LANE_MINORTYPENUM && s.MinorTypeNumber != Utilities.SA_POOL_MINORTYPENUM)
                    {



                        calcMax = PinXVal + WidthVal - LocPinXVal;
                        if (maxX < calcMax)
                        {
                            maxX = calcMax;
                        }
                    }
                    else
                    {

                        Debug.Print("Ver. < 5.2.0.0857 : ResizePoolWidthIfNeeded ---> aPage.PageSheet maxX= " + maxX);

                    }


                }
            }

            double PageSheetmaxX = 0;

            if (aPage.PageSheet.get_CellExists("User.MaxX", 0) != 0)
            {
                PageSheetmaxX = aPage.PageSheet.get_Cells("User.MaxX").ResultIU;
            }

            _visioApplication = _docSink.Application;

            short sOldVisState = _visioApplication.EventsEnabled;

            try
            {


                if (PageSheetmaxX > maxX)
                {

                    Debug.Print("Ver. < 5.2.0.0857 : ResizePoolWidthIfNeeded ---> A) aPage.PageSheet.get_Cells(User.MaxX).FormulaU =" + PageSheetmaxX + "--->" + maxX);
                    Debug.Print("aPage.PageSheet.ToString()");
                    Debug.Print(aPage.PageSheet.ToString());

                    _visioApplication.EventsEnabled = 0;
                    aPage.PageSheet.get_Cells("User.MaxX").FormulaU = maxX.ToString();
                }
                return true;
            }
            catch (Exception)
            {
            }
            finally
            {
                _visioApplication.EventsEnabled = sOldVisState;
                Debug.Print("aPage.PageSheet.get_Cells(User.MaxX).FormulaU =" + PageSheetmaxX + "--->" + maxX);

            }

            return true;

        }







        #region "HandleShapeHeightChanges"
        public bool ResizeParentHeightIfNeeded(SASymbol aSym, Utilities.VisioEventType anEventType)
        {

            #region  "Some initial checks for the type of the shape and type of the visio event captured"
                /// we DO not waant to do any resizing when lanes or pools are inserted in a page
            if (aSym.MinorTypeNumber == Utilities.SA_POOL_MINORTYPENUM || aSym.MinorTypeNumber == Utilities.SA_LANE_MINORTYPENUM)
            {
                return true;
            }
            if (anEventType == Utilities.VisioEventType.ShapeDeleted)
            {
                return false;
            }

            /// paste runs into the parent id problem which we can deal with it here as well my be just need to make sur hw invoke this!!
            if (aSym.PasteXPosition != 0 && aSym.PasteYPosition != 0)
            {
                return false;
            }
            #endregion



            /// initial check if the shape is containing page
            Page aPage = aSym.Shape.ContainingPage;
            double additionSpace = 0;
            /// initial check if the shape contains parentId
            if (aSym.ParentGuid != null)
            {
                if (aSym.ParentGuid != "" || aSym.ParentGuid != String.Empty)
                {
                    SASymbol pSym = (SASymbol)_docSink.SASymbols[aSym.ParentGuid];

                    /// we make sure it is a poo or a lane
                    if (pSym.MinorTypeNumber == Utilities.SA_POOL_MINORTYPENUM || pSym.MinorTypeNumber == Utilities.SA_LANE_MINORTYPENUM)
                    {



                        #region  "Assumptions/Steps Hanndled after if/and else the if statment here in this region"
                        /// all lanes(only) are contained in 1 pool, pools (only and by themselves) are containd in drawing page aself!
                        /// the only assumption that we need to carry here is that we are allow to move symbols accross the lanes!!
                        #endregion

                        double symY = aSym.Shape.get_Cells("PinY").ResultIU;
                        double symlocY = aSym.Shape.get_Cells("LocPinY").ResultIU;
                        double pSymY = pSym.Shape.get_Cells("PinY").ResultIU;
                        double pSymlocY = pSym.Shape.get_Cells("LocPinY").ResultIU;

                        double symb = symY - symlocY;
                        double pSymb = pSymY - pSymlocY;

                        double symt = symY + symlocY;
                        double pSymt = pSymY;

                        _visioApplication = _docSink.Application;

                        short sOldVisState = _visioApplication.EventsEnabled;

                        try
                        {

                            /// check the buttom situation, in this case we need to expand from bottom, must wait for the box to grow till it reach to the pool's most bottom, 
                            ///this is the best we could do we can not say that the user is really draging it thanks to the visio's low level event mangment!
                            ///  the if conditions are : 
                            /// This is when the symbol that we dragged its Button is going under/passed pool's button (even from slightly out side!)
                            ///  and is not yet pass the pool's top, for an example the pool'button is 5, and the dragged symbol whose button is 4.5, it's lactpin is 0.5, therefore 
                            /// the difference between button is 0.5, and 'locpinY is 0.5 anyway as they are the same, it means its TOP !! is 5 (at the same level as the pool's buttom, hence the ' we  are in 
                            /// side the pool, but this conditon apply to the case when the symbol is coming now, 

                            /// consider an opsite cae in which symbol is passing the pool' borders from above/TOP, then the opp. conditions is similar!
                            /// the if condition : 
                            /// first of all we use the location pin and pin to figure out where the TOP of the symbol is, basically the distance between pinY and locpinY
                            /// is the top of our symbol,, noe if it becomes higher that the buttom of the pool which it is for ssure if I am in this if conditon in totalnle
                            /// agreement with my sample data we are having :0.5 > 0 therefore expand the pool from buttom by the amout of input that we are going to calculate
                            if (symb <= pSymb)
                            {
                                ///  event is disbaled (should be, but we m ight delete this line), 
                                _visioApplication.EventsEnabled = 0;

                                //pSym minus the dragged shapes top sides, plus our custom additon in case parnet itslef needs to resize to the parent, just to avoid out of reach, 
                                // Boid's buttom (resizing the pool from the bottom, our client first asked for our possiblity to make it grow from the top!, this is for the lanes 
                                double difSummary = (pSymb - symb + additionSpace);
                                pSym.SetShapeProperty("Height", (pSym.Height + difSummary).ToString(), false, false);
                                //if  parent resize (grow) we need somehow to change its as well location pin which contains the id of its parent directly! in visio it means
                                /// we may have some hirarachical setting that is preditermined for our sake when we dragging svg's from the MB.
                                if (pSym.MinorTypeNumber == Utilities.SA_LANE_MINORTYPENUM)
                                {
                                    SASymbol ppSym = (SASymbol)_docSink.SASymbols[pSym.ParentGuid];
                                    if (ppSym != null)
                                    {
                                        //   11/09/2012 (19)    If we move a shape in a lane, the pool (also the lane) shift or grow ABOVE will have now to resize equably between however 
                                        //all the lanes intact and evenly share the hit screen with those lanes !! Let's see how that could be done!!
                                        this.HandleLaneMove(pSym, ppSym);
                                        ppSym.SetPropertiesFromShape();
                                    }
                                }
                                // that means the pool either has been grown from the bottom another possiblity is that lanes shift is done! !!
                                pSym.SetPropertiesFromShape();
                            }

                            /// opposite cae : the symbol is going Downward or intersecting All top borders direction and we need to resize our pool up-side , we need to shift the pool up totally, not sure 
                            /// if possible to expand it UP! another option is to extend it from sideways
                            /// we put another negative sign becasue recall that visio place our pool in a different complemitry dispalyed area than the symbol we placing is
                            /*  if pin point of the moving shape is in negative then place the grit in negative move pin poin accordinly it will turn out to be "79", the screen will be negative 
                             * nd Cap. will be too */
                            if (symt >= pSymt)
                            {
                                _visioApplication.EventsEnabled = 0;

                                SASymbol ppSym;

                                double ydifBetweenParentAndChild = pSym.PinY - (aSym.PinY);
                                double difBetweenVariablesDifPointAndCurButtom = symt - pSymt + additionSpace;
                                /// symbol keeps its own po! by fixing its Y position in the following statment!!
                                aSym.SetShapeProperty("PinY", aSym.PinY.ToString(), false, false);
                                /// it is now used to figure out the amount of a shape, we keep consitents until the end of this if statement, after this call,
                                ///  the shape's bottom line is found due to that fact, because every thing is fixed to after/bottom of this line!!(use it as a report when we have time to )
                                pSym.SetShapeProperty("PinY", (pSym.PinY + difBetweenVariablesDifPointAndCurButtom).ToString(), false, false);

                                //==== Y-position of Y is negative in negative space (from TOP ) so add the amount of diff - it perfectly 
                                //  resonable to take makes sense as the amount of movment we need, including children, as well as amount we need to adjust
                                /// first of all not alway good practice, as it seems to be pretty low level procedure that could be first of all use for man other thing
                                /// hence the sholud spereated.
                                aSym.SetShapeProperty("PinY",
                                pSym.Shape.NameID + "!PinY-" + (difBetweenVariablesDifPointAndCurButtom + ydifBetweenParentAndChild).ToString(),
                                false, false);





                                // also when we are resizing the pool, we need to resize the lanes as well - should get back to this!!!
                                pSym.SetShapeProperty("Height", (pSym.Height + difBetweenVariablesDifPointAndCurButtom).ToString(), false, false);
                                // we can not go up for ever because there maybe another pool above for example, so only the frist pool introduced by this 
                                // engine ever should grow from top ! otherwise resize the pool from the bottom, (ppSym.MinorTypeNumber == 780 && ppSym.ParentGuid != aPage.UniqueID)

                                /// 11/09/2012 (19)    If we move a shape in a lane, the pool (also the lane) shift or grow ABOVE will have now to resize equably between however 
                                //all the lanes intact and evenly share the hit screen with those lanes !! Let's see how that could be done!!
                                if (pSym.MinorTypeNumber == Utilities.SA_LANE_MINORTYPENUM)
                                {
                                    ppSym = (SASymbol)_docSink.SASymbols[pSym.ParentGuid];
                                    if (ppSym != null)
                                    {
                                        //   11/09/2012 (19)    If we move a shape in a lane, the pool (also the lane) shift or grow ABOVE will have now to resize equably between however 
                                        //all the lanes intact and evenly share the hit screen with those lanes !! Let's see how that could be done!!
                                        this.HandleLaneMove(pSym, ppSym);
                                        ppSym.SetPropertiesFromShape();
                                    }
                                }





                                pSym.SetPropertiesFromShape();
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        finally
                        {

                            _visioApplication.EventsEnabled = sOldVisState;


                        }
                    }
                }
            }
            return true;

        }
        #endregion

        /// <summary>
        /// This method will move a symbol out when it is not getting contained.
        /// </summary>
        /// <param name="aSym"></param>
        /// <returns></returns>
        public bool MoveSymbolOutIfNotContained(SASymbol aSym)
        {
            // pasted symbols are not moved
            if (aSym.PasteXPosition != 0 && aSym.PasteYPosition != 0)
            {
                return false;
            }

            VisSpatialRelationCodes visSpatialRelationCodes = 0;
            VisSpatialRelationFlags visSpatialRelationFlags = 0;
            object missing = null;

            double distance = 0;
            distance = aSym.Shape.Application.ConvertResult(distance, null, VisUnitCodes.visInches);

            Selection shapes = aSym.Shape.get_SpatialNeighbors((short)visSpatialRelationCodes, distance, (short)visSpatialRelationFlags, missing);

            if (shapes.Count == 0)
            {
                return true;
            }

            foreach (Shape shape in shapes)
            {
                string id = shape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                SASymbol sym = (SASymbol)_docSink.SASymbols[id];

                if (sym != null)
                {
                    if (sym.MinorTypeNumber == Utilities.SA_POOL_MINORTYPENUM || sym.MinorTypeNumber == Utilities.SA_LANE_MINORTYPENUM)
                    {
                        double aSymBottom = aSym.PinY - (aSym.LocPinY);
                        double symTop = sym.PinY;
                        double aSymTop = aSym.PinY + (aSym.LocPinY);
                        double symBottom = sym.PinY - (sym.LocPinY);

                        if (aSymTop > symTop && aSymBottom < symTop)
                        {
                            double pY = aSym.PinY + (symTop - aSymBottom);
                            aSym.SetShapeProperty("PinY", pY.ToString(), true, true);
                        }
                        if (aSymTop > symBottom && aSymBottom < symBottom)
                        {
                            double pY = aSym.PinY - (aSymTop - symBottom);
                            aSym.SetShapeProperty("PinY", pY.ToString(), true, true);
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// This function returns the fully filled XML attributes to check if element can be deleted or not SAObjDefCheck is set to false which means
        /// it will be checked before getting deleted.
        /// </summary>
        /// <param name="aSym"></param>
        /// <param name="ddid"></param>
        /// <returns></returns>
        private System.Xml.XmlDocument FillForCheckDefinitioInformation(SASymbol aSym, string ddid)
        {
            try
            {
                XmlDocument prpXML = new XmlDocument();
                prpXML.LoadXml(@"<SADefinition SAObjId=""""" +
                                  " SAVisioGuid=\"\""
                              + " SAObjName=\"\""
                              + " SAObjMinorTypeName=\"\""
                              + " SAObjMinorTypeNum=\"\""
                              + " SAObjMajorTypeNum=\"\""
                              + " SAObjDefCheck=\"\""
                              + ">"
                              + "</SADefinition>"
                              );

                XmlAttributeCollection attrColl = prpXML.DocumentElement.Attributes;
                if (attrColl["SAObjId"] != null)
                {
                    attrColl["SAObjId"].Value = aSym.Definition.Id.ToString();
                }
                if (attrColl["SAVisioGuid"] != null)
                {
                    attrColl["SAVisioGuid"].Value = aSym.Guid;
                }
                if (attrColl["SAObjName"] != null)
                {
                    attrColl["SAObjName"].Value = aSym.Name;
                }
                if (attrColl["SAObjMinorTypeName"] != null)
                {
                    attrColl["SAObjMinorTypeName"].Value = aSym.Definition.MinorTypeName;
                }
                if (attrColl["SAObjMinorTypeNum"] != null)
                {
                    attrColl["SAObjMinorTypeNum"].Value = aSym.Definition.MinorTypeNumber.ToString();
                }
                if (attrColl["SAObjMajorTypeNum"] != null)
                {
                    attrColl["SAObjMajorTypeNum"].Value = aSym.Definition.MajorTypeNumber.ToString();
                }

                if (attrColl["SAObjDefCheck"] != null)
                {
                    attrColl["SAObjDefCheck"].Value = "0";
                }


                return prpXML;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region "DisplaySubType2"

        /// <summary>
        /// This function calculates whether the subtype2 property of the shape is to be displayed or not.f it returns false, then prpShape will exclude 
        /// SubType2 property and it will not be displayed in the user interface and excluded from the XML that SADesigner sends to the server to check/insert 
        /// the definition, implying that subtype 2 property is not avaialble for that object type. Once the function determines
        /// whether subtype2 property is represented for the object type, it calls CheckIfSubType2PropertyNeedsToBeDisplayed() in
        ///  order to find out if subtype2 is to be displayed when current visual mode of the ActiveDocument is Simple or Descriptive.
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        public bool DisplaySubType2(long MinorTypeNumber)
        {
            bool display = true;
            switch (MinorTypeNumber)
            {
                case Utilities.SA_TEXT_MINORTYPE:
                case Utilities.SA_RECTANGLE_MINORTYPENUM:
                case Utilities.SA_DOCBLOCK_MINORTYPENUM:
                case Utilities.SA_GATEWAY_MINORTYPENUM:
                case Utilities.SA_EVENT_MINORTYPENUM:
                    display = false;
                    break;
                case Utilities.SA_PROCESS_MINORTYPENUM:
                    display = true;
                    break;
                case Utilities.SA_DATAOBJECT_MINORTYPENUM:
                case Utilities.SA_POOL_MINORTYPENUM:
                case Utilities.SA_LANE_MINORTYPENUM:
                case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
                case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
                case Utilities.SA_ASSOCIATION_MINORTYPENUM:
                case Utilities.SA_GROUP_MINORTYPENUM:
                    display = false;
                    break;
            }
            if (display)
            {
                display = CheckIfSubType2PropertyNeedsToBeDisplayed(MinorTypeNumber);
            }

            return display;
        }

        #endregion

        #region "DisplaySubType1"

        /// <summary>
        /// This function calculates whether the subtype1 property of the shape is to be displayed or not.f it returns false, then prpShape will exclude
        /// SubType property and it will not be displayed in the user interface and excluded from the XML that SADesigner sends to the server to
        /// check/insert the definition, implying that subtype property is not avaialble for that object type. Once the function determines whether subtype is represented
        /// for the object type, it calls CheckIfSubType1PropertyNeedsToBeDisplayed() in order to find out if subtype is to be
        /// displayed when current visual mode of the ActiveDocument is Simple or Descriptive.
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        public bool DisplaySubType1(long MinorTypeNumber)
        {
            bool display = true;
            switch (MinorTypeNumber)
            {
                case Utilities.SA_TEXT_MINORTYPE:
                case Utilities.SA_RECTANGLE_MINORTYPENUM:
                case Utilities.SA_DOCBLOCK_MINORTYPENUM:
                case Utilities.SA_GATEWAY_MINORTYPENUM:
                    display = false;
                    break;
                case Utilities.SA_EVENT_MINORTYPENUM:
                case Utilities.SA_PROCESS_MINORTYPENUM:
                    display = true;
                    break;
                case Utilities.SA_DATAOBJECT_MINORTYPENUM:
                case Utilities.SA_POOL_MINORTYPENUM:
                case Utilities.SA_LANE_MINORTYPENUM:
                case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
                case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
                case Utilities.SA_ASSOCIATION_MINORTYPENUM:
                case Utilities.SA_GROUP_MINORTYPENUM:
                    display = false;
                    break;
            }
            if (display)
            {
                display = CheckIfSubType1PropertyNeedsToBeDisplayed(MinorTypeNumber);
            }

            return display;
        }

        #endregion

        #region "DisplaySubType"

        /// <summary>
        /// This function calculates whether the subtype property of the shape is to be displayed or not.f it returns false, then prpShape will exclude
        /// SubType property and it will not be displayed in the user interface and excluded from the XML that SADesigner sends to the server to
        /// check/insert the definition, implying that subtype property is not avaialble for that object type. Once the function determines whether subtype is represented
        /// for the object type, it calls CheckIfSubTypePropertyNeedsToBeDisplayed() in order to find out if subtype is to be
        /// displayed when current visual mode of the ActiveDocument is Simple or Descriptive.
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        public bool DisplaySubType(long MinorTypeNumber)
        {
            bool display = true;
            switch (MinorTypeNumber)
            {
                case Utilities.SA_TEXT_MINORTYPE:
                case Utilities.SA_RECTANGLE_MINORTYPENUM:
                case Utilities.SA_DOCBLOCK_MINORTYPENUM:
                case Utilities.SA_GATEWAY_MINORTYPENUM:
                case Utilities.SA_EVENT_MINORTYPENUM:
                    display = false;
                    break;
                case Utilities.SA_PROCESS_MINORTYPENUM:
                case Utilities.SA_DATAOBJECT_MINORTYPENUM:
                case Utilities.SA_POOL_MINORTYPENUM:
                case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
                    display = true;
                    break;
                case Utilities.SA_LANE_MINORTYPENUM:
                case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
                case Utilities.SA_ASSOCIATION_MINORTYPENUM:
                case Utilities.SA_GROUP_MINORTYPENUM:
                    display = false;
                    break;
            }
            if (display)
            {
                display = CheckIfSubTypePropertyNeedsToBeDisplayed(MinorTypeNumber);
            }

            return display;
        }

        #endregion

        #region "DisplayDescription"

        /// <summary>
        /// This function calculates whether the Description property of the shape is to be displayed or not.f it returns false, then prpShape will exclude
        /// Description property and it will not be displayed in the user interface as well as will be excluded from the XML that SADesigner sends to the
        /// server to check/insert the definition, implying that Description property is not avaialble for that object type.
        /// 
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        public bool DisplayDescription(long MinorTypeNumber)
        {
            bool display = true;
            switch (MinorTypeNumber)
            {
                case Utilities.SA_TEXT_MINORTYPE:
                case Utilities.SA_DOCBLOCK_MINORTYPENUM:
                    display = false;
                    break;
                case Utilities.SA_RECTANGLE_MINORTYPENUM:
                case Utilities.SA_GATEWAY_MINORTYPENUM:
                case Utilities.SA_EVENT_MINORTYPENUM:
                case Utilities.SA_PROCESS_MINORTYPENUM:
                case Utilities.SA_DATAOBJECT_MINORTYPENUM:
                case Utilities.SA_POOL_MINORTYPENUM:
                case Utilities.SA_LANE_MINORTYPENUM:
                case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
                case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
                case Utilities.SA_ASSOCIATION_MINORTYPENUM:
                case Utilities.SA_GROUP_MINORTYPENUM:
                    display = true;
                    break;
            }
            return display;
        }

        #endregion

        #region "CheckIfSubType2PropertyNeedsToBeDisplayed"
        /// <summary>
        /// This function passes the MinorTypeNumber and calculates whether the subtype2 property of the shape is to be displayed or not, according to 
        /// the Simple or Descriptive visual mode of the ActiveDocument. If it returns false, then prpXML XML will exclude
        /// SubType2 property and it will not be displayed in  the user interface and excluded from the XML that SADesigner sends to the
        /// server to check/insert the definition,implying that subtype 2 property is not avaialble for that object type depending on visual mode.
        /// Subtype2 is not represented in Simple or Descriptive visaul model, however in analytical mode, subtype 2 will be shown.
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        private bool CheckIfSubType2PropertyNeedsToBeDisplayed(long MinorTypeNumber)
        {
            bool display = false;
            if (_SAApplication != null)
            {
                switch (_SAApplication.CurrSettingBPMNDiagramType)
                {
                    case bpmndiagramtype.simple:
                    case bpmndiagramtype.descriptive:
                        break;
                    case bpmndiagramtype.analytical:
                        display = true;
                        break;
                }
            }

            return display;
        }

        #endregion

        #region "CheckIfSubType1PropertyNeedsToBeDisplayed"
        /// <summary>
        /// This function passes the MinorTypeNumber and calculates whether the subtype1 property of the shape is to be displayed or not, according to
        /// the Simple or Descriptive visual mode of the ActiveDocument. If it returns false, then prpXML XML will exclude SubType property and it 
        /// will not be displayed in the user interface as well as will be excluded from the XML that SADesigner sends to the
        /// server to check/insert the definition,implying that subtype property is not avaialble for that object type depending on visual mode. For
        /// example, Gateway returns false depending upon visual mode on ActiveDocument, implying Gateway do not represent subtype in Simple or 
        /// Descriptive aisaul model, however in analytical mode, subtype will be shown.
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        private bool CheckIfSubType1PropertyNeedsToBeDisplayed(long MinorTypeNumber)
        {
            bool display = false;
            if (_SAApplication != null)
            {
                switch (_SAApplication.CurrSettingBPMNDiagramType)
                {
                    case bpmndiagramtype.simple:
                        break;
                    case bpmndiagramtype.descriptive:
                        if (MinorTypeNumber == Utilities.SA_PROCESS_MINORTYPENUM)
                        {
                            display = true;
                        }
                        break;
                    case bpmndiagramtype.analytical:
                        display = true;
                        break;
                }
            }
            return display;
        }

        #endregion

        #region "CheckIfSubTypePropertyNeedsToBeDisplayed"
        /// <summary>
        /// This function passes the MinorTypeNumber and calculates whether the subtype property of the shape is to be displayed or not, according to
        /// the Simple or Descriptive visual mode of the ActiveDocument. If it returns false, then prpXML XML will exclude SubType property and it
        /// will not be displayed in the user interface as well as will be excluded from the XML that SADesigner sends to the
        /// server to check/insert the definition,implying that subtype property is not avaialble for that object type depending on visual mode. 
        /// In analytical mode, subtype will be shown.
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        private bool CheckIfSubTypePropertyNeedsToBeDisplayed(long MinorTypeNumber)
        {
            bool display = false;
            if (_SAApplication != null)
            {
                switch (_SAApplication.CurrSettingBPMNDiagramType)
                {
                    case bpmndiagramtype.simple:
                        break;
                    case bpmndiagramtype.descriptive:
                        //Condition for ExpandedSubprocess
                        if (MinorTypeNumber == Utilities.SA_EVENT_MINORTYPENUM)
                        {
                            display = true;
                        }
                        break;
                    case bpmndiagramtype.analytical:
                        display = true;
                        break;
                }
            }
            return display;
        }

        #endregion

        /// <summary>
        /// This function passes the MinorTypeNumber and calculates whether the type property of the shape is to be displayed or not,according
        /// to the Simple or Descriptive visual mode of the ActiveDocument. If it returns false, then prpXML XML will exclude Type property and it
        /// will not be displayed in the user interface as well as will be excluded from the XML that SADesigner sends to the
        /// server to check/insert the definition,implying that Type property is not avaialble for that object type depending on visual mode. 
        /// In analytical mode, Type will be shown.
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        private bool CheckIfTypePropertyNeedsToBeDisplayed(long MinorTypeNumber)
        {
            bool display = false;

            if (_SAApplication != null)
            {
                switch (_SAApplication.CurrSettingBPMNDiagramType)
                {
                    case bpmndiagramtype.simple:
                        if (MinorTypeNumber == Utilities.SA_GATEWAY_MINORTYPENUM)
                        {
                            display = true;
                        }
                        break;
                    case bpmndiagramtype.descriptive:
                        if (MinorTypeNumber == Utilities.SA_GATEWAY_MINORTYPENUM || MinorTypeNumber == Utilities.SA_EVENT_MINORTYPENUM)
                        {
                            display = true;
                        }
                        break;
                    case bpmndiagramtype.analytical:
                        display = true;
                        break;
                }
            }
            return display;
        }

        #region "DisplayType"

        /// <summary>
        /// This function calculates whether the Type property of the shape is to be displayed or not.f it returns false, then prpXML XML will exclude
        /// Type property and it will not be displayed in the user interface as well as will be excluded from the XML that SADesigner sends to the
        /// server to check/insert the definition, implying that type property is not avaialble for that object type. Once the function determines
        /// whether type property is represented for the object type, it calls the method 
        /// CheckIfTypePropertyNeedsToBeDisplayed() in order to find out if type is to be
        /// displayed when current visual mode of the ActiveDocument is Simple or Descriptive.
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        /// 

        public bool DisplayType(long MinorTypeNumber)
        {
            bool display = true;

            switch (MinorTypeNumber)
            {
                case Utilities.SA_TEXT_MINORTYPE:
                case Utilities.SA_RECTANGLE_MINORTYPENUM:
                case 3:
                case Utilities.SA_DOCBLOCK_MINORTYPENUM:
                case 5:
                case Utilities.SA_GATEWAY_MINORTYPENUM:
                case Utilities.SA_EVENT_MINORTYPENUM:
                case Utilities.SA_PROCESS_MINORTYPENUM:
                case Utilities.SA_DATAOBJECT_MINORTYPENUM:
                case Utilities.SA_POOL_MINORTYPENUM:
                case Utilities.SA_LANE_MINORTYPENUM:
                    display = true;
                    break;
                case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
                case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
                case Utilities.SA_ASSOCIATION_MINORTYPENUM:
                    display = false;
                    break;
            }
            if (display)
            {
                display = CheckIfTypePropertyNeedsToBeDisplayed(MinorTypeNumber);
            }

            return display;
        }

        #endregion




        #region "DisplayDefinitionButton"

        /// <summary>
        /// This function calculates whether the Definition Button of the shape is to be displayed or not.If it returns false, then 
        /// Definition button will not be displayed in the user interface of the Exception System Task with all its Ancestors. An
        /// example has been given below :
        /// The server has the following heirarchical positions of the event which fall under various minorTypeNumbers shown below
        /// 1.Event
        /// 	1.1.Start
        ///         1.1.1.Standard     ( 1)
        ///         1.1.2.Message      ( 1)
        ///         1.1.3.Timer        ( 1)
        ///         1.1.4.Escalation   ( 1)
        ///         1.1.5.Conditional  ( 1)
        ///         1.1.6.Signal       ( 1)
        ///         1.1.7.Multiple     ( 1)
        ///         1.1.8.Parallel Mult( 1)
        ///         1.1.9.End       
        ///         1.1.10.Standard    ( 6)
        ///         1.1.11.Message     ( 6)
        ///         1.1.12.Error       ( 6)
        ///         1.1.13.Escalation  ( 6)
        ///         1.1.14.Cancel      ( 6)
        ///         1.1.15.Compensation( 6)
        ///         1.1.16.Signal      ( 6)
        ///         1.1.17.Multiple    ( 6)
        ///         1.1.18.Terminate   ( 6)
        ///         1.1.19.Intermediate
        ///         1.1.20.Standard       ( 3)
        ///         1.1.21.Message  Cat. 1( 3)
        ///         1.1.22.Transaction( 4)    
        ///         1.1.23.Message  Cat. 2( 5)
        ///         1.1.24.Timer          ( 3)
        ///         1.1.25.Escalation     ( 3)
        ///         1.1.26.Conditional    ( 3)
        ///         1.1.27.Error Cat.1    ( 4)
        ///         1.1.28.Error Cat.2    ( 5)
        ///         1.1.29.Cancel         ( 4)
        ///         1.1.30.Compensation   ( 4)
        ///         1.1.31.Message Non-Interrupting  ( 3)
        ///         1.1.32.Timer Non-Interrupting    ( 3)
        ///         1.1.33.Escalation Non-Interrupting( 3)
        ///         1.1.34.Signal         ( 3)
        ///         1.1.35.Signal         ( 5)
        ///         1.1.36.Cancel Cat.2   ( 5)
        ///         1.1.37.Compensation Cat.2( 5)
        ///         1.1.38.Multiple       ( 3)
        ///         1.1.39.Multiple       ( 5)
        ///         1.1.40.Links          ( 4)
        ///         1.1.41.Link          
        ///         1.1.42.Source      ( 5)
        ///         1.1.43.Target      ( 5)
        ///         1.1.44.BoundaryEvent << Exception (current one that we are interested in)
        ///             1.1.44.1.Start
        ///                 1.1.44.1.1.Conditional        << Always True
        ///                 1.1.44.1.2.Timer              << Always True
        ///                 1.1.44.1.3.Message            << Always True
        ///                 1.1.44.1.4.Error              << Always True
        ///                 1.1.44.1.5.Escalation         << Always True
        ///                 1.1.44.1.6.Signal             << Always True
        ///                 1.1.44.1.7.Multiple           << Always True
        ///                 1.1.44.1.8.Parallel Mulitple   << Always True
        ///             1.1.44.2.End
        ///                 1.1.44.2.1.Compensation       << Always True
        ///                 1.1.44.2.2.Message            << Always True
        ///                 1.1.44.2.3.Cancel             << Always True
        ///                 1.1.44.2.4.Signal             << Always True
        ///                 1..1.44.2.5.Multiple          << Always True
        ///             1.1.44.3.Intermediate
        ///                 1.1.44.3.1.Standard           << Always True
        ///                 1.1.44.3.2.Message Cat.1      << Always True
        ///                 1.1.44.3.3.Timer              << Always True
        ///                 1.1.44.3.4.Escalation         << Always True
        ///                 1.1.44.3.5.Conditional        << Always True
        ///                 1.1.44.3.6.Transaction        << Linear search finds minor TYpe number 4
        ///                     1.1.44.3.61.Error            << Always True     
        ///                     1.1.44.3.62.Cancel           << Always True
        ///                     1.1.44.3.63.Compensation     << Always True
        ///                 1.1.44.3.7.Message Cat. 2     << Always True
        ///                 1.1.44.3.8.Error Cat.2        << Always True
        ///                 1.1.44.3.9.Cancel             << Linear search finds minor TYpe number 4 
        ///                 1.1.44.3.10.Compensation      << Linear search finds minor TYpe number 4
        ///                 1.1.44.3.11.Message Non-Interrupting  << Always True
        ///                 1.1.44.3.12.Timer Non-Interrupting    << Always True
        ///                 1.1.44.3.13.Escalation Non-Interrupting << Always True
        ///                 1.1.44.3.14.Signal                << Always True
        ///                 1.1.44.3.15.Signal Cat.2          << Always True
        ///                 1.1.44.3.16.Cancel Cat.2          << Always True
        ///                 1.1.44.3.17.Compensation  Cat.2     
        ///                 1.1.44.3.18.Multiple              << Always True
        ///                 1.1.44.3.19.Multiple Cat. 2       << Always True
        ///                 1.1.44.3.20.Links                 << Linear search finds minor TYpe number 4
        ///         1.1.45.ExceptionSystemTask 
        ///     1.2.Task 
        ///     
        ///     
        ///  			
        /// </summary>
        /// <param name="MinorTypeNumber"></param>
        /// <returns></returns>
        public bool DisplayDefinitionButton(long MinorTypeNumber)
        {
            bool display = true;
            switch (MinorTypeNumber)
            {
                case Utilities.SA_TEXT_MINORTYPE:
                case Utilities.SA_DOCBLOCK_MINORTYPENUM:
                    display = false;
                    break;
                case Utilities.SA_RECTANGLE_MINORTYPENUM:
                case Utilities.SA_GATEWAY_MINORTYPENUM:
                case Utilities.SA_EVENT_MINORTYPENUM:
                case Utilities.SA_PROCESS_MINORTYPENUM:
                case Utilities.SA_DATAOBJECT_MINORTYPENUM:
                case Utilities.SA_POOL_MINORTYPENUM:
                case Utilities.SA_LANE_MINORTYPENUM:
                case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
                case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
                case Utilities.SA_ASSOCIATION_MINORTYPENUM:
                case Utilities.SA_GROUP_MINORTYPENUM:
                    display = true;
                    break;
            }
            return display;
        }

        #endregion







        /// <summary>
        /// This method builds the definition XML of the concerned shape with its attributes and properties (type, subtypes, sequential flag
        /// and description), which is sent to the definition repository.
        /// </summary>
        /// <param name="aSym"></param>
        /// <param name="ddid"></param>
        /// <returns></returns>
        private System.Xml.XmlDocument FillDefinitioInformation(SASymbol aSym, string ddid)
        {
            try
            {
                XmlDocument prpXML = new XmlDocument();

                long id = aSym.Definition.Id;

                prpXML.LoadXml(@"<SADefinition SAObjId=""""" +
                                    " SAVisioGuid=\"\""
                                + " SAObjName=\"\""
                                + " SAObjMinorTypeName=\"\""
                                + " SAObjMinorTypeNum=\"\""
                                + " SAObjMajorTypeNum=\"\""
                                + " SAObjAuditId=\"\""
                                + " SAObjUpdateDate=\"\""
                                + " SAObjUpdateTime=\"\""
                                + " SAObjFQName=\"\""
                                + ">"
                                + "</SADefinition>"
                                );

                XmlAttributeCollection attrColl = prpXML.DocumentElement.Attributes;

                if (_xmlexport)//we need to have negative ids in SA.XML
                {
                    if (id > 0)
                    {
                        id = id * -1;
                    }
                }

                if (attrColl["SAObjId"] != null)
                {
                    attrColl["SAObjId"].Value = id.ToString();
                }
                if (attrColl["SAVisioGuid"] != null)
                {
                    attrColl["SAVisioGuid"].Value = aSym.Guid;
                }
                if (attrColl["SAObjName"] != null)
                {
                    attrColl["SAObjName"].Value = aSym.Name;
                }
                if (attrColl["SAObjMinorTypeName"] != null)
                {
                    attrColl["SAObjMinorTypeName"].Value = aSym.Definition.MinorTypeName;
                }
                if (attrColl["SAObjMinorTypeNum"] != null)
                {
                    attrColl["SAObjMinorTypeNum"].Value = aSym.Definition.MinorTypeNumber.ToString();
                }
                if (attrColl["SAObjMajorTypeNum"] != null)
                {
                    attrColl["SAObjMajorTypeNum"].Value = aSym.Definition.MajorTypeNumber.ToString();
                }
                if (attrColl["SAObjAuditId"] != null)
                {
                    attrColl["SAObjAuditId"].Value = aSym.AuditId;
                }
                if (attrColl["SAObjUpdateDate"] != null)
                {
                    attrColl["SAObjUpdateDate"].Value = aSym.UpdateDate;
                }
                if (attrColl["SAObjUpdateTime"] != null)
                {
                    attrColl["SAObjUpdateTime"].Value = aSym.UpdateTime;
                }
                if (attrColl["SAObjFQName"] != null)
                {
                    attrColl["SAObjFQName"].Value = aSym.Name;
                }

                // insert Type into xml
                if (aSym.TypeIndex > -1)
                {
                    XmlDocument typeXml = new XmlDocument();
                    typeXml.LoadXml(@"<SAProperty SAPrpName="""""
                                            + " SAPrpValue=\"\""
                                            + "/>"
                                            );

                    XmlAttributeCollection tattrColl1 = typeXml.DocumentElement.Attributes;
                    tattrColl1["SAPrpName"].Value = aSym.saMaster.TypeLabel;
                    tattrColl1["SAPrpValue"].Value = aSym.TypeValue;

                    XmlNode xn2 = prpXML.ImportNode(typeXml.DocumentElement, true);
                    prpXML.SelectSingleNode("//SADefinition").AppendChild(xn2);
                }

                //insert subType into xml
                if (aSym.SubTypeIndex > -1)
                {
                    XmlDocument stypeXml = new XmlDocument();
                    stypeXml.LoadXml(@"<SAProperty SAPrpName="""""
                                            + " SAPrpValue=\"\""
                                            + "/>"
                                            );

                    XmlAttributeCollection stattrColl1 = stypeXml.DocumentElement.Attributes;
                    if (aSym.IsSequenceFlow())
                    {
                        stattrColl1["SAPrpName"].Value = aSym.saMaster.SubTypeLabel;
                        stattrColl1["SAPrpValue"].Value = "\"" + aSym.Definition.InitiatingEventName + "\"";
                    }
                    else
                    {
                        stattrColl1["SAPrpName"].Value = aSym.saMaster.SubTypeLabel;
                        stattrColl1["SAPrpValue"].Value = GetAttributeValue(aSym.SubTypeValue);
                    }

                    XmlNode xn3 = prpXML.ImportNode(stypeXml.DocumentElement, true);
                    prpXML.SelectSingleNode("//SADefinition").AppendChild(xn3);
                }

                //insert subType1 into xml
                if (aSym.SubTypeIndex1 > -1)
                {                     
                        XmlDocument stypeXml = new XmlDocument();
                        stypeXml.LoadXml(@"<SAProperty SAPrpName="""""
                                                + " SAPrpValue=\"\""
                                                + "/>"
                                            );
                        XmlAttributeCollection stattrColl = stypeXml.DocumentElement.Attributes;

                        stattrColl["SAPrpName"].Value = aSym.saMaster.SubTypeLabel1;
                        stattrColl["SAPrpValue"].Value = GetAttributeValue(aSym.SubTypeValue1);
                        XmlNode xn4 = prpXML.ImportNode(stypeXml.DocumentElement, true);
                        prpXML.SelectSingleNode("//SADefinition").AppendChild(xn4);
                    
                }

                // insert Sequential into xml
                if (aSym.Shape.get_CellExists("Prop.Sequential", 0) != 0)
                {
                    XmlDocument sqXml = new XmlDocument();
                    sqXml.LoadXml(@"<SAProperty SAPrpName="""""
                                            + " SAPrpValue=\"\""
                                            + "/>"
                                            );

                    XmlAttributeCollection sqattrColl1 = sqXml.DocumentElement.Attributes;

                    sqattrColl1["SAPrpName"].Value = aSym.Shape.get_Cells("Prop.Sequential.Label").get_ResultStr("");

                    if (aSym.Shape.get_Cells("Prop.Sequential").get_Result("") == 1)
                    {
                        sqattrColl1["SAPrpValue"].Value = "T";
                    }
                    else
                    {
                        sqattrColl1["SAPrpValue"].Value = "F";
                    }

                    XmlNode xn6 = prpXML.ImportNode(sqXml.DocumentElement, true);
                    prpXML.SelectSingleNode("//SADefinition").AppendChild(xn6);
                }

                //Description 
                if (aSym.Description != null && aSym.Description != "")
                {                    
                    XmlDocument descriptionXml = new XmlDocument();
                    descriptionXml.LoadXml(@"<SAProperty SAPrpName="""""
                                            +" SAPrpValue=\"\""
                                            +"/>"
                                            );
                    XmlAttributeCollection dattrColl = descriptionXml.DocumentElement.Attributes;
                    
                    dattrColl["SAPrpName"].Value = "Description";
                    dattrColl["SAPrpValue"].Value = aSym.Description;
                    
                    XmlNode xn9 = prpXML.ImportNode(descriptionXml.DocumentElement, true);
                    prpXML.SelectSingleNode("//SADefinition").AppendChild(xn9);
                }

                return prpXML;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
