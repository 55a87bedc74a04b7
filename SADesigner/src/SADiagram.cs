/*
 * Turns the first page of the active Visio document into an XML description of a diagram, its
 * symbols and their definitions. The result is either written to an export file or saved through a
 * service together with .vsd and .wmf copies of the drawing. ConvertToXMLAndSave checks the
 * document and the save target, then asks the service whether the name already exists and whether
 * the named symbols' definitions are known. It creates and checks out a diagram id when needed,
 * then builds symbol, definition and connector XML in three hashtables before assembling the final
 * document. The page-sheet helpers read size, margin and lane cells and work out the drawing area
 * by subtracting the margin from both sides.
 */
namespace SADesigner
{
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using IVisio = Microsoft.Office.Interop.Visio;
	public partial class SADiagram: SABase // Provides accessor utilties for a page.
	{
		/// <summary>
		/// Returns the final XML text, or null when there is no active document, the user cancels,
		/// the template is not supported, or any service call or check fails. In export mode it
		/// returns right after writing the XML file, so no drawing files are stored.
		/// </summary>
		public  string ConvertToXMLAndSave(string filename,IVisio.Application aVisioApp)
		{
			// The three tables are rebuilt on every call so that entries from an earlier save
			// cannot carry over. Hashtable.Add throws on a repeated key, so each shape may be
			// added only once per table.
			_incompleteConHash = new Hashtable();
			_droppedSymHash = new Hashtable();
			_droppedDefinitionHash = new Hashtable();
			IVisio.Document aDocument = aVisioApp.ActiveDocument;
			double pageWidth = 0;
			double pageHeight = 0;
			double pageMargin = 0;
			double laneLeft = 0;
			double drawWidth = 0;
			double drawHeight = 0;

			if (aDocument != null)
			{
				IVisio.Shape pageSheet = aDocument.Pages[1].PageSheet;
				// Reads page 1 measurements into locals; the connector geometry further down reads
				// height and margin again from each connector's own page.
				getPageProperties(pageSheet,out pageWidth,out pageHeight, out pageMargin, out laneLeft, out drawWidth, out drawHeight);
			}
			XmlDocument xmlResult = null;
			// Set to true when the target is an offline folder; that skips the existence check,
			// the definition check and the upload of the drawing files.
			bool unlablednoname = false;
			SADesignerError error = null;
			if (aDocument != null)
			{
				if (_servicewrapper !=  null)
				{
					// When the service is not reachable, the server name is forced to the offline
					// value that the prompts below test for.
					if (!_servicewrapper.IsSARunning())
					{
						_SAApplication.Server  =  "Offline folders";
					}
				}
				if (aDocument.Template.Contains(SADesigner.Properties.Resources.TemplateName))
				{
					IVisio.Page aPage = aDocument.Pages[1];
					// The sink is found by document in a shared table; its SASymbols table, keyed
					// by shape unique ID, is the source of every symbol used below.
					_docSink = (DocEventSink)AppEventSink.myDocSinkHash[aDocument];
					if (_docSink == null)
					{
						MessageBox.Show("Problem in saving Diagram", "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
						return null;
					}
					// Outstanding diagram errors block both saving and exporting.
					if (_docSink.hasErrors())
					{
						if (!_xmlexport)
						{
							MessageBox.Show("Diagram cannot be saved to System Architect, unless all the errors are resolved.", "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						else
						{
							MessageBox.Show("Diagram XML cannot be exported unless all the errors are resolved.", "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						return null;
					}
					if (!_xmlexport)
					{
						// The two offline cases differ only in their message: both mark the save
						// as offline and let the user cancel.
						if (_SAApplication.saEncylcopedia.EncyclopediaName == "Unassigned Encyclopedia" && (_SAApplication.Server == "Offline folders"))
						{
							DialogResult dr = MessageBox.Show("No encyclopedia is opened! Diagram will be saved to the Unassigned Encyclopedia folder.", "SA Process Integrator", MessageBoxButtons.OKCancel,MessageBoxIcon.Exclamation);
							unlablednoname = true;
							 
							if (dr == DialogResult.Cancel)
							{
								return null;
							}
						}
						else if ((_SAApplication.saEncylcopedia.EncyclopediaName != "Unassigned Encyclopedia") && (_SAApplication.Server == "Offline folders"))
						{
							DialogResult dr = MessageBox.Show("Diagram will be saved to local encyclopedia folder currently open for use.", "SA Process Integrator", MessageBoxButtons.OKCancel,MessageBoxIcon.Exclamation);
							unlablednoname = true;
							if (dr == DialogResult.Cancel)
							{
								return null;
							}
						}
					}
					// Online save only: find out whether the name exists, reconcile definitions,
					// and make sure a checked-out diagram id exists.
					if (!_xmlexport && !unlablednoname)
					{
						string result = "Can not save diagram to SA! Unknown Problem";
						unlablednoname = false;

						bool checkExist = false;
						try
						{
							string checkExistance = null;

							// The reply is parsed with bool.Parse, so null aborts quietly at the
							// else branch, and any text other than true or false throws a
							// FormatException that the catch reports.
							checkExistance = _servicewrapper.CheckDiagramAlreadyExists(filename, Utilities.SA_DIAGRAM_BPMN_ID);
							if (checkExistance != null)
							{
								checkExist = bool.Parse(checkExistance);
								
								if (checkExist)
								{
									bool InOffLineFilesandIsOpened = false;
									// An existing name is accepted only when it is in the offline
									// XML, was checked out from SA, and has a ddid equal to the
									// page's _ddid; every other combination asks for a rename and
									// aborts.
									InOffLineFilesandIsOpened = _folderManager.CheckInOfflineXML(_SAApplication.saEncylcopedia.EncyclopediaName, _SAApplication.Server, filename, Utilities.SA_DIAGRAM_BPMN_ID, DiagramItems.Diagram);
									if (InOffLineFilesandIsOpened)
									{
										//just diagram ddid need to be compared
										bool diagramOpenedFromSA = false;
										diagramOpenedFromSA = _folderManager.IsCheckedOutFromSA(_SAApplication.saEncylcopedia.EncyclopediaName, _SAApplication.Server, filename, Utilities.SA_DIAGRAM_BPMN_ID, DiagramItems.Diagram);
										if (!diagramOpenedFromSA)
										{
											MessageBox.Show("Diagram with the same name already exists in SA. Please rename the diagram and save.", "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
											return null;
										}
										else
										{

											// Loads _ddid from the page so it can be compared with
											// the ddid recorded for the checked-out diagram.
											setPropertiesFromPage();

											int objddid =_folderManager.GetDDIDForObjectCheckedOutFromSA(_SAApplication.saEncylcopedia.EncyclopediaName, _SAApplication.Server, filename, Utilities.SA_DIAGRAM_BPMN_ID, DiagramItems.Diagram);
											if (_ddid == objddid)
											{
												DialogResult dr = MessageBox.Show("Diagram was opened from SA. Do you wish to save these changes back to SA?", "SA Process Integrator", MessageBoxButtons.OKCancel,MessageBoxIcon.Asterisk);
												if (dr == DialogResult.Cancel)
												{
													return null;
												}
											}
											else
											{
												MessageBox.Show("Diagram with the same name already exists in SA. Please rename the diagram and save.", "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
												return null;
											}
										}
									}
									else
									{
										MessageBox.Show("Diagram with the same name already exists in SA. Please rename the diagram and save.", "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
										return null;
									}
								}
							}
							else
							{
								return null;
							}
						}
						catch (Exception ex)
						{
							MessageBox.Show(result + "\n" + ex.Message, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return null;
						}
						try
						{
							if (!unlablednoname)
							{
								// Collects one definition-check node per named symbol of the
								// listed types under a single <Class> root, which is sent to the
								// service in one call.
								XmlDocument xmldoc1 = null;
								bool sendconfirm = false;
								xmldoc1 = new XmlDocument();
								xmldoc1.LoadXml("<Class></Class>");
								string symbolInfoSA = "";
								foreach (IVisio.Shape aShape in aPage.Shapes)
								{
									XmlDocument xmlResult1 = null;
									// visGetOrMakeGUID creates a GUID for shapes that lack one, so
									// every shape gets a usable key.
									string shapeUniqueID = aShape.get_UniqueID((short)IVisio.VisUniqueIDArgs.visGetOrMakeGUID).ToString();
									SASymbol currSASymbol = (SASymbol)_docSink.SASymbols[shapeUniqueID];
									// Shapes the sink does not track yet are registered here, so
									// the second pass over the shapes finds them too.
									if (currSASymbol == null)
									{
										currSASymbol = new SASymbol(_docSink, this);
										currSASymbol.Shape = aShape;
										_docSink.SASymbols.Add(shapeUniqueID, currSASymbol);
									}
									if (currSASymbol != null)
									{
										currSASymbol.SetPropertiesFromShape();
										if (currSASymbol.Definition != null)
										{
											currSASymbol.Definition.SetDefinitionPropertiesFromShape();
										}

										if (currSASymbol.Name !=null)
										{
											// sendconfirm makes the empty-name prompt appear at
											// most once per save; after OK, later unnamed symbols
											// pass without asking.
											if (!sendconfirm)
											{
												if ((currSASymbol.Name.Length == 0) && (currSASymbol.Name == string.Empty))
												{
													DialogResult dr = MessageBox.Show("Definition will not be saved for symbol(s) whose name is empty in System Architect. Do you want to continue with the diagram Saving?", "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
													if (dr == DialogResult.Cancel)
													{
														MessageBox.Show("Please name the symbol(s) whose name are empty.", "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
														return null;
													}
													sendconfirm  = true;
												}
											}
											// Text and doc-block symbols are not listed, so they
											// never get a definition check.
											switch (currSASymbol.MinorTypeNumber)
											{
												case Utilities.SA_RECTANGLE_MINORTYPENUM:
												case Utilities.SA_GATEWAY_MINORTYPENUM:
												case Utilities.SA_EVENT_MINORTYPENUM:
												case Utilities.SA_PROCESS_MINORTYPENUM:
												case Utilities.SA_DATAOBJECT_MINORTYPENUM:
												case Utilities.SA_POOL_MINORTYPENUM:
												case Utilities.SA_LANE_MINORTYPENUM:
												case Utilities.SA_GROUP_MINORTYPENUM:
												case Utilities.SA_DATASTORE_MINORTYPENUM:
												case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
												case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
												case Utilities.SA_ASSOCIATION_MINORTYPENUM:
													if ((currSASymbol.Name.Length != 0) && (currSASymbol.Name != string.Empty))
													{
														xmlResult1 = FillForCheckDefinitioInformation(currSASymbol, DDiD.ToString());
													}
													break;
											}
											if (xmlResult1 != null && xmldoc1 !=null)
											{
												XmlNode newNode = xmldoc1.ImportNode(xmlResult1.DocumentElement, true);
												xmldoc1.SelectSingleNode("//Class").AppendChild(newNode);
											}
										}
									}
								}

								// With the service stopped, the definition check is skipped;
								// otherwise a null reply or a -1 result from
								// UpdateDefinitionFromSA aborts the save.
								if (_servicewrapper.IsSARunning())
								{
									symbolInfoSA = CheckDefinitionXML_SA(xmldoc1.OuterXml, true, unlablednoname);
									if (symbolInfoSA != null)
									{
										int defnupdatesuccess = -1;
                                        defnupdatesuccess = UpdateDefinitionFromSA(symbolInfoSA);
										if (defnupdatesuccess == -1)
										{
											return null;
										}
									}
									else
									{
										return null;
									}
								}
							}
						}
						catch (Exception ex)
						{
							MessageBox.Show(result + "\n" + ex.Message, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return null;
						}
						try
						{
							setPropertiesFromPage();
							// A new diagram is created when the page holds no positive DDiD or the
							// name did not already exist. setPageFromProperties stores the new id
							// on the page, and a new id must be checked out before the save can go
							// on.
							if ((DDiD <= 0) || checkExist == false)
							{
								DDiD = _servicewrapper.CreateDiagram(filename, Utilities.SA_DIAGRAM_BPMN_ID);
								setPageFromProperties();
								if (DDiD > 0)
								{
									//check out the diagram.
									bool checkout = false;
									checkout =_SAApplication.saEncylcopedia.CheckOutDiagram(DDiD, filename);
									if (!checkout)
									{
										MessageBox.Show("New diagram created in SA could not be checked out from SA and therefore the diagram could not be saved.", "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
										return null;
									}
								}
							}
						}
						catch (System.Runtime.Remoting.RemotingException)
						{
							MessageBox.Show("The SA Session has timed out on the SA Process Integrator server. Please reopen the online encyclopedia to start a new session.", "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return null;
						}
						catch (Exception ex)
						{
							throw ex;
						}

						// CreateDiagram returning -1 ends the save with the generic failure
						// message.
						if (DDiD == -1)
						{
							MessageBox.Show(result, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return null;
						}
					}
					// Shared by saving and exporting: the root holds one <Class> that contains the
					// diagram element; symbols are added later under //SADiagram and definitions
					// under //Class.
					xmlResult = new XmlDocument();

					xmlResult.LoadXml("<Classes><Class></Class></Classes>");
					XmlDocument xmldocdiag =	FillDiagramInformation(aDocument, filename,DDiD);

					XmlNode newNode1 = xmlResult.ImportNode(xmldocdiag.DocumentElement, true);
					xmlResult.SelectSingleNode("//Class").AppendChild(newNode1);

					// Second pass: connectors are held back in _incompleteConHash, because their
					// relations refer to endpoint symbols that must already be in _droppedSymHash.
					// Named shapes also get a definition, while text and doc blocks get a symbol
					// only.
					foreach (IVisio.Shape aShape in aPage.Shapes)
					{
						string shapeUniqueID = aShape.get_UniqueID((short)IVisio.VisUniqueIDArgs.visGetOrMakeGUID).ToString();
						SASymbol sysarchSym = (SASymbol)_docSink.SASymbols[shapeUniqueID];

						if (sysarchSym != null)
						{
							XmlDocument xmlResult1;
							long shapeMinorType = sysarchSym.MinorTypeNumber;
							switch (shapeMinorType)
							{
								case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
								case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
								case Utilities.SA_ASSOCIATION_MINORTYPENUM:
									sysarchSym.SetPropertiesFromShape();
									xmlResult1 = FillSymbolInformation(sysarchSym, DDiD.ToString());
									// The connector is keyed by its Guid, and the relation loop
									// looks that key up in SASymbols, so Guid must match the
									// sink's key for the shape.
									_incompleteConHash.Add(sysarchSym.Guid,xmlResult1);
									if (sysarchSym.Name != string.Empty)
									{
										xmlResult1 = FillDefinitioInformation(sysarchSym, DDiD.ToString());
										_droppedDefinitionHash.Add(shapeUniqueID, xmlResult1.DocumentElement);
									}
									break;
								case Utilities.SA_RECTANGLE_MINORTYPENUM:
								case Utilities.SA_GATEWAY_MINORTYPENUM:
								case Utilities.SA_EVENT_MINORTYPENUM:
								case Utilities.SA_PROCESS_MINORTYPENUM:
								case Utilities.SA_DATAOBJECT_MINORTYPENUM:
								case Utilities.SA_POOL_MINORTYPENUM:
								case Utilities.SA_LANE_MINORTYPENUM:
								case Utilities.SA_GROUP_MINORTYPENUM:
								case Utilities.SA_DATASTORE_MINORTYPENUM:
									sysarchSym.SetPropertiesFromShape();
									xmlResult1 = FillSymbolInformation(sysarchSym, DDiD.ToString());
									_droppedSymHash.Add(shapeUniqueID, xmlResult1.DocumentElement);
									if (sysarchSym.Name != string.Empty)
									{
										xmlResult1 = FillDefinitioInformation(sysarchSym, DDiD.ToString());
										_droppedDefinitionHash.Add(shapeUniqueID, xmlResult1.DocumentElement);
									}
									break;
								case Utilities.SA_TEXT_MINORTYPE:
								case Utilities.SA_DOCBLOCK_MINORTYPENUM:
									sysarchSym.SetPropertiesFromShape();
									xmlResult1 = FillSymbolInformation(sysarchSym, DDiD.ToString());
									_droppedSymHash.Add(shapeUniqueID, xmlResult1.DocumentElement);
									break;
							}
						}
					}
					// For each connector, relations to its start (type 7) and end (type 9) symbols
					// are added to the connector's own element, and the connector is then listed
					// as a dropped symbol. Matching relations (6 and 8) are added to the endpoint
					// elements, followed by one location node per geometry vertex.
					foreach (DictionaryEntry de in _incompleteConHash)
					{
						SASymbol sasym = (SASymbol)_docSink.SASymbols[de.Key];
						sasym.SetPropertiesFromShape();
						XmlDocument xmldocconnect = (XmlDocument)de.Value;
						XmlDocument relationindoc = null;
						relationindoc = new XmlDocument();
						relationindoc.LoadXml("<SARelation SARelId=\"\" SARelTypeNum=\"\" SARelTypeName=\"\"/>");
						XmlAttributeCollection	attrscol = relationindoc.DocumentElement.Attributes;
						SASymbol preceedsent = (SASymbol)_docSink.SASymbols[sasym.StartGuid];
						if (preceedsent != null)
						{
							long preceedsym  = preceedsent.Id;
							// Id format: in export mode a positive id is negated (42 becomes
							// "-42"), while in save mode it gets an underscore prefix (42 becomes
							// "_42"); zero or negative ids are written unchanged in both modes.
							if (_xmlexport)
							{
								if (preceedsym > 0)
								{
									preceedsym = preceedsym * -1;
								}
								attrscol["SARelId"].Value = preceedsym.ToString(); 							
							}
							else
							{
								if (preceedsym > 0)
								{
									attrscol["SARelId"].Value = "_"+preceedsym.ToString(); 							
								}
								else
								{
									attrscol["SARelId"].Value = preceedsym.ToString(); 	
								}
							}

							attrscol["SARelTypeNum"].Value = "7";
							attrscol["SARelTypeName"].Value = "connects";	

							XmlNode newNode = xmldocconnect.ImportNode(relationindoc.DocumentElement, true);
							// "//SASymbol" starts at the document root, so the relation goes under
							// the first SASymbol element of the connector's document.
							xmldocconnect.SelectSingleNode("//SASymbol").AppendChild(newNode);
						}

						SASymbol receivesent = (SASymbol)_docSink.SASymbols[sasym.EndGuid];
						if (receivesent != null)
						{
							relationindoc = new XmlDocument();
							relationindoc.LoadXml("<SARelation SARelId=\"\" SARelTypeNum=\"\" SARelTypeName=\"\"/>");
							attrscol  = relationindoc.DocumentElement.Attributes;

							long receivesym  = receivesent.Id;
							if (_xmlexport)
							{
								if (receivesym > 0)
								{
									receivesym = receivesym * -1;
								}
								attrscol["SARelId"].Value = receivesym.ToString(); 							
							}
							else
							{
								if (receivesym > 0)
								{
									attrscol["SARelId"].Value = "_" +receivesym.ToString(); 							
								}
								else
								{
									attrscol["SARelId"].Value = receivesym.ToString(); 	
								}
							}
							attrscol["SARelTypeNum"].Value = "9";
							attrscol["SARelTypeName"].Value = "connects";	

							XmlNode newNode = xmldocconnect.ImportNode(relationindoc.DocumentElement, true);
							xmldocconnect.SelectSingleNode("//SASymbol").AppendChild(newNode);
						}
						// Added only after its own relations, so the element copied into the final
						// document carries them.
						_droppedSymHash.Add(sasym.Guid, xmldocconnect.DocumentElement);

						relationindoc = new XmlDocument();
						long relid = sasym.Id;
						relationindoc.LoadXml("<SARelation SARelId=\"\" SARelTypeNum=\"\" SARelTypeName=\"\"/>");
						attrscol  = relationindoc.DocumentElement.Attributes;
						if (_xmlexport)
						{
							if (relid > 0)
							{
								relid = relid * -1;
							}
							attrscol["SARelId"].Value = relid.ToString(); 							
						}
						else
						{
							if (relid > 0)
							{
								attrscol["SARelId"].Value = "_"+relid.ToString(); 							
							}
							else
							{
								attrscol["SARelId"].Value = relid.ToString(); 	
							}

						}
						attrscol["SARelTypeNum"].Value = "6";
						attrscol["SARelTypeName"].Value = "connects";	

						// The start symbol's element comes from _droppedSymHash; a start that is
						// itself a connector is found only if that connector was handled earlier,
						// and Hashtable order is not fixed.
						XmlElement preceed = (XmlElement)_droppedSymHash[sasym.StartGuid];
						if (preceed != null)
						{
							if (preceed.OwnerDocument != null)
							{
								XmlNode newNode = preceed.OwnerDocument.ImportNode(relationindoc.DocumentElement, true);
								// With "//", the search runs over the whole owner document rather
								// than below preceed, and picks its first SASymbol element.
								preceed.SelectSingleNode("//SASymbol").AppendChild(newNode);
							}
						}
						relationindoc = new XmlDocument();
						relationindoc.LoadXml("<SARelation SARelId=\"\" SARelTypeNum=\"\" SARelTypeName=\"\"/>");
						attrscol  = relationindoc.DocumentElement.Attributes;
						if (_xmlexport)
						{
							// In export mode relid was already negated for the previous relation,
							// so this test leaves it as it is: 42 became -42 and stays -42.
							if (relid > 0)
							{
								relid = relid * -1;
							}
							attrscol["SARelId"].Value = relid.ToString(); 							
						}
						else
						{
							if (relid > 0)
							{
								attrscol["SARelId"].Value = "_"+relid.ToString(); 							
							}
							else
							{
								attrscol["SARelId"].Value = relid.ToString(); 	
							}

						}
						attrscol["SARelTypeNum"].Value = "8";
						attrscol["SARelTypeName"].Value = "connects";	

						XmlElement receive = (XmlElement)_droppedSymHash[sasym.EndGuid];
						if (receive != null)
						{
							XmlNode newNode = receive.OwnerDocument.ImportNode(relationindoc.DocumentElement, true);
							receive.SelectSingleNode("//SASymbol").AppendChild(newNode);
						}


						
						// Reads Geometry1.X1/Y1, X2/Y2 and so on until either cell of a pair is
						// missing. Every vertex is shifted by ConnectorBeginX minus the first
						// vertex's X (and the same for Y), so the first vertex lands on the
						// connector's begin point. Example: first X 0 and begin X 2 shift a vertex
						// at 3 to 5.
						string geoXString = "Geometry1.X";
						string geoYString = "Geometry1.Y";

						double geoX1 = 0;
						double geoY1 = 0;
						double beginX =0;
						double beginY =0;
						

						int index = 1;
						while (true)
						{
							
							string XString = geoXString + index.ToString();
							string YString = geoYString + index.ToString();

							if (sasym.Shape.get_CellExistsU(XString,(short)0)==0 || sasym.Shape.get_CellExistsU(YString,(short)0)==0)//<---If cells doesn't exits, break
								break;

							geoX1 = sasym.Shape.get_Cells(XString).get_Result("");
							geoY1 = sasym.Shape.get_Cells(YString).get_Result("");

							if (index == 1)
							{
								beginX = geoX1;
								beginY = geoY1;
							}
							index++;
							geoX1 = geoX1 + sasym.ConnectorBeginX - beginX;
							geoY1 = geoY1 + sasym.ConnectorBeginY - beginY;
							string stval = string.Empty;
							// A vertex gets type 0 only when it exactly equals the end point, as
							// an exact double comparison; all other vertices get type 1.
							if ((geoX1 == sasym.ConnectorEndX)&& (geoY1 == sasym.ConnectorEndY))
							{
								stval = "0";
							}
							else
							{
								stval = "1";
							}

							XmlDocument xmldoc1 = new XmlDocument();
							xmldoc1.LoadXml("<SALocation SALocType=\"\" SALocX=\"\" SALocY=\"\"/>");
							attrscol = xmldoc1.DocumentElement.Attributes;
							attrscol["SALocType"].Value = stval;
							// X is measured from the margin, and Y is flipped to count down from
							// the top: page height 11, margin 0.5 and Y 3 give (11 - 3 - 0.5) =
							// 7.5 before dividing by PixelToInchFormat.
							attrscol["SALocX"].Value = ((geoX1 - getPageMargin( sasym.Shape.ContainingPage.PageSheet))/ Utilities.PixelToInchFormat).ToString();
							attrscol["SALocY"].Value = ((getPageHeight(sasym.Shape.ContainingPage.PageSheet) - geoY1 - getPageMargin(sasym.Shape.ContainingPage.PageSheet))/ Utilities.PixelToInchFormat).ToString();
							XmlNode newNode = xmldocconnect.ImportNode(xmldoc1.DocumentElement, true);
							xmldocconnect.SelectSingleNode("//SASymbol").AppendChild(newNode);

						}
					}
					// Elements are appended in Hashtable enumeration order, which is not the order
					// the shapes were added.
					foreach (DictionaryEntry de in _droppedSymHash)
					{

						XmlNode newNode = xmlResult.ImportNode(((XmlElement)de.Value), true);
						xmlResult.SelectSingleNode("//SADiagram").AppendChild(newNode);
					}
					foreach (DictionaryEntry de in _droppedDefinitionHash)
					{

						XmlNode newNode = xmlResult.ImportNode(((XmlElement)de.Value), true);
						xmlResult.SelectSingleNode("//Class").AppendChild(newNode);
					}

					// A save sends the whole XML as filename.xml; an export writes to
					// _xmlimpexpfile and returns the text straight away.
					if (!_xmlexport)
					{
						error = SaveDiagramXML_SA(filename +".xml",DDiD,xmlResult.OuterXml,true,unlablednoname,DocSink.IsOpenedFromSA,DocSink.IsNewDocument);	
					}
					else
					{
						xmlResult.Save(_xmlimpexpfile);
						return xmlResult.OuterXml;
					}
					//handle error
					if (error != null)
					{
						MessageBox.Show(error.ErrorDescription, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return null;
					}
					string newvisiofile = null;
					string wmffile = null;
					// With no encyclopedia object, the files go into the unassigned encyclopedia
					// folder for the current server.
					if (_encyclopedia == null)
					{
						newvisiofile = _folderManager.createFilePath(filename + ".vsd", Utilities.SA_DIAGRAM_BPMN_ID, "Unassigned Encyclopedia", _SAApplication.Server);
						wmffile = _folderManager.GetaFilePath(filename + ".wmf", Utilities.SA_DIAGRAM_BPMN_ID, "Unassigned Encyclopedia",_SAApplication.Server);
						
					}
					else
					{
						newvisiofile = _folderManager.createFilePath(filename + ".vsd", Utilities.SA_DIAGRAM_BPMN_ID, _encyclopedia.EncyclopediaName,_encyclopedia.ConnectionName);
						wmffile = _folderManager.GetaFilePath(filename + ".wmf", Utilities.SA_DIAGRAM_BPMN_ID, _encyclopedia.EncyclopediaName,_encyclopedia.ConnectionName);
					}
					if (_docSink.Application != null)
					{
						// The page image is exported before the document is saved under the new
						// path and closed; the saved copy is reopened at the end.
						_docSink.Application.ActiveDocument.Pages[1].Export(wmffile);
					}
					aDocument.SaveAsEx(newvisiofile,(short)IVisio.VisOpenSaveArgs.visSaveAsWS);
					aDocument.Save();
                    aDocument.Close();

					// Only online saves upload the .vsd and then the .wmf bytes under DDiD. A -1
					// from either upload returns null after the document has already been closed
					// and is not reopened.
					if (!unlablednoname)
					{
						//check-in diagram automatically.
						byte[] diagram = File.ReadAllBytes(newvisiofile); 
						Int64 fileid = -1;
						fileid =_servicewrapper.SaveFile(DDiD, ".vsd", diagram);
						if (fileid == -1)
						{
							return null;
						}
						else
						{
							byte[] diagramimage = File.ReadAllBytes(wmffile); 
							fileid = _servicewrapper.SaveFile(DDiD, ".wmf", diagramimage);
							if (fileid == -1)
							{
								return null;
							}
						}
					}
                                    IVisio.Documents visDocs; 
                                    visDocs = aVisioApp.Documents;
					visDocs.Open(newvisiofile);
				}
				else
				{
					// OK and Cancel both end with a null result, because xmlResult is still unset
					// on this branch.
					DialogResult dr = MessageBox.Show("Diagram type is not supported for editing.", "SA Process Integrator", MessageBoxButtons.OKCancel,MessageBoxIcon.Asterisk);
					if (dr == DialogResult.Cancel)
					{
						return null;
					}
				}
			}
			return xmlResult != null ? xmlResult.OuterXml : null;
		}

		private double getPageWidth(IVisio.Shape pageSheet)
		{
                    // ResultIU gives the cell value in Visio internal units, as do the other page
                    // readers.
                    double width = pageSheet.get_Cells("PageWidth").ResultIU;
			return width;
		}
		/// <summary>
		/// Sets the diagramming-mode cell to the entry at the given position in its own format
		/// list. It does nothing when the sheet is null or the cell is missing, and it returns true
		/// in every case.
		/// </summary>
		public bool SetBPMNDiagrammingType(IVisio.Shape pageSheet, string diagrammingmode)
		{
			if (pageSheet != null)
			{
				if (pageSheet.get_CellExists("Prop.DiagrammingMode", (short)0)!=0)
				{
					pageSheet.get_Cells("Prop.DiagrammingMode").FormulaU = "INDEX(" + diagrammingmode + ",Prop.DiagrammingMode.Format)";
				}
			}
			return true;
		}
		private double getPageHeight(IVisio.Shape pageSheet)
		{
			double height = pageSheet.get_Cells("PageHeight").ResultIU;
			return height;
		}
		/// <summary>
		/// A page without a Prop.Margin cell is treated as having zero margin.
		/// </summary>
		private double getPageMargin(IVisio.Shape pageSheet)
		{
                    double margin = 0;
                    if (pageSheet.get_CellExists("Prop.Margin", 0) != 0) {
                        margin = pageSheet.get_Cells("Prop.Margin").ResultIU;
                    }
                    return margin;
		}
        /// <summary>
        /// Returns 0 when the page has no Prop.LaneLeft cell.
        /// </summary>
        private double getLaneLeft(IVisio.Shape pageSheet)
        {
        	double laneleft = 0;	
        	if (pageSheet.get_CellExists("Prop.LaneLeft", (short)0)!=0)
        	{
        		laneleft = pageSheet.get_Cells("Prop.LaneLeft").ResultIU;
        	}
        	return laneleft;
        }
		/// <summary>
		/// The margin is taken off both sides: width 8.5 with margin 0.5 gives 7.5.
		/// </summary>
		private double getDrawWidth(double pageWidth,double pageMargin)
		{
			double width = pageWidth - 2 * pageMargin;
			return width;
		}
		private double getDrawWidth(IVisio.Shape pageSheet)
		{
			double width = getDrawWidth(getPageWidth(pageSheet),getPageMargin(pageSheet));
			return width;
		}
		private double getDrawHeight(double pageHeight,double pageMargin)
		{
			double height = pageHeight - 2 * pageMargin;
			return height;
		}
		private double getDrawHeight(IVisio.Shape pageSheet)
		{
			double height = getDrawHeight(getPageHeight(pageSheet),getPageMargin(pageSheet));
			return height;
		}
		/// <summary>
		/// The drawing sizes are computed from the width, height and margin already read, so the
		/// page cells are not read twice. On an error the exception is rethrown unchanged and no
		/// outputs reach the caller.
		/// </summary>
		public void getPageProperties(IVisio.Shape pageSheet,out double pageWidth, out double pageHeight, out double margin, out double laneLeft,out double drawWidth, out double drawHeight)
		{
			try
			{
                            pageWidth = getPageWidth(pageSheet);
                            pageHeight = getPageHeight(pageSheet);
                            margin = getPageMargin(pageSheet);
                            laneLeft = getLaneLeft(pageSheet);
                            drawWidth = getDrawWidth(pageWidth, margin);
                            drawHeight = getDrawHeight(pageHeight, margin);
			}
			catch (Exception )
			{
				throw;
			}
		}
	}

}
