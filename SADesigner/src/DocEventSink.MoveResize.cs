/*
 * Responds to a symbol being moved or resized in the Visio drawing. It reads the shape's recorded
 * parent from its User.ParentShapeId cell and gathers overlapping shapes. If nothing overlaps, it
 * clears the symbol's parentage; otherwise it works out possible parents and children, rearranges
 * them and grows parents to fit their children. It then reconciles the parent link: it drops the
 * symbol from its old parent's Children, lets the diagram reposition it inside the new parent
 * (which may hand back a different parent), adds it to that parent's Children, writes the final
 * parent GUID back to the cell and reruns the rule checks. RuleEngineCheck is shared by both
 * handlers; IsXMLReadOperation and currentpasteoperation suppress child refreshing and, in part,
 * repositioning.
 */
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
        /// <summary>
        /// Runs in two phases. The spatial phase settles parents, children and heights from what
        /// overlaps the shape. The reconciliation phase, for shapes that can have a parent,
        /// compares the parent id read before the spatial phase with the one the cell holds
        /// afterwards.
        /// </summary>
        public void handleShapeMove(SASymbol aSymbolMove)
        {
            Shape shapeMove = aSymbolMove.Shape;
            Visio.Selection selection = null;
            string oldParentId = "";
            string parentId = "";
            List<string> listOfSym;
            Hashtable possParents = null; //maps sym.ID to sym
            Hashtable possChildren = null; //maps sym.ID to sym

            // A symbol with no Visio shape is ignored, so nothing is recalculated and no rules are
            // checked.
            if (shapeMove == null) { return; }
            if (canHaveParent(shapeMove))
            {
                // The previous parent id is captured before anything below can rewrite the cell,
                // so it can be compared with the cell's value after the spatial phase.
                oldParentId = shapeMove.get_Cells("User.ParentShapeId").get_ResultStr("");
            }

            // selection is passed in as null, and its Count is read straight after this call, so
            // the call has to assign it.
            GetShapeSpatialRelation(aSymbolMove, ref selection);

            if (selection.Count == 0)
            {
                // When no shape overlaps, parentage is cleared and the parent and child matching
                // is skipped. The reconciliation phase below still runs, using whatever the cell
                // now holds.
                SetEmptyParentage(aSymbolMove);
            }
            else
            {
                // Only shapes that cannot be embedded refresh their own children here, and not
                // while IsXMLReadOperation or currentpasteoperation is set.
                if (!IsXMLReadOperation && !canBeEmbedded(shapeMove) && !currentpasteoperation)
                {
                    aSymbolMove.RefreshChildren();
                }
                // possParents and possChildren go in as null and are filled by this call. The two
                // arrange calls after it read them, so this order must be kept.
                IdentifyPossParentsAndChildren(aSymbolMove, ref selection, ref possParents, ref possChildren);
                ArrangeChildrensAndResetParentage(aSymbolMove, ref possParents, ref possChildren,
                                                  Utilities.VisioEventType.ShapeMoved);

                // Enumerates a copy of Children, so a change to the list made by the resize calls
                // does not invalidate the loop.
                listOfSym = new List<string>(aSymbolMove.Children);
                foreach (string guid in listOfSym)
                {
                    // GUIDs with no entry in SASymbols give null and are skipped.
                    SASymbol childSymbol = (SASymbol)SASymbols[guid];
                    if (childSymbol != null)
                    {
                        saDiagram.ResizeParentHeightIfNeeded((SASymbol)SASymbols[guid],
                                                             Utilities.VisioEventType.ShapeMoved);
                    }
                }
                // Runs after the children's heights have been adjusted, so the symbol is arranged
                // within parents that already reflect its new size.
                ArrangeSymbolAndResetParentParentage(aSymbolMove, ref possParents, Utilities.VisioEventType.ShapeMoved);
            }

            // The reconciliation phase runs whether or not any shape overlapped.
            if (canHaveParent(shapeMove))
            {
                long parentNum = 0;
                // visGetOrMakeGUID creates a GUID if the shape lacks one, so the value can be used
                // as a key into _saSymbols and into a parent's Children.
                string guid = shapeMove.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                SASymbol newParent = null;
                SASymbol oldParent = null;

                // Read again because the spatial phase above may have changed the cell.
                parentId = shapeMove.get_Cells("User.ParentShapeId").get_ResultStr("");

                // The symbol is taken out of the old parent only when the parent changed. With old
                // "A" and new "B", it is removed from A's Children. With old "A" and new "A",
                // oldParent stays null, so the siblings loop below does nothing.
                if (oldParentId != "" && oldParentId != parentId)
                {
                    oldParent = _saSymbols[oldParentId] as SASymbol;
                    if (oldParent != null && oldParent.Children.Contains(guid))
                    {
                        oldParent.RemoveChild(guid);
                    }
                }
                // The children that remain under the old parent are repositioned against it,
                // because one of them has just left.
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

                // An empty id means no parent; parentNum then stays 0 for the rule check.
                if (parentId != "")
                {
                    SASymbol parent = _saSymbols[parentId] as SASymbol;
                    // The lookup result is used without a null check, so the cell's parent id is
                    // expected to be in _saSymbols.
                    parentNum = parent.MinorTypeNumber;
                    if (!IsXMLReadOperation)
                    {
                        // The diagram may hand back a symbol other than parent, or null. When it
                        // returns a symbol, that one is treated as the effective parent from here
                        // on.
                        newParent = _saDiagram.RepositionSymbolsAccordingToParent(aSymbolMove, parent,
                                                                             Utilities.VisioEventType.ShapeMoved);
                    }
                    else

                    {
                        // During an XML read the stored parent is kept as it is and nothing is
                        // repositioned.
                        newParent = parent;
                    }
                    // Set to the cell's parent first, then overwritten below when repositioning
                    // returned an effective parent.
                    aSymbolMove.ParentGuid = parentId;
                    if (newParent != null)
                    {
                        // When repositioning chose a different parent, the symbol is removed from
                        // the cell's parent, so it is not listed under two parents.
                        if (parent.Guid != newParent.Guid)
                        {
                            if (parent.Children.Contains(guid))
                            {
                                parent.RemoveChild(guid);
                            }
                        }
                        else
                        {
                            // When the effective parent is the same, its children are refreshed,
                            // except while reading XML or pasting.
                            if (!IsXMLReadOperation && !currentpasteoperation)
                            {
                                newParent.RefreshChildren();
                            }
                        }
                        aSymbolMove.ParentGuid = newParent.Guid;
                        parent = newParent;
                        parentNum = parent.MinorTypeNumber;
                    }
                    // The Contains check keeps Children free of duplicates. The explorer is
                    // notified only when a child is actually added.
                    if (!parent.Children.Contains(guid))
                    {
                        parent.AddChild(guid);
                        if (explorerForm != null)
                        {
                            explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolMoved, guid);
                        }
                    }
                }
                // parentNum is the effective parent's MinorTypeNumber, or 0 when there is no
                // parent.
                RuleEngineCheck(aSymbolMove, parentNum, guid);
                // Writes back the effective parent's GUID, or the cell's own value when none was
                // chosen. StringToFormulaForString turns it into a string formula for the cell.
                aSymbolMove.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(newParent != null ? newParent.Guid : parentId), true, true);
            }
            // Pool width is checked after every move of a shape-backed symbol, including shapes
            // that cannot have a parent.
            saDiagram.ResizePoolWidthIfNeeded(aSymbolMove, Utilities.VisioEventType.ShapeMoved);
        }

        /// <summary>
        /// Follows the same two phases as handleShapeMove, with these differences: it reapplies the
        /// stored PinY, grows the old parent upward when the shape now pokes out above it,
        /// refreshes the parent's children every time, skips repositioning during paste, leaves old
        /// siblings in place and does not check pool width.
        /// </summary>
        public void handleShapeResize(SASymbol aSymbolResize)
        {
            Shape shapeResize = aSymbolResize.Shape;
            Visio.Selection selection = null;
            string oldParentId = "";
            string parentId = "";
            List<string> listOfSym;
            Hashtable possParents = null; //maps sym.ID to shape visio library
            Hashtable possChildren = null; //maps sym.ID to shape visio library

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
                // For shapes that cannot be embedded and that have children, a PinY cell that
                // differs from the symbol's stored PinY is set back to the stored value.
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
                IdentifyPossParentsAndChildren(aSymbolResize, ref selection, ref possParents, ref possChildren);
                ArrangeChildrensAndResetParentage(aSymbolResize, ref possParents, ref possChildren,
                                                  Utilities.VisioEventType.ShapeResized);
                // When the overlap search missed the old parent, it is added to possParents so the
                // final arrange call still considers it. Then the parent is checked for whether
                // the resized shape reaches above its top.
                if (oldParentId.Length > 0 && !possParents.Contains(oldParentId))
                {
                    // The shape is looked up on the containing page by the GUID string stored in
                    // the cell.
                    Shape parentShape = aSymbolResize.Shape.ContainingPage.Shapes.get_Item(oldParentId);
                    possParents.Add(oldParentId, parentShape);
                    // A shape's top is PinY - LocPinY + Height in internal units. For example,
                    // PinY 5, LocPinY 1 and Height 2 give a top of 6.
                    double parentTop = parentShape.get_Cells("PinY").ResultIU
                        - parentShape.get_Cells("LocPinY").ResultIU
                        + parentShape.get_Cells("Height").ResultIU;
                    double shapeTop = shapeResize.get_Cells("PinY").ResultIU
                        - shapeResize.get_Cells("LocPinY").ResultIU
                        + shapeResize.get_Cells("Height").ResultIU;
                    // When the shape's top is above the parent's top, the parent's PinY and Height
                    // are both raised by the difference. For example, shapeTop 7 and parentTop 6
                    // raise PinY by 1 and Height by 1.
                    if (shapeTop > parentTop)
                    {
                        // Events are switched off only around the PinY write and restored to their
                        // earlier value before Height is set. The Height write therefore runs with
                        // events in that earlier state.
                        short eventsEnabled = shapeResize.Application.EventsEnabled;
                        shapeResize.Application.EventsEnabled = 0;
                        // The direct cast expects the old parent id to be a key in _saSymbols.
                        SASymbol parentSym = (SASymbol)_saSymbols[oldParentId];
                        parentSym.SetShapeProperty("PinY", (parentShape.get_Cells("PinY").ResultIU + shapeTop - parentTop).ToString(), true, true);
                        shapeResize.Application.EventsEnabled = eventsEnabled;
                        parentSym.SetShapeProperty("Height", (parentShape.get_Cells("Height").ResultIU +
                                                                     shapeTop - parentTop).ToString(), true, true);
                    }
                }

                listOfSym = new List<string>(aSymbolResize.Children);
                foreach (string guid in listOfSym)
                {
                    SASymbol childSymbol = (SASymbol)SASymbols[guid];
                    if (childSymbol != null)
                    {
                        saDiagram.ResizeParentHeightIfNeeded((SASymbol)SASymbols[guid],
                                                             Utilities.VisioEventType.ShapeResized);
                    }
                }
                ArrangeSymbolAndResetParentParentage(aSymbolResize, ref possParents, Utilities.VisioEventType.ShapeResized);

            }

            if (canHaveParent(shapeResize))
            {
                long parentNum = 0;
                string guid = shapeResize.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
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
                    // Unlike a move, a resize also skips repositioning while pasting.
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
                    // The parent's children are refreshed on every resize, before the effective
                    // parent is compared, whatever the read or paste flags say.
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
                    // Same rule as for moves: the symbol is added once, and the explorer is told
                    // only when it is added.
                    if (!parent.Children.Contains(guid))
                    {
                        parent.AddChild(guid);
                        if (explorerForm != null)
                        {
                            explorerForm.SymbolChange(DocEventSink.ChangeActionType.SymbolMoved, guid);
                        }
                    }
                }
                // The rules run against the effective parent's type, or 0 when there is no parent.
                RuleEngineCheck(aSymbolResize, parentNum, guid);
                aSymbolResize.SetShapeProperty("User.ParentShapeId", StringValueInCell.StringToFormulaForString(newParent != null ? newParent.Guid : parentId), true, true);
            }
        }
        #endregion handle methods

        /// <summary>
        /// Does nothing until myRuleEngine exists. It rebuilds the symbol's own containment error
        /// from the pair (parent type, symbol type), with 0 meaning no parent. It then rebuilds the
        /// errors of every connector listed in Precedents and Dependents whose start and end shapes
        /// both resolve to symbols. Connectors that lack either end keep the errors they had.
        /// </summary>
        public void RuleEngineCheck(SASymbol saSymbol, long embedsTypeNum, string guid)
        {
            if (myRuleEngine != null)
            {
                SADesignerError error = null;
                // Old errors are removed from both the log and the symbol before the check, so
                // repeated moves do not pile up duplicates.
                removeError(guid);
                saSymbol.ClearErrors();

                //Check errors with embed shapes
                string message = null, parentName = null;
                // The returned error is always inspected; a severity of None means the rule
                // passed, and nothing is logged.
                error = myRuleEngine.CheckRule(embedsTypeNum, saSymbol.MinorTypeNumber, ref message, ref parentName);
                if (error.ErrorSeverity != ErrorSeverity.None)
                {
                    error.AssociatedShapeGuid = saSymbol.Guid;
                    saSymbol.AddError(error);
                    logError(error);
                }

                // Each precedent is treated as a connector: its shape's start and end shapes are
                // fetched and mapped back to symbols by GUID.
                foreach (string precedentID in saSymbol.Precedents)
                {
                    SASymbol precedent = _saSymbols[precedentID] as SASymbol;
                    if (precedent != null)
                    {
                        Shape startShape = null, endShape = null;
                        getStartEndShapes(precedent.Shape, ref startShape, ref endShape);
                        if (startShape != null)
                        {
                            SASymbol saStart = _saSymbols[startShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)] as SASymbol;
                            if (saStart != null)
                            {
                                if (endShape != null)
                                {
                                    SASymbol saEnd = _saSymbols[endShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)] as SASymbol;
                                    if (saEnd != null)
                                    {
                                        // A connector's errors are cleared only here, after both
                                        // end symbols have been found.
                                        removeError(precedent.Guid);
                                        precedent.ClearErrors();
                                        string ruleMessage = null, connectorName = null, startName = null, endName = null;

                                        // The triple rule is keyed by start type, connector type
                                        // and end type, and may yield several errors. Each one
                                        // above severity None is tied to the connector and logged.
                                        SADesignerError[] errors = myRuleEngine.CheckRule(saStart.MinorTypeNumber, precedent.MinorTypeNumber, saEnd.MinorTypeNumber, ref ruleMessage, ref connectorName, ref startName, ref endName);

                                        foreach (SADesignerError err in errors)
                                        {
                                            if (err.ErrorSeverity != ErrorSeverity.None)
                                            {
                                                err.AssociatedShapeGuid = precedent.Guid;
                                                precedent.AddError(err);
                                                logError(err);
                                            }
                                        }

                                        // The connectivity check and the parent containment check
                                        // below are added on top of the triple rule, each logged
                                        // only when its severity is not None.
                                        SADesignerError connectivityError = myRuleEngine.CheckSpecialConnectivity(saStart, saEnd, precedent);
                                        if (connectivityError.ErrorSeverity != ErrorSeverity.None)
                                        {
                                            connectivityError.AssociatedShapeGuid = precedent.Guid;
                                            precedent.AddError(connectivityError);
                                            logError(connectivityError);
                                        }

                                        SADesignerError containmentError = myRuleEngine.ParentContainmentCheck(saStart, precedent, saEnd);
                                        if (containmentError.ErrorSeverity != ErrorSeverity.None)
                                        {
                                            containmentError.AssociatedShapeGuid = precedent.Guid;
                                            precedent.AddError(containmentError);
                                            logError(containmentError);
                                        }
                                        // finishErrorLogging is called after each checked
                                        // connector and once more at the end, even when nothing
                                        // was logged.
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

                // Dependents get exactly the same treatment as precedents above.
                foreach (string dependentID in saSymbol.Dependents)
                {
                    SASymbol dependent = _saSymbols[dependentID] as SASymbol;
                    if (dependent != null)
                    {
                        Shape startShape = null, endShape = null;
                        getStartEndShapes(dependent.Shape, ref startShape, ref endShape);
                        if (startShape != null)
                        {
                            SASymbol saStart = _saSymbols[startShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)] as SASymbol;
                            if (saStart != null)
                            {
                                if (endShape != null)
                                {
                                    SASymbol saEnd = _saSymbols[endShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)] as SASymbol;
                                    if (saEnd != null)
                                    {
                                        removeError(dependent.Guid);
                                        dependent.ClearErrors();
                                        string ruleMessage = null, connectorName = null, startName = null, endName = null;

                                        SADesignerError[] errors = myRuleEngine.CheckRule(saStart.MinorTypeNumber, dependent.MinorTypeNumber, saEnd.MinorTypeNumber, ref ruleMessage, ref connectorName, ref startName, ref endName);

                                        foreach (SADesignerError err in errors)
                                        {
                                            if (err.ErrorSeverity != ErrorSeverity.None)
                                            {
                                                err.AssociatedShapeGuid = dependent.Guid;
                                                dependent.AddError(err);
                                                logError(err);
                                            }
                                        }

                                        SADesignerError connectivityError = myRuleEngine.CheckSpecialConnectivity(saStart, saEnd, dependent);
                                        if (connectivityError.ErrorSeverity != ErrorSeverity.None)
                                        {
                                            connectivityError.AssociatedShapeGuid = dependent.Guid;
                                            dependent.AddError(connectivityError);
                                            logError(connectivityError);
                                        }

                                        SADesignerError containmentError = myRuleEngine.ParentContainmentCheck(saStart, dependent, saEnd);
                                        if (containmentError.ErrorSeverity != ErrorSeverity.None)
                                        {
                                            containmentError.AssociatedShapeGuid = dependent.Guid;
                                            dependent.AddError(containmentError);
                                            logError(containmentError);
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
