/*
 * Applies server XML properties to dropped event and gateway symbols, converts pixel coordinates,
 * and keeps pool and lane shapes stacked in Visio when a symbol is added, deleted, moved or
 * resized. RepositionSymbolsAccordingToParent sends each event to the add, delete or move handler.
 * These handlers look up symbols by GUID in the document sink's SASymbols table, write Height and
 * PinY cells through SetShapeProperty (often as formulas that reference the pool shape's NameID),
 * and keep the Children and ParentGuid links in step. Visio EventsEnabled, and on add the sink's
 * suspendEvents flag, are saved first and restored in finally blocks, so cell writes made here can
 * run with events off. isImmediateChild and ArrangeParentsChildrenIfFirstLaneInPool decide lane
 * and pool parentage when a symbol is placed.
 */
namespace SADesigner
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml;
    using Microsoft.Office.Interop.Visio;

    public partial class SADiagram : SABase
    {
        /// <param name="aSymNode">Feed via XMLNode from SoapXMLDocument containing master data set.</param>
        /// <param name="aTempSym">Initial symbol containing Master instance to work with.</param>
        /// <returns> aTempSym with added master.Subtype to represent catching or throwing etc.</returns>
        public SASymbol HandleEventDrop(XmlNode aSymNode, SASymbol aTempSym)
        {
            // Reads each SAProperty child once. Description is copied as is; Trigger Behavior and
            // Stereotype pick the symbol's subtype and type indices. The same symbol object is
            // changed and returned.
            var childNodes = aSymNode.ChildNodes;
            foreach (XmlNode childNode in childNodes)
            {
                if (childNode.Name == "SAProperty"
                    && childNode.Attributes["SAPrpName"].Value == "Description")
                {
                    aTempSym.Description = childNode.Attributes["SAPrpValue"].Value;
                }

                if (childNode.Name == "SAProperty"
                    && childNode.Attributes["SAPrpName"].Value == "Trigger Behavior")
                {
                    // Lower-cased before matching, so "Throwing" gives 1; "catching" and every
                    // other value give 0.
                    switch (childNode.Attributes["SAPrpValue"].Value.ToLower())
                    {
                        case "throwing":
                            aTempSym.SubTypeIndex1 = 1;
                            break;
                        case "catching":
                            aTempSym.SubTypeIndex1 = 0;
                            break;
                        default:
                            aTempSym.SubTypeIndex1 = 0;
                            break;
                    }
                }

                if (childNode.Name == "SAProperty"
                    && childNode.Attributes["SAPrpName"].Value == "Stereotype")
                {
                    // Analysis disable once UnusedVariable
                    string[] typeList = aTempSym.saMaster.TypeList;

                    // Matched case-sensitively against fixed positions 0 to 11, which must line up
                    // with the order of the master's TypeList. Any unlisted value, including
                    // "Timer" in capitals, gets 6, the same as "none".
                    switch (childNode.Attributes["SAPrpValue"].Value)
                    {
                        case "cancel":
                            aTempSym.TypeIndex = 0;

                            break;
                        case "compensation":
                            aTempSym.TypeIndex = 1;

                            break;
                        case "exception":
                            aTempSym.TypeIndex = 2;

                            break;
                        case "link":
                            aTempSym.TypeIndex = 3;

                            break;
                        case "message":
                            aTempSym.TypeIndex = 4;

                            break;
                        case "multiple":
                            aTempSym.TypeIndex = 5;

                            break;
                        case "none":
                            aTempSym.TypeIndex = 6;

                            break;
                        case "rule":
                            aTempSym.TypeIndex = 7;

                            break;
                        case "terminate":
                            aTempSym.TypeIndex = 8;

                            break;
                        case "timer":
                            aTempSym.TypeIndex = 9;

                            break;
                        case "escalation":
                            aTempSym.TypeIndex = 10;

                            break;
                        case "signal":
                            aTempSym.TypeIndex = 11;

                            break;
                        default:
                            aTempSym.TypeIndex = 6;

                            break;
                    }
                }
            }

            return aTempSym;
        }

        /// <param name="aSymNode">Feed via XMLNode from XMLDocument containing master data set.</param>
        /// <param name="aTempSym">Initial symbol containing Master instance to work with.</param>
        /// <returns> aTempSym with defined master.Subtype to  GW specification by user.</returns>
        public SASymbol HandleGatewayDrop(XmlNode aSymNode, SASymbol aTempSym)
        {
            // Same pattern as the event drop: copies Description and maps Stereotype to a
            // TypeIndex, returning the changed symbol.
            var childNodes = aSymNode.ChildNodes;
            foreach (XmlNode childNode in childNodes)
            {
                if (childNode.Name == "SAProperty"
                    && childNode.Attributes["SAPrpName"].Value == "Description")
                {
                    aTempSym.Description = childNode.Attributes["SAPrpValue"].Value;
                }

                if (childNode.Name == "SAProperty"
                    && childNode.Attributes["SAPrpName"].Value == "Stereotype")
                {
                    // Analysis disable once UnusedVariable
                    string[] typeList = aTempSym.saMaster.TypeList;
                    // Empty text selects 0. "and", "complex" and "event based" must be lower case
                    // while "OR" and "XOR" must be upper case. Any other value leaves TypeIndex as
                    // it was.
                    switch (childNode.Attributes["SAPrpValue"].Value)
                    {
                        case "":
                            aTempSym.TypeIndex = 0;

                            break;
                        case "and":
                            aTempSym.TypeIndex = 1;

                            break;
                        case "complex":
                            aTempSym.TypeIndex = 2;

                            break;
                        case "event based":
                            aTempSym.TypeIndex = 3;

                            break;
                        case "OR":
                            aTempSym.TypeIndex = 4;

                            break;
                        case "XOR":
                            aTempSym.TypeIndex = 5;

                            break;
                        default:
                            break;
                    }
                }
            }

            return aTempSym;
        }

        private double ConvertPixalToInch(string aCoordinate)
        {
            double inches = 0;
            // An empty string gives 0 inches. Otherwise the text is parsed with the current
            // culture and scaled by Utilities.PixelToInchFormat; non-numeric text throws a
            // FormatException.
            if (aCoordinate != "")
            {
                inches = Convert.ToDouble(aCoordinate) * Utilities.PixelToInchFormat;
            }

            return inches;
        }

        /// <summary>
        ///     Function based on the fact that the coordinates in SA are based page coordinate system
        ///     with the origin at the LHS of the page whereas Visio uses a x y coordinate system based
        ///     on a quadrant in the page i.e top left in the case of a landscape orientation
        /// </summary>
        /// <returns>double</returns>
        private double ConvertToVisioCoordinate(double aSACoordinate)
        {
            return aSACoordinate;
        }

        /// <summary>
        /// ShapeResized is handled exactly like ShapeMoved, and any other event type returns null.
        /// _visioApplication is taken from aSymIn's shape, so aSymIn must already have a Shape.
        /// EventsEnabled is restored to its entry value whatever the handler left it at.
        /// </summary>
        public SASymbol RepositionSymbolsAccordingToParent(
            SASymbol aSymIn,
            SASymbol aSymParent,
            Utilities.VisioEventType anEventType)
        {
            SASymbol resizedSymbol;
            _visioApplication = aSymIn.Shape.Application;
            var lEventsEnabled = _visioApplication.EventsEnabled;
            try
            {
                switch (anEventType)
                {
                    case Utilities.VisioEventType.ShapeAdded:
                        resizedSymbol = RepositionOnSymbolAdd(aSymIn, aSymParent);

                        break;
                    case Utilities.VisioEventType.ShapeDeleted:
                        resizedSymbol = RepositionOnSymbolDelete(aSymIn, aSymParent);

                        break;
                    case Utilities.VisioEventType.ShapeMoved:
                        resizedSymbol = RepositionOnSymbolMove(aSymIn, aSymParent);

                        break;
                    case Utilities.VisioEventType.ShapeResized:
                        resizedSymbol = RepositionOnSymbolMove(aSymIn, aSymParent);

                        break;
                    default:
                        resizedSymbol = null;

                        break;
                }
            }
            finally
            {
                _visioApplication.EventsEnabled = lEventsEnabled;
            }

            return resizedSymbol;
        }

        /// <summary>
        /// Unlinks the deleted symbol from its parent. When a lane leaves a pool, it then re-lays
        /// out the pool's remaining lanes. It returns null on every path, and any exception is
        /// caught and also ends in null.
        /// </summary>
        private SASymbol RepositionOnSymbolDelete(SASymbol aSymDelete, SASymbol aSymParent)
        {
            _visioApplication = aSymDelete.Shape.Application;
            var lEventsEnabled = _visioApplication.EventsEnabled;
            try
            {
                aSymParent.RemoveChild(aSymDelete.Guid);

                if (aSymDelete.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane
                    && aSymParent != null && aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool)
                {
                    // Location of the remaining lanes within the Pool must be updated
                    var totPoolSymHeight = 0.0;
                    // Gathers the pool's other lanes that are still in SASymbols, leaving out the
                    // deleted lane.
                    var lstPoolSym = new List<SASymbol>();
                    foreach (string iSymKey in aSymParent.Children)
                    {
                        var iSASym = (SASymbol)DocSink.SASymbols[iSymKey];
                        if (iSASym != null && iSASym.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane
                            && iSASym.Guid != aSymDelete.Guid)
                        {
                            totPoolSymHeight += iSASym.Height;
                            lstPoolSym.Add(iSASym);
                        }
                    }

                    // With no lanes left, nothing is changed. With one lane, the pool takes that
                    // lane's height and the lane's PinY is bound to the pool's PinY. With more
                    // lanes, they are stacked under each other.
                    switch (lstPoolSym.Count)
                    {
                        case 0:

                            break;
                        case 1:
                            _visioApplication.EventsEnabled = 0;
                            var soleSym = lstPoolSym[0];
                            // GUARD in a ShapeSheet formula protects a cell from being changed, so
                            // a pool whose height is guarded is not resized.
                            if (aSymParent.Shape.CellExists["Height", (short)VisExistsFlags.visExistsAnywhere] != 0
                                && !aSymParent.Shape.Cells["Height"].FormulaU.Contains("GUARD")
                                && soleSym.Shape.CellExists["Height", (short)VisExistsFlags.visExistsAnywhere] != 0)
                            {
                                var hgt1 = soleSym.Shape.Cells["Height"].get_Result("");
                                aSymParent.SetShapeProperty("Height", hgt1.ToString(), true, true);
                                // Writes the lane's current computed height back as its own Height
                                // value.
                                soleSym.SetShapeProperty("Height", soleSym.Shape.Cells["Height"].get_Result("").ToString(), true, true);
                            }

                            if (soleSym.Shape.CellExists["PinY", (short)VisExistsFlags.visExistsAnywhere] != 0)
                            {
                                soleSym.SetShapeProperty("PinY", aSymParent.Shape.NameID + "!PinY", true, true);
                            }

                            break;
                        default:
                            _visioApplication.EventsEnabled = 0;
                            // Each lane's PinY becomes a formula: the pool's PinY minus the
                            // heights of the lanes before it. With pool Sheet.2 and lanes Sheet.5,
                            // Sheet.6, Sheet.7, this gives "Sheet.2!PinY", then "Sheet.2!PinY -
                            // Sheet.5!Height", then "Sheet.2!PinY - Sheet.5!Height -
                            // Sheet.6!Height".
                            var minusStr = string.Empty;
                            foreach (var iSA in lstPoolSym)
                            {
                                // Only shapes whose Stat is 0 are laid out or counted. A lane with
                                // a guarded PinY keeps its position but still adds its height to
                                // the offset for the lanes after it.
                                if (iSA.Shape.Stat == 0)
                                {
                                    if (!iSA.Shape.Cells["PinY"].FormulaU.Contains("GUARD"))
                                    {
                                        iSA.SetShapeProperty("PinY", aSymParent.Shape.NameID + "!PinY" + minusStr, true, true);
                                    }

                                    minusStr += " - " + iSA.Shape.NameID + "!Height";
                                }
                            }

                            break;
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                return null;
            }
            finally
            {
                _visioApplication.EventsEnabled = lEventsEnabled;
            }
        }

        /// <summary>
        /// Handles a newly placed lane or pool. It returns the pool the lane was fitted into, or
        /// null when neither the lane nor the pool branch sets it. Sink events are suspended and
        /// Visio events are restored in finally, including on the early return.
        /// </summary>
        private SASymbol RepositionOnSymbolAdd(SASymbol aSymIn, SASymbol aSymParent)
        {
            _visioApplication = aSymIn.Shape.Application;
            var lEventsEnabled = _visioApplication.EventsEnabled;
            var totalHeigth = 0.0;
            var ppoolHgt = 0.0;
            if (_docSink == null)
            {
                // Without a sink, the one registered for the symbol's document in
                // AppEventSink.myDocSinkHash is used.
                _docSink = (DocEventSink)AppEventSink.myDocSinkHash[aSymIn.Document];
            }

            var lSuspendEvents = _docSink.suspendEvents;
            _docSink.suspendEvents = true;
            try
            {
                SASymbol aSymParentPool = null;
                string containerGuid = null;
                string ruleParent = null;
                if (aSymIn != null && aSymParent != null)
                {
                    _docSink.RuleEngine.CheckRule(aSymParent.MinorTypeNumber, aSymIn.MinorTypeNumber, ref containerGuid,
                        ref ruleParent);
                }

                if (aSymIn != null && aSymParent != null
                    && aSymIn.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                {
                    /* aSymIn  is a Lane symbol
                     * aSymParent is either a Lane or Pool
                     */

                    // Determine the Parent Pool
                    if (aSymParent.MinorTypeNumber != (long)Utilities.SATypeNumbers.Pool)
                    {
                        // A lane dropped onto a lane is fitted into that lane's own parent pool,
                        // found through ParentGuid.
                        aSymParentPool = (SASymbol)DocSink.SASymbols[aSymParent.ParentGuid];
                    }
                    else
                    {
                        aSymParentPool = aSymParent;
                    }

                    // Get all Lanes in Pool, if they exist, and calulate the length of the
                    // the parent Pool and position the lane in the Pool accordingly
                    var lstLanesInPool = new List<SASymbol>();
                    foreach (string iSymKey in aSymParentPool.Children)
                    {
                        var iSASym = (SASymbol)DocSink.SASymbols[iSymKey];
                        if (iSASym != null
                            && iSASym.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                        {
                            lstLanesInPool.Add(iSASym);
                        }

                        // If the new lane is already one of the pool's children, the pool is
                        // returned at once and nothing is resized.
                        if (aSymIn.Guid == iSymKey)
                        {
                            // Dont add this symbol which has already been added.
                            return aSymParentPool;
                        }
                    }

                    // The first lane takes the pool's full height as a fixed value, and its PinY
                    // is bound to the pool's PinY formula.
                    if (lstLanesInPool.Count == 0)
                    {
                        aSymIn.SetShapeProperty(
                            "Height",
                            aSymParentPool.Shape.Cells["Height"].ResultIU.ToString(),
                            true,
                            true);

                        aSymIn.SetShapeProperty("PinY", aSymParentPool.Shape.NameID + "!PinY", true, true);
                    }
                    else
                    {
                        // For a further lane, the pool grows by the new lane's height. For
                        // example, pool 3.0 plus lane 1.0 gives 4.0, and totalHeigth 4.0 >
                        // ppoolHgt 3.0 later triggers RepositionSymbolsBeyondOrigin. If the pool's
                        // Height is guarded, totalHeigth stays 0 and no repositioning follows.
                        _visioApplication.EventsEnabled = 0;

                        var asymHgt = 0.0;

                        if (!aSymIn.Shape.Cells["Height"].FormulaU.Contains("GUARD"))
                        {
                            // Analysis disable once UnusedVariable
                            var strHgt = aSymIn.Shape.Cells["Height"].get_ResultStr("");
                            asymHgt = aSymIn.Shape.Cells["Height"].get_Result("");
                        }

                        if (!aSymParentPool.Shape.Cells["Height"].FormulaU.Contains("GUARD"))
                        {
                            ppoolHgt = aSymParentPool.Shape.Cells["Height"].get_Result("");
                            // Analysis disable once UnusedVariable
                            var poolHgtStr = ppoolHgt + " + " + aSymIn.Shape.NameID + "!Height";
                            totalHeigth = ppoolHgt + asymHgt;
                            aSymParentPool.SetShapeProperty("Height", totalHeigth.ToString(), true, true);
                        }

                        var heightAbovepinY = 0.0;     // contain all symbol above PinY;

                        foreach (var iSymLane in lstLanesInPool)
                        {
                            if (lstLanesInPool.Count == 1)
                            {
                                if (!iSymLane.Shape.Cells["Height"].FormulaU.Contains("GUARD"))
                                {
                                    // Analysis disable once UnusedVariable
                                    var ltHeight = iSymLane.Shape.Cells["Height"].get_Result("");
                                    // Analysis disable once UnusedVariable
                                    var symInHeight = aSymIn.Height;
                                }
                            }

                            if (!iSymLane.Shape.Cells["PinY"].FormulaU.Contains("GUARD"))
                            {
                                // Adds up the current heights of the existing lanes whose PinY is
                                // not guarded; the new lane is placed below all of them.
                                heightAbovepinY = heightAbovepinY + iSymLane.Shape.Cells["Height"].get_Result("");
                            }
                        }

                        if (!aSymIn.Shape.Cells["PinY"].FormulaU.Contains("GUARD"))
                        {
                            // The offset is written as a fixed number, not as per-lane references.
                            // For example, pool Sheet.2 with lanes of height 1.5 and 2.0 gives
                            // "Sheet.2!PinY - 3.5".
                            aSymIn.SetShapeProperty(
                                "PinY",
                                aSymParentPool.Shape.NameID + "!PinY" + " - "
                                + (heightAbovepinY).ToString(),
                                true,
                                true);
                        }

                        // ParentGuid and the pool's child entry are set only in this branch, not
                        // in the first-lane branch.
                        aSymIn.ParentGuid = aSymParentPool.Guid;

                        aSymParentPool.AddChild(aSymIn.Guid);
                    }
                }

                // Adding a Pool you have to reposition the symbols below it
                if (aSymIn != null && aSymParent != null && aSymIn.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool)
                {
                    // A pool dropped onto a pool, or onto a lane that has a parent, is moved below
                    // the containing pool.
                    if (aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool ||
                        aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                    {
                        aSymParentPool = aSymParent;
                        if ((aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool) ||
                            aSymParent.ParentGuid.Length > 0)
                        {
                            if (aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                            {
                                aSymParentPool = (SASymbol)DocSink.SASymbols[aSymParent.ParentGuid];
                            }

                            if (!aSymIn.Shape.Cells["PinY"].FormulaU.Contains("GUARD"))
                            {
                                var pinY = aSymParentPool.Shape.Cells["PinY"].get_Result("");
                                var height = aSymParentPool.Shape.Cells["Height"].get_Result("");
                                const double OffSetMagicNumber = 0.5;
                                // Puts the new pool 0.5 below the bottom of the containing pool:
                                // PinY 8 and height 3 give 4.5.
                                var newPinY = pinY - height - OffSetMagicNumber;
                                aSymIn.SetShapeProperty("PinY", newPinY.ToString(), true, true);
                                // Every known symbol on the active page whose PinY is at or below
                                // the new pool's PinY is passed back into this method as the
                                // parent, with the new pool as the added symbol. Shapes not in
                                // SASymbols are skipped.
                                foreach (Shape iShape in _visioApplication.ActivePage.Shapes)
                                {
                                    var uniqueIDstr = iShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                                    var pageSymbol = (SASymbol)_docSink.SASymbols[uniqueIDstr];
                                    if (pageSymbol == null)
                                    {
                                        continue;
                                    }
                                    var pinY1 = pageSymbol.Shape.Cells["PinY"].get_Result("");
                                    var pinY2 = aSymIn.Shape.Cells["PinY"].get_Result("");
                                    if (pinY1 <= pinY2 && pageSymbol.Guid != aSymIn.Guid)
                                    {
                                        RepositionOnSymbolAdd(aSymIn, pageSymbol);
                                    }
                                }
                            }
                        }
                    }
                }

                // True only when the lane branch has enlarged the pool.
                if (totalHeigth > ppoolHgt)
                {
                    var repositioned = new List<string>();
                    RepositionSymbolsBeyondOrigin(aSymParent, repositioned);
                }

                return aSymParentPool;
            }
            finally
            {
                _visioApplication.EventsEnabled = lEventsEnabled;
                _docSink.suspendEvents = lSuspendEvents;
            }
        }

        /// <summary>
        /// Repositions after a move or resize. Lanes go to HandleLaneMove. A pool over a pool or
        /// lane is pushed 0.5 below that pool, and a lane's parent pool is resized to fit its
        /// children. The result is the resized symbol, if any.
        /// </summary>
        private SASymbol RepositionOnSymbolMove(SASymbol aSymIn, SASymbol aSymParent)
        {
            _visioApplication = aSymIn.Shape.Application;
            var lEventsEnabled = _visioApplication.EventsEnabled;
            try
            {
                SASymbol resizedSymbol = null;
                var reposition = new List<string>();

                switch (aSymIn.MinorTypeNumber)
                {
                    case (long)Utilities.SATypeNumbers.Lane:
                        resizedSymbol = HandleLaneMove(aSymIn, aSymParent);

                        break;
                }

                if (aSymIn.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool)
                {
                    if (aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool
                        || aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                    {
                        resizedSymbol = aSymParent;
                        if (aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                        {
                            resizedSymbol = (SASymbol)DocSink.SASymbols[aSymParent.ParentGuid];
                        }

                        if (!aSymIn.Shape.Cells["PinY"].FormulaU.Contains("GUARD"))
                        {
                            var pinY = resizedSymbol.Shape.Cells["PinY"].get_Result("");
                            var height = resizedSymbol.Shape.Cells["Height"].get_Result("");
                            const double OffSetMagicNumber = 0.5;
                            var newPinY = pinY - height - OffSetMagicNumber;
                            // Unlike the add path, the PinY formula is written straight to the
                            // cell here instead of through SetShapeProperty.
                            aSymIn.Shape.Cells["PinY"].FormulaU = newPinY.ToString();
                        }
                    }
                }

                if (aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane
                    && aSymParent.ParentGuid != "")
                {
                    var parentPool = (SASymbol)DocSink.SASymbols[aSymParent.ParentGuid];
                    var totHeight = 0.0;

                    if (parentPool == null)
                    {
                        return resizedSymbol;
                    }

                    // Works on a copy of Children. The pool's new height is the sum of all its
                    // children's heights; for example, 1.5 + 2.0 = 3.5 replaces a pool height of
                    // 3.0.
                    var childSymKeys = new List<string>(parentPool.Children);
                    foreach (var iSymKey in childSymKeys)
                    {
                        var aSymChild = (SASymbol)DocSink.SASymbols[iSymKey];
                        totHeight = totHeight + aSymChild.Height;
                    }

                    if (totHeight != parentPool.Height)
                    {
                        parentPool.SetShapeProperty("Height", totHeight.ToString(), true, true);
                        // After a resize, repositioning starts from the pool instead of from the
                        // lane.
                        aSymParent = parentPool;
                    }
                }

                // Runs on every path that gets this far, with a fresh list of repositioned GUIDs.
                RepositionSymbolsBeyondOrigin(aSymParent, reposition);

                return resizedSymbol;
            }
            finally
            {
                _visioApplication.EventsEnabled = lEventsEnabled;
            }
        }

        /// <summary>
        /// Decides whether aPossChild can sit directly under aParent. A null argument gives false.
        /// A pool accepts lanes and rejects pools; any other parent type rejects both lanes and
        /// pools and accepts everything else.
        /// </summary>
        public bool isImmediateChild(SASymbol aParent, SASymbol aPossChild, Hashtable aPossChildrenHash)
        {
            if (aParent == null || aPossChild == null)
            {
                return false;
            }

            switch (aParent.MinorTypeNumber)
            {
                case (long)Utilities.SATypeNumbers.Pool:
                    if (aPossChild.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                    {
                        return true;
                    }

                    if (aPossChild.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool)
                    {
                        return false;
                    }
                    else
                    {
                        // A non-lane, non-pool symbol under a pool is refused as soon as any
                        // candidate key in aPossChildrenHash maps to a lane. Each key must be
                        // present in SASymbols.
                        var childEnum = aPossChildrenHash.GetEnumerator();
                        while (childEnum.MoveNext())
                        {
                            var iChild = (DictionaryEntry)childEnum.Current;
                            var iChildKey = (string)iChild.Key;
                            var childSymbol = (SASymbol)_docSink.SASymbols[iChildKey];
                            if (childSymbol.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                            {
                                return false;
                            }
                        }
                    }

                    break;

                case (long)Utilities.SATypeNumbers.Lane:
                default:
                    if (aPossChild.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane
                        || aPossChild.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool)
                    {
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Acts only when aSymIn is a lane with exactly one possible parent, and returns false
        /// otherwise. If that parent's GUID is unknown, it returns false and clears the flag. If
        /// the parent is a pool with no lane children, the new lane becomes its first lane and
        /// takes over all of the pool's children. If the parent is not a pool, it returns true and
        /// leaves isFirstLaneInPool as the caller passed it.
        /// </summary>
        public bool ArrangeParentsChildrenIfFirstLaneInPool(SASymbol aSymIn, Hashtable possChildren, Hashtable possParents, ref bool isFirstLaneInPool)
        {
            if (aSymIn.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane && possParents.Count == 1)
            {
                var parentEnum = possParents.GetEnumerator();
                while (parentEnum.MoveNext())
                {
                    var iParent = (DictionaryEntry)parentEnum.Current;
                    var iParentKey = (string)iParent.Key;
                    var sASymbolParent = (SASymbol)_docSink.SASymbols[iParentKey];
                    if (sASymbolParent != null)
                    {
                        if (sASymbolParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool)
                        {
                            if (sASymbolParent.Children.Count > 0)
                            {
                                isFirstLaneInPool = true;
                                foreach (var iChild in sASymbolParent.Children)
                                {
                                    var child = (SASymbol)_docSink.SASymbols[iChild];
                                    if (child != null
                                        && child.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                                    {
                                        isFirstLaneInPool = false;
                                    }
                                }
                            }
                            else
                            {
                                isFirstLaneInPool = true;
                            }

                            if (isFirstLaneInPool)
                            {
                                // The lane takes the pool's PinY as a fixed value, without events
                                // (fourth argument false).
                                aSymIn.SetShapeProperty("PinY", sASymbolParent.PinY.ToString(), true, false);

                                // Assigning the Pool's children to the Lane because the newly added Lane is in the first position in a Pool
                                var pparentChildrenList = new List<string>(sASymbolParent.Children);
                                foreach (var ichild in pparentChildrenList)
                                {
                                    sASymbolParent.RemoveChild(ichild);
                                    aSymIn.AddChild(ichild);
                                    var pchild = (SASymbol)_docSink.SASymbols[ichild];
                                    var stringToFormulaString = new StringValueInCell();
                                    pchild.SetShapeProperty("User.ParentShapeId",
                                        StringValueInCell.StringToFormulaForString(aSymIn.Guid),
                                        true,
                                        false);
                                }
                            }
                        }
                    }
                    else
                    {
                        isFirstLaneInPool = false;
                        return false;
                    }
                }

                return true;
            }

            isFirstLaneInPool = false;
            return false;
        }

        /// <summary>
        /// True only for a lane whose parent is a pool and whose pool children are all in the
        /// sink's move collection. The first child not being moved gives false, and a pool with no
        /// children also gives false. It also sets _visioApplication from the lane's shape.
        /// </summary>
        private bool AllLanesSelectedinPoolSymbolMoved(SASymbol aSymIn)
        {
            var moved = false;
            SASymbol aSymParent = null;
            if (aSymIn == null)
            {
                return false;
            }

            if (aSymIn.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
            {
                _visioApplication = aSymIn.Shape.Application;
                aSymParent = (SASymbol)DocSink.SASymbols[aSymIn.ParentGuid];
                if (aSymParent != null
                    && aSymParent.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool)
                {
                    var poolChildren = new List<string>(aSymParent.Children);
                    foreach (var iChildStr in poolChildren)
                    {
                        if (!DocSink.IsShapeInMoveCollection(iChildStr))
                        {
                            moved = false;
                            break;
                        }

                        moved = true;
                    }
                }
            }

            return moved;
        }
    }
}
