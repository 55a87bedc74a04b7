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
                    VisioPasteObj.NewLocationX = Utilities.POOL_STARTING_POINT;
                    VisioPasteObj.NewLocationY = lastyposition;
                    bIsPoolLaneInPasteSel = true;
                }
                else if (VisioPasteObj.ShapeMinorType == (long)enumMinorType.LANE)
                {
                    VisioPasteObj.NewLocationX = Utilities.LANE_STARTING_POINT;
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
                VisioPasteObj.NewLocationX = Utilities.LANE_STARTING_POINT;
                bIsPoolLaneInPasteSel = true;
            }
            else if (VisioPasteObj.ShapeMinorType == (long)enumMinorType.POOL)
            {
                VisioPasteObj.NewLocationX = Utilities.POOL_STARTING_POINT;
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
            bool bChildrenAddedForCut = false;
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
                                                // selection and the cut buffer. bChildrenAddedForCut asks for
                                                // the window selection to be rebuilt from
                                                // visioselection after the loop.
                                                bChildrenAddedForCut = true;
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
                                                bChildrenAddedForCut = true;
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
                    if (bChildrenAddedForCut) 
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
                Microsoft.Office.Interop.Visio.Shape shapeGluedTo = cnx.ToSheet;
                Microsoft.Office.Interop.Visio.Shape connectorToDelete = null; ;
                if (cnx.FromSheet.Parent is Microsoft.Office.Interop.Visio.Shape)
                {
                    connectorToDelete = (Microsoft.Office.Interop.Visio.Shape)cnx.FromSheet.Parent;
                }
                else if (IsValidShape(cnx.FromSheet))
                {
                    connectorToDelete = cnx.FromSheet;
                }

                if (connectorToDelete != null)
                {
                    //Queue Shape object to be deleted
                    string frmUid=connectorToDelete.get_UniqueID((short)Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                    if (IsValidShape(connectorToDelete) && !myShapeDeletedQueue.Contains(frmUid))
                    {
                        myShapeDeletedQueue.Enqueue(frmUid);
                    }

                    Microsoft.Office.Interop.Visio.Shape fromObject = null;
                    Microsoft.Office.Interop.Visio.Shape toObject = null;
                    getStartEndShapes(connectorToDelete, ref fromObject, ref toObject);
                    if ((fromObject != null) && (toObject != null))
                    {
                        string fromObjUid = "";
                        string toObjUid = "";
                        string connectorUid = "";
                        getConnectorGuids(connectorToDelete, ref connectorUid, ref fromObjUid, ref toObjUid);
                        resetConnection(connectorUid, fromObjUid, toObjUid);
                    }
                    // Deletion comes last, after the UID and connection data have been read.
                    connectorToDelete.Delete();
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
