/*
 * Keeps the lanes of a pool stacked edge to edge after a lane shape is dragged or resized in
 * Visio. It orders the pool's lanes from top to bottom, works out the lane's new slot or the
 * height it trades with a neighbour, and rewrites each lane's PinY as a formula offset from the
 * pool's PinY. The lane and pool objects are looked up by guid in the shared _docSink.SASymbols
 * table. The remaining members compute children bounding boxes, derive sequence numbers from
 * symbol names, sync the diagram id DDiD with a page cell, and push overlapping top-level symbols
 * downward.
 */
namespace SADesigner
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using Microsoft.Office.Interop.Visio;
	using SAService;

	public partial class SADiagram : SABase 
	{
		private SASymbol HandleLaneMove(SASymbol aSymIn, SASymbol aSymParent)
		{
			// Missing input gives null; a symbol that is not a lane also falls through to return
			// null, since aSymPool is only set for lanes.
			if(aSymIn == null || aSymParent == null)
				return null;

			SASymbol aSymPool = null;
			
			// Kept in the field so the branches below can switch Visio events off before rewriting
			// cells.
			_visioApplication = aSymIn.Shape.Application;
			try
			{
				if(aSymIn.MinorTypeNumber == ST_Constants.ST_Lane)
				{
					// A lane nested in a sub-lane has a non-pool parent, so the pool is taken one
					// level further up through the parent's ParentGuid.
					if(aSymParent.MinorTypeNumber != ST_Constants.ST_Pool)
						aSymPool = (SASymbol)_docSink.SASymbols[aSymParent.ParentGuid];
					else
						aSymPool = aSymParent;
					//do the yOrderingForLanes for lanes
					Hashtable lanes = doYOrderingForLanes(aSymPool);
					int dictlength = lanes.Count;
					int lanelength = aSymPool.Children.Count;
					double heightdiff = 0;
					double cellPinY = 0;
					double cellHeight = 0;
					//calculate the difference in height which will be added to the pool
					if(aSymIn.Shape.CellExistsU["Height", 0] != 0)
					{
						dictlength = lanes.Count;
						cellHeight = aSymIn.Shape.Cells["Height"].Result[""];
						// The cached Height is compared with the live cell: zero means a pure
						// move, anything else a resize. For example, cell 3.0 and cached 2.5 give
						// 0.5 and take the resize branch.
						heightdiff = cellHeight - aSymIn.Height;
					}
					if(aSymIn.Shape.CellExistsU["Height", 0] != 0)
					{
						cellPinY = aSymIn.Shape.Cells["PinY"].Result[""];
					}
					int laneIdx = 0;
					// Keys run 1..n from the top lane; laneIdx stays 0 if the lane is not found
					// among them.
					foreach (DictionaryEntry de in lanes) 
					{
						if( aSymIn.Guid == ((SASymbol)de.Value).Guid )
						{
							laneIdx = (int)de.Key;
							break;
						}
					}

					if(heightdiff == 0)
					{
						double y = 0;
						bool bDecreasingY = false;
						bool bSameID = false;

						// When every lane is selected the whole pool moved, so the lanes keep
						// their relative layout and nothing is restacked.
						bool bAllLanesinPool = AllLanesSelectedinPoolSymbolMoved(aSymIn);
						if(bAllLanesinPool)
						{
							return aSymPool;
						}

						if(aSymIn.Shape.CellExistsU["PinY", 0] != 0)
						{
							y = aSymIn.Shape.Cells["PinY"].Result[""];
						}
						// bDecreasingY is set when the new PinY lies above the cached PinY, so the
						// lane was dragged upward.
						if(y > aSymIn.PinY)
							bDecreasingY = true;
						else
							bDecreasingY = false;
						// Scans slots from the top for the first lane whose cached PinY is below
						// the new PinY; the last slot also accepts any position above the pool
						// bottom, taken as pool PinY minus pool Height.
						for(int d = 1; d<=lanes.Count; d++)
						{
							if (   (y > ((SASymbol)lanes[d]).PinY )  ||
								   (d == lanes.Count && y > aSymPool.PinY - aSymPool.Height)    )
							{
								//change PinY of all symbols now
								_visioApplication.EventsEnabled = 0;
								if(bDecreasingY)
								{
									// heightAbove is the stack height above slot d. With heights
									// 1, 2 and 1.5 and d = 2 it is 1, so the moved lane sits at
									// pool PinY minus 1 and the next lanes start at 1 plus its
									// height.
									double heightAbove = 0;
									for(int k = 1; k < d; k++)
									{
										heightAbove += ((SASymbol)lanes[k]).Height;
									}
									double laneOffset = heightAbove + aSymIn.Height;
									// Lanes from slot d onward are placed one below another,
									// skipping the moved lane, each offset growing by the previous
									// lane's height.
									for(int l = d; l < lanes.Count; l++)
									{
										if(l != laneIdx)
										{
											if(aSymIn.Shape.CellExistsU["PinY", 0] != 0)
											{	
												((SASymbol)lanes[l]).Shape.Cells["PinY"].FormulaU = aSymPool.Shape.NameID + "!PinY-" + laneOffset;
												((SASymbol)lanes[l]).PinY = ((SASymbol)lanes[l]).Shape.Cells["PinY"].Result[""];
												laneOffset += ((SASymbol)lanes[l]).Height;
											}
										}
									}
									if(aSymIn.Shape.CellExistsU["PinY", 0] != 0)
									{	
										aSymIn.Shape.Cells["PinY"].FormulaU = aSymPool.Shape.NameID + "!PinY-" + heightAbove ;
										aSymIn.PinY	= aSymIn.Shape.Cells["PinY"].Result[""];
									}
									bSameID = true;
								}
								else
								{
									// y is reused here as a running offset from the pool top; the
									// moved lane is inserted just before lane d and every other
									// lane follows in order.
									y = 0;
									for(int h = 1; h <= lanes.Count; h++)
									{
										if(h != laneIdx)
										{
											if(h == d && aSymIn.Shape.CellExistsU["PinY", 0] != 0)
											{
												aSymIn.SetShapeProperty("PinY", aSymPool.Shape.NameID + "!PinY-" + y, true, true);
												y += aSymIn.Height;
												bSameID = true;
											}
											if(aSymIn.Shape.CellExistsU["PinY", 0] != 0)
											{
												SASymbol aSym = (SASymbol)lanes[h];
												aSym.SetShapeProperty("PinY", aSymPool.Shape.NameID + "!PinY-" + y, true, true);
												// If the lane just above the new slot reaches below
												// the moved lane's new pin, it is trimmed so its
												// bottom meets that pin.
												if(h == d-1 && (aSym.PinY - aSym.Height) > aSymIn.Shape.Cells["PinY"].ResultIU)
												{
													aSym.SetShapeProperty("Height", (aSym.PinY - aSymIn.Shape.Cells["PinY"].ResultIU).ToString(), true, true);

												}
												y += aSym.Height;
												bSameID = true;
											}
	
										}
	
									}
								}
								// Nothing was placed, so a single lane is snapped to the pool top.
								if(!bSameID)
								{
									if(lanes.Count == 1 && !bDecreasingY)
									{
										((SASymbol)lanes[1]).SetShapeProperty("PinY", aSymPool.Shape.NameID +"!PinY", true, true);
									}
								}
								return aSymPool;
							}
							else if (y == ((SASymbol)lanes[d]).PinY || 
								     (d == lanes.Count && y == aSymPool.PinY - aSymPool.Height) && !bSameID )
							{
								// A single lane dropped exactly on its own pin is snapped back to
								// the pool top.
								if(lanes.Count == 1 && !bDecreasingY)
								{
									((SASymbol)lanes[1]).SetShapeProperty("PinY", aSymPool.Shape.NameID + "!PinY", true, true);
								}
							}
						}
					}
					else
					{
						bool bIncreasingY;
						// A changed PinY means the top edge moved; an unchanged top with a changed
						// bottom means the bottom edge moved. yDirection then picks the neighbour
						// that shares the moved edge: laneIdx-1 above or laneIdx+1 below.
						if(cellPinY != aSymIn.PinY )
							bIncreasingY = true;
						else if( cellPinY - cellHeight != aSymIn.PinY - aSymIn.Height)
							bIncreasingY = false;
						else
							bIncreasingY = true;
						int yDirection = 1;
						if(!bIncreasingY)
							yDirection *= -1;

						_visioApplication.EventsEnabled = 0;
						// Refreshes the pool's cached values so its PinY and Height match the
						// shape before they are compared and reused.
						aSymPool.SetPropertiesFromShape();
						// The top lane grown at its top, or the bottom lane at its bottom, has no
						// neighbour to trade height with, so the pool is resized to fit instead.
						if((bIncreasingY && laneIdx == 1) || (!bIncreasingY && laneIdx == lanes.Count))
						{
							double poolheight = 0;
							double allY = 0;
							double laneOffset = 0;
							// allY is the height of the lanes above this one, used later as its
							// offset from the pool top.
							for(int j = 1; j < laneIdx; j++)
							{
								SASymbol upperLane = (SASymbol)lanes[j];
								upperLane.Height = upperLane.Shape.Cells["Height"].Result[""];
								allY += upperLane.Height;
							}
							foreach (DictionaryEntry de in lanes) 
							{
								double laneHeight = ((SASymbol)de.Value).Shape.Cells["Height"].ResultIU;
								poolheight += laneHeight;
							}
							// The new height is taken only if it changed and is not below the
							// minimum lane height.
							if( (aSymIn.Height != aSymIn.Shape.Cells["Height"].ResultIU ) && (aSymIn.Shape.Cells["Height"].ResultIU >= findMinLaneHight(aSymIn)))
							{
								if(bIncreasingY)
								{
									aSymIn.Height = aSymIn.Shape.Cells["Height"].ResultIU;
									laneOffset = aSymIn.Height;
									// Every other lane is restacked below the resized lane, and
									// the pool's PinY is then set to the lane's own PinY so the
									// pool top follows the lane's raised edge.
									for(int k = 1; k <= lanes.Count; k++)
									{
										if(k != laneIdx)
										{
											if(aSymIn.Shape.CellExistsU["PinY", 0] != 0)
											{	
												((SASymbol)lanes[k]).Shape.Cells["PinY"].FormulaU = aSymPool.Shape.NameID + "!PinY-" + laneOffset;
												((SASymbol)lanes[k]).PinY = ((SASymbol)lanes[k]).Shape.Cells["PinY"].Result[""];
												laneOffset += ((SASymbol)lanes[k]).Height;
											}
										}
									}
									double y1 = 	aSymIn.Shape.Cells["PinY"].Result[""];
									aSymPool.SetShapeProperty("PinY", y1.ToString() , true, true);
								}
								else
								{
									aSymIn.Height = aSymIn.Shape.Cells["Height"].ResultIU;
								}
							}
							double newHeight = aSymIn.Shape.Cells["Height"].Result[""];
							aSymIn.SetShapeProperty("Height", newHeight.ToString(), true, true);
							aSymIn.SetShapeProperty("PinY", aSymPool.Shape.NameID + "!PinY-" + allY, true, true);
							// The pool height becomes the sum of all lane heights read from the
							// cells, so the pool wraps the lanes exactly.
							if(aSymPool.Height != poolheight)
							{
								aSymPool.SetShapeProperty("Height", poolheight .ToString(), true, false);
							}
							return aSymPool;
						}

						double curMinY = 0;
						//calculate previousMinY
						double height = 0;
						double previousMinY = 0;
						double previousHeight = 0;

						// curMinY is the lane's new top; previousMinY becomes the neighbour's
						// bottom, its PinY minus its Height.
						curMinY = aSymIn.Shape.Cells["PinY"].Result[""];
						height = aSymIn.Shape.Cells["Height"].Result[""];
						previousMinY = ((SASymbol)lanes[laneIdx-yDirection]).Shape.Cells["PinY"].Result[""];
						previousHeight = ((SASymbol)lanes[laneIdx-yDirection]).Shape.Cells["Height"].Result[""];
						previousMinY -= previousHeight;

						// The resize is refused if the moved edge crosses the neighbour's far edge
						// or if either lane would drop below the minimum height after trading
						// heightdiff.
						if (bIncreasingY && 
							previousMinY <= curMinY 
							|| 
							(!bIncreasingY && (previousMinY >= curMinY - height ))
							||
							(((height - heightdiff) < findMinLaneHight(aSymIn)) 
							 ||
							((previousHeight - heightdiff) < findMinLaneHight((SASymbol)lanes[laneIdx-yDirection]))))
						{
							//scenario4 : PinY changes to be smaller than PinY of the previous symbol 
							//or less than minimum height +Height. Lane must not be shrinked more than the minimum height 
							double laneOffset = 0;
							// Lanes above keep their place; from this lane downward the stack is
							// rebuilt under them.
							for(int m = 1; m < laneIdx; m++)
							{
								SASymbol aLane = (SASymbol)lanes[m];
								aLane.Height = aLane.Shape.Cells["Height"].Result[""];
								laneOffset += aLane.Height;
							}
							aSymIn.SetShapeProperty("Height", height.ToString() , true, true);
							for(int m = laneIdx; m <= lanes.Count; m++)
							{
								SASymbol lane = (SASymbol)lanes[m];
								lane.SetShapeProperty("PinY", aSymPool.Shape.NameID + "!PinY-" + laneOffset, true, true);
								laneOffset += lane.Height;
							}
							return aSymPool;
						}
						SASymbol previousLane = (SASymbol)lanes[laneIdx-yDirection];
						// The neighbour gives up exactly heightdiff unless its Height formula
						// contains GUARD or canEmbed rejects it; a neighbour of 2.0 beside a lane
						// grown by 0.5 becomes 1.5.
						if(previousLane.Shape.Cells["Height"].FormulaU.Contains("GUARD") == false)
						{
							double reducedHeight = previousLane.Shape.Cells["Height"].Result[""];
							reducedHeight -= heightdiff;
							if(_docSink.canEmbed(previousLane.Shape) == true)
							{
								previousLane.SetShapeProperty("Height", reducedHeight.ToString() , true, true);
							}
						}
						if(aSymIn.Shape.Cells["Height"].FormulaU.Contains("GUARD") == false)
						{
							aSymIn.Height = aSymIn.Shape.Cells["Height"].Result[""];
						}

						double heightAbove = 0;
						double heightThrough = 0;
						// heightAbove excludes this lane and heightThrough includes it, giving the
						// offsets of its own top and of the lane directly under it.
						for(int m = 1; m <= laneIdx; m++)
						{
							SASymbol lane = (SASymbol)lanes[m];
							lane.Height = lane.Shape.Cells["Height"].Result[""];
							heightThrough += lane.Height;
							if(m != laneIdx)
								heightAbove += lane.Height;
						}
						if(aSymIn.Shape.Cells["PinY"].FormulaU.Contains("GUARD") == false)
						{
							string s = aSymPool.Shape.NameID + "!PinY-"+heightAbove;
							aSymIn.Shape.Cells["PinY"].FormulaU = s;
							aSymIn.PinY	= aSymIn.Shape.Cells["PinY"].Result[""];
						}
						// When the bottom edge moved, the lane below is pinned right under the
						// resized lane.
						if( !bIncreasingY && aSymIn.Shape.Cells["PinY"].FormulaU.Contains("GUARD") == false)
						{
							string s = aSymPool.Shape.NameID + "!PinY-"+heightThrough;
							previousLane.Shape.Cells["PinY"].FormulaU = s;
							previousLane.PinY	= previousLane.Shape.Cells["PinY"].Result[""];
						}
					}
				}
			}
			catch(Exception)
			{
			}
			return aSymPool;
		}



		/// <summary>
		/// The ref values are first overwritten by the symbol's own box and then widened by the box
		/// of each direct child, so values passed in are ignored; flags go unchanged to Visio's
		/// BoundingBox.
		/// </summary>
		public void ChildrenBoundingBox(SASymbol aSymIn, short flags, ref double left, ref double bottom, ref double right, ref double top)
		{
			aSymIn.Shape.BoundingBox(flags, out left, out bottom, out right, out top);
			for( int i = 0; i < aSymIn.Children.Count; i++)
			{
				string s = (string)aSymIn.Children[i];
				SASymbol aSymNext = (SASymbol)_docSink.SASymbols[s];
				double l = 0, b = 0, r = 0, t = 0;
				aSymNext.Shape.BoundingBox(flags, out l, out b, out r, out t);
				if(l < left)
				{
					left = l;
				}
				if(b < bottom)
				{
					bottom = b;
				}
				if(r > right)
				{
					right = r;
				}
				if(t > top)
				{
					top = t;
				}
			}
		}

		/// <summary>
		/// Returns 1.2 whichever lane is passed.
		/// </summary>
		private double findMinLaneHight(SASymbol aSymIn)
		{
			double minlanesize = 1.2;

			return minlanesize;
		}

		/// <summary>
		/// Returns a table mapping 1 to the top lane, 2 to the next and so on; children that are
		/// not lanes are skipped, and an exception leaves whatever was added so far.
		/// </summary>
		private Hashtable doYOrderingForLanes(SASymbol aPool)
		{
			//hashtable, the y of the first lane is 1 and so on
			Hashtable laneorder = new Hashtable();
			SortedList list = new SortedList();
			SASymbol lane = null;
			try
			{
				if(_docSink == null)
				{
					// The document sink is resolved lazily from the application-wide table keyed
					// by this document.
					_docSink = (DocEventSink)AppEventSink.myDocSinkHash[this.Document];
				}
				//check which lane is upmost and give it the first number counting from the top, a hashtable to sort it
				int idx = 1;
				aPool.SetPropertiesFromShape();
				double maxY_Pool = aPool.PinY;

				IEnumerator enumerator = aPool.Children.GetEnumerator();
				{
					while (enumerator.MoveNext()) 
					{
						string guid = (string)enumerator.Current;
						lane = (SASymbol)_docSink.SASymbols[guid];
						if(lane.MinorTypeNumber == ST_Constants.ST_Lane)
						{
							// SortedList.Add throws on a duplicate key, so a tiny per-lane bump
							// keeps equal PinY values distinct. PinY 5, 3, 5 give keys 5.0000001,
							// 3.0000002 and 5.0000003.
							list.Add(lane.PinY + (idx * 0.0000001), lane); //a sure method to also get the same pinY sorted in
							idx++;
						}
					}
				}
				//sort symbol list into hashtable
				idx = 1;
				// Reading the sorted list backwards gives the highest PinY key 1; in the example
				// the third lane is 1, the first 2 and the second 3.
				for(int i = (list.Count - 1); i >= 0; i--)
				{
					SASymbol aSym = (SASymbol)list.GetByIndex(i);
					laneorder.Add(idx,aSym);
					idx++;
				}
			}
			catch(Exception)
			{
			}
			return laneorder;
		}

		/// <summary>
		/// Seeds a counter of 1 for twelve symbol types; Hashtable.Add throws if a key is already
		/// present, so the table must not already hold these types.
		/// </summary>
		public void InitialiseSequenceNumber(Hashtable symbolSeqNum)
		{
			long value = 1;
			if (symbolSeqNum != null)
			{
				symbolSeqNum.Add(ST_Constants.ST_DataObject,value);
				symbolSeqNum.Add(ST_Constants.ST_Event,value);
				symbolSeqNum.Add(ST_Constants.ST_Gateway,value);
				symbolSeqNum.Add(ST_Constants.ST_Group,value);
				symbolSeqNum.Add(ST_Constants.ST_Lane,value);
				symbolSeqNum.Add(ST_Constants.ST_MessageFlow,value);
				symbolSeqNum.Add(ST_Constants.ST_Pool,value);
				symbolSeqNum.Add(ST_Constants.ST_Process,value);
				symbolSeqNum.Add(ST_Constants.SA_Rectangle,value);
				symbolSeqNum.Add(ST_Constants.ST_SequenceFlow,value);
				symbolSeqNum.Add(ST_Constants.ST_Association,value);
				symbolSeqNum.Add(ST_Constants.ST_DataStore,value);
			}
		}
		
		/// <summary>
		/// Strips the type's prefix and parses the rest: a lane named Lane_7 gives 7, while Lane_x
		/// or a name without the prefix gives -1. An unknown type has an empty prefix, so the whole
		/// name is parsed.
		/// </summary>
		public long FindSequenceNumber(long MinorTypeNum, string strName)
		{
			long seqNum = -1;
			string strShapeName = string.Empty;
			string numText = string.Empty;

			strShapeName = GetSymbolName(MinorTypeNum);
			
			if (strName.StartsWith(strShapeName))
			{
				int pos = strName.IndexOf(strShapeName);
				pos = pos + strShapeName.Length;
				numText  = strName.Substring(pos);
			}
			if (long.TryParse(numText, out seqNum) == false)
			{
				seqNum = -1;
			}
			return seqNum;
		}

		/// <summary>
		/// Unknown types get an empty prefix.
		/// </summary>
		public string GetSymbolName(long MinorTypeNum)
		{
			string strRet = string.Empty;
			switch(MinorTypeNum)
			{
				case ST_Constants.ST_Process:
					strRet = "Process_";
					break;
				case ST_Constants.ST_Event:
					strRet = "Event_";
					break;
				case ST_Constants.ST_Gateway:
					strRet = "Gateway_";
					break;
				case ST_Constants.ST_Group:
					strRet = "Group_";
					break;
				case ST_Constants.ST_Lane:
					strRet = "Lane_";
					break;
				case ST_Constants.ST_MessageFlow:
					strRet = "MessageFlow_";
					break;
				case ST_Constants.ST_DataStore:
					strRet = "DataStore_";
					break;
				case ST_Constants.ST_Pool:
					strRet = "Pool_";
					break;
				case ST_Constants.SA_Rectangle:
					strRet = "Rectangle_";
					break;
				case ST_Constants.ST_SequenceFlow:
					strRet = "SequenceFlow_";
					break;
				case ST_Constants.ST_Association:
					strRet = "Association_";
					break;
				case ST_Constants.ST_DataObject:
					strRet = "DataObject_";
					break;
				default:
					strRet = string.Empty;
					break;
			}
			return strRet;
		}

		/// <summary>
		/// Writes DDiD into the User.SAObjId cell of page 1, first drawing a random negative id
		/// when DDiD is 0 or -1.
		/// </summary>
		public void setPageFromProperties()
		{
			if(_docSink.Application == null)
				return;
			Microsoft.Office.Interop.Visio.Page aPage = _docSink.Application.ActiveDocument.Pages[1];
			if(DDiD ==0 || DDiD == -1)
			{
				Random r = new Random();
				// Random.Next excludes its upper bound, and negation keeps generated ids below
				// zero.
				DDiD = r.Next(Utilities.ddidMinValue, Utilities.ddidMaxValue) * -1;
				aPage.PageSheet.Cells["User.SAObjId"].FormulaU = DDiD.ToString();
			}
			else
			{
				aPage.PageSheet.Cells["User.SAObjId"].FormulaU = DDiD.ToString();
			}
		}

		/// <summary>
		/// Reads the id back from the page cell when the cell exists and differs from DDiD; the
		/// formula text is parsed with Convert.ToInt32, so it must be a plain integer.
		/// </summary>
		public void setPropertiesFromPage()
		{
			if(_docSink.Application == null)
				return;
			Microsoft.Office.Interop.Visio.Page aPage = _docSink.Application.ActiveDocument.Pages[1];

			if( aPage.PageSheet.CellExists["User.SAObjId", 0] != 0 && DDiD != (long)aPage.PageSheet.Cells["User.SAObjId"].ResultIU)
			{
				DDiD = Convert.ToInt32(aPage.PageSheet.Cells["User.SAObjId"].FormulaU); 
			}
			if(DDiD ==0)
			{
				Random r = new Random();
				DDiD = r.Next(Utilities.ddidMinValue, Utilities.ddidMaxValue) * -1;
				aPage.PageSheet.Cells["User.SAObjId"].FormulaU = DDiD.ToString();
			}
		}
		/// <summary>
		/// The guid list records visited symbols, so each symbol is handled at most once across the
		/// recursion.
		/// </summary>
		private void RepositionSymbolsBeyondOrigin(SASymbol aSymParent,List<string> aSymbolContainer)
		{
				if(aSymParent != null)
				{
					if(aSymbolContainer.Contains(aSymParent.Guid) == true)	return;
				}
				if(aSymParent != null)
				{
					aSymbolContainer.Add(aSymParent.Guid);
					
					double parX = aSymParent.Shape.Cells["PinX"].Result[""];
					double parWidth = aSymParent.Shape.Cells["Width"].Result[""];
					double parY = aSymParent.Shape.Cells["PinY"].Result[""];
					double parHeight = aSymParent.Shape.Cells["Height"].Result[""];
					// parDifY is the parent's bottom edge, its PinY minus its Height.
					double parDifY = parY-parHeight;
					
					foreach(Microsoft.Office.Interop.Visio.Shape aShape in aSymParent.Shape.Document.Pages[1].Shapes)
					{
						string uid = aShape.UniqueID[(short)Microsoft.Office.Interop.Visio.VisUniqueIDArgs.visGetOrMakeGUID];
						SASymbol aSym = (SASymbol)_docSink.SASymbols[uid];
						if(aSym != null)
						{
							if( aSym.Guid != aSymParent.Guid &&
								!aSymParent.Children.Contains(aSym.Guid) && (aSymParent.ParentGuid != aSym.Guid))
							{
								double symDifY = 0.0;
								// Only top-level symbols are shifted; pools measure their bottom
								// as PinY minus Height, others as PinY minus LocPinY.
								if(aSym.ParentGuid.Length == 0)
								{
									double symX = 0;
									double symWidth = 0;
									double symY = 0;
									double symHeight= 0;
									symX = aSym.Shape.Cells["PinX"].Result[""];
									symWidth = aSym.Shape.Cells["Width"].Result[""];
									symY = aSym.Shape.Cells["PinY"].Result[""];
									symHeight = aSym.Shape.Cells["Height"].Result[""];
									if(aSym.MinorTypeNumber == ST_Constants.ST_Pool)
										symDifY = symY-symHeight;
									else
									{
										double locX =aSym.Shape.Cells["LocPinX"].Result[""];
										double locY = aSym.Shape.Cells["LocPinY"].Result[""];
										symDifY = symY-locY;
									}

									// The two vertical ranges overlap: a symbol spanning 1 to 3
									// against a parent spanning 2 to 5 is moved down by 2 to span
									// -1 to 1, and the search repeats from that symbol so the push
									// cascades.
									if((symDifY+symHeight) > parDifY && aSymbolContainer.Contains(aSym.Guid) == false &&
										(parDifY +aSymParent.Height) > symDifY)
									{
										_visioApplication.EventsEnabled = 1;
										aSym.PinY = aSym.PinY-2;
										aSym.SetShapeProperty("PinY", aSym.PinY.ToString(), true, false);
										_visioApplication.EventsEnabled = 0;
										RepositionSymbolsBeyondOrigin(aSym, aSymbolContainer);
									}
								}
							}

						}

					}
				}
		}

		/// <summary>
		/// Returns false whatever symbol is passed.
		/// </summary>
		public bool NotAllChildrenSelected(SASymbol aSym)
		{
			return false;
		}

	}
}
