/*
 * Keeps one SA document's symbol table, _saSymbols keyed by shape GUID, in step with its page as
 * shapes are added, pasted, moved, resized and deleted. It also sets or clears the precedent and
 * dependent links that a connector makes between two symbols. After a change it reruns the rule
 * engine for the affected connectors, or for every symbol, then stores and logs the errors and
 * updates explorerForm and errorsForm when they are open. Edits it makes to shapes run with
 * suspendEvents set and Visio's EventsEnabled at 0. Dispose unadvises the document and releases
 * its forms and COM references.
 */
namespace SADesigner
{
using System;
using System.Collections;
using Microsoft.Office.Interop.Visio;
   public partial class DocEventSink : IVisEventProc, IDisposable
   {


      #region IDisposable Members

      /// <summary>
      /// Finds the shapes glued to a connector's two ends from its Connects. The first connect
      /// tells which end it holds, BeginX or EndX, and a scan finds the other end. A glue target
      /// whose parent is a shape is replaced by that parent, one level only. With no connects, or a
      /// first connect that is neither end, the outputs stay as passed, and any COM failure is
      /// swallowed, so callers must check both for null.
      /// </summary>
      private void getStartEndShapes(Shape connector, ref Shape shpStart, ref Shape shpEnd)
      {
         try
         {
            Connects connects = connector.Connects;
            // An unglued connector has no connects. Both outputs keep their incoming values, which
            // every caller here passes as null.
            if (connects.Count == 0)
               return;
            if (connects[1].FromCell.Name == "BeginX")
            {

               shpStart = connects[1].ToSheet;
               if (shpStart.Parent is Shape)
                  shpStart = (Shape)shpStart.Parent;

               // The scan restarts at index 1 and rereads connector.Connects; the first connect
               // from EndX gives the end shape and later ones are ignored.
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

            // This is not an else branch. When the first connect was BeginX this test is false, so
            // only one of the two cases runs.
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

      /// <summary>
      /// Handles a connector whose glue was removed. It finds the connector by guid, reads the
      /// guids of it and its ends through getConnectorGuids, and passes them to resetConnection. A
      /// guid that no longer maps to a shape returns quietly, and any exception is swallowed.
      /// </summary>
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
            // Empty strings mark an end that getConnectorGuids leaves unfilled; resetConnection
            // skips any end whose guid stays empty.
            strStart = strEnd = strConnector = string.Empty;
            getConnectorGuids(connector, ref strConnector, ref strStart, ref strEnd);

            SASymbol aSymbol = (SASymbol)_saSymbols[strConnector];
            StringValueInCell fnconversion = new StringValueInCell();

            // resetConnection saves and restores EventsEnabled itself. Since it runs with events
            // already off, it restores 0, and the restore here then brings back the value saved
            // before the call.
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
         // Visio's EventsEnabled is saved and set to 0, so the link and error edits below raise no
         // events. The try catches every exception, so the saved flag and suspendEvents are
         // restored even when a step throws.
         short originalEventsEnabledFlag;

         //Get events enabled flag
         originalEventsEnabledFlag = visioApplication.EventsEnabled;
         //Disable events
         visioApplication.EventsEnabled = 0;

         try
         {

            SASymbol connector = (SASymbol)_saSymbols[conGuid];
            // Clears the start end. The connector leaves the start symbol's dependents and the
            // start leaves the connector's precedents, each only if present, and explorerForm
            // hears of the change. Example: start A with Dependents [C] and connector C with
            // Precedents [A] end with both lists empty.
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
            // The end side mirrors the start: the connector leaves the end symbol's precedents,
            // and the end leaves the connector's dependents.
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

            // With the links cleared, the connector's old errors are dropped and it is checked
            // again, with 0 passed to CheckRule in place of both end types.
            if (myRuleEngine != null && connector != null)
            {
               removeError(connector.Guid);
               connector.ClearErrors();
               //Check common rules for connector

               string errorMessage = null;
               string connectorName = null;
               string startName = null;
               string endName = null;

               SADesignerError[] arrErrors = myRuleEngine.CheckRule(0, connector.MinorTypeNumber, 0, ref errorMessage, ref connectorName, ref startName, ref endName);
               foreach (SADesignerError error in arrErrors)
               {
                  // Errors of severity None are skipped. Every other error is tied to the
                  // connector's guid, stored on the connector and logged.
                  if (error.ErrorSeverity == ErrorSeverity.None)
                     continue;
                  error.AssociatedShapeGuid = connector.Guid;
                  connector.AddError(error);
                  logError(error);
               }

               //Check special connectivity rules for startShape, endShape and connecto

               SADesignerError connectivityError = myRuleEngine.CheckSpecialConnectivity((SASymbol)_saSymbols[startGuid], (SASymbol)_saSymbols[endGuid], (SASymbol)_saSymbols[conGuid]);
               // Both special checks get the lookups of all three guids, which are null for a guid
               // not in _saSymbols. Each check returns one error, which is applied only when its
               // severity is not None.
               if (connectivityError.ErrorSeverity != ErrorSeverity.None)
               {
                  connectivityError.AssociatedShapeGuid = conGuid;
                  connector.AddError(connectivityError);
                  logError(connectivityError);
               }

               //check parent containment rules. Here the start symbol and end symbol should be having the same parent
               SADesignerError containmentError = myRuleEngine.ParentContainmentCheck((SASymbol)_saSymbols[startGuid], (SASymbol)_saSymbols[conGuid], (SASymbol)_saSymbols[endGuid]);

               if (containmentError.ErrorSeverity != ErrorSeverity.None)
               {
                  containmentError.AssociatedShapeGuid = connector.Guid;
                  connector.AddError(containmentError);
                  logError(containmentError);
               }

               // The errors form is told once, after all three checks have added their errors.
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

      /// <summary>
      /// Records a new glue between a connector and its two ends, with events suspended as in
      /// resetConnection. When the start, end, connector and rule engine all exist, the connector's
      /// errors are rebuilt from CheckRule with the three minor types, then the connectivity and
      /// containment checks, before the links are added.
      /// </summary>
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
            // An empty guid leaves that end null. This skips the rule checks but not the link step
            // below.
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
               string connectorName = null;
               string startName = null;
               string endName = null;

               arrErrors = myRuleEngine.CheckRule(startShape.MinorTypeNumber, connector.MinorTypeNumber, endShape.MinorTypeNumber, ref errorMessage, ref connectorName, ref startName, ref endName);
               // removeError and ClearErrors run before any new error is added, so only the three
               // checks below decide what the connector carries.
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
               SADesignerError connectivityError = myRuleEngine.CheckSpecialConnectivity(startShape, endShape, connector);
               if (connectivityError.ErrorSeverity != ErrorSeverity.None)
               {
                  connectivityError.AssociatedShapeGuid = connector.Guid;
                  connector.AddError(connectivityError);
                  logError(connectivityError);
               }

               //check parent containment rules. Here the start symbol and end symbol should be having the same parent
               SADesignerError containmentError = myRuleEngine.ParentContainmentCheck(startShape, connector, endShape);

               if (containmentError.ErrorSeverity != ErrorSeverity.None)
               {
                  containmentError.AssociatedShapeGuid = connector.Guid;
                  connector.AddError(containmentError);
                  logError(containmentError);
               }

               if (errorsForm != null)
               {
                  errorsForm.finishErrorLogging();
               }
            }
            if (MyErrors == null)
            {
               // Each of the four links is added behind its own null check. The start gets the
               // connector as a dependent, the connector gets the start as a precedent, the end
               // gets the connector as a precedent, and the connector gets the end as a dependent.
               // With an empty startGuid, the connector's AddPrecedent is still called with that
               // empty guid.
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
         // Passes the changed shape to updateSymbolFromShape. The catch rethrows, so any failure
         // reaches the caller unchanged.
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
         // Finds the moved shape's symbol by GUID; visGetOrMakeGUID first gives the shape a GUID
         // if it has none. The symbol is handed to handleShapeMove. A failed lookup or a shape
         // with no symbol returns quietly, and the outer catch swallows errors from
         // handleShapeMove too.
         try
         {

            SASymbol aSymbol = null;
            try
            {
               //Get object from hashtable
               aSymbol = (SASymbol)_saSymbols[aSubjectShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)];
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

      /// <summary>
      /// Works like the move handler, but after handleShapeResize it copies the shape's Width and
      /// Height onto the symbol, in internal units, which Visio keeps in inches. It then calls
      /// ResizePoolWidthIfNeeded with a ShapeResized event.
      /// </summary>
      private void handleShapeResized_Asynch(Shape aSubjectShape)
      {
         try
         {
            Utilities.VisioEventType visioEventType = Utilities.VisioEventType.ShapeResized;
            SASymbol aSymbol = null;

            try
            {
               //Get object from hashtable
               aSymbol = (SASymbol)_saSymbols[aSubjectShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)];
            }
            catch
            {
            }

            if (aSymbol == null)
               return;

            handleShapeResize(aSymbol);
            // Each size is written only when it differs from the cell. For example, a symbol
            // holding 1.0 on a shape now 1.5 wide takes 1.5.
            if (aSymbol.Width != aSubjectShape.get_Cells("Width").ResultIU)
            {
               aSymbol.Width = aSubjectShape.get_Cells("Width").ResultIU;
            }

            if (aSymbol.Height != aSubjectShape.get_Cells("Height").ResultIU)
            {
               aSymbol.Height = aSubjectShape.get_Cells("Height").ResultIU;
            }  
                    
            // Runs after both copies, when the symbol already holds the new size.
            saDiagram.ResizePoolWidthIfNeeded(aSymbol, visioEventType);
         }
         catch (System.Exception)
         {
         }
      }

      /// <summary>
      /// Settles a pasted symbol that is already in _saSymbols. If the shape's pin differs from the
      /// PasteXPosition or PasteYPosition recorded on the symbol, the pin is forced back. A forced
      /// pin, or a parentless symbol for which CheckForNearByParents returns true, leads to
      /// UpdateParentageForCutCopy. An empty or unknown guid does nothing, and exceptions are
      /// rethrown.
      /// </summary>
      private void handleShapePasted_Asynch(string guid)
      {
         try
         {
            // Cleared before the guid check, so even an empty guid resets typeButtonClicked.
            typeButtonClicked = false;
            if(guid != string.Empty)
            {
               SASymbol newSymb = null;
               if (_saSymbols.ContainsKey(guid))
               {
                  bool positionChanged = false;
                  newSymb = (SASymbol)_saSymbols[guid];
                  Shape pastedShape = newSymb.Shape;
                  _saApplication.LogPasteMessage("Processing the pasted symbol in handleShapePasted_Asynch Function", newSymb.Name);
                  double X = 0;
                  double y = 0;
                  short originalEventsEnabledFlag;
                  originalEventsEnabledFlag = pastedShape.Application.EventsEnabled;
                  String parentGuid = "";
                  parentGuid = newSymb.ParentGuid;

                  // The pin is read in inches and written with ResultIUForce in internal units,
                  // which are also inches, so the comparison and the write use one scale. Example:
                  // a PinX read as 4.25 against a recorded 4.0 is set back to 4.0.
                  X = pastedShape.get_Cells("PinX").get_Result(("inch"));
                  y = pastedShape.get_Cells("PinY").get_Result(("inch"));

                  if (X != newSymb.PasteXPosition)
                  {
                     _saApplication.LogPasteMessage("The X coordinates differ for the current processing symbol.Changing the coordinates for it now", X.ToString());
                     // Events are off only around each write and are then restored to the flag
                     // saved above, so forcing the pin raises no Visio event.
                     pastedShape.Application.EventsEnabled = 0;
                     pastedShape.get_Cells("PinX").ResultIUForce = newSymb.PasteXPosition;
                     pastedShape.Application.EventsEnabled = originalEventsEnabledFlag;
                     positionChanged = true;
                  }

                  if (y != newSymb.PasteYPosition)
                  {
                     _saApplication.LogPasteMessage("The Y coordinates differ for the current processing symbol.Changing the coordinates for it now", y.ToString());
                     pastedShape.Application.EventsEnabled = 0;
                     pastedShape.get_Cells("PinY").ResultIUForce = newSymb.PasteYPosition;
                     pastedShape.Application.EventsEnabled = originalEventsEnabledFlag;
                     positionChanged = true;
                  }

                  // Nearby parents are checked only for a symbol that has no parent and whose pin
                  // was not forced. A true result counts the same as a forced pin.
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
                     // parentGuid was read before UpdateParentageForCutCopy ran. When it was
                     // non-empty, the symbol is looked up again by guid and refreshes its
                     // children.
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

      /// <summary>
      /// Decides from the BPMN diagram-type setting whether a new shape may join the diagram.
      /// Simple allows only the gateway, event, process, sequence flow, text, rectangle and doc
      /// block minor types, descriptive allows all but group, and analytical allows every type.
      /// During an XML read every symbol is allowed. With no _saApplication, or a type value not
      /// listed, the answer is false.
      /// </summary>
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
                     if ((CurrSymbol.MinorTypeNumber == Utilities.SA_GATEWAY_MINORTYPENUM) || (CurrSymbol.MinorTypeNumber == Utilities.SA_EVENT_MINORTYPENUM) || (CurrSymbol.MinorTypeNumber == Utilities.SA_PROCESS_MINORTYPENUM) || 
                        (CurrSymbol.MinorTypeNumber == Utilities.SA_SEQUENCEFLOW_MINORTYPENUM) || (CurrSymbol.MinorTypeNumber == Utilities.SA_TEXT_MINORTYPE) || (CurrSymbol.MinorTypeNumber == Utilities.SA_RECTANGLE_MINORTYPENUM) || (CurrSymbol.MinorTypeNumber == Utilities.SA_DOCBLOCK_MINORTYPENUM))
                     {
                        returnvalue = true;
                     }
                     break;

                  }
               case bpmndiagramtype.descriptive:
                  {
                     if(CurrSymbol.MinorTypeNumber != Utilities.SA_GROUP_MINORTYPENUM)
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


      /// <summary>
      /// A guid not yet in _saSymbols wraps the active page's shape in a new SASymbol, which is
      /// kept only if CheckIfSymbolCanbeAdded allows it. A known guid gets its shape text reset and
      /// has its paste flag noted. Either way the symbol then goes through handleShapeAdd, is
      /// queued as pasted when flagged, is reported to explorerForm as added and moved, and has its
      /// connector errors checked.
      /// </summary>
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
                  bool bCanBeAdded = false;
               
                  Shape aShape = visioApplication.ActivePage.Shapes.get_Item(guid);
                  newSymb = new SASymbol(this,_saDiagram);
                  newSymb.Shape = aShape;

                  bCanBeAdded = CheckIfSymbolCanbeAdded(newSymb);

                  if (bCanBeAdded == true)
                  {
                     _saSymbols.Add(guid, newSymb);
                  }
                  else
                  {
                     // A rejected shape is deleted from the page, and the method returns before
                     // disabelUndo and before any explorer or error update.
                     aShape.Delete();
                     newSymb = null;
                     return;      
                  }
               }
               else
               {
                  newSymb = (SASymbol)_saSymbols[guid];
                  Shape aShape = newSymb.Shape;
                  // Text symbols keep their own text. Any other known symbol has its shape text
                  // reset to its Name.
                  if (newSymb.MinorTypeNumber != Utilities.SA_TEXT_MINORTYPE)
                  {
                     aShape.Text = newSymb.Name;
                  }

                  if (newSymb.pasteoperation == true)
                  {
                     currentpasteoperation = true;
                  }
                  
               }

               short originalEventsEnabledFlag;
               originalEventsEnabledFlag = newSymb.Shape.Application.EventsEnabled;


               handleShapeAdd(newSymb);

               // currentpasteoperation is true only when a known symbol's pasteoperation flag was
               // set. It is cleared right after the guid is queued.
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
            
            
            
            // disabelUndo runs on every path that neither throws nor returns early, including the
            // path for an empty guid.
            disabelUndo();
         }
         catch (System.Exception)
         {
            throw;
         }         
      }
      /// <summary>
      /// Rechecks a symbol only if its shape is a connector. Its old errors are removed, then
      /// CheckRule runs with the minor types of the symbols at StartGuid and EndGuid, using 0 for
      /// an empty or unknown end. Connectivity and containment are checked only when both end
      /// symbols are found. Example: a flow glued only at its start passes its start's type and 0
      /// for the end.
      /// </summary>
      private void CheckConnectorErrors(SASymbol aSymbol)
      {
         if (IsConnectorShape(aSymbol.Shape))
         {
            removeError(aSymbol.Guid);
            aSymbol.ClearErrors();
            //Check common rules for connector

            string errorMessage = null;
            string connectorName = null;
            string startName = null;
            string endName = null;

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
            // With no rule engine, the old errors stay removed and nothing new is added.
            if (myRuleEngine != null)
            {
               arrErrors = myRuleEngine.CheckRule(srcSymbolMinorType, aSymbol.MinorTypeNumber, destSymbolMinorType, ref errorMessage, ref connectorName, ref startName, ref endName);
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

                  SADesignerError connectivityError = myRuleEngine.CheckSpecialConnectivity(SourceSymbol, DestinationSymbol, aSymbol);
                  if (connectivityError.ErrorSeverity != ErrorSeverity.None)
                  {
                     connectivityError.AssociatedShapeGuid = aSymbol.Guid;
                     aSymbol.AddError(connectivityError);
                     logError(connectivityError);
                  }

                  //check parent containment rules. Here the start symbol and end symbol should be having the same parent
                  SADesignerError containmentError = myRuleEngine.ParentContainmentCheck(SourceSymbol, aSymbol, DestinationSymbol);

                  if (containmentError.ErrorSeverity != ErrorSeverity.None)
                  {
                     containmentError.AssociatedShapeGuid = aSymbol.Guid;
                     aSymbol.AddError(containmentError);
                     logError(containmentError);
                  }

               }

               if (errorsForm != null)
               {
                  errorsForm.finishErrorLogging();
               }

            }             

         }
      }
      /// <summary>
      /// Handles a deleted symbol that is still in _saSymbols. It lets the diagram resize its pool
      /// and calls RepositionSymbolsAccordingToParent when the symbol has a parent. The children of
      /// a pool or lane are moved to its own parent, and a symbol that is not a connector has its
      /// linked connectors queued for deletion. Finally explorerForm is told and the entry is
      /// dropped. Errors are removed for any non-empty guid, and exceptions are rethrown.
      /// </summary>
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
                  saDiagram.ResizePoolWidthIfNeeded(aSymbol, Utilities.VisioEventType.ShapeDeleted);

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
                  if((aSymbol.MinorTypeNumber == Utilities.SA_POOL_MINORTYPENUM) || (aSymbol.MinorTypeNumber == Utilities.SA_LANE_MINORTYPENUM))
                  {
                     // Reached only for the pool and lane minor types, while the symbol is still
                     // in the table.
                     updateChildrens(guid, Utilities.VisioEventType.ShapeDeleted);                     
                  }
                  //Check if it is a common artifact shape then queue deletion of precedent and dependent connectors else they would create trouble on the diagram.
                  if(!aSymbol.saMaster.IsConnector)
                  {
                     //Queue the delete of the precedents and dependents object from the page
                     if(aSymbol.Precedents.Count > 0)
                     {
                        // Every guid in Precedents and Dependents is queued. For a symbol that is
                        // not a connector, setConnection records these as the connectors glued to
                        // it.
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
                  // The entry is removed last, after every step above has read it.
                  _saSymbols.Remove(guid);
               }
               // Error removal runs for any non-empty guid, whether or not it was in the table.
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

      /// <summary>
      /// Acts only on a ShapeDeleted event. Each child of the symbol takes the symbol's own parent
      /// guid, and each valid child's User.ParentShapeId cell is cleared with suspendEvents set
      /// around the write. All errors are then refreshed if there was at least one child. Every
      /// path returns true.
      /// </summary>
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
                        // The formula "" sets the cell to an empty string. It is written only when
                        // the cell is not already empty.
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

      /// <summary>
      /// Rebuilds every symbol's errors. A symbol that is not a connector is checked with CheckRule
      /// against its parent's minor type. Then each connector in its precedents and dependents is
      /// rechecked, as setConnection does, when that connector's glued start and end both map to
      /// symbols. Connector symbols go through CheckConnectorErrors. Without a rule engine, nothing
      /// is done.
      /// </summary>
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

                  // A ParentGuid not found in _saSymbols gives a null parent and type 0. For
                  // example, a task with no parent is checked as CheckRule(0, its type).
                  SASymbol parentShape = (SASymbol)_saSymbols[aSymbol.ParentGuid];
                  long parentMinorType = 0;
                  if (parentShape != null)
                     parentMinorType = parentShape.MinorTypeNumber;
                  SADesignerError MyError = null;

                  // entry.Key is the guid under which the symbol is stored. Its errors are removed
                  // under that key before the new check.
                  removeError((string)entry.Key);
                  aSymbol.ClearErrors();

                  string errorMessage = null;
                  string parentName = null;
                  MyError = myRuleEngine.CheckRule(parentMinorType, aSymbol.MinorTypeNumber, ref errorMessage, ref parentName);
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
                        Shape shpStart, shpEnd;
                        shpStart = shpEnd = null;
                        // The ends come from the connector's current glue, not from its stored
                        // guids. The connector is rechecked only when both glued shapes are
                        // symbols.
                        getStartEndShapes(connector.Shape, ref shpStart, ref shpEnd);
                        if (shpStart != null)
                        {
                           // visGetOrMakeGUID returns the GUID under which each end shape's symbol
                           // is stored. A shape with no symbol yields null, and the connector's
                           // errors are then left as they are.
                           SASymbol StartShape = (SASymbol)_saSymbols[shpStart.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)];
                           if (StartShape != null && shpEnd != null)
                           {
                              SASymbol EndShape = (SASymbol)_saSymbols[shpEnd.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)];
                              if (EndShape != null)
                              {
                                 // A connector linked to two symbols is rechecked once for each of
                                 // them. Each pass first clears the previous result, so its errors
                                 // are not counted twice.
                                 removeError(connector.Guid);
                                 connector.ClearErrors();
                                 //Check common rules for connector

                                 string strmsg = null;
                                 string strConnectorName = null;
                                 string strStartName = null;
                                 string strEndName = null;




                                 SADesignerError[] arrErrors = myRuleEngine.CheckRule(StartShape.MinorTypeNumber, connector.MinorTypeNumber, EndShape.MinorTypeNumber, ref strmsg, ref strConnectorName, ref strStartName, ref strEndName);
                                 foreach (SADesignerError error in arrErrors)
                                 {
                                    if (error.ErrorSeverity == ErrorSeverity.None)
                                       continue;
                                    error.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(error);
                                    logError(error);
                                 }

                                 //Check special connectivity rules for startShape, endShape and connecto
                                 SADesignerError connectivityError = myRuleEngine.CheckSpecialConnectivity(StartShape, EndShape, connector);
                                 if (connectivityError.ErrorSeverity != ErrorSeverity.None)
                                 {
                                    connectivityError.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(connectivityError);
                                    logError(connectivityError);
                                 }

                                 //check parent containment rules. Here the start symbol and end symbol should be having the same parent
                                 SADesignerError containmentError = myRuleEngine.ParentContainmentCheck(StartShape, connector, EndShape);

                                 if (containmentError.ErrorSeverity != ErrorSeverity.None)
                                 {
                                    containmentError.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(containmentError);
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

                  // Dependents receive the same recheck as precedents.
                  foreach (string connectorGuid in aSymbol.Dependents)
                  {
                     SASymbol connector = (SASymbol)_saSymbols[connectorGuid];
                     if (connector != null)
                     {
                        Shape shpStart, shpEnd;
                        shpStart = shpEnd = null;
                        getStartEndShapes(connector.Shape, ref shpStart, ref shpEnd);
                        if (shpStart != null)
                        {
                           SASymbol StartShape = (SASymbol)_saSymbols[shpStart.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)];
                           if (StartShape != null && shpEnd != null)
                           {
                              SASymbol EndShape = (SASymbol)_saSymbols[shpEnd.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)];
                              if (EndShape != null)
                              {
                                 removeError(connector.Guid);
                                 connector.ClearErrors();
                                 //Check common rules for connector

                                 string strmsg = null;
                                 string strConnectorName = null;
                                 string strStartName = null;
                                 string strEndName = null;


                                 SADesignerError[] arrErrors = myRuleEngine.CheckRule(StartShape.MinorTypeNumber, connector.MinorTypeNumber, EndShape.MinorTypeNumber, ref strmsg, ref strConnectorName, ref strStartName, ref strEndName);
                                 foreach (SADesignerError error in arrErrors)
                                 {
                                    if (error.ErrorSeverity == ErrorSeverity.None)
                                       continue;
                                    error.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(error);
                                    logError(error);
                                 }


                                 //Check special connectivity rules for startShape, endShape and connecto
                                 SADesignerError connectivityError = myRuleEngine.CheckSpecialConnectivity(StartShape, EndShape, connector);
                                 if (connectivityError.ErrorSeverity != ErrorSeverity.None)
                                 {
                                    connectivityError.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(connectivityError);
                                    logError(connectivityError);
                                 }

                                 //check parent containment rules. Here the start symbol and end symbol should be having the same parent
                                 SADesignerError containmentError = myRuleEngine.ParentContainmentCheck(StartShape, connector, EndShape);

                                 if (containmentError.ErrorSeverity != ErrorSeverity.None)
                                 {
                                    containmentError.AssociatedShapeGuid = connector.Guid;
                                    connector.AddError(containmentError);
                                    logError(containmentError);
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
                  // Connector symbols are checked from their stored StartGuid and EndGuid instead
                  // of their current glue.
                  CheckConnectorErrors(aSymbol);                     
               }
            }

            // A final finishErrorLogging call runs even when no connector was rechecked.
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
         // Runs the teardown once and tells the garbage collector that no finalizer needs to run
         // for this object.
         Dispose(true);

         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Dispose unmanaged and managed resources.
      /// </summary>
      /// <param name="disposing"></param>
      private void Dispose(bool disposing)
      {

         // The disposed flag guards the body, so repeated calls do nothing.
         if (!disposed)
         {
            // Unregister event handlers

            DocUnAdvise();
            // Forms are closed, disposed and set to null, so later checks on this object find them
            // absent.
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

            // ReleaseComObject drops this wrapper's reference. The IsComObject check avoids the
            // exception it throws for a value that is not a COM object.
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

            // disposed is set before RemoveTempFile, so an exception there still leaves the object
            // marked disposed.
            disposed = true;

            Utilities.RemoveTempFile();
         }
      }

      #endregion


      //OpenProperties
      public void OpenProperties(string shapeNameId)
      {
         // Runs the Properties shape-menu command. The name or ID from the marker picks a shape on
         // the active page, and a valid shape's symbol is shown modally in SAPropertiesForm, which
         // is disposed afterwards. For a process symbol, RefreshErrors then rechecks everything.
         Shape aShape = visioApplication.ActivePage.Shapes.get_Item(shapeNameId);
         if (IsValidShape(aShape))
         {

            //get physical symbol object

            SASymbol physSymbol = (SASymbol)_saSymbols[aShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)];
            SAPropertiesForm propForm = new SAPropertiesForm(this);

            propForm.Symbol = physSymbol;

            // ShowDialog blocks until the form closes, so the refresh below runs after the edit.
            propForm.ShowDialog();
            propForm.Dispose();
            if (physSymbol.MinorTypeNumber == Utilities.SA_PROCESS_MINORTYPENUM)
            {
               RefreshErrors();
            }
         }






      }

      //OpenFlyOut
      public void OpenErrors(string shapeNameId)
      {
         // Runs the Errors shape-menu command. It opens the errors anchor bar with
         // OpenErrorAnchorBar(true) and, if errorsForm then exists, selects the errors of the
         // clicked symbol.
         Shape aShape = visioApplication.ActivePage.Shapes.get_Item(shapeNameId);
         if (IsValidShape(aShape))
         {
            OpenErrorAnchorBar(true);
            SASymbol phySymbol =(SASymbol)_saSymbols[aShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID)];
            if (errorsForm != null)
            {
               errorsForm.SelectError(phySymbol.Guid);
            }
         }
      }




   }
}
