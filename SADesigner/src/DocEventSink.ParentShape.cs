/*
 * Recalculates parent and child links after a shape is added, moved or resized, in one method
 * driven by the event type. It finds overlapping shapes and picks candidate parents (larger,
 * embeddable, containing this shape's pin) and candidate children (smaller, pin inside this
 * shape). It reconciles the Children lists, binds the shape's PinX/PinY formulas to the smallest
 * candidate parent, then settles the final parent and reruns the rule checks inline. Cell writes
 * are wrapped in suspendEvents and visioApplication.EventsEnabled toggles. The remaining methods
 * bring contained shapes to the front recursively, refresh a symbol from its shape, look shapes up
 * by GUID on the active page, drive selection, and map a master name to its minor type.
 */
namespace SADesigner {
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Visio;
    public partial class DocEventSink : Microsoft.Office.Interop.Visio.IVisEventProc, System.IDisposable {

        /// <summary>
        /// Its result is the updated Children lists and ParentGuid values on the symbols, the
        /// rewritten User.ParentShapeId and pin cells, and refreshed rule errors. Shapes without a
        /// Visio shape are ignored.
        /// </summary>
        public void updateParentShape(SASymbol aSymIn, Utilities.VisioEventType anEventType) {
            // Saved at entry so the catch block can restore the application's event state before
            // rethrowing.
            short eventsEnabled = visioApplication.EventsEnabled;
            try {
                Shape shpIn = aSymIn.Shape;
                if (shpIn == null)
                    return;

                // Stays empty for shapes that cannot have a parent. It is used later to detect a
                // change of parent and to grow the previous parent on resize.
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
                // A search frame of 0 converts to 0 inches, so neighbours are looked up with no
                // extra margin around the shape.
                VisSpatialRelationFlags flag = 0;
                Microsoft.Office.Interop.Visio.Selection mySel;
                object outOfRange = null;
                double searchFrame = 0.0;
                object spatialOption = null;

                searchFrame = shpIn.Application.ConvertResult
                                        (searchFrame, spatialOption, VisUnitCodes.visInches);
                
                mySel = shpIn.SpatialNeighbors[(short)coord, searchFrame,
                                (short)flag, outOfRange];

                // No neighbours at all: a recorded parent id is cleared, with suspendEvents raised
                // around the cell write.
                if (mySel.Count == 0) {
                    if (canHaveParent(shpIn) && shpIn.Cells["User.ParentShapeId"].get_ResultStr("") != "") { //if we have a parent but the current check says otherwise
                                                //Deselect parent, we got moved out
                        suspendEvents = true;
                        // The formula "\"\"" sets the cell to an empty string, so the
                        // reconciliation below finds no parent.
                        shpIn.Cells["User.ParentShapeId"].Formula = "\"\"";
                        suspendEvents = false;
                    }
                }
                else {
                    // Shapes that cannot be embedded get per-event updates of the shapes around
                    // them here, before the candidate search.
                    if (!canBeEmbedded(shpIn)) { //Shape is not a guard, therefore it can't be embedded. 
                                                   //Update any embedding shapes within and exit.

                        //If shape added and is not a child of another shape in the movedOut collection, 
                        //move the children of the containing shape out.
                        if (anEventType == Utilities.VisioEventType.ShapeAdded && !IsXMLReadOperation) {
                            // On an add, for each neighbour smaller than the added shape,
                            // RepositionSymbolsAccordingToParent is called with the added symbol
                            // and the neighbour's symbol as the parent argument.
                            foreach (Shape shp in mySel) {
                                string shpID = shp.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID];
                                //check if shape being resized is embedding, then move it inside and suspend events
                                if(shp.AreaIU < aSymIn.Shape.AreaIU)
                                    _saDiagram.RepositionSymbolsAccordingToParent(aSymIn, (SASymbol)_saSymbols[shpID], anEventType);
                            }
                        }


                        // On a move, the shape's own children are refreshed, except during an XML
                        // read.
                        if (anEventType == Utilities.VisioEventType.ShapeMoved && !IsXMLReadOperation) {
                            //Shape update if it is not a guard
                            aSymIn.RefreshChildren();
                        }

                        // On a resize, a shape with children has its PinY cell set back to the
                        // symbol's stored PinY when the two differ, keeping the bottom border in
                        // place.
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

                    // Areas must differ strictly. Two shapes of equal area are neither parent nor
                    // child of each other; for example, areas 10 and 10 match neither test.
                    foreach (Shape shp in mySel) {
                        //We assume the potential parent is at least slightly bigger than this shape.
                        //Otherwise two big shapes would have equal chance of containing a smaller shape,
                        //which could cause pratical problems with embeddings that are almost equal to containments.

                        //look for potential new parent
                        if (canEmbed(shp) && shp.AreaIU > shpIn.AreaIU &&
                            shp.HitTest(shpIn.Cells["PinX"].ResultIU, shpIn.Cells["PinY"].ResultIU, 0.0) == (Int16)VisHitTestResults.visHitInside) {
                            // Candidates are keyed by GUID and keep the Visio Shape as their
                            // value, which the smallest-parent pass reads for its area and pins.
                            candidateParentsHash.Add(shp.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID], shp);
                        }

                        //look for potential new children 
                        if (canEmbed(shpIn) && shp.AreaIU < shpIn.AreaIU && shpIn.HitTest(shp.Cells["PinX"].ResultIU, shp.Cells["PinY"].ResultIU, 0.0) == (Int16)VisHitTestResults.visHitInside) {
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
                            // Walks backward because RemoveChild shrinks the list. With 3 children
                            // it visits 2, 1 and 0, and removing index 2 does not shift 0 or 1.
                            string shpID = aSymIn.Children[i];

                            // Children no longer inside this shape are dropped from its list;
                            // their own ParentGuid is not changed here.
                            if (!candidateChildrenHash.Contains(shpID)) {
                                aSymIn.RemoveChild(shpID);
                            }

                        }

                        //Add found children to new parentMinorTypeNumber

                        foreach (DictionaryEntry dictEntry in candidateChildrenHash) {

                            // Adoption runs only when ArrangeParentsChildrenIfFirstLaneInPool
                            // returned false. When it returns true, this reconciliation and the
                            // old-parent growth below are skipped.
                            string shpID = (string)dictEntry.Key;
                            SASymbol saChildSymbol = (SASymbol)SASymbols[shpID];
                            // Only immediate children are adopted (judged against the whole
                            // candidate set), and a child already listed is not added again.
                            if (saDiagram.isImmediateChild(aSymIn, saChildSymbol, candidateChildrenHash) && !aSymIn.Children.Contains(shpID)) {

                                // The child leaves its old parent's list first, so it is never
                                // listed under two parents.
                                if (saChildSymbol.ParentGuid != "") { //Need to remove from old parent's list of children, too
                                    SASymbol saOldParentSymbol = (SASymbol)SASymbols[saChildSymbol.ParentGuid];
                                    if (saOldParentSymbol != null)
                                        saOldParentSymbol.RemoveChild(shpID);
                                }

                                //add to new parent's list of children
                                aSymIn.AddChild(shpID);
                                // Only the child symbol's ParentGuid is set here; the child's
                                // User.ParentShapeId cell is not written in this loop.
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
                            // On a resize, the previously recorded parent is added to the
                            // candidates when the hit test missed it. It is then grown upward when
                            // this shape's top passes the parent's top, using the same top = PinY
                            // - LocPinY + Height arithmetic as handleShapeResize.
                            Shape prntShp = aSymIn.Shape.ContainingPage.Shapes.get_Item(myCurrentParentShapeIDProp);
                            candidateParentsHash.Add(myCurrentParentShapeIDProp, prntShp);

                            double parentTop = prntShp.Cells["PinY"].ResultIU - prntShp.Cells["LocPinY"].ResultIU +
                                prntShp.Cells["Height"].ResultIU;

                            double shapeTop = shpIn.Cells["PinY"].ResultIU - shpIn.Cells["LocPinY"].ResultIU +
                                shpIn.Cells["Height"].ResultIU;

                            // For example, a shapeTop of 7 and a parentTop of 6 raise the parent's
                            // PinY by 1 and its Height by 1.
                            if (shapeTop > parentTop) {
                                short oldState = shpIn.Application.EventsEnabled;
                                // Events are off only for the PinY write and restored to the
                                // previous state before Height is written.
                                shpIn.Application.EventsEnabled = 0;
                                SASymbol saParent = (SASymbol)_saSymbols[myCurrentParentShapeIDProp];
                                saParent.SetShapeProperty("PinY", ((prntShp.Cells["PinY"].ResultIU + shapeTop - parentTop).ToString()), true, true);
                                shpIn.Application.EventsEnabled = oldState;

                                saParent.SetShapeProperty("Height", ((prntShp.Cells["Height"].ResultIU + shapeTop - parentTop).ToString()), true, true);

                            }
                        }
                    }
                    //Resize children so parent knows how to resise
                    ArrayList resizeChildren = new ArrayList(aSymIn.Children);
                    // Iterates a copy of Children so the resize calls can run over the list
                    // without breaking the enumeration.
                    foreach (string childGuid in resizeChildren) {
                        SASymbol saChildSymbol = (SASymbol)SASymbols[childGuid];
                        if (saChildSymbol != null) {
                            saDiagram.ResizeParentHeightIfNeeded(saChildSymbol, anEventType);
                        }
                    }

                    //We have the possibility to contain a shape and/or have a shape contain us.
                    //We pick the smallest parent to which belongs this shape

                    if (candidateParentsHash.Count == 0) { //no parents were found...
                        // No containing shape: an embeddable shape loses its parent id and
                        // MoveSymbolOutIfNotContained is then called for it.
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
                        // numShapes == 1 makes the first entry set the baseline, since
                        // smallestParentArea starts at 0.0 and could not otherwise be beaten. For
                        // areas 12, 8, 20 in that order, 12 is taken, then 8, and 20 is skipped.
                        // The body runs on each improvement, so the final binding is to the
                        // smallest area.
                        int numShapes = 0;

                        foreach (DictionaryEntry dictEntry in candidateParentsHash) {

                            double currentParentArea = 0.0;
                            numShapes++;

                            StringValueInCell fmlCvt = new StringValueInCell();
                            string parShpID = (string)dictEntry.Key;
                            Shape parShp = (Shape)dictEntry.Value;
                            currentParentArea = parShp.AreaIU;
                            // The comparison is strict, so among parents of equal area the first
                            // one enumerated is kept.
                            if (currentParentArea < smallestParentArea || numShapes == 1) {
                                smallestParentArea = currentParentArea;

                                // suspendEvents and the application's EventsEnabled are both
                                // switched off while the parent id and pin cells are rewritten,
                                // and restored afterwards.
                                suspendEvents = true;
                                //We disable Visio Events so when we change the parent shape, 
                                //the parent doesn't try to move this shape into itself!

                                //This should only happen for drag and drops.

                                short myEvents = visioApplication.EventsEnabled;
                                visioApplication.EventsEnabled = 0;

                                // Embeddable shapes get the parent id and are brought to the front
                                // with their contents, but only when the id changes. Other shapes
                                // are just brought to the front.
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

                                // The offsets are parent pin minus shape pin. For example, a
                                // parent PinX of 4 and a shape PinX of 3.2 give xmove 0.8,
                                // formatted "0.800". The formula "<NameID>!PinX - 0.800" then
                                // evaluates to 3.2, so the shape stays put but follows the parent.
                                double xmove = parShp.Cells["PinX"].ResultIU - shpIn.Cells["PinX"].ResultIU;
                                double ymove = parShp.Cells["PinY"].ResultIU - shpIn.Cells["PinY"].ResultIU;



                                // PinX is rewritten unless the formula contains "GUARD". It is
                                // also left alone when the formula already references the parent's
                                // NameU PinX and its value matches the three-decimal offset.
                                if (!shpIn.Cells["PinX"].FormulaU.Contains("GUARD") &&
                                    (!shpIn.Cells["PinX"].FormulaU.Contains(parShp.NameU + "!PinX") ||
                                    shpIn.Cells["PinX"].ResultIU != parShp.Cells["PinX"].ResultIU - Convert.ToDouble(xmove.ToString("0.000")))) {

                                    aSymIn.SetShapeProperty("PinX", (parShp.NameID + "!PinX - " + xmove.ToString("0.000")), true, true);
                                }

                                if (!shpIn.Cells["PinY"].FormulaU.Contains("GUARD") &&
                                    (!shpIn.Cells["PinY"].FormulaU.Contains(parShp.NameU + "!PinY") ||
                                    shpIn.Cells["PinY"].ResultIU != parShp.Cells["PinY"].ResultIU - Convert.ToDouble(ymove.ToString("0.000")))) {

                                    // PinY follows the same test and formula pattern as PinX, but
                                    // is written with both flags false.
                                    aSymIn.SetShapeProperty("PinY", (parShp.NameID + "!PinY - " + ymove.ToString("0.000")), false, false);

                                }

                                // Restores the saved event state after each pass through this
                                // block, whether or not any cell was written.
                                visioApplication.EventsEnabled = myEvents;
                                suspendEvents = false;
                            }
                        }
                        // The shape's own height is checked against its new parent after the
                        // smallest parent has been picked.
                        saDiagram.ResizeParentHeightIfNeeded(aSymIn, anEventType);
                    }
                }

                //**************************************************************************************
                //Reconcile current and potential parent pointers
                //**************************************************************************************

                if (canHaveParent(shpIn)) {
                    // The parent id is read after all the rewrites above, and compared with the id
                    // captured at entry.
                    string realParentID = "";
                    realParentID = shpIn.Cells["User.ParentShapeId"].get_ResultStr("");

                    long parMinType = 0;
                    string guidToChange = shpIn.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID];
                    // Cast directly, so the shape's GUID is expected to be in _saSymbols; it is
                    // the symbol whose links and errors are updated below.
                    SASymbol saSymToChange = (SASymbol)_saSymbols[guidToChange];

                    SASymbol saFinalParentSym = null;
                    SASymbol saCurParentSym = null;
                    // The symbol leaves its previous parent only when the parent id actually
                    // changed.
                    if (myCurrentParentShapeIDProp != "" && myCurrentParentShapeIDProp != realParentID) {
                        saCurParentSym = (SASymbol)_saSymbols[myCurrentParentShapeIDProp];
                        if (saCurParentSym != null && saCurParentSym.Children.Contains(guidToChange))
                            saCurParentSym.RemoveChild(guidToChange);
                    }

                    // Siblings under the previous parent are repositioned only on a move.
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
                        // The block runs only when the id resolves in _saSymbols. Otherwise
                        // ParentGuid is left alone, parMinType stays 0, and the cell is still
                        // rewritten with realParentID below.
                        SASymbol saRealParentSym = (SASymbol)_saSymbols[realParentID];
                        parMinType = saRealParentSym.MinorTypeNumber;

                        // During an XML read or a paste the stored parent is kept without
                        // repositioning; otherwise the diagram may return a different effective
                        // parent.
                        if (IsXMLReadOperation || currentpasteoperation)
                            saFinalParentSym = saRealParentSym;
                        else
                            saFinalParentSym = _saDiagram.RepositionSymbolsAccordingToParent(saSymToChange, saRealParentSym, anEventType);

                        // Set to the cell's parent first, then replaced by the effective parent
                        // when one was returned.
                        saSymToChange.ParentGuid = realParentID;

                        //Update children in parent, after it has been resized or expanded or repositioned

                        if (anEventType == Utilities.VisioEventType.ShapeResized && saRealParentSym != null)
                            saRealParentSym.RefreshChildren();

                        // When the effective parent differs, the symbol is dropped from the cell's
                        // parent. When it is the same, on a plain move, that parent's children are
                        // refreshed.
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

                        // Added once. The list is refreshed on a resize, or when the parent now
                        // has more than one child; adding a first child on a move skips the
                        // refresh.
                        if (!saRealParentSym.Children.Contains(guidToChange)) {
                            saRealParentSym.AddChild(guidToChange);
                            if (anEventType == Utilities.VisioEventType.ShapeResized || saRealParentSym.Children.Count > 1) {
                                saRealParentSym.RefreshChildren();
                            }
                            if (explorerForm != null)
                                explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolMoved, guidToChange);
                        }

                    }

                    // Writes back the effective parent's GUID, or the cell's value when none was
                    // chosen.
                    saSymToChange.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(saFinalParentSym != null ? saFinalParentSym.Guid : realParentID), true, true);

                    // The explorer gets this notice for every parent-capable shape, in addition to
                    // the one sent when a child is added above.
                    if (explorerForm != null)
                        explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolMoved, guidToChange);

                    //******************************************************************************
                    // Apply any rule changes or updates

                    if (myRuleEngine != null) //can't use until initialized
                    {
                        // Same checks as RuleEngineCheck, run inline: the containment rule against
                        // the parent type (0 when none), then each connector in Precedents and
                        // Dependents whose two ends resolve to symbols.
                        SADesignerError myError = null;
                        removeError(guidToChange);
                        saSymToChange.ClearErrors(); //clear symbol's errors list, are we the only symbol who can set errors on it?

                        String errLocStr = null;
                        String newErrLocStr = null;
                        myError = myRuleEngine.CheckRule(parMinType, saSymToChange.MinorTypeNumber, ref errLocStr, ref newErrLocStr);

                        if (myError.ErrorSeverity != ErrorSeverity.None) {
                            myError.AssociatedShapeGuid = saSymToChange.Guid;
                            saSymToChange.AddError(myError);
                            logError(myError);
                        }

                        // Each precedent is treated as a connector; those missing a start or end
                        // symbol keep their existing errors.
                        foreach (string precedentGUIDStr in saSymToChange.Precedents) {
                            SASymbol currSymbol = (SASymbol)_saSymbols[precedentGUIDStr];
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
                                                // The connector's errors are cleared and rebuilt
                                                // from the triple rule, the connectivity check and
                                                // the parent containment check; only results above
                                                // severity None are logged.
                                                connSym.ClearErrors(); //here we are assuming everything is consistent "before" the move/drag as well. This is an expensive call, though
                                                errLocStr = null;
                                                newErrLocStr = null;
                                                String srclockerDesc = null, dstlockerDesc = null;

                                                SADesignerError[] myDependentErrors = myRuleEngine.CheckRule(startSym.MinorTypeNumber, connSym.MinorTypeNumber, endSym.MinorTypeNumber,
                                                    ref errLocStr, ref newErrLocStr, ref srclockerDesc, ref dstlockerDesc);

                                                foreach (SADesignerError newError in myDependentErrors) {
                                                    if (newError.ErrorSeverity != ErrorSeverity.None) {
                                                        newError.AssociatedShapeGuid = connSym.Guid;
                                                        connSym.AddError(newError);
                                                        logError(newError);
                                                    }
                                                }

                                                SADesignerError specialConstraintError = myRuleEngine.CheckSpecialConnectivity(startSym, endSym, connSym);

                                                if (specialConstraintError.ErrorSeverity != ErrorSeverity.None) {
                                                    specialConstraintError.AssociatedShapeGuid = connSym.Guid;
                                                    connSym.AddError(specialConstraintError);
                                                    logError(specialConstraintError);
                                                }

                                                SADesignerError parentContConstraintError = myRuleEngine.ParentContainmentCheck(startSym, connSym, endSym);

                                                if (parentContConstraintError.ErrorSeverity != ErrorSeverity.None) {
                                                    parentContConstraintError.AssociatedShapeGuid = connSym.Guid;
                                                    connSym.AddError(parentContConstraintError);
                                                    logError(parentContConstraintError);
                                                }
                                                // The error view is finished after each checked
                                                // connector, and once more after both loops.
                                                if (errorsForm != null) errorsForm.finishErrorLogging();

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Dependents are handled exactly like precedents.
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
                                                    if (newError.ErrorSeverity != ErrorSeverity.None) {
                                                        newError.AssociatedShapeGuid = connSym.Guid;
                                                        connSym.AddError(newError);
                                                        logError(newError);
                                                    }
                                                }

                                                SADesignerError specialConstraintError = myRuleEngine.CheckSpecialConnectivity(startSym, endSym, connSym);

                                                if (specialConstraintError.ErrorSeverity != ErrorSeverity.None) {
                                                    specialConstraintError.AssociatedShapeGuid = connSym.Guid;
                                                    connSym.AddError(specialConstraintError);
                                                    logError(specialConstraintError);
                                                }

                                                SADesignerError parentContConstraintError = myRuleEngine.ParentContainmentCheck(startSym, connSym, endSym);

                                                if (parentContConstraintError.ErrorSeverity != ErrorSeverity.None) {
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

                        // Runs even when no connector was checked.
                        if (errorsForm != null) errorsForm.finishErrorLogging();

                    }
                }


                // Reached only when neither early return was taken.
                aSymIn.SetPropertiesFromShape();
            }
            catch (Exception e1) {
                // On any exception, suspendEvents and the application's event state saved at entry
                // are restored before the exception is rethrown.
                suspendEvents = false;
                visioApplication.EventsEnabled = eventsEnabled;
                throw;
            }
        }

        //This function recursively brings everything that this shape 
        //embeds to front, followed by its children.
        private void bringContainedShapesToFront(Shape shpIn) {
            // Brings shapes glued to this one to the front, then, for shapes that can embed, the
            // shapes found by the spatial search, each followed by its own recursive pass. Finally
            // the symbol's registered children are brought forward. Any exception is swallowed, so
            // a failure stops the z-order pass without reaching the caller.
            try {
                if (!IsValidShape(shpIn))
                    return;
            
                if (shpIn == null)
                    return;

                //**************************************************************************************
                //Find shapes being contained by us
                //**************************************************************************************
            
                foreach (Connect myConnect in shpIn.FromConnects) {
                    // Connectors are brought to the front even when the shape cannot embed, since
                    // this step runs before the canEmbed check.
                    myConnect.FromSheet.BringToFront();//bring itself and any connected shapes to front
                }

                if (!canEmbed(shpIn))
                    return;

                // The search uses the contained-in relation, ignores visibility and has a zero
                // margin.
                VisSpatialRelationCodes coord = VisSpatialRelationCodes.visSpatialContainedIn;
                VisSpatialRelationFlags flag = VisSpatialRelationFlags.visSpatialIgnoreVisible;
                Microsoft.Office.Interop.Visio.Selection mySel;
                object outOfRange = null;
                double searchFrame = 0.0;
                object spatialOption = null;

                searchFrame = shpIn.Application.ConvertResult
                    (searchFrame, spatialOption, VisUnitCodes.visInches);

                mySel = shpIn.SpatialNeighbors[(short)coord, searchFrame,
                                (short)flag, outOfRange];

                // Each found shape is raised before its own recursive pass, so deeper contents end
                // up above the shapes that hold them.
                foreach (Shape containedShp in mySel) {
                        containedShp.BringToFront();

                    bringContainedShapesToFront(containedShp);
                }

                // Children registered on the symbol are raised as well, after the spatial pass.
                SASymbol saToAnalyze = (SASymbol)SASymbols[shpIn.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID]];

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
            // Refreshes one symbol from its shape and tells the explorer. Unknown or invalid
            // shapes are ignored, and exceptions are swallowed.
            try {
                if (!IsValidShape(shpIn))
                    return;

                String shpID = shpIn.UniqueID[(Int16)VisUniqueIDArgs.visGetOrMakeGUID];
                SASymbol saToChange = (SASymbol)_saSymbols[shpID];
                if (saToChange == null)
                    return;
                // TypeValue is captured before the refresh, so a change of type can be detected
                // afterwards.
                string tvalue = saToChange.TypeValue;
                saToChange.SetPropertiesFromShape();

                if (explorerForm != null)
                    explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolChanged, saToChange.Guid);
                // A change to a process symbol triggers a full RefreshErrors.
                if (saToChange.MinorTypeNumber == Utilities.SA_PROCESS_MINORTYPENUM) RefreshErrors();



                // A connector whose type changed and that has exactly one precedent and one
                // dependent has its connection reset and set again between the same source and
                // destination.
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
            // The shape is looked up by GUID on the active page. Any exception, such as from a
            // missing page or an unmatched GUID, returns null.
            try {
                if (guid != "") {
                    Page myPage = visioApplication.ActivePage;

                    //Page may be non-existant in a lot of real life situations
                    return (myPage.Shapes.get_Item(guid));
                }
                // An empty GUID yields null without touching the page.
                return null;
            }
            catch (Exception err) {
                return null;
            }
        }

        //Request a symbol to be selected in the symbol explorer, without
        //firing the eventsink.SelectShape method
        public void SelectInExplorer(string guid) {
            // Only forwards a SymbolSelected notice to the explorer, when it exists.
            if (explorerForm != null)
                explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolSelected, guid);
        }

        //Center given symbol on screen and select it, deselecting everything else.
        public void SelectShape(string guid, bool deselectFirst, bool zoom) {
            // Returns without action when there is no application, and swallows exceptions from
            // the window calls.
            try {
                if (visioApplication == null)
                    return;

                Page myPage = visioApplication.ActivePage;
                Shape myShape = getShape(guid); //may return null if guid == ""

                // An empty or unmatched GUID optionally clears the selection. Zoom applies only on
                // this path, where ZoomUsedArea is called.
                if (guid == "" || myShape == null) {
                    if (deselectFirst)
                        visioApplication.ActiveWindow.DeselectAll();

                    if (zoom) {
                        ZoomUsedArea();
                    }
                }
                else if (visioApplication.ActiveWindow.Selection.PrimaryItem != myShape) {
                    // With deselectFirst false the current selection is kept and the shape is
                    // added to it.
                    if (deselectFirst)
                        visioApplication.ActiveWindow.DeselectAll();

                    visioApplication.ActiveWindow.Select(myShape, (short)VisSelectArgs.visSelect);
                }
                else {
                    if (deselectFirst)
                        visioApplication.ActiveWindow.DeselectAll();

                    visioApplication.ActiveWindow.Select(myShape, (short)VisSelectArgs.visSelect); //select shape without deselecting anything else if this is a CTRL click
                }
            }
            catch (Exception e) {
            }
        }

        public void DropMasterType(string masterName, int typeIndex) {
            // Stays 0 when no master has the given name, and 0 is then passed on.
            int minorType = 0;
            // Linear scan of _saMasters by Name; the first match in Hashtable enumeration order
            // wins.
            foreach (DictionaryEntry dictEntry in _saMasters) {
                SAMaster mm = (SAMaster)dictEntry.Value;
                if (mm.Name == masterName) {
                    minorType = (int)mm.MinorTypeNumber;
                    break;
                }
            }


            // Delegates to the overload that takes the minor type number.
            DropMasterType(minorType, typeIndex);
        }
    }
}
