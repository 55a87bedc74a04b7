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
                  double defaultMaxX = 10.6;
                  double defaultLastX = 9.7;
                  // ResultIUForce sets the result even when the cell's formula is guarded.
                  aSubjectCell.Shape.ContainingPage.PageSheet.get_Cells("User.MaxX").ResultIUForce = defaultMaxX;
                  aSubjectCell.Shape.ContainingPage.PageSheet.get_Cells("User.LastX").FormulaU = defaultLastX.ToString();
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
    /// early returns after Delete. Shapes added while the application is in the paste scope are deleted.
    /// Shapes added in scope 1184 are registered directly as symbols and are not queued. Shapes
    /// that must have a parent survive only when their pin lies inside a pool.
    /// Survivors get a dragged type or a generated name and are queued.
    /// </summary>
    private void handleShapeAdded(Shape aSubjectShape)
    {
      short oldValue = aSubjectShape.Application.EventsEnabled;
      try
      {
        if (IsValidShape(aSubjectShape))
        {
          if (aSubjectShape.Application.get_IsInScope((int)visExtendedScope.visScopePaste))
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
              Shape startShape = null;
              Shape endShape = null;
              getStartEndShapes(aSubjectShape, ref startShape, ref endShape);
              // Endpoint ids are written only when both ends are found, so a half-glued connector
              // keeps its old cells.
              if ((startShape != null) && (endShape != null))
              {
                aSubjectShape.get_Cells("User.StartShapeId").Formula = startShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                aSubjectShape.get_Cells("User.EndShapeId").Formula = endShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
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
              // HitTest with tolerance 0 returns visHitInside when the point lies inside the shape. The pin
              // counts only if it is strictly inside a pool.
              if ((sasymbol.MinorTypeNumber == Utilities.SA_POOL_MINORTYPENUM) && (sasymbol.Shape.HitTest(aSubjectShape.get_Cells("PinX").ResultIU, aSubjectShape.get_Cells("PinY").ResultIU, 0.0) == (int)VisHitTestResults.visHitInside))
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
        visioApplication.EventsEnabled = 0;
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
    /// Acts only on event symbols (by User.SAMinorTypeNum) that have User.EventTypeIndex. With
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
            // the event minor type.
            symbolMinorTypeNumber = (long)aAdjacentShape.get_Cells("User.SAMinorTypeNum").ResultIU;
            if (symbolMinorTypeNumber == Utilities.SA_EVENT_MINORTYPENUM)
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
