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
		public  string ConvertToXMLAndSave(string filename,IVisio.Application aVisioApp)
		{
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
				IVisio.Shape checkshape = aDocument.Pages[1].PageSheet;
				getPageProperties(checkshape,out pageWidth,out pageHeight, out pageMargin, out laneLeft, out drawWidth, out drawHeight);
			}
			XmlDocument xmlResult = null;
			bool unlablednoname = false;
			SADesignerError error = null;
			if (aDocument != null)
			{
				if (_servicewrapper !=  null)
				{
					if (!_servicewrapper.IsSARunning())
					{
						_SAApplication.Server  =  "Offline folders";
					}
				}
				if (aDocument.Template.Contains(SADesigner.Properties.Resources.TemplateName))
				{
					IVisio.Page aPage = aDocument.Pages[1];
					_docSink = (DocEventSink)AppEventSink.myDocSinkHash[aDocument];
					if (_docSink == null)
					{
						MessageBox.Show("Problem in saving Diagram", "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
						return null;
					}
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
					if (!_xmlexport && !unlablednoname)
					{
						string result = "Can not save diagram to SA! Unknown Problem";
						unlablednoname = false;

						bool checkExist = false;
						try
						{
							string checkExistance = null;

							checkExistance = _servicewrapper.CheckDiagramAlreadyExists(filename, 142);
							if (checkExistance != null)
							{
								checkExist = bool.Parse(checkExistance);
								
								if (checkExist)
								{
									bool InOffLineFilesandIsOpened = false;
									InOffLineFilesandIsOpened = _folderManager.CheckInOfflineXML(_SAApplication.saEncylcopedia.EncyclopediaName, _SAApplication.Server, filename, 142L, DiagramItems.Diagram);
									if (InOffLineFilesandIsOpened)
									{
										//just diagram ddid need to be compared
										bool diagramOpenedFromSA = false;
										diagramOpenedFromSA = _folderManager.IsCheckedOutFromSA(_SAApplication.saEncylcopedia.EncyclopediaName, _SAApplication.Server, filename, 142L, DiagramItems.Diagram);
										if (!diagramOpenedFromSA)
										{
											MessageBox.Show("Diagram with the same name already exists in SA. Please rename the diagram and save.", "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
											return null;
										}
										else
										{

											setPropertiesFromPage();

											int objddid =_folderManager.GetDDIDForObjectCheckedOutFromSA(_SAApplication.saEncylcopedia.EncyclopediaName, _SAApplication.Server, filename, 142L, DiagramItems.Diagram);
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
								XmlDocument xmldoc1 = null;
								bool sendconfirm = false;
								xmldoc1 = new XmlDocument();
								xmldoc1.LoadXml("<Class></Class>");
								string symbolInfoSA = "";
								foreach (IVisio.Shape aShape in aPage.Shapes)
								{
									XmlDocument xmlResult1 = null;
									string shapeUniqueID = aShape.get_UniqueID((short)1).ToString();
									SASymbol currSASymbol = (SASymbol)_docSink.SASymbols[shapeUniqueID];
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
											switch (currSASymbol.MinorTypeNumber)
											{
												case 2:
												case 6:
												case 12:
												case 777:
												case 778:
												case 779:
												case 780:
												case 848:
												case 1152:
												case 781:
												case 782:
												case 783:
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
							if ((DDiD <= 0) || checkExist == false)
							{
								DDiD = _servicewrapper.CreateDiagram(filename, 142);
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

						if (DDiD == -1)
						{
							MessageBox.Show(result, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							return null;
						}
					}
					xmlResult = new XmlDocument();

					xmlResult.LoadXml("<Classes><Class></Class></Classes>");
					XmlDocument xmldocdiag =	FillDiagramInformation(aDocument, filename,DDiD);

					XmlNode newNode1 = xmlResult.ImportNode(xmldocdiag.DocumentElement, true);
					xmlResult.SelectSingleNode("//Class").AppendChild(newNode1);

					foreach (IVisio.Shape aShape in aPage.Shapes)
					{
						string shapeUniqueID = aShape.get_UniqueID((short)1).ToString();
						SASymbol sysarchSym = (SASymbol)_docSink.SASymbols[shapeUniqueID];

						if (sysarchSym != null)
						{
							XmlDocument xmlResult1;
							long shapeMinorType = sysarchSym.MinorTypeNumber;
							switch (shapeMinorType)
							{
								case 781:
								case 782:
								case 783:
									sysarchSym.SetPropertiesFromShape();
									xmlResult1 = FillSymbolInformation(sysarchSym, DDiD.ToString());
									_incompleteConHash.Add(sysarchSym.Guid,xmlResult1);
									if (sysarchSym.Name != string.Empty)
									{
										xmlResult1 = FillDefinitioInformation(sysarchSym, DDiD.ToString());
										_droppedDefinitionHash.Add(shapeUniqueID, xmlResult1.DocumentElement);
									}
									break;
								case 2:
								case 6:
								case 12:
								case 777:
								case 778:
								case 779:
								case 780:
								case 848:
								case 1152:
									sysarchSym.SetPropertiesFromShape();
									xmlResult1 = FillSymbolInformation(sysarchSym, DDiD.ToString());
									_droppedSymHash.Add(shapeUniqueID, xmlResult1.DocumentElement);
									if (sysarchSym.Name != string.Empty)
									{
										xmlResult1 = FillDefinitioInformation(sysarchSym, DDiD.ToString());
										_droppedDefinitionHash.Add(shapeUniqueID, xmlResult1.DocumentElement);
									}
									break;
								case 1:
								case 4:
									sysarchSym.SetPropertiesFromShape();
									xmlResult1 = FillSymbolInformation(sysarchSym, DDiD.ToString());
									_droppedSymHash.Add(shapeUniqueID, xmlResult1.DocumentElement);
									break;
							}
						}
					}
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

						XmlElement preceed = (XmlElement)_droppedSymHash[sasym.StartGuid];
						if (preceed != null)
						{
							if (preceed.OwnerDocument != null)
							{
								XmlNode newNode = preceed.OwnerDocument.ImportNode(relationindoc.DocumentElement, true);
								preceed.SelectSingleNode("//SASymbol").AppendChild(newNode);
							}
						}
						relationindoc = new XmlDocument();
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
						attrscol["SARelTypeNum"].Value = "8";
						attrscol["SARelTypeName"].Value = "connects";	

						XmlElement receive = (XmlElement)_droppedSymHash[sasym.EndGuid];
						if (receive != null)
						{
							XmlNode newNode = receive.OwnerDocument.ImportNode(relationindoc.DocumentElement, true);
							receive.SelectSingleNode("//SASymbol").AppendChild(newNode);
						}


						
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
							attrscol["SALocX"].Value = ((geoX1 - getPageMargin( sasym.Shape.ContainingPage.PageSheet))/ 0.01).ToString();
							attrscol["SALocY"].Value = ((getPageHeight(sasym.Shape.ContainingPage.PageSheet) - geoY1 - getPageMargin(sasym.Shape.ContainingPage.PageSheet))/ 0.01).ToString();
							XmlNode newNode = xmldocconnect.ImportNode(xmldoc1.DocumentElement, true);
							xmldocconnect.SelectSingleNode("//SASymbol").AppendChild(newNode);

						}
					}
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
					if (_encyclopedia == null)
					{
						newvisiofile = _folderManager.createFilePath(filename + ".vsd", 142L, "Unassigned Encyclopedia", _SAApplication.Server);
						wmffile = _folderManager.GetaFilePath(filename + ".wmf", 142L, "Unassigned Encyclopedia",_SAApplication.Server);
						
					}
					else
					{
						newvisiofile = _folderManager.createFilePath(filename + ".vsd", 142L, _encyclopedia.EncyclopediaName,_encyclopedia.ConnectionName);
						wmffile = _folderManager.GetaFilePath(filename + ".wmf", 142L, _encyclopedia.EncyclopediaName,_encyclopedia.ConnectionName);
					}
					if (_docSink.Application != null)
					{
						_docSink.Application.ActiveDocument.Pages[1].Export(wmffile);
					}
					aDocument.SaveAsEx(newvisiofile,(short)IVisio.VisSaveAsWhatFlags.visSaveAsWS);
					aDocument.Save();
                    aDocument.Close();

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
                    double width = pageSheet.get_Cells("PageWidth").ResultIU;
			return width;
		}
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
		private double getPageMargin(IVisio.Shape pageSheet)
		{
                    double margin = 0;
                    if (pageSheet.get_CellExists("Prop.Margin", 0) != 0) {
                        margin = pageSheet.get_Cells("Prop.Margin").ResultIU;
                    }
                    return margin;
		}
        private double getLaneLeft(IVisio.Shape pageSheet)
        {
        	double laneleft = 0;	
        	if (pageSheet.get_CellExists("Prop.LaneLeft", (short)0)!=0)
        	{
        		laneleft = pageSheet.get_Cells("Prop.LaneLeft").ResultIU;
        	}
        	return laneleft;
        }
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
        public bool ResizePoolIWidthfNeeded(SASymbol aSym, Utilities.VisioEventType anEventType)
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
            double margin = aPage.PageSheet.get_CellExists("Prop.Margin", 0);
            if (margin != 0)
            {
                maxX = aPage.PageSheet.get_Cells("Prop.Margin").ResultIU;
            }

            Debug.Print("Ver. < 5.2.0.0857 : ResizePoolIWidthfNeeded ---> aPage.PageSheet maxX= " + maxX);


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
                    // 779 (Name: Lane) - 780(Name: Pool): This checking is needed because Pools and lanes are already wider then former max for reach x, therefore 
                    // for those ones we are not doing recalculation here (our pune table has negative Pin value because Visio puts it oppo side of the screen)       

                    if (s.MinorTypeNumber != 780 && s.MinorTypeNumber != 779)
                    {



                        calcMax = PinXVal + WidthVal - LocPinXVal;
                        if (maxX < calcMax)
                        {
                            maxX = calcMax;
                        }
                    }
                    else
                    {

                        Debug.Print("Ver. < 5.2.0.0857 : ResizePoolIWidthfNeeded ---> aPage.PageSheet maxX= " + maxX);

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

                    Debug.Print("Ver. < 5.2.0.0857 : ResizePoolIWidthfNeeded ---> A) aPage.PageSheet.get_Cells(User.MaxX).FormulaU =" + PageSheetmaxX + "--->" + maxX);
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
            if (aSym.MinorTypeNumber == 779 || aSym.MinorTypeNumber == 780)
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
                    if (pSym.MinorTypeNumber == 779 || pSym.MinorTypeNumber == 780)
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
                                if (pSym.MinorTypeNumber == 780)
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

                                double ydifBetweenParentAndChild = ((SASymbol)pSym).PinY - (aSym.PinY);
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
                                if (pSym.MinorTypeNumber == 780)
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
                string id = shape.get_UniqueID(1);
                SASymbol sym = (SASymbol)_docSink.SASymbols[id];

                if (sym != null)
                {
                    if (sym.MinorTypeNumber == 779 || sym.MinorTypeNumber == 780)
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
                case 1:
                case 2:
                case 4:
                case 6:
                case 12:
                    display = false;
                    break;
                case 777:
                    display = true;
                    break;
                case 778:
                case 779:
                case 780:
                case 781:
                case 782:
                case 783:
                case 848:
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
                case 1:
                case 2:
                case 4:
                case 6:
                    display = false;
                    break;
                case 12:
                case 777:
                    display = true;
                    break;
                case 778:
                case 779:
                case 780:
                case 781:
                case 782:
                case 783:
                case 848:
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
                case 1:
                case 2:
                case 4:
                case 6:
                case 12:
                    display = false;
                    break;
                case 777:
                case 778:
                case 779:
                case 782:
                    display = true;
                    break;
                case 780:
                case 781:
                case 783:
                case 848:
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
                case 1:
                case 4:
                    display = false;
                    break;
                case 2:
                case 6:
                case 12:
                case 777:
                case 778:
                case 779:
                case 780:
                case 781:
                case 782:
                case 783:
                case 848:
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
                        if (MinorTypeNumber == 777)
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
                        if (MinorTypeNumber == 12)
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
                        if (MinorTypeNumber == 6)
                        {
                            display = true;
                        }
                        break;
                    case bpmndiagramtype.descriptive:
                        if (MinorTypeNumber == 6 || MinorTypeNumber == 12)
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
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 12:
                case 777:
                case 778:
                case 779:
                case 780:
                    display = true;
                    break;
                case 781:
                case 782:
                case 783:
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
                case 1:
                case 4:
                    display = false;
                    break;
                case 2:
                case 6:
                case 12:
                case 777:
                case 778:
                case 779:
                case 780:
                case 781:
                case 782:
                case 783:
                case 848:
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

namespace SADesigner
{
using System;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using Visio=Microsoft.Office.Interop.Visio;
using Microsoft.Office.Interop.Visio;
    /// <summary>
    /// Diagram Class - Contains all the required functions to Import and
    /// Export to SA from the current visio diagram.
    /// </summary>
    public partial class SADiagram:SABase
    {
        #region private methods

        private int UpdateDefinitionFromSA(string DefinitionCheckXML)
        {
            XmlDocument xmlDoc = new XmlDocument();
            ArrayList defArray=new ArrayList();
            ArrayList defVisioGuid = new ArrayList();
            ArrayList defMinorTypeNum = new ArrayList();
            ArrayList defFailed = new ArrayList();
            xmlDoc.LoadXml(DefinitionCheckXML);
            XmlNodeList shapeNodes = xmlDoc.SelectNodes("//SADefinition");
            foreach (XmlNode xmlSANode in shapeNodes)
            {   
                string defCheck=xmlSANode.Attributes["SAObjDefCheck"].Value;
                if (defCheck == "-1")
                {
                    string defObjName = string.Empty;
                    string defVisioGUID = string.Empty;
                    string defMinorTypeNumber = string.Empty;
                    defObjName = xmlSANode.Attributes["SAObjName"].Value;
                    defVisioGUID = xmlSANode.Attributes["SAVisioGuid"].Value;
                    defMinorTypeNumber = xmlSANode.Attributes["SAObjMinorTypeNum"].Value;
                    defArray.Add(defObjName);
                    defVisioGuid.Add(defVisioGUID);
                    defMinorTypeNum.Add(defMinorTypeNumber);
                }
            }
            if (defArray.Count > 0)
            {
                int i = 0;
                string deflist = string.Empty;
                string deflistMsg = string.Empty;
                foreach (string defName in defArray)
                {
                    string strdef = string.Empty;
                    i++;
                    strdef = i.ToString() + ")  " + defName + "\n";
                    deflist += strdef;
                }
                deflistMsg = "The following definition(s) exist in System Architect. Do you want to reuse the System Architect Definition here?\n"+deflist;
                  DialogResult result = MessageBox.Show(deflistMsg, "SA Process Integrator", MessageBoxButtons.OKCancel,MessageBoxIcon.Asterisk);
                  if (result == DialogResult.Cancel)
                  {
                      deflistMsg = "The following definition(s) should be renamed in System Architect.\n" +deflist;
                     MessageBox.Show(deflistMsg, "SA Process Integrator", MessageBoxButtons.OKCancel,MessageBoxIcon.Asterisk);
                     return -1;
                  }
                try
                {
                    for (int j = defArray.Count; j > 0; j--)
                    {
                        string defXML = string.Empty;
                        string reason = string.Empty;
                        defXML = _servicewrapper.GetDefinitionXMLFromSA(defArray[j - 1].ToString(), defMinorTypeNum[j - 1].ToString(), ref reason);
                        if (defXML != null)
                        {
                            XmlNode xmlNode = null;
                            string defid = string.Empty;
                            SASymbol ssbase = (SADesigner.SASymbol)_docSink.SASymbols[(object)defVisioGuid[j - 1].ToString()];
                            xmlDoc.LoadXml(defXML);
                            xmlNode = xmlDoc.SelectSingleNode("//SAEdit");
                            defid = xmlNode.Attributes["ddId"].Value;
                            XmlNodeList childNodes = xmlNode.ChildNodes;
                            foreach (XmlNode childNode in childNodes)
                            {
                                if (childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == "Description")
                                    ssbase.Description = childNode.Attributes["SAPrpValue"].Value;
                                if (ssbase.saMaster.TypeLabel != null && childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == ssbase.saMaster.TypeLabel)
                                {
                                    for (int TypeListCount = 0; TypeListCount < ssbase.saMaster.TypeList.GetLength(0); TypeListCount++)
                                    {
                                        if (childNode.Attributes["SAPrpValue"].Value.ToLower() == ssbase.saMaster.TypeList[TypeListCount].ToLower())
                                        {
                                            ssbase.TypeIndex = TypeListCount;
                                            break;
                                        }
                                    }
                                }
                                if (ssbase.saMaster.SubTypeLabel != null && childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == ssbase.saMaster.SubTypeLabel)
                                {
                                    for (int SubTypeListCount = 0; SubTypeListCount < ssbase.saMaster.SubTypeList.GetLength(0); SubTypeListCount++)
                                    {
                                        if (childNode.Attributes["SAPrpValue"].Value.ToLower() == ssbase.saMaster.SubTypeList[SubTypeListCount].ToLower())
                                        {
                                            ssbase.SubTypeIndex = SubTypeListCount;
                                            break;
                                        }
                                    }
                                }
                                if (ssbase.saMaster.SubTypeLabel1 != null && childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == ssbase.saMaster.SubTypeLabel1)
                                {
                                    for (int SubTypeListCount = 0; SubTypeListCount < ssbase.saMaster.SubTypeList1.GetLength(0); SubTypeListCount++)
                                    {
                                        if (childNode.Attributes["SAPrpValue"].Value.ToLower() == ssbase.saMaster.SubTypeList1[SubTypeListCount].ToLower())
                                        {
                                            ssbase.SubTypeIndex1 = SubTypeListCount;
                                            break;
                                        }
                                    }
                                }
                                if (childNode.Name == "SAProperty" && childNode.Attributes["SAPrpName"].Value == "Is Execution Sequential?" && ssbase.Shape != null && ssbase.Shape.get_CellExists("Prop.Sequential", 0) != 0)
                                {
                                    if (childNode.Attributes["SAPrpValue"].Value == "T")
                                    {
                                        ssbase.Shape.Cells["Prop.Sequential"].ResultIU = 1;
                                    }
                                    else
                                    {
                                        ssbase.Shape.Cells["Prop.Sequential"].ResultIU = 0;
                                    }
                                }
                            }
                            ssbase.DefinitionId = Int64.Parse(defid);
                            ssbase.Definition.Id = Int64.Parse(defid);
                        }
                        else
                            if(reason!="")
                            {
                                string strdef = defArray[j - 1].ToString();
                                strdef = strdef + " - Reason - " + reason;
                                defFailed.Add(strdef);
                            }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return -1;
                }
                if (defFailed.Count == 0)
                    return 0;
                else
                {
                    int k = 1;
                    string failedlist = string.Empty;
                    string faildlistMsg = string.Empty;
                    faildlistMsg="Failed to read the definition for the list(s) mentioned below from System Architect.\n";
                    foreach (string defName in defFailed)
                    {
                        string strdef = string.Empty;
                        strdef = k.ToString() + ")  " + defName + "\n";
                        failedlist += strdef;
                        k++;
                    }
                    MessageBox.Show(faildlistMsg+failedlist, "SA Process Integrator", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                    return -1;

                }       
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Function to map a boolean text value to the SA attribute value
        /// </summary>
        /// <param name="sValue">string</param>
        /// <returns>"T", "F" or the value itself</returns>
        private string GetAttributeValue(string sValue)
        {
            string attrValue = "";
            string trueText = "TRUE";
            string falseText = "FALSE";
            string upperValue = "";
            upperValue = sValue;
            upperValue = upperValue.ToUpper();
            if (upperValue == trueText)
            {
                attrValue = "T";
            }
            else if (upperValue == falseText)
            {
                attrValue = "F";
            }
            else
            {
                attrValue = sValue;
            }
            return attrValue;
        }
        #endregion

    }
   }

namespace SADesigner
{
using System;
using System.Collections.Generic;
using System.Linq;
using Visio = Microsoft.Office.Interop.Visio;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Xml;
using SAService;
using SAVisioUtils;
    public partial class SADiagram : SABase
    {
        private XmlDocument FillSymbolInformation(SASymbol aSym, string ddid)
        {
            try
            {
                XmlDocument Symdoc = new XmlDocument();
                bool isFillColorOn = true;
                if (aSym.MinorTypeNumber == 783 || aSym.MinorTypeNumber == 782 || aSym.MinorTypeNumber == 781)
                {
                    Symdoc.LoadXml("<SASymbol SAObjId=\"\" SAVisioGuid=\"\" SAObjName=\"\" SAObjMinorTypeName=\"\" SAObjMinorTypeNum=\"\" SAObjMajorTypeNum=\"\" SAObjFQName=\"\" SASymIdDgm=\"\" SASymArrangement=\"0\" SASymOtherSymbology=\"0\" SASymOrder=\"0\" SASymXPEntity=\"0\" SASymXPLink=\"65535\" SASymXPGroup=\"65535\" SASymXPSibling=\"65535\" SASymXPSubordinate=\"65535\" SASymPenStyle=\"0x0010\" SASymFontName=\"Arial\" SASymFontHeight=\"0x008c\" SASymFontFlags=\"0x0003\" SASymLineStyle=\"0x0003\" SASymFlags=\"0x8001\" SASymFlags2=\"0x0000\" SASymFlags3=\"0x0000\" SASymFGColor=\"0x00\" SASymSeqNum=\"0\" SASymHidden=\"0\" SASymHasDspMode=\"0\" SASymPenColorOn=\"0\" SASymPenColorRed=\"0\" SASymPenColorGreen=\"0\" SASymPenColorBlue=\"0\" SASymFillColorOn=\"1\" SASymFillColorRed=\"64\" SASymFillColorGreen=\"128\" SASymFillColorBlue=\"128\" SASymFontColorOn=\"1\" SASymFontColorRed=\"0\" SASymFontColorGreen=\"0\" SASymFontColorBlue=\"0\" SASymStartLocX=\"\" SASymStartLocY=\"\" SASymEndLocX=\"\" SASymEndLocY=\"\" SASymHasFromArrow=\"F\" SASymHasToArrow=\"T\" SASymNameLocX=\"\" SASymNameLocY=\"\" SASymNameSizeX=\"\" SASymNameSizeY=\"\" SASymDescLocX=\"\" SASymDescLocY=\"\" SASymDescSizeX=\"\" SASymDescSizeY=\"\" SASymZPDesc=\"\" ></SASymbol>");
                }
                else
                {
                    Symdoc.LoadXml("<SASymbol SAObjId=\"\" SAVisioGuid=\"\" SAObjName=\"\" SAObjMinorTypeName=\"\" SAObjMinorTypeNum=\"\" SAObjMajorTypeNum=\"\" SAObjFQName=\"\" SASymIdDgm=\"\" SASymOtherSymbology=\"0\" SASymOrder=\"0\" SASymXPEntity=\"0\" SASymXPLink=\"65535\" SASymXPGroup=\"65535\" SASymXPSibling=\"65535\" SASymXPSubordinate=\"65535\" SASymPenStyle=\"0x0010\" SASymFontName=\"\" SASymFontHeight=\"0x0000\" SASymFontFlags=\"0x0000\" SASymLineStyle=\"0x0003\" SASymFlags=\"0x0002\" SASymFlags2=\"0x0000\" SASymFlags3=\"0x0000\" SASymTextFlags=\"0x082a\" SASymFGColor=\"0x00\" SASymSeqNum=\"0\" SASymHidden=\"0\" SASymHasDspMode=\"0\" SASymPenColorOn=\"0\" SASymPenColorRed=\"0\" SASymPenColorGreen=\"0\" SASymPenColorBlue=\"0\" SASymFillColorOn=\"1\" SASymFillColorRed=\"64\" SASymFillColorGreen=\"128\" SASymFillColorBlue=\"128\" SASymFontColorOn=\"1\" SASymFontColorRed=\"0\" SASymFontColorGreen=\"0\" SASymFontColorBlue=\"0\" SASymLocX=\"\" SASymLocY=\"\" SASymSizeX=\"\" SASymSizeY=\"\" SASymNameLocX=\"\" SASymNameLocY=\"\" SASymNameSizeX=\"\" SASymNameSizeY=\"\" SASymDescLocX=\"\" SASymDescLocY=\"\" SASymDescSizeX=\"\" SASymDescSizeY=\"\" SASymZPDesc=\"\" ></SASymbol>");
                }

                XmlAttributeCollection symAttColl = Symdoc.DocumentElement.Attributes;

                //Unique Identifier
                if (!_xmlexport)
                {
                    //Simply use aSym.Id as object id normally

                    if (aSym.Id > 0)
                    {
                        if (symAttColl["SAObjId"] != null)
                            symAttColl["SAObjId"].Value = "_" + aSym.Id.ToString();
                    }
                    else
                    {
                        if (symAttColl["SAObjId"] != null)
                            symAttColl["SAObjId"].Value = aSym.Id.ToString();
                    }   
                }
                else
                {
                    // When exporting, ids are always written as negative numbers
                    long id = aSym.Id;
                    if (id > 0)  id = id * -1;
                    if (symAttColl["SAObjId"] != null)
                        symAttColl["SAObjId"].Value = id.ToString();
                }

                if (symAttColl["SAVisioGuid"] != null)
                    symAttColl["SAVisioGuid"].Value = aSym.Guid;

            
                //Symbol Name
                if (symAttColl["SAObjName"] != null)
                    symAttColl["SAObjName"].Value = aSym.Name;


                //Symbol Minor Type Name
                if (symAttColl["SAObjMinorTypeName"] != null)
                    symAttColl["SAObjMinorTypeName"].Value = aSym.MinorTypeName;

                //Symbol Minor Type Num
                if (symAttColl["SAObjMinorTypeNum"] != null)
                    symAttColl["SAObjMinorTypeNum"].Value = aSym.MinorTypeNumber.ToString();

                //Symbol Major Type Num
                if (symAttColl["SAObjMajorTypeNum"] != null)
                    symAttColl["SAObjMajorTypeNum"].Value = aSym.MajorTypeNumber.ToString();


                //Symbol Object Fully Qualified Name
                if (symAttColl["SAObjFQName"] != null)
                    symAttColl["SAObjFQName"].Value = aSym.Name;

                //Diagram Id
                if (symAttColl["SASymIdDgm"] != null)
                    symAttColl["SASymIdDgm"].Value = ddid;

                //SYmbol Arrangement
                if (symAttColl["SASymArrangement"] != null)
                    symAttColl["SASymArrangement"].Value = "0";

                //Symbol SASymOtherSymbology
                if (symAttColl["SASymOtherSymbology"] != null)
                    symAttColl["SASymOtherSymbology"].Value = "0";

                //Symbol Order
                if (symAttColl["SASymOrder"] != null)
                    symAttColl["SASymOrder"].Value = "0";

                //Symbol XPEntity
                if (symAttColl["SASymXPEntity"] != null)
                    symAttColl["SASymXPEntity"].Value = "0";

                //Symbol XPLink
                if (symAttColl["SASymXPLink"] != null)
                    symAttColl["SASymXPLink"].Value = "65535";

                //Symbol XPGroup
                if (symAttColl["SASymXPGroup"] != null)
                    symAttColl["SASymXPGroup"].Value = "65535";

                //Symbol XPSibling
                if (symAttColl["SASymXPSibling"] != null)
                    symAttColl["SASymXPSibling"].Value = "65535";

                //Symbol XPSubordinate
                if (symAttColl["SASymXPSubordinate"] != null)
                    symAttColl["SASymXPSubordinate"].Value = "65535";

                //Symbol PenStyle
                if (symAttColl["SASymPenStyle"] != null)
                    symAttColl["SASymPenStyle"].Value = GetPenStyle(aSym);


                if (symAttColl["SASymFontName"] != null)
                    symAttColl["SASymFontName"].Value = "Arial";


                if (symAttColl["SASymFontHeight"] != null)
                    symAttColl["SASymFontHeight"].Value = GetFontHeight(aSym);


                if (symAttColl["SASymFontFlags"] != null)
                    symAttColl["SASymFontFlags"].Value = GetFontFlag(aSym);

                //All others use default values
                //SASymLineStyle
                if (symAttColl["SASymLineStyle"] != null)
                    symAttColl["SASymLineStyle"].Value = "0x0003";


                //SASymFlags
                if (symAttColl["SASymFlags"] != null)
                    symAttColl["SASymFlags"].Value = "0x0002";

                //SASymFlags2
                if (symAttColl["SASymFlags2"] != null)
                    symAttColl["SASymFlags2"].Value = "0x0000";

                //SASymFlags3
                if (symAttColl["SASymFlags3"] != null)
                    symAttColl["SASymFlags3"].Value = "0x0000";

                //SASymTextFlags
                if (symAttColl["SASymTextFlags"] != null)
                {
                    if (aSym.MinorTypeNumber == 1152)
                        symAttColl["SASymTextFlags"].Value = "0x22";
                    else if( isNameInsideDiagram(aSym))
                        symAttColl["SASymTextFlags"].Value = "0x082a";
                    else
                        symAttColl["SASymTextFlags"].Value = "0x083a";
                }

                //SASymFGColor
                if (symAttColl["SASymFGColor"] != null)
                    symAttColl["SASymFGColor"].Value = "0x00";

                //SASymSeqNum
                if (symAttColl["SASymSeqNum"] != null)
                    symAttColl["SASymSeqNum"].Value = "0";

                //SASymHidden
                if (symAttColl["SASymHidden"] != null)
                    symAttColl["SASymHidden"].Value = "0";

                //SASymHasDspMode
                if (symAttColl["SASymHasDspMode"] != null)
                    symAttColl["SASymHasDspMode"].Value = "0";

                //SASymPenColorOn
                if (symAttColl["SASymPenColorOn"] != null)
                    symAttColl["SASymPenColorOn"].Value = "1";


                // Get Pen/Line color from GetSymbols returned
                if (aSym.Shape.get_CellExistsU("LineColor", 0) != 0)
                {
                    short penColor = (short)((Visio.IVCell)aSym.Shape.Cells["LineColor"]).ResultIU;

                    if (symAttColl["SASymPenColorRed"] != null)
                        symAttColl["SASymPenColorRed"].Value = ((Visio.IVColor)((Visio.IVColors)((Visio.IVDocument)aSym.Shape.Document).Colors).get_Item16(penColor)).Red.ToString();

                    if (symAttColl["SASymPenColorGreen"] != null)
                        symAttColl["SASymPenColorGreen"].Value = ((Visio.IVColor)((Visio.IVColors)((Visio.IVDocument)aSym.Shape.Document).Colors).get_Item16(penColor)).Green.ToString();

                    if (symAttColl["SASymPenColorBlue"] != null)
                        symAttColl["SASymPenColorBlue"].Value = ((Visio.IVColor)((Visio.IVColors)((Visio.IVDocument)aSym.Shape.Document).Colors).get_Item16(penColor)).Blue.ToString();

                }

                //SASymFillColorOn
                try
                {
                    short fillColor = -1;
                    if (aSym.Shape.get_CellExistsU("FillForegnd", 0) != 0)
                    {
                        if (((Visio.IVCell)aSym.Shape.Cells["FillPattern"]).ResultIU < 2)
                            fillColor = (short)((Visio.IVCell)aSym.Shape.Cells["FillForegnd"]).ResultIU;
                        else
                            fillColor = (short)((Visio.IVCell)aSym.Shape.Cells["FillBkgnd"]).ResultIU;
                    }
                     
                    if (symAttColl["SASymFillColorRed"] != null && fillColor > -1)
                        symAttColl["SASymFillColorRed"].Value = ((Visio.IVColor)((Visio.IVColors)((Visio.IVDocument)aSym.Shape.Document).Colors).get_Item16(fillColor)).Red.ToString();

                    if (symAttColl["SASymFillColorGreen"] != null && fillColor > -1)
                        symAttColl["SASymFillColorGreen"].Value = ((Visio.IVColor)((Visio.IVColors)((Visio.IVDocument)aSym.Shape.Document).Colors).get_Item16(fillColor)).Green.ToString();

                    if (symAttColl["SASymFillColorBlue"] != null && fillColor > -1)
                        symAttColl["SASymFillColorBlue"].Value = ((Visio.IVColor)((Visio.IVColors)((Visio.IVDocument)aSym.Shape.Document).Colors).get_Item16(fillColor)).Blue.ToString();

                    if (symAttColl["SASymFillColorBlue"].Value == "255" && symAttColl["SASymFillColorGreen"].Value == "255" && symAttColl["SASymFillColorRed"].Value == "255" )
                        isFillColorOn = false;
                }
                catch (Exception) { }
               
                if (isFillColorOn)
                {
                    if (symAttColl["SASymFillColorOn"] != null)
                        symAttColl["SASymFillColorOn"].Value = "1";
                }
                else
                {
                    if (symAttColl["SASymFillColorOn"] != null)
                        symAttColl["SASymFillColorOn"].Value = "0";
                }



                //for Text Label
                if (symAttColl["SASymFontColorOn"] != null)
                    symAttColl["SASymFontColorOn"].Value = "1";

                if (aSym.Shape.get_CellExistsU("Char.Color", 0) != 0)
                {
                    short penColor = (short)((Visio.IVCell)aSym.Shape.Cells["Char.Color"]).ResultIU;

                    if (symAttColl["SASymFontColorRed"] != null)
                        symAttColl["SASymFontColorRed"].Value = ((Visio.IVColor)((Visio.IVColors)((Visio.IVDocument)aSym.Shape.Document).Colors).get_Item16(penColor)).Red.ToString();

                    if (symAttColl["SASymFontColorGreen"] != null)
                        symAttColl["SASymFontColorGreen"].Value = ((Visio.IVColor)((Visio.IVColors)((Visio.IVDocument)aSym.Shape.Document).Colors).get_Item16(penColor)).Green.ToString();

                    if (symAttColl["SASymFontColorBlue"] != null)
                        symAttColl["SASymFontColorBlue"].Value = ((Visio.IVColor)((Visio.IVColors)((Visio.IVDocument)aSym.Shape.Document).Colors).get_Item16(penColor)).Blue.ToString();
 
                }

                //For Connector
                double pageWidth, pageHeight, pageLeft, pageBottom, pageRight, pageTop;
                getPageProperties(aSym.Shape.ContainingPage.PageSheet, out pageWidth, out pageHeight, out pageLeft, out pageBottom, out pageRight, out pageTop);

                if (aSym.saMaster.IsConnector)
                {
                    if (symAttColl["SASymFlags"] != null)
                        symAttColl["SASymFlags"].Value = "0x8001";  //Connector


                    if (symAttColl["SASymStartLocX"] != null)
                    {
                        symAttColl["SASymStartLocX"].Value = ((aSym.ConnectorBeginX - pageLeft) / 0.01).ToString();
                    }

                    if (symAttColl["SASymStartLocY"] != null)
                    {
                        symAttColl["SASymStartLocY"].Value = ((pageHeight - aSym.ConnectorBeginY - pageLeft) / 0.01).ToString();
                    }


                    if (symAttColl["SASymEndLocX"] != null)
                    {
                        symAttColl["SASymEndLocX"].Value = ((aSym.ConnectorEndX - pageLeft) / 0.01).ToString();
                    }

                    if (symAttColl["SASymEndLocY"] != null)
                    {
                        symAttColl["SASymEndLocY"].Value = ((pageHeight - aSym.ConnectorEndY - pageLeft) / 0.01).ToString();
                    }
                    

                    if (aSym.LabelWidth != 0 || aSym.LabelHeight != 0)
                    {
                        if (symAttColl["SASymNameLocX"] != null)
                        {
                            symAttColl["SASymNameLocX"].Value = ((aSym.ConnectorBeginX + aSym.LabelPosX + aSym.LabelWidth * 0.5 - pageLeft) / 0.01).ToString();
                        }
                        if (symAttColl["SASymNameLocY"] != null)
                        {
                            symAttColl["SASymNameLocY"].Value = ((pageHeight - aSym.ConnectorBeginY - aSym.LabelPosY + aSym.LabelHeight * 0.5 - pageLeft) / 0.01).ToString();
                        }
                        
                        if (symAttColl["SASymNameSizeX"] != null && aSym.LabelWidth != 0)
                            symAttColl["SASymNameSizeX"].Value = ((aSym.LabelWidth) / 0.01).ToString();
                        
                        if (symAttColl["SASymNameSizeY"] != null && aSym.LabelHeight != 0)
                            symAttColl["SASymNameSizeY"].Value = (aSym.LabelHeight / 0.01).ToString();
                    }

                    if (symAttColl["SASymDescLocX"] != null)
                    {
                        symAttColl["SASymDescLocX"].Value = ((aSym.ConnectorBeginX + aSym.CommentPosX + aSym.CommentWidth * 0.5 - pageLeft) / 0.01).ToString();
                    }

                    if (symAttColl["SASymDescLocY"] != null)
                    {
                        symAttColl["SASymDescLocY"].Value = ((pageHeight - aSym.ConnectorBeginY - aSym.CommentPosY + aSym.CommentHeight * 0.5 - pageLeft) / 0.01).ToString();
                    }

                   
                    
                    if (symAttColl["SASymZPDesc"] != null)
                        symAttColl["SASymZPDesc"].Value = aSym.Comment;
                }
                else
                {
                    if (symAttColl["SASymLocX"] != null)
                    {
                        symAttColl["SASymLocX"].Value = ((aSym.PinX + aSym.Width - aSym.LocPinX - pageLeft) / 0.01).ToString();
                    }

                    if (symAttColl["SASymLocY"] != null)
                    {
                        symAttColl["SASymLocY"].Value = ((pageHeight - aSym.PinY + aSym.LocPinY - pageLeft) / 0.01).ToString();
                    }
                        
                    
                    if (symAttColl["SASymSizeX"] != null)
                    {
                        symAttColl["SASymSizeX"].Value = (aSym.Width / 0.01).ToString();
                    }


                    if (symAttColl["SASymSizeY"] != null)
                    {
                        symAttColl["SASymSizeY"].Value = (aSym.Height /0.01).ToString();
                    }

                    if (aSym.LabelWidth != 0 || aSym.LabelHeight != 0)
                    {
                        if (symAttColl["SASymNameLocX"] != null)
                        {
                            symAttColl["SASymNameLocX"].Value = ((aSym.PinX + aSym.LabelPosX - aSym.LocPinX + aSym.LabelWidth * 0.5 - pageLeft) / 0.01).ToString();
                        }
                        if (symAttColl["SASymNameLocY"] != null)
                        {
                            symAttColl["SASymNameLocY"].Value = ((pageHeight - aSym.PinY + aSym.LocPinY - aSym.LabelPosY + aSym.LabelHeight * 0.5 - pageLeft) / 0.01).ToString();
                        }
                        if (symAttColl["SASymNameSizeX"] != null && aSym.LabelWidth != 0)
                            symAttColl["SASymNameSizeX"].Value = ((aSym.LabelWidth) / 0.01).ToString();
                          
                        
                        if (symAttColl["SASymNameSizeY"] != null && aSym.LabelHeight != 0)
                            symAttColl["SASymNameSizeY"].Value = (aSym.LabelHeight /0.01).ToString();
                    }



                    if (symAttColl["SASymDescLocX"] != null && aSym.CommentPosX != 0)
                    {
                        symAttColl["SASymDescLocX"].Value = ((aSym.PinX + aSym.CommentPosX - aSym.LocPinX + aSym.CommentWidth * 0.5 - pageLeft) / 0.01).ToString();
                    }
                    

                    if (symAttColl["SASymDescLocY"] != null && aSym.CommentPosY != 0)
                    {
                        symAttColl["SASymDescLocY"].Value = ((pageHeight - aSym.PinY + aSym.LocPinY - aSym.CommentPosY - aSym.CommentHeight * 0.5 - pageLeft) / 0.01).ToString();
                    }
                    

                    if (symAttColl["SASymZPDesc"] != null)
                        symAttColl["SASymZPDesc"].Value = aSym.Comment;
                }



                //Symbol Property:
                if (aSym.TypeIndex > -1)
                {
                    //Eg.SAProperty SAPrpName="Class Object Type" SAPrpValue="&quot;Non-persistent&quot;"
                    XmlDocument PropertyDoc = new XmlDocument();
                    PropertyDoc.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");

                    XmlAttributeCollection propAttColl = PropertyDoc.DocumentElement.Attributes;
                    propAttColl["SAPrpName"].Value = aSym.saMaster.TypeLabel;
                    propAttColl["SAPrpValue"].Value = aSym.TypeValue;

                    XmlNode newChild = Symdoc.ImportNode(PropertyDoc.DocumentElement, true);
                    Symdoc.SelectSingleNode("//SASymbol").AppendChild(newChild);
                }

                if (aSym.SubTypeIndex > -1)
                {
                    //Eg.SAProperty SAPrpName="Class Object Type" SAPrpValue="&quot;Non-persistent&quot;"
                    XmlDocument PropertyDoc = new XmlDocument();
                    PropertyDoc.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");

                    XmlAttributeCollection propAttColl = PropertyDoc.DocumentElement.Attributes;

                    if (aSym.IsSequenceFlow())
                    {
                        propAttColl["SAPrpName"].Value = aSym.saMaster.SubTypeLabel;
                        propAttColl["SAPrpValue"].Value = "\"" + aSym.Definition.InitiatingEventName + "\"";
                    }
                    else
                    {
                        propAttColl["SAPrpName"].Value = aSym.saMaster.SubTypeLabel;
                        propAttColl["SAPrpValue"].Value = GetAttributeValue(aSym.SubTypeValue);
                    }

                    XmlNode newChild = Symdoc.ImportNode(PropertyDoc.DocumentElement, true);
                    Symdoc.SelectSingleNode("//SASymbol").AppendChild(newChild);
                }


                if (aSym.SubTypeIndex1 > -1)
                {
                    //Eg.SAProperty SAPrpName="Class Object Type" SAPrpValue="&quot;Non-persistent&quot;"
                    XmlDocument PropertyDoc = new XmlDocument();
                    PropertyDoc.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");

                    XmlAttributeCollection propAttColl = PropertyDoc.DocumentElement.Attributes;
                    propAttColl["SAPrpName"].Value = aSym.saMaster.SubTypeLabel1;
                    propAttColl["SAPrpValue"].Value = GetAttributeValue(aSym.SubTypeValue1);

                    XmlNode newChild = Symdoc.ImportNode(PropertyDoc.DocumentElement, true);
                    Symdoc.SelectSingleNode("//SASymbol").AppendChild(newChild);
                }


                if (aSym.Shape.get_CellExists("Prop.Sequential", 0) != 0)
                {
                    //Eg.SAProperty SAPrpName="Class Object Type" SAPrpValue="&quot;Non-persistent&quot;"
                    XmlDocument PropertyDoc = new XmlDocument();
                    PropertyDoc.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");

                    XmlAttributeCollection propAttColl = PropertyDoc.DocumentElement.Attributes;
                    //The label is read from the shape because the Visio label may have been renamed

                    propAttColl["SAPrpName"].Value = aSym.Shape.Cells["Prop.Sequential.Label"].get_ResultStr("");
                     
                    if (aSym.Shape.Cells["Prop.Sequential"].get_Result("").ToString() == "1")
                        propAttColl["SAPrpValue"].Value = "T";
                    else
                        propAttColl["SAPrpValue"].Value = "F";


                    XmlNode newChild = Symdoc.ImportNode(PropertyDoc.DocumentElement, true);
                    Symdoc.SelectSingleNode("//SASymbol").AppendChild(newChild);
                }


                

                if(aSym.Description != null && aSym.Description != "")
                {
                    //Eg.SAProperty SAPrpName="Description" SAPrpValue=""
                    XmlDocument PropertyDocDesc = new XmlDocument();
                    PropertyDocDesc.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");

                    XmlAttributeCollection propAttColl = PropertyDocDesc.DocumentElement.Attributes;

                    if (propAttColl["SAPrpName"] != null)
                        propAttColl["SAPrpName"].Value = "Description";
                    if (propAttColl["SAPrpValue"] != null)
                        propAttColl["SAPrpValue"].Value = aSym.Description;


                    XmlNode newChild = Symdoc.ImportNode(PropertyDocDesc.DocumentElement, true);
                    Symdoc.SelectSingleNode("//SASymbol").AppendChild(newChild);
                }

                
                //Relationship between parent and children
                if (aSym.Children.Count != 0)   //Has children??
                {
                    foreach (string childID in aSym.Children)
                    {
                        

                        SASymbol childSym = (SASymbol)_docSink.SASymbols[childID];
                        if (childSym != null)
                        {
                            long childObjId = childSym.Id;

                            XmlDocument RelDoc = new XmlDocument();
                            RelDoc.LoadXml("<SARelation SARelId=\"\" SARelTypeNum=\"\" SARelTypeName=\"\"/>");
                            XmlAttributeCollection relAttColl = RelDoc.DocumentElement.Attributes;

                            //Symbol ObjId
                            if (!_xmlexport)
                            {
                                if (childObjId > 0)
                                {
                                    if (relAttColl["SARelId"] != null)
                                        relAttColl["SARelId"].Value = "_" + childObjId.ToString();
                                }
                                else
                                {
                                    if (relAttColl["SARelId"] != null)
                                        relAttColl["SARelId"].Value = childObjId.ToString();
                                }
                                    
                            }
                            else
                            {
                                // When exporting, ids are always written as negative numbers
                                if (childObjId > 0)  childObjId = childObjId * -1;
                                if (relAttColl["SARelId"] != null)
                                    relAttColl["SARelId"].Value = childObjId.ToString();
                            }

                            //Symbol Minor Type Num
                            if (relAttColl["SARelTypeNum"] != null)
                                relAttColl["SARelTypeNum"].Value = "28";


                            //Symbol Minor Type Name
                            if (relAttColl["SARelTypeName"] != null)
                                relAttColl["SARelTypeName"].Value = "embeds";

                            XmlNode newChild = Symdoc.ImportNode(RelDoc.DocumentElement, true);
                            Symdoc.SelectSingleNode("//SASymbol").AppendChild(newChild);
                        }
                    }
                }
                return Symdoc;
        
            }
            catch (Exception)
            {
                throw;
            }
        }

        private string GetFontFlag(SASymbol aSym)
        {
            int Flag = (int)FontFlag.Plain;

            //From font style to get font Flag
            if (aSym.Shape.get_CellExistsU("Char.Style", 0) != 0)
            {
                string fontStyle = ((Visio.IVCell)aSym.Shape.Cells["Char.Style"]).FormulaU;

                int result = Convert.ToInt32(fontStyle);

                switch(result)
                {
                    case 17: Flag = (int)FontFlag.Italic;
                        break;
                    case 4: Flag = (int)FontFlag.Strikeout;
                        break;
                    case 34: Flag = (int)FontFlag.Subscript;
                        break;
                    case 51: Flag = (int)FontFlag.Superscript;
                        break;
                    case 21: Flag = (int)FontFlag.Underline;
                        break;
                    case 38: Flag = (int)FontFlag.Bold;
                        break;
                    case 55: Flag = (int)FontFlag.BoldAndItalic;
                        break;
                }
            }
            return Utilities.IntToHex(Flag);

        }

        private string GetFontHeight(SASymbol aSym)
        {
            //From font style to get font size
            if (aSym.Shape.get_CellExistsU("Char.Size", 0) != 0)
            {
                //size in points, whatever units the formula uses
                double fontSize = aSym.Shape.Cells["Char.Size"].get_Result("pt");
                return Utilities.IntToHex(Convert.ToInt32(fontSize * 10));

            }
            else
                return "0x64";
        }


        private string GetPenStyle(SASymbol aSym)
        {
            if (aSym.MinorTypeNumber == 12) // Class_Has
            {
                //Override Visio Line Pattern
                return Utilities.IntToHex(16);
            }
            else if (aSym.MinorTypeNumber == 783 || aSym.MinorTypeNumber == 781 || aSym.MinorTypeNumber == 782)
            {
                if (aSym.Shape.get_CellExistsU("LinePattern", 0) != 0)
                {
                    string ptrn = ((Visio.IVCell)aSym.Shape.Cells["LinePattern"]).get_ResultStr("");
                    double pattern = Convert.ToDouble(ptrn);
                    if (pattern == 1)
                        return Utilities.IntToHex(16);
                    else if (pattern > 1 && pattern <= 10)
                        return Utilities.IntToHex(1);
                    else if (pattern > 10 && pattern <= 20)
                        return Utilities.IntToHex(2);
                    else if (pattern > 20 && pattern <= 30)
                        return Utilities.IntToHex(4);
                    else if (pattern > 30 )
                        return Utilities.IntToHex(3);
                    else
                        return Utilities.IntToHex(3);

                }
            }

        

            if (aSym.Shape.get_CellExistsU("LinePattern", 0) != 0)
            {
                string pattern = ((Visio.IVCell)aSym.Shape.Cells["LinePattern"]).FormulaU;
                if(pattern == "1" || pattern == "0" ) 
                    {
                        //Use LineWeight to distinguish
                        if (aSym.Shape.get_CellExistsU("LineWeight", 0) != 0)
                        {
                            double dbPattern = aSym.Shape.Cells["LineWeight"].get_Result("pt");

                            if(dbPattern > 0 && dbPattern <= 1) 
                                return Utilities.IntToHex(16);
                            else if (dbPattern > 1 && dbPattern <= 2) 
                                return Utilities.IntToHex(48);
                            else if (dbPattern > 2 && dbPattern <= 3) 
                                return Utilities.IntToHex(64);
                            else if (dbPattern > 3) 
                                return Utilities.IntToHex(128);
                            else 
                                return Utilities.IntToHex(128);

                        }
                    }
                else
                {
                    switch (pattern)
                    {
                        case "16":
                            return Utilities.IntToHex(1);
                        case "2":
                            return Utilities.IntToHex(2);
                        case "23":
                            return Utilities.IntToHex(4);
                        case "4":
                        case "5":
                        case "7":
                            return Utilities.IntToHex(3);
                        default:
                            return Utilities.IntToHex(3);
                    }
                }
            }

            return Utilities.IntToHex(Utilities.PEN_STYLE_1);
        }

        private bool isNameInsideDiagram(SASymbol aSym)
        {
            if (aSym.MinorTypeNumber == 779 || aSym.MinorTypeNumber == 780 || aSym.MinorTypeNumber == 783 || aSym.MinorTypeNumber == 782 || aSym.MinorTypeNumber == 781)
                return true;

            int hit = aSym.Shape.HitTest(aSym.PinX - aSym.LocPinX + aSym.LabelPosX, aSym.PinY - aSym.LocPinY + aSym.LabelPosY, 0);

            if (hit > 0)
                return true;

            return false;
        }

    }
}

namespace SADesigner
{
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Visio;
using Microsoft.Win32;
using SADesigner.Properties;
using System.Xml;
using System.Xml.XPath;
    /// <summary>
    /// This class represents a Diagram in the Encyclopedia.
    /// </summary>
    public partial class SADiagram : SABase
    {
        #region XML

        XmlDocument FillDiagramInformation(Document aVisDocObj, string aDigName, long aDDiD)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml("<SADiagram SAObjId=\"\" SAObjName=\"\" SAObjMinorTypeName=\"\" SAObjMinorTypeNum=\"\" SAObjMajorTypeNum=\"\" SAObjAuditId=\"\" SAObjUpdateDate=\"\" SAObjUpdateTime=\"\" SAObjFQName=\"\" SADgmBIsHierarchy=\"\" SADgmBBackgroundColorOn=\"0\" SADgmRGBBackgroundColor=\"0x00ffffff\" SADgmWLinePenStyle=\"0x0003\" />");
                XmlAttributeCollection xmlAttrColl = xmldoc.DocumentElement.Attributes;
                xmlAttrColl["SAObjId"].Value = DDiD.ToString();
                xmlAttrColl["SAObjName"].Value = aDigName;
                xmlAttrColl["SAObjMinorTypeName"].Value = "Business Process";
                xmlAttrColl["SAObjMinorTypeNum"].Value = 142.ToString();
                xmlAttrColl["SAObjMajorTypeNum"].Value = "1";
                xmlAttrColl["SAObjUpdateDate"].Value = ((IVDocument)aVisDocObj).TimeEdited.Date.ToString();
                xmlAttrColl["SAObjUpdateTime"].Value = ((IVDocument)aVisDocObj).TimeEdited.TimeOfDay.ToString();
                xmlAttrColl["SAObjFQName"].Value = "Business Process";
                xmlAttrColl["SADgmBIsHierarchy"].Value = "0";
                xmlAttrColl["SADgmBBackgroundColorOn"].Value = "0";
                xmlAttrColl["SADgmRGBBackgroundColor"].Value = "0x00ffffff";
                xmlAttrColl["SADgmWLinePenStyle"].Value = "0x0003";

                XmlDocument xmldocProp = new XmlDocument();
                xmldocProp.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");
                XmlAttributeCollection xmlAttrCollProp = xmldocProp.DocumentElement.Attributes;
                xmlAttrCollProp["SAPrpName"].Value = "Check Connections";
                xmlAttrCollProp["SAPrpValue"].Value = "T";

                XmlNode importNode = xmldoc.ImportNode(xmldocProp.DocumentElement, true);
                xmldoc.SelectSingleNode("//SADiagram").AppendChild(importNode);

                if (!_xmlexport)
                {
                    xmldocProp.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");
                    xmlAttrCollProp = xmldocProp.DocumentElement.Attributes;
                    xmlAttrCollProp["SAPrpName"].Value = "SA VISIO Last Modified By";
                    xmlAttrCollProp["SAPrpValue"].Value = "Visio";

                    importNode = xmldoc.ImportNode(xmldocProp.DocumentElement, true);
                    xmldoc.SelectSingleNode("//SADiagram").AppendChild(importNode);
                }

                return xmldoc;
            }
            catch (Exception )
            {
                throw;
            }
        }

        public bool ConvertToVSD(string aSAXML, Microsoft.Office.Interop.Visio.Application aVisioApp)
        {
            try
            {
                if (aSAXML == null || aSAXML == "" || aSAXML == string.Empty)
                    return false;

                _xmlvisiorouting = false;

                _xmlvisiorouting = Utilities.VisioLineRouting;

                VisioApplication = aVisioApp;

                Documents lVisioAppDocs = aVisioApp.Documents;
                Document lVisioDocObj = null;

                bool splCharsInName = false;
                RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\Elvator\\SAProcessIntegrator");
                string templatePath = registryKey.GetValue("PROCESSINTEGRATOR_HOME", string.Empty).ToString();
                registryKey.Close();

                if (File.Exists(templatePath + Resources.TemplateName))
                {
                    lVisioDocObj = lVisioAppDocs.Add(templatePath + Resources.TemplateName);
                }


                if (lVisioDocObj == null)
                {
                    if (File.Exists(Environment.CurrentDirectory + "\\" + Resources.TemplateName))
                    {
                        lVisioDocObj = lVisioAppDocs.Add(Environment.CurrentDirectory + "\\" + Resources.TemplateName);
                    }
                    else
                    {
                        lVisioDocObj = lVisioAppDocs.Add(Resources.TemplateName);
                    }
                }

                if (lVisioDocObj == null)
                {
                    return false;
                }

                Document lVisioStencilObj = lVisioAppDocs[Resources.StencilName];
                _containerHash = new Hashtable();
                _symbolHash = new Hashtable();
                _connectorArray = new ArrayList();
                _subContainerHash = new Hashtable();
                _droppedSymHash = new Hashtable();
                _symbolsequencenum = new Hashtable();
                _attachedDefinitionInfo = new Hashtable();
                // Hookup event handlers to the newly opened document.
                if (AppEventSink.myDocSinkHash.ContainsKey(lVisioDocObj) == false)
                {
                    DocSink = new DocEventSink(aVisioApp, this);
                    DocSink.saApplication = _SAApplication;
                    DocSink.Document = (Document)lVisioDocObj;

                    AppEventSink.myDocSinkHash.Add((Document)lVisioDocObj, DocSink);
                    DocSink.DocAddAdvise();
                }
                else
                {
                    DocSink = (DocEventSink)AppEventSink.myDocSinkHash[lVisioDocObj];
                }

                _symbolsequencenum = _docSink.SymbolSequenceNum;

                DocSink.IsOpenedFromSA = true;
                DocSink.IsXMLReadOperation = true;

                XmlDocument aSAXmlDoc = new XmlDocument();
                aSAXmlDoc.XmlResolver = null;
                aSAXmlDoc.LoadXml(aSAXML);

                XmlNode diaNode = aSAXmlDoc.SelectSingleNode("//SADiagram");

                string diaName = string.Empty;
                if (diaNode.Attributes["SAObjName"] != null)
                    diaName = diaNode.Attributes["SAObjName"].Value.ToString();

                string sDDiD = string.Empty;
                if (diaNode.Attributes["SAObjId"] != null)
                    sDDiD = diaNode.Attributes["SAObjId"].Value.ToString();
                if (sDDiD.StartsWith("_"))
                    DDiD = Convert.ToInt32(sDDiD.Split('_')[1]);
                else
                    DDiD = Convert.ToInt32(sDDiD);

                // For retriving diagram properties
                setPageFromProperties();

                XmlNodeList symNodes1 = aSAXmlDoc.SelectNodes("//SADiagram/SAProperty");
                foreach (XmlNode node1 in symNodes1)
                {
                    string sName1 = string.Empty;
                    if (node1.Attributes["SAPrpName"] != null)
                        sName1 = node1.Attributes["SAPrpName"].Value;

                    if (!_xmlimport && sName1 == "SA VISIO Last Modified By")
                    {
                        string sVal1 = string.Empty;
                        if (node1.Attributes["SAPrpValue"] != null)
                            sVal1 = node1.Attributes["SAPrpValue"].Value;

                        if (sVal1.Length > 0 && sVal1 == "SA")
                        {
                            MessageBox.Show("Diagram was last modified in System Architect. Any changes might affect the System Architect user when they edit the diagram.", "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }

                TreeView tv123 = new TreeView();
                Hashtable nonconnectorSymHash = new Hashtable();

                //first go through the nodes and find all the connectors and write them into their own collection.
                //this is done becuase when the connectors are being dropped, since the other nodes are not dropped
                //we can not connect the symbols, soo we need drop all the symbols first, then go thru the list of
                //connectors again and drop them.
                XmlNodeList symNodes = aSAXmlDoc.SelectNodes("//SASymbol");
                foreach (XmlNode symnode in symNodes)
                {
                    XmlAttributeCollection symAttrColl = symnode.Attributes;
                    string objid = string.Empty;
                    objid = symnode.Attributes["SAObjId"].Value;

                    SAMaster mast = (SAMaster)_docSink.SAMasters[Convert.ToInt64(symAttrColl["SAObjMinorTypeNum"].Value)];
                    if (mast != null)
                    {
                        if (mast.IsConnector == true)
                        {
                            this._connectorArray.Add(symnode);
                        }
                        else
                        {
                            TreeNode tn = tv123.Nodes.Add(objid, objid);
                            tn.Tag = symnode;
                            nonconnectorSymHash.Add(objid, symnode);
                        }
                    }
                }

                int maxlevel = 0;
                XmlNodeList symChildNodes = aSAXmlDoc.SelectNodes("//SASymbol//SARelation[@SARelTypeName='embeds']");
                foreach (XmlNode node in symChildNodes)
                {
                    string sConnectorObjId = string.Empty;
                    if (node.Attributes["SARelId"] != null)
                        sConnectorObjId = node.Attributes["SARelId"].Value;
                    string sParentObjId = string.Empty;
                    if (node.ParentNode.Attributes["SAObjId"] != null)
                        sParentObjId = node.ParentNode.Attributes["SAObjId"].Value;
                    TreeNode[] symBaseFoundNodes = tv123.Nodes.Find(sConnectorObjId, true);
                    TreeNode[] symBaseFoundNodes1 = tv123.Nodes.Find(sParentObjId, true);
                    if (symBaseFoundNodes1.Length > 0 && symBaseFoundNodes.Length > 0)
                    {
                        tv123.Nodes.Remove(symBaseFoundNodes[0]);
                        symBaseFoundNodes1[0].Nodes.Add(symBaseFoundNodes[0]);
                    }

                }

                foreach (TreeNode tn in tv123.Nodes)
                {
                    int nDep = 0;
                    getTreeDepth(tn, ref nDep);
                    if (nDep > maxlevel)
                    {
                        maxlevel = nDep;
                    }

                }

                IDictionaryEnumerator ide = nonconnectorSymHash.GetEnumerator();

                for (int lCounter = 0; lCounter <= maxlevel; lCounter++)
                {
                    //iterate thru the hashtable
                    
                    ide.Reset();
                    while (ide.MoveNext())
                    {
                        DictionaryEntry myder = (DictionaryEntry)ide.Current;

                        string lName = (string)myder.Key;

                        TreeNode[] foundNodes = tv123.Nodes.Find(lName, true);
                        if (foundNodes[0].Level == lCounter)
                        {
                            XmlNode symnode = (XmlNode)foundNodes[0].Tag;
                            XmlAttributeCollection symAttrColl = symnode.Attributes;

                            SASymbol lNewSymbol = null;

                            _docSink.IsMidXMLReadOperation = true;

                            lNewSymbol = HandleShapeDrop(symnode, lVisioDocObj, lVisioStencilObj);
                            lNewSymbol.SetShapeFromProperties();

                            _droppedSymHash.Add(lName, lNewSymbol);
                            _docSink.SASymbols.Add(lNewSymbol.Guid, lNewSymbol);
                            _docSink.IsMidXMLReadOperation = false;
                        }
                    }
                }

                foreach (XmlNode symnode in _connectorArray)
                {
                    SASymbol startsym = null, endsym = null, ConnSym = null;
                    string lDescription = null;
                    XmlNodeList connChildNodes = symnode.ChildNodes;
                    foreach (XmlNode node in connChildNodes)
                    {
                        if (node.Name == "SAProperty" && node.Attributes["SAPrpName"].Value == "Description")
                        {
                            if (node.Attributes["SAPrpValue"] != null)
                                lDescription = node.Attributes["SAPrpValue"].Value;
                        }

                        if (node.Name == "SAProperty" && node.Attributes["SAPrpName"].Value == "Initiating Event")
                        {
                            DefinitionAttachedSymbolInfo defsyminfo = new DefinitionAttachedSymbolInfo();
                            if (node.Attributes["SAPrpValue"] != null)
                                defsyminfo.definitionname = node.Attributes["SAPrpValue"].Value;
                            if (node.Attributes["SAPrpEditDefMinorType"] != null)
                                defsyminfo.definitiontype = node.Attributes["SAPrpEditDefMinorType"].Value;
                            if (_attachedDefinitionInfo != null && defsyminfo.definitionname != null && defsyminfo.definitiontype != null)
                                _attachedDefinitionInfo.Add(symnode.Attributes["SAObjId"].Value, defsyminfo);
                        }

                        if (node.Name == "SARelation" && node.Attributes["SARelTypeNum"] != null && node.Attributes["SARelTypeNum"].Value == "7" && node.Attributes["SARelId"] != null)//7 = Start Card
                        {
                            startsym = (SASymbol)_droppedSymHash[node.Attributes["SARelId"].Value];
                        }

                        if (node.Name == "SARelation" && node.Attributes["SARelTypeNum"] != null && node.Attributes["SARelTypeNum"].Value == "9" && node.Attributes["SARelId"] != null)//9 = End Card
                        {
                            endsym = (SASymbol)_droppedSymHash[node.Attributes["SARelId"].Value];
                        }
                    }

                    _docSink.IsMidXMLReadOperation = true;

                    ConnSym = HandleShapeDrop(symnode, lVisioDocObj, lVisioStencilObj);
                    if (lDescription != null)
                    {
                        ConnSym.Description = lDescription;
                    }
                    ConnSym.SetShapeFromProperties();
                    string sObjId = symnode.Attributes["SAObjId"].Value;
                    _droppedSymHash.Add(sObjId, ConnSym);
                    _docSink.SASymbols.Add(ConnSym.Guid, ConnSym);
                    _docSink.IsMidXMLReadOperation = false;

                    HandleConnectDroppedShape(ConnSym, startsym, endsym);
                }

                if (!_xmlimport)
                {
                    ArrayList definitions = _servicewrapper.GetFilterDefForMinorType("*", 602);
                    foreach (DictionaryEntry symentry in _attachedDefinitionInfo)
                    {
                        DefinitionAttachedSymbolInfo defsyminfo = (DefinitionAttachedSymbolInfo)symentry.Value;
                        foreach (SAObjectInfo def in definitions)
                        {
                            string[] definitionarraysplit = defsyminfo.definitionname.Split('"');
                            int myind = 0;
                            if (definitionarraysplit.GetUpperBound(0) == 0)
                                myind = 0;
                            else
                                myind = 1;
                            if (def.Name.CompareTo(definitionarraysplit[myind]) == 0)
                            {
                                string error = null;
                                string defxml = _servicewrapper.GetDefinitionXMLFromSA(def.DDID, ref error);
                                if (error == null && defxml != null)
                                {
                                    XmlDocument xmlDoc = new XmlDocument();
                                    xmlDoc.XmlResolver = null;
                                    xmlDoc.LoadXml(defxml);
                                    XmlNode stereoTypeNode = xmlDoc.SelectSingleNode("//SAProperty[@SAPrpName='Stereotype']");
                                    string key = symentry.Key.ToString();
                                    SASymbol shapeToBeEdited = (SASymbol)_droppedSymHash[key];
                                    if (shapeToBeEdited == null)
                                    {
                                        if (key.StartsWith("_"))
                                        {
                                            key = key.Split('_')[1];
                                        }

                                        shapeToBeEdited = (SASymbol)_droppedSymHash[key];
                                        if (shapeToBeEdited != null)
                                        {
                                            shapeToBeEdited.Definition.InitiatingEventName = definitionarraysplit[myind];
                                            if (stereoTypeNode != null && stereoTypeNode.Attributes["SAPrpValue"] != null)
                                                shapeToBeEdited.Definition.Stereotype = stereoTypeNode.Attributes["SAPrpValue"].Value;
                                        }
                                    }
                                    else
                                    {
                                        if (shapeToBeEdited.Definition != null)
                                        {
                                            shapeToBeEdited.Definition.InitiatingEventName = definitionarraysplit[myind];
                                            if (stereoTypeNode != null && stereoTypeNode.Attributes["SAPrpValue"] != null)
                                                shapeToBeEdited.Definition.Stereotype = stereoTypeNode.Attributes["SAPrpValue"].Value;
                                        }
                                    }
                                    if (shapeToBeEdited.Definition == null)
                                        break;
                                    shapeToBeEdited.Definition.SetPropertiesFromDefinition();
                                    break;
                                }
                            }
                        }
                    }
                }

                string sVSDFile = null, xmlFile = null;
                string message = null;
                splCharsInName = Utilities.CheckSplCharsInDiagName(diaName);
                if (splCharsInName)
                {
                    if (!_xmlimport)
                        message = "The diagram cannot be opened for editing since there are special characters in the diagram name";
                    else
                        message = "The diagram has been imported successfully. " +
                                  "But there are special characters in the diagram name, and hence the file has not been saved. " +
                                  "You can save the file from the Visio menu.";

                    MessageBox.Show(message, "SA Process Integrator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (!_xmlimport)
                {
                    if (_encyclopedia == null)
                    {
                        sVSDFile = _folderManager.createFilePath(diaName + ".vsd", 142L, "Unassigned Encyclopedia", _SAApplication.Server);
                        xmlFile = _folderManager.createFilePath(diaName + ".xml", 142L, "Unassigned Encyclopedia", _SAApplication.Server);
                    }
                    else
                    {
                        sVSDFile = _folderManager.createFilePath(diaName + ".vsd", 142L, _encyclopedia.EncyclopediaName, _SAApplication.Server);
                        xmlFile = _folderManager.createFilePath(diaName + ".xml", 142L, _encyclopedia.EncyclopediaName, _SAApplication.Server);
                    }

                    aSAXmlDoc.Save(xmlFile);
                }
                else
                {
                    string lxmlpath = System.IO.Path.GetDirectoryName(_xmlimpexpfile);
                    sVSDFile = lxmlpath + "\\" + diaName + ".vsd";
                }


                lVisioDocObj.SaveAsEx(sVSDFile, (short)VisOpenSaveArgs.visSaveAsWS);

                _docSink.SymbolSequenceNum = _symbolsequencenum;

                DocSink.IsXMLReadOperation = false;

                return true;
            }
            catch (Exception ) 
            {
                throw;
            }
        }

        /// <summary>
        /// retrieves the information from SA, when given the definition name, minortype and the DDID.
        /// This function is called when we need to pull the definition stereotype information from SA.
        /// </summary>
        /// <param name="DefName"></param>
        /// <param name="DefMinorType"></param>
        /// <param name="DDID"></param>
        /// <param name="DefStereotype"></param>
        /// <param name="error"></param>
        public void GetDefinitionInfoFromSA(string DefName, int DefMinorType, ref long DDID, ref string DefStereotype, ref string error)
        {
            if (_servicewrapper == null)
                return;
            if (!_servicewrapper.IsSARunning())
                return;
            if (DDID <= 0)
            {
                if (_encyclopedia == null)
                    return;
                System.Collections.ArrayList definitions = _encyclopedia.GetFilteredDefinitions("*", DefMinorType);
                if (definitions != null)
                {
                    foreach (SAObjectInfo info in definitions)
                    {
                        if (info.Name == DefName)
                        {
                            DDID = info.DDID;
                            break;
                        }
                    }
                }
            }
            {
                string defxml = _servicewrapper.GetDefinitionXMLFromSA(DDID, ref error);
                if (error == null && defxml != null)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(defxml);
                    XmlNode stereoTypeNode = xmlDoc.SelectSingleNode("//SAProperty[@SAPrpName='Stereotype']");
                    if (stereoTypeNode != null && stereoTypeNode.Attributes["SAPrpValue"] != null)
                    {
                        DefStereotype = stereoTypeNode.Attributes["SAPrpValue"].Value;
                    }
                    else
                    {
                        DefStereotype = "none";
                    }
                }
            }
        }

        public int getTreeDepth(TreeNode tv, ref int currentDepth)
        {
            if (tv.Nodes.Count == 0)
                return currentDepth;
            else
            {
                int max = 0;
                int index1 = currentDepth + 1;
                foreach (TreeNode tnc in tv.Nodes)
                {
                    max = getTreeDepth(tnc, ref index1);
                    if (currentDepth < max)
                        currentDepth = max;
                }
                return max;
            }
        }

        XmlNode findSymbolParent(string aSymbolObjID)
        {
            IDictionaryEnumerator conidenum = _containerHash.GetEnumerator();
            while (conidenum.MoveNext())
            {
                DictionaryEntry myder = (DictionaryEntry)conidenum.Current;

                XmlNodeList myarrlist = ((XmlNode)myder.Value).ChildNodes;
                foreach (XmlNode node1 in myarrlist)
                {
                    if (node1.Name == "SARelation" && node1.Attributes["SARelTypeNum"] != null && node1.Attributes["SARelTypeNum"].Value == "28" && node1.Attributes["SARelId"] != null && node1.Attributes["SARelId"].Value == aSymbolObjID)
                    {
                        return (XmlNode)myder.Value;
                    }
                }
            }

            IDictionaryEnumerator subidenum = _subContainerHash.GetEnumerator();
            while (subidenum.MoveNext())
            {
                DictionaryEntry myder = (DictionaryEntry)subidenum.Current;

                XmlNodeList myarrlist = ((XmlNode)myder.Value).ChildNodes;
                foreach (XmlNode node1 in myarrlist)
                {
                    if (node1.Name == "SARelation" && node1.Attributes["SARelTypeNum"] != null && node1.Attributes["SARelTypeNum"].Value == "28" && node1.Attributes["SARelId"] != null && node1.Attributes["SARelId"].Value == aSymbolObjID)
                    {
                        return (XmlNode)myder.Value;
                    }
                }
            }
            return null;
        }

        private SASymbol HandleConnectorDropped(XmlNode aSymNode, SASymbol aStartSym, SASymbol anEndShape,
            Document aVisioDocObj, Document aVisioStencilObj)
        {
            //symbol type is connector
            SAMaster itemMaster = (SAMaster)_docSink.SAMasters[Convert.ToInt64(aSymNode.Attributes["SAObjMinorTypeNum"].Value)];
            Master symMaster = itemMaster.Master;
            XmlAttributeCollection symAttrColl = aSymNode.Attributes;
            XPathNavigator fnav = null;
            fnav = aSymNode.CreateNavigator();

            Pages lVisioPages = aVisioDocObj.Pages;
            Page activePage = lVisioPages[1];
            double pageWidth, pageHeight, pageLMargin, pageBMargin, pageRMargin, pageTMargin;
            getPageProperties(activePage.PageSheet, out pageWidth, out pageHeight, out pageLMargin, out pageBMargin, out pageRMargin, out pageTMargin);

            SASymbol newShape = new SASymbol(_SAApplication, this);
            newShape.DocSink = (DocEventSink)AppEventSink.myDocSinkHash[aVisioDocObj];
            newShape.saMaster = itemMaster;

            if (symAttrColl["SASymSizeX"] != null)
                newShape.Width = ConvertPixalToInch(symAttrColl["SASymSizeX"].Value);
            if (symAttrColl["SASymSizeY"] != null)
                newShape.Height = ConvertPixalToInch(symAttrColl["SASymSizeY"].Value);

            newShape.PinX = ConvertPixalToInch(symAttrColl["SASymLocX"].Value) - newShape.Width + (pageLMargin) + (itemMaster.LocPinX / ((itemMaster.Width) / newShape.Width));
            newShape.PinY = (pageHeight) - (pageTMargin) - ConvertPixalToInch(symAttrColl["SASymLocY"].Value) + newShape.Height - ((itemMaster.Height - itemMaster.LocPinY) / ((itemMaster.Height) / (newShape.Height)));

            Shape lNewShape = (Shape)activePage.Drop(symMaster, newShape.PinX, newShape.PinY);
            newShape.Shape = lNewShape;

            newShape.Name = fnav.GetAttribute("SAObjName", string.Empty);

            string id = fnav.GetAttribute("SAObjId", string.Empty);
            if (id.StartsWith("_"))
                newShape.Id = Convert.ToInt32(id.Split('_')[1]);
            else
                newShape.Id = Convert.ToInt32(id);

            id = fnav.GetAttribute("SASymIdDef", string.Empty);
            string stringDefId = string.Empty;
            if (id.StartsWith("_"))
                stringDefId = id.Split('_')[1];
            else
                stringDefId = id;

            if (stringDefId != string.Empty)
            {
                newShape.DefinitionId = Convert.ToInt32(stringDefId);
            }

            if (newShape != null && newShape.Shape.get_CellExistsU("User.SAObjId", 0) != 0 && id != newShape.Shape.get_Cells("User.SAObjId").get_ResultStr(""))
            {
                newShape.Shape.get_Cells("User.SASymDefId").FormulaU = stringDefId;
            }

            for (int i = 0; i < itemMaster.TypeList.Length; i++)
            {
                if (itemMaster.TypeList[i] == itemMaster.Name)
                {
                    itemMaster.TypeIndex = i;
                    itemMaster.MinorTypeName = itemMaster.Name;
                    break;
                }
            }

            newShape.Comment = fnav.GetAttribute("SASymZPDesc", string.Empty);
            try
            {
                if (newShape.Comment.Length > 0)
                {
                    if (fnav.GetAttribute("SASymDescLocX", string.Empty) != "0" || fnav.GetAttribute("SASymDescLocY", string.Empty) != "0")
                    {
                        newShape.CommentPosX = ConvertPixalToInch(fnav.GetAttribute("SASymDescLocX", string.Empty)) - ConvertPixalToInch(fnav.GetAttribute("SASymLocX", string.Empty)) + (ConvertPixalToInch(fnav.GetAttribute("SASymSizeX", string.Empty)) / 2);
                        newShape.CommentPosY = ConvertPixalToInch(fnav.GetAttribute("SASymDescLocY", string.Empty)) - ConvertPixalToInch(fnav.GetAttribute("SASymLocY", string.Empty)) - (ConvertPixalToInch(fnav.GetAttribute("SASymSizeY", string.Empty)) / 2);
                    }
                }
            }
            catch (Exception ) { }    //exc doesnt affect visio operation

            Cell celBeginX = newShape.Shape.get_Cells("BeginX");
            Cell celEndX = newShape.Shape.get_Cells("EndX");

            Cell celPinX = aStartSym.Shape.get_Cells("PinX");
            Cell celPinY = anEndShape.Shape.get_Cells("PinY");

            celBeginX.GlueTo(celPinX);
            celEndX.GlueTo(celPinY);

            //calculation of hash value
            try
            {
                Int64 iType = newShape.MinorTypeNumber;
                long lNum = FindSequenceNumber(iType, newShape.Name);
                if (lNum != -1)
                {
                    long lNum1 = lNum + 1;

                    if (_symbolsequencenum.Contains(iType))
                    {
                        long sNum = (long)(_symbolsequencenum[iType]);
                        if (lNum1 > sNum)
                        {
                            _symbolsequencenum[iType] = lNum1;
                        }
                    }
                }
            }
            catch (Exception ) { }    //exc doesnt affect vsd creation

            return newShape;
        }

        private double GetConnectorRelativePos(double adjsymbolloc, double adjsymbolsize, double connectorloc)
        {
            double connrelval = 0;
            if (connectorloc >= adjsymbolloc - adjsymbolsize)
                connrelval = (connectorloc - (adjsymbolloc - adjsymbolsize)) / adjsymbolsize;
            else
                connrelval = 0;
            if (connrelval < 0)
                connrelval *= (-1);
            return connrelval;
        }

        /// <summary>
        /// Determines how connector glue to their connected symbols
        /// </summary>
        /// <param name="cnctrSymbol"></param>
        /// <param name="startSym"></param>
        /// <param name="endSym"></param>
        public void HandleConnectDroppedShape(SASymbol cnctrSymbol, SASymbol startSym, SASymbol endSym)
        {
            try
            {
                if ((cnctrSymbol == null) || (startSym == null) || (endSym == null))
                    return;

                if (!_xmlvisiorouting)
                {
                    double strelx = 0.0, strely = 0.0, endrelx = 0.0, endrely = 0.0;
                    Cell celBeginX = cnctrSymbol.Shape.get_Cells("BeginX");
                    Cell celEndX = cnctrSymbol.Shape.get_Cells("EndX");
                    strelx = GetConnectorRelativePos(startSym.SAXMLLocPinX, startSym.SAXMLSizeX, cnctrSymbol.SAXMLConnectorStartLocX);
                    strely = 1 - (GetConnectorRelativePos(startSym.SAXMLLocPinY, startSym.SAXMLSizeY, cnctrSymbol.SAXMLConnectorStartLocY));
                    endrelx = GetConnectorRelativePos(endSym.SAXMLLocPinX, endSym.SAXMLSizeX, cnctrSymbol.SAXMLConnectorEndLocX);
                    endrely = 1 - (GetConnectorRelativePos(endSym.SAXMLLocPinY, endSym.SAXMLSizeY, cnctrSymbol.SAXMLConnectorEndLocY));
                    celBeginX.GlueToPos(startSym.Shape, strelx, strely);
                    celEndX.GlueToPos(endSym.Shape, endrelx, endrely);
                }
                else
                {
                    Cell celBeginX = cnctrSymbol.Shape.get_Cells("BeginX");
                    Cell celEndX = cnctrSymbol.Shape.get_Cells("EndX");

                    Cell celPinX = startSym.Shape.get_Cells("PinX");
                    Cell celPinY = endSym.Shape.get_Cells("PinY");

                    celBeginX.GlueTo(celPinX);
                    celEndX.GlueTo(celPinY);
                }
            }
            catch (Exception ) { }    //exc doesnt affect vsd creation
        }
        #endregion #XML
    }
}

namespace SADesigner
{
#region  Imports

using System;
using Microsoft.Office.Interop.Visio;
using System.Windows.Forms;
using System.Xml;

#endregion
	/// <summary>
	/// This classes is used to create a new diagram.  It will also parse out a sadiagram XML document and create a 
	/// diagram based on its contents.  THe diagram is made up of symbols.  So this creates symbols, and then sets
	/// the properties of the shape based on values set in the SA XML Document.
	/// 
	/// The symbols on the diagram are represented by the SASymbol.cs class.
	/// </summary>
	public partial class SADiagram:SABase
	{

        private SASymbol HandleShapeDrop(System.Xml.XmlNode aSymNode, Document aVisioDocObj, Document aVisioStencilObj)
        {
            SASymbol tempSym = null;
            try
            {   
                SAMaster saMaster = (SAMaster)_docSink.SAMasters[System.Convert.ToInt64(aSymNode.Attributes["SAObjMinorTypeNum"].Value)];
                Master aMasterObj = saMaster.Master;

                XmlAttributeCollection n = aSymNode.Attributes;
                Pages objPages = aVisioDocObj.Pages;
                Page objPage = objPages[1];
                double pagewidth, pageheight, lmargin, bmargin, rmargin, tmargin;
                getPageProperties(objPage.PageSheet, out pagewidth, out pageheight, out lmargin, out bmargin, out rmargin, out tmargin);


                double width=0, height=0, PinX=0, PinY=0;
                if (n["SASymSizeX"] != null)
                {
                    width = ConvertPixalToInch(n["SASymSizeX"].Value);
                }
                if (n["SASymSizeY"] != null)
                {
                    height = ConvertPixalToInch(n["SASymSizeY"].Value);
                }
                if (n["SASymLocX"] != null)
                {
                    PinX = ConvertPixalToInch(n["SASymLocX"].Value) - width + lmargin + saMaster.LocPinX / saMaster.Width * width;
                }
                if (n["SASymLocY"] != null)
                {
                    PinY = pageheight - lmargin - ConvertPixalToInch(n["SASymLocY"].Value) + height - (saMaster.Height - saMaster.LocPinY) / saMaster.Height * height;
                }


                Shape sDropShape = objPage.Drop(aMasterObj, PinX, PinY);

                tempSym = new SASymbol(_SAApplication, this);
                tempSym.DocSink = _docSink;

                tempSym.saMaster = saMaster;

                tempSym.MinorTypeNumber = saMaster.MinorTypeNumber;
                if (n["SASymSizeX"] != null)
                {
                    tempSym.Width = ConvertPixalToInch(n["SASymSizeX"].Value);
                }
                if (n["SASymSizeY"] != null)
                {
                    tempSym.Height = ConvertPixalToInch(n["SASymSizeY"].Value);
                }
                if (n["SASymLocX"] != null)
                {
                    tempSym.PinX = ConvertPixalToInch(n["SASymLocX"].Value) - tempSym.Width + lmargin + saMaster.LocPinX / saMaster.Width * tempSym.Width;
                }
                if (n["SASymLocY"] != null)
                {
                    tempSym.PinY = pageheight - lmargin - ConvertPixalToInch(n["SASymLocY"].Value) + tempSym.Height - (saMaster.Height - saMaster.LocPinY) / saMaster.Height * tempSym.Height;
                }

                if (!saMaster.IsConnector)
                {
                    tempSym.LocPinX = tempSym.Width * (saMaster.LocPinX / saMaster.Width);
                    tempSym.LocPinY = tempSym.Height * (saMaster.LocPinY / saMaster.Height);
                }
                else  //for connector shapes, set the begin and end 
                {
                    long minortype = System.Convert.ToInt64(aSymNode.Attributes["SAObjMinorTypeNum"].Value);

                    tempSym.LocPinX = tempSym.Width * 0.5;
                    tempSym.LocPinY = tempSym.Height * 0.5;
                    
                    XmlNode beginlocNode = aSymNode.SelectSingleNode("SALocation[@SALocType='1']");
                    if (beginlocNode != null)  //if they contian begin and end.
                    {
                        tempSym.ConnectorBeginX = ConvertPixalToInch(beginlocNode.Attributes["SALocX"].Value) - tempSym.Width + lmargin;
                        tempSym.ConnectorBeginY = pageheight - lmargin - ConvertPixalToInch(beginlocNode.Attributes["SALocY"].Value);
                    } 
                    XmlNode endlocNode = aSymNode.SelectSingleNode("SALocation[@SALocType='0']");
                    if ( endlocNode != null)
                    {
                        tempSym.ConnectorEndX = ConvertPixalToInch(endlocNode.Attributes["SALocX"].Value) - tempSym.Width + lmargin;
                        tempSym.ConnectorEndY = pageheight - lmargin - ConvertPixalToInch(endlocNode.Attributes["SALocY"].Value);
                    }
                    switch (minortype)
                    {
                        case 782L:
                            tempSym.TypeIndex = 1;
                            break;
                        case 781L:
                            tempSym.TypeIndex = 0;
                            break;
                        case 783L:
                            tempSym.TypeIndex = 2;
                            break;
                    }
                }

                tempSym.Shape = sDropShape;

                string id = n["SAObjId"].Value;
                if (id.StartsWith("_"))
                {
                    tempSym.Id = System.Convert.ToInt32(id.Split('_')[1]);
                }
                else
                {
                    tempSym.Id = System.Convert.ToInt32(id);
                }


                string defn = null;
                if (n["SASymIdDef"] != null) // v6.2 attribute
                    defn = n["SASymIdDef"].Value;

                if (defn != null && !_xmlimport)
                {
                    string defidstr;
                    if (defn.StartsWith("_"))
                        defidstr = defn.Split('_')[1];
                    else
                        defidstr = defn;

                    tempSym.DefinitionId = System.Convert.ToInt32(defidstr);


                    // create a new definition, since one does not res already.
                    SADefinition definition = new SADefinition(_docSink);
                    definition.Shape = tempSym.Shape;
                    definition.Id = tempSym.DefinitionId;
                    if (n["SAObjName"] != null) 
                        definition.Name = n["SAObjName"].Value;

                    if (n["SAObjMajorTypeNum"] != null) 
                        definition.MajorTypeNumber = System.Convert.ToInt64(n["SAObjMajorTypeNum"].Value);
                    if (n["SAObjMajorTypeName"] != null) 
                        definition.MajorTypeName = n["SAObjMajorTypeName"].Value;
                    if (n["SAObjMinorTypeName"] != null) 
                        definition.MinorTypeName = n["SAObjMinorTypeName"].Value;

                    if (n["SAObjFQName"] != null) 
                        definition.FQName = n["SAObjFQName"].Value;
                    if (n["SAObjAuditId"] != null) 
                        definition.AuditId = n["SAObjAuditId"].Value;
                    if (n["SAObjUpdateTime"] != null) 
                        definition.UpdateTime = n["SAObjUpdateTime"].Value;
                    if (n["SAObjUpdateDate"] != null) 
                        definition.UpdateDate = n["SAObjUpdateDate"].Value;

                    // we set the definition 
                    if (!_docSink.SADefSymbols.ContainsKey(definition.Id))
                    {
                        _docSink.SADefSymbols.Add(definition.Id, definition);
                    }
                    
                    tempSym.Definition = definition;

                    
                    //get the additional definition properties from the SA Server
                    if (tempSym.DefinitionId > 1 && _servicewrapper != null)
                    {
                        string rxml = "";
                        string defxml = _servicewrapper.GetDefinitionXMLFromSA(tempSym.DefinitionId, ref rxml);
                        // check for errors
                        if (string.IsNullOrEmpty(rxml) && !string.IsNullOrEmpty(defxml))
                        {
                            try
                            {
                                System.Xml.XmlDocument defdoc = new XmlDocument();
                                defdoc.LoadXml(defxml);

                                System.Xml.XmlNode descnode = defdoc.SelectSingleNode("//SAProperty[@SAPrpName='Description']");
                                if (descnode != null && descnode.Attributes["SAPrpValue"] != null)
                                {
                                    tempSym.Description = descnode.Attributes["SAPrpValue"].Value;
                                }
                            }
                            catch { }

                        }
                    }

                    
                   
                }
                else if (_xmlimport) // import defintions
                {
                    SADefinition definition = new SADefinition(_docSink);
                    definition.Shape = tempSym.Shape;

                    string name = n["SAObjName"].Value;
                    
                    // the name is split at its double quotes into an XPath concat(), so any name matches as written
                    string identifier = "//Classes/Class/SADefinition[@SAObjName=concat(\"" + name.Replace("\"", "\",'\"',\"") + "\",\"\")]";

                    XmlNode symdefn = aSymNode.OwnerDocument.SelectSingleNode(identifier);
                    if (symdefn != null)
                    {
                        long minortypenumber = System.Convert.ToInt64(symdefn.Attributes["SAObjMinorTypeNum"].Value);

                        switch (minortypenumber)
                        {
                            case 601L://Gateway
                                HandleGatewayDrop(symdefn, tempSym);
                                break;
                            case 603L://Proces
                                HandleProcessDrop(symdefn, tempSym);
                                break;

                            case 602L://Event
                                HandleEventDrop(symdefn, tempSym);
                                break;

                            case 610L: //Pool
                                HandlePool(symdefn, tempSym);
                                break;

                            case 778L: //Data Object
                                HandleDataObject(symdefn, tempSym);
                                break;

                            case 1L:
                            case 6L:
                            case 604L:
                            case 607L:
                            case 608L:
                            case 609L:
                            case 801L:
                                HandleSymbolDescription(symdefn, tempSym);
                                break;
                        }
                    }

                }



                #region get the label name and type position offsets

                if (n["SAObjName"] != null) 
                    tempSym.Name = n["SAObjName"].Value;
                if (n["SASymZPDesc"] != null) 
                    tempSym.Comment = n["SASymZPDesc"].Value;

                //set the index of the type value.
                // the TypeIndex cennot be set for Sequence flows. They are hardcoded to an index of 2.
                if (saMaster.TypeList != null && sDropShape.get_CellExistsU(saMaster.TypeIndexCell, 0) != 0)
                {
                    XmlNode nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + saMaster.TypeLabel + "']");
                    // try to find one without the type prefix
                    if (nodetype == null)
                        nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + saMaster.DefinitionTypeName + " " + saMaster.TypeLabel + "']");

                    // set the type from the node found.
                    if (nodetype != null)
                    {
                        string typevalue = nodetype.Attributes["SAPrpValue"].Value;
                        for (int i = 0; i < saMaster.TypeList.Length; i++)
                        {
                            if (saMaster.TypeList[i].ToLower() == typevalue.ToLower())
                            {
                                tempSym.TypeIndex = i;
                                break;
                            }
                        }
                    }

                    // if the connector type index is not set, but the definition type name matches an item in the list, then set that
                    if (saMaster.IsConnector)
                    {
                        for (int i = 0; i < saMaster.TypeList.Length; i++)
                        {
                            if (saMaster.DefinitionTypeName != null && saMaster.TypeList[i].ToLower() == saMaster.DefinitionTypeName.ToLower())
                            {
                                tempSym.TypeIndex = i;
                                break;
                            }
                        }
                    }

                }

                // Trigger Index
                if (saMaster.SubTypeList != null && sDropShape.get_CellExistsU(saMaster.SubTypeIndexCell, 0) != 0)
                {

                    XmlNode nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + saMaster.SubTypeLabel + "']");

                    // try to find one without the type prefix
                    if (nodetype == null)
                        nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + saMaster.DefinitionTypeName + " " + saMaster.SubTypeLabel + "']");

                    if (nodetype != null)
                    {

                        string typevalue = string.Empty;
                        if (nodetype.Attributes["SAPrpValue"] != null)
                        {
                            typevalue = nodetype.Attributes["SAPrpValue"].Value;
                        }

                        for (int i = 0; i < saMaster.SubTypeList.Length; i++)
                        {
                            if (saMaster.SubTypeList[i].ToLower() == typevalue.ToLower() ||
                                (typevalue.ToLower() == "t" && saMaster.SubTypeList[i].ToLower() == "true"))
                            {
                                tempSym.SubTypeIndex = i;
                                break;
                            }
                        }
                    }
                }

                // Mechanism Index
                if (saMaster.SubTypeList1 != null && sDropShape.get_CellExistsU(saMaster.SubTypeIndexCell1, 0) != 0)
                {
                    XmlNode nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + saMaster.SubTypeLabel1 + "']");

                    // try to find one without the type prefix
                    if (nodetype == null)
                        nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + saMaster.DefinitionTypeName + " " + saMaster.SubTypeLabel1 + "']");

                    if (nodetype != null)
                    {

                        string typevalue = string.Empty;
                        if (nodetype.Attributes["SAPrpValue"] != null)
                        {
                            typevalue = nodetype.Attributes["SAPrpValue"].Value;
                        }

                        for (int i = 0; i < saMaster.SubTypeList1.Length; i++)
                        {
                            if (saMaster.SubTypeList1[i].ToLower() == typevalue.ToLower())
                            {
                                tempSym.SubTypeIndex1 = i;
                                break;
                            }
                        }
                    }
                }

                // Sequential/Concurrent - store in the index 
                if (sDropShape.get_CellExists("Prop.Sequential",0) != 0)
                {
                    string proplabel = sDropShape.Cells["Prop.Sequential.Label"].get_ResultStr("");
                    XmlNode nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + proplabel + "']");
                    // probably no need to test this again above, but just to make sure.
                    if (nodetype == null)
                        nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + saMaster.DefinitionTypeName + " " + proplabel + "']");

                    if (nodetype != null)
                    {
                        string typevalue = string.Empty;
                        if (nodetype.Attributes["SAPrpValue"] != null)
                        {
                            typevalue = nodetype.Attributes["SAPrpValue"].Value;
                            if(typevalue == "T" || typevalue == "t" || typevalue == "True" || typevalue == "1")
                            {
                                sDropShape.Cells["Prop.Sequential"].ResultIU = 1;
                                tempSym.SubTypeIndex2 = 1;
                            }
                            else
                            {
                                sDropShape.Cells["Prop.Sequential"].ResultIU = 0;
                                tempSym.SubTypeIndex2 = 0;
                            }
                        }
                    }
                }


                if (n["SAObjName"] != null) 
                    tempSym.Name = n["SAObjName"].Value;
                if (n["SASymZPDesc"] != null) 
                    tempSym.Comment = n["SASymZPDesc"].Value;

                string sFillString;
                if (n["SASymFillColorRed"] != null ||
                    n["SASymFillColorGreen"] != null ||
                    n["SASymFillColorBlue"] != null)
                {
                    sFillString = "RGB(" + (n["SASymFillColorRed"] != null ? n["SASymFillColorRed"].Value.ToString() : "0")
                                              + "," + (n["SASymFillColorGreen"] != null ? n["SASymFillColorGreen"].Value.ToString() : "0")
                                              + "," + (n["SASymFillColorBlue"] != null ? n["SASymFillColorBlue"].Value.ToString() : "0") + ")";
                }
                else
                {
                    sFillString = "";
                }

                tempSym.FillColor = sFillString;
                if (n["SASymNameSizeX"] != null) 
                    tempSym.LabelWidth = ConvertPixalToInch(n["SASymNameSizeX"].Value);
                if (n["SASymNameSizeY"] != null) 
                    tempSym.LabelHeight = ConvertPixalToInch(n["SASymNameSizeY"].Value);
                if (n["SASymDescSizeX"] != null)
                {
                    string val = n["SASymDescSizeX"].Value;
                    if (val != "")
                        tempSym.CommentWidth = ConvertPixalToInch(n["SASymDescSizeX"].Value);
                }
                if (n["SASymDescSizeY"] != null)
                {
                    string val = n["SASymDescSizeY"].Value;
                    if (val != "")
                        tempSym.CommentHeight = ConvertPixalToInch(n["SASymDescSizeY"].Value);
                }
                if (!saMaster.IsConnector)
                {

                    // find out if the label name should be inside the symbol or not
                    if (tempSym.Name != null)
                    {
                        if (n["SASymTextFlags"] != null && n["SASymTextFlags"].Value != "0x082a")
                        {
                            tempSym.IsLabelInsideShape = false;

                            tempSym.LabelPosX = ConvertPixalToInch(n["SASymNameLocX"].Value) + tempSym.LocPinX - tempSym.PinX - tempSym.LabelWidth * 0.5 + lmargin;
                            tempSym.LabelPosY = ConvertPixalToInch(n["SASymLocY"].Value) - ConvertPixalToInch(n["SASymNameLocY"].Value) + tempSym.LabelHeight * 0.5;
                        }
                        else
                        {
                            tempSym.IsLabelInsideShape = true;
                        }
                    }

                    if (tempSym.Comment != null)
                    {
                        try
                        {

                            if (n["SASymDescLocX"].Value != "0" || n["SASymDescLocY"].Value != "0")
                            {
                                if (tempSym.Comment.Length > 0)
                                {
                                    tempSym.CommentPosX = ConvertPixalToInch(n["SASymDescLocX"].Value) - tempSym.PinX + tempSym.LocPinX - tempSym.CommentWidth * 0.5 + lmargin;
                                    tempSym.CommentPosY = pageheight - tempSym.PinY + tempSym.LocPinY - tempSym.CommentHeight * 0.5 - lmargin - ConvertPixalToInch(n["SASymDescLocY"].Value);
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            //Dont do anything, just skip description position
                        }
                    }
                }
                else  //connector shapes
                {

                    if (tempSym.Name != null)
                    {
                        tempSym.LabelPosX = ConvertPixalToInch(n["SASymNameLocX"].Value) + tempSym.LocPinX - tempSym.PinX - tempSym.LabelWidth * 0.5 + lmargin;
                        tempSym.LabelPosY = ConvertPixalToInch(n["SASymLocY"].Value) - ConvertPixalToInch(n["SASymNameLocY"].Value) + tempSym.LabelHeight * 0.5;
                    }
                    
                    if (tempSym.Comment != null)
                    {
                        try
                        {

                            if (n["SASymDescLocX"].Value != "0" || n["SASymDescLocY"].Value != "0")
                            {
                                if (tempSym.Comment.Length > 0)
                                {
                                    tempSym.CommentPosX = ConvertPixalToInch(n["SASymDescLocX"].Value) - tempSym.PinX + tempSym.LocPinX - tempSym.CommentWidth * 0.5 + lmargin;
                                    tempSym.CommentPosY = pageheight - tempSym.PinY + tempSym.LocPinY - tempSym.CommentHeight * 0.5 - lmargin - ConvertPixalToInch(n["SASymDescLocY"].Value);
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                            //Dont do anything, just skip description position
                        }
                    }
                    

                }

                #endregion

                // set the sequence number
                try
                {
                    long mnum = tempSym.saMaster.MinorTypeNumber;
                    // only add to sequence if it's expecting a sequence number.

                    if (tempSym.Name != null)
                    {
                        long num = FindSequenceNumber(mnum, tempSym.Name);
                        if (num != -1)
                        {
                            long nextnum = num + 1;
                            if (_symbolsequencenum.Contains(mnum))
                            {
                                long expectednum = (long)_symbolsequencenum[mnum];
                                // if we found a number greater than our expected number,
                                // we then assume it's been changed by the user, and there
                                // we use it, and set our expected number to the next one,
                                // so if the flow has more lower numbers we skip them.
                                if (nextnum > expectednum)
                                {
                                    _symbolsequencenum[mnum] = nextnum;
                                }

                                

                            }
                        }
                    }
                    // we have different values here, because we have to perform
                    // calculations below on the xml values as real double values
                    // then OffSetAllSymbol() will convert the xml values to Visio inch values.
                    if (!_xmlvisiorouting)
                    {
                        if (!saMaster.IsConnector)
                        {
                            tempSym.SAXMLLocPinX = GetDoubleValue(n["SASymLocX"].Value);
                            tempSym.SAXMLLocPinY = GetDoubleValue(n["SASymLocY"].Value);
                            tempSym.SAXMLSizeX = GetDoubleValue(n["SASymSizeX"].Value);
                            tempSym.SAXMLSizeY = GetDoubleValue(n["SASymSizeY"].Value);
                        }
                        else
                        {
                            tempSym.SAXMLConnectorEndLocX = GetDoubleValue(n["SASymEndLocX"].Value);
                            tempSym.SAXMLConnectorEndLocY = GetDoubleValue(n["SASymEndLocY"].Value);
                            tempSym.SAXMLConnectorStartLocX = GetDoubleValue(n["SASymStartLocX"].Value);
                            tempSym.SAXMLConnectorStartLocY = GetDoubleValue(n["SASymStartLocY"].Value);

                        }
                    }
                }
                catch (System.Exception)
                {
                    // dont ruin the diagram, just don't change these values
                }

            }
            catch (System.Exception)
            {
                
            }

            return tempSym;
        }

        /// <summary>
        /// used to convert SA XML values to double values, returning 0 when the value cannot be converted.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double GetDoubleValue(string value)
        {
            double retvalue = 0;
            try
            {
                retvalue = System.Convert.ToDouble(value);
            }
            catch { }
            return retvalue;
        }

        private SASymbol HandleTextDrop(System.Xml.XmlNode aSymNode, string aMasterName, Document aVisioDocObj, Document aVisioStencilObj)
        {
            Master aMasterObj = aVisioStencilObj.Masters[aMasterName];

            XmlAttributeCollection n = aSymNode.Attributes;

            Pages objPages = aVisioDocObj.Pages;
            Page objPage = objPages[1];

            double pagewidth, pageheight, lmargin, bmargin, rmargin, tmargin;
            getPageProperties(objPage.PageSheet, out pagewidth, out pageheight, out lmargin, out bmargin, out rmargin, out tmargin);


            SASymbol tempSym = new SASymbol(_SAApplication, this); ;

            tempSym.PinX = ConvertPixalToInch(n["SASymLocX"].Value);
            tempSym.PinY = pageheight - ConvertPixalToInch(n["SASymLocY"].Value);

            Shape sDropShape = objPage.Drop(aMasterObj, tempSym.PinX, tempSym.PinY);

            tempSym.DocSink = (DocEventSink)AppEventSink.myDocSinkHash[aVisioDocObj];

            tempSym.Shape = sDropShape;

            tempSym.Width = ConvertPixalToInch(n["SASymSizeX"].Value);
            tempSym.Height = ConvertPixalToInch(n["SASymSizeY"].Value);

            try
            {
                if (n["SASymDescLocX"].Value != "0" || n["SASymDescLocY"].Value != "0")
                {
                    tempSym.Comment = n["SASymZPDesc"].Value;
                }
            }
            catch (System.Exception)
            {
                //Dont do anything, just skip comment display
            }
            return tempSym;
        }


        public SASymbol HandleProcessDrop(System.Xml.XmlNode aSymNode, SASymbol aTempSym)
        {
            XmlNodeList Childnodes = aSymNode.ChildNodes;
            foreach (XmlNode childnode in Childnodes)
            {
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Description")
                {
                   aTempSym.Description = childnode.Attributes["SAPrpValue"].Value;
                }
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Is Execution Sequential?"
                    && aTempSym.Shape != null && aTempSym.Shape.get_CellExists("Prop.Sequential",0) != 0)
                {
                    if (childnode.Attributes["SAPrpValue"].Value == "T")
                    {
                        aTempSym.Shape.Cells["Prop.Sequential"].ResultIU = 1;
                    }
                    else
                    {
                        aTempSym.Shape.Cells["Prop.Sequential"].ResultIU = 0;
                    }
                }

                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Task Type")
                {
                    //subType is Process_Task_Type
                    switch (childnode.Attributes["SAPrpValue"].Value.ToLower())
                    {
                        case ("none"):
                            aTempSym.SubTypeIndex1 = 0;
                            break;
                        case ("user"):
                            aTempSym.SubTypeIndex1 = 1;
                            break;
                        case ("service"):
                            aTempSym.SubTypeIndex1 = 2;
                            break;
                        case ("send"):
                            aTempSym.SubTypeIndex1 = 3;
                            break;
                        case ("receive"):
                            aTempSym.SubTypeIndex1 = 4;
                            break;
                        case ("script"):
                            aTempSym.SubTypeIndex1 = 5;
                            break;
                        case ("abstract"):
                            aTempSym.SubTypeIndex1 = 6;
                            break;
                        case ("manual"):
                            aTempSym.SubTypeIndex1 = 7;
                            break;
                        case ("reference"):
                            aTempSym.SubTypeIndex1 = 8;
                            break;
                        case ("business rule"):
                            aTempSym.SubTypeIndex1 = 9;
                            break;
                        default:
                            aTempSym.SubTypeIndex1 = 0;
                            break;
                    }
                }
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Process Stereotype")
                {
                    switch (childnode.Attributes["SAPrpValue"].Value.ToLower())
                    {
                        case ("none"):
                            aTempSym.TypeIndex = 0;
                            break;
                        case ("compensation"):
                            aTempSym.TypeIndex = 1;
                            break;
                        case ("process"):
                            aTempSym.TypeIndex = 2;
                            break;
                        case ("transaction"):
                            aTempSym.TypeIndex = 3;
                            break;
                    }
                }
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Process Character")
                {
                    //subType is Process_Character
                    switch (childnode.Attributes["SAPrpValue"].Value.ToLower())
                    {
                        case ("iterative"):
                            aTempSym.SubTypeIndex = 0;
                            break;
                        case ("neither iterative nor parallel"):
                            aTempSym.SubTypeIndex = 1;
                            break;
                        case ("parallel"):
                            aTempSym.SubTypeIndex = 2;
                            break;
                    }
                }
            }
            return aTempSym;
        }

        public SASymbol HandleSymbolDescription(System.Xml.XmlNode aSymNode, SASymbol aTempSym)
        {
            XmlNodeList Childnodes = aSymNode.ChildNodes;
            foreach (XmlNode childnode in Childnodes)
            {
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Description")
                {
                    aTempSym.Description = childnode.Attributes["SAPrpValue"].Value;
                }

            }
            return aTempSym;

        }

        public SASymbol HandleDataObject(System.Xml.XmlNode aSymNode, SASymbol aTempSym)
        {
            XmlNodeList Childnodes = aSymNode.ChildNodes;
            foreach (XmlNode childnode in Childnodes)
            {
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Description")
                {
                    aTempSym.Description = childnode.Attributes["SAPrpValue"].Value;
                }
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Data Stereotype")
                {
                    switch (childnode.Attributes["SAPrpValue"].Value.ToLower())
                    {
                        case ("datainput"):
                            aTempSym.SubTypeIndex = 0;
                            break;
                        case ("dataoutput"):
                            aTempSym.SubTypeIndex = 1;
                            break;
                        case ("none"):
                            aTempSym.SubTypeIndex = 2;
                            break;
                    }
                }
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Collection"
                    && aTempSym.Shape != null && aTempSym.Shape.get_CellExists("Prop.Collection",0) != 0)
                {
                    if (childnode.Attributes["SAPrpValue"].Value == "T" || childnode.Attributes["SAPrpValue"].Value == "True" ||
                    childnode.Attributes["SAPrpValue"].Value == "1")
                    {
                        Microsoft.Office.Interop.Visio.Shape visioShape =
                                              (Microsoft.Office.Interop.Visio.Shape)(aTempSym.Shape);
                        visioShape.Cells["Prop.Collection"].ResultIU = 1;
                    }
                    else
                    {
                        Microsoft.Office.Interop.Visio.Shape visioShape =
                                              (Microsoft.Office.Interop.Visio.Shape)(aTempSym.Shape);
                        visioShape.Cells["Prop.Collection"].ResultIU = 0;
                    }
                }

            }
            return aTempSym;

        }

        public SASymbol HandlePool(System.Xml.XmlNode aSymNode, SASymbol aTempSym)
        {
            XmlNodeList Childnodes = aSymNode.ChildNodes;
            foreach (XmlNode childnode in Childnodes)
            {
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Description")
                {
                    aTempSym.Description = childnode.Attributes["SAPrpValue"].Value;
                }
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Collection"
                    && aTempSym.Shape != null && aTempSym.Shape.get_CellExists("Prop.Collection",0) != 0)
                {
                    if (childnode.Attributes["SAPrpValue"].Value == "T" || childnode.Attributes["SAPrpValue"].Value == "True" ||
                        childnode.Attributes["SAPrpValue"].Value == "1")
                    {
                        Microsoft.Office.Interop.Visio.Shape visioShape =
                                              (Microsoft.Office.Interop.Visio.Shape)(aTempSym.Shape);
                        visioShape.Cells["Prop.Collection"].ResultIU = 1;
                    }
                    else
                    {
                        Microsoft.Office.Interop.Visio.Shape visioShape =
                                              (Microsoft.Office.Interop.Visio.Shape)(aTempSym.Shape);
                        visioShape.Cells["Prop.Collection"].ResultIU = 0;
                    }
                }

            }
            return aTempSym;

        }

	}
}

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
            var localChildNodes = aSymNode.ChildNodes;
            foreach (XmlNode localChildNode in localChildNodes)
            {
                if (localChildNode.Name == "SAProperty"
                    && localChildNode.Attributes["SAPrpName"].Value == "Description")
                {
                    aTempSym.Description = localChildNode.Attributes["SAPrpValue"].Value;
                }

                if (localChildNode.Name == "SAProperty"
                    && localChildNode.Attributes["SAPrpName"].Value == "Trigger Behavior")
                {
                    switch (localChildNode.Attributes["SAPrpValue"].Value.ToLower())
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

                if (localChildNode.Name == "SAProperty"
                    && localChildNode.Attributes["SAPrpName"].Value == "Stereotype")
                {
                    // Analysis disable once UnusedVariable
                    string[] typeList = aTempSym.saMaster.TypeList;

                    switch (localChildNode.Attributes["SAPrpValue"].Value)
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
            var localChildNodes = aSymNode.ChildNodes;
            foreach (XmlNode localChildNode in localChildNodes)
            {
                if (localChildNode.Name == "SAProperty"
                    && localChildNode.Attributes["SAPrpName"].Value == "Description")
                {
                    aTempSym.Description = localChildNode.Attributes["SAPrpValue"].Value;
                }

                if (localChildNode.Name == "SAProperty"
                    && localChildNode.Attributes["SAPrpName"].Value == "Stereotype")
                {
                    // Analysis disable once UnusedVariable
                    string[] typeList = aTempSym.saMaster.TypeList;
                    switch (localChildNode.Attributes["SAPrpValue"].Value)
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
            double localConvertPixalToInch = 0;
            if (aCoordinate != "")
            {
                localConvertPixalToInch = Convert.ToDouble(aCoordinate) * 0.010000;
            }

            return localConvertPixalToInch;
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

                    switch (lstPoolSym.Count)
                    {
                        case 0:

                            break;
                        case 1:
                            _visioApplication.EventsEnabled = 0;
                            var soleSym = lstPoolSym[0];
                            if (aSymParent.Shape.CellExists["Height", (short)VisExistsFlags.visExistsAnywhere] != 0
                                && !aSymParent.Shape.Cells["Height"].FormulaU.Contains("GUARD")
                                && soleSym.Shape.CellExists["Height", (short)VisExistsFlags.visExistsAnywhere] != 0)
                            {
                                var hgt1 = soleSym.Shape.Cells["Height"].get_Result("");
                                aSymParent.SetShapeProperty("Height", hgt1.ToString(), true, true);
                                soleSym.SetShapeProperty("Height", soleSym.Shape.Cells["Height"].get_Result("").ToString(), true, true);
                            }

                            if (soleSym.Shape.CellExists["PinY", (short)VisExistsFlags.visExistsAnywhere] != 0)
                            {
                                soleSym.SetShapeProperty("PinY", aSymParent.Shape.NameID + "!PinY", true, true);
                            }

                            break;
                        default:
                            _visioApplication.EventsEnabled = 0;
                            var minusStr = string.Empty;
                            foreach (var iSA in lstPoolSym)
                            {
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

        private SASymbol RepositionOnSymbolAdd(SASymbol aSymIn, SASymbol aSymParent)
        {
            _visioApplication = aSymIn.Shape.Application;
            var lEventsEnabled = _visioApplication.EventsEnabled;
            var totalHeigth = 0.0;
            var ppoolHgt = 0.0;
            if (_docSink == null)
            {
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
                        aSymParentPool = (SASymbol)DocSink.SASymbols[aSymParent.ParentGuid];
                    }
                    else
                    {
                        aSymParentPool = aSymParent;
                    }

                    // Get all Lanes in Pool, if they exist, and calulate the length of the
                    // the parent Pool and position the lane in the Pool accordingly
                    var lstTaskinPool = new List<SASymbol>();
                    foreach (string iSymKey in aSymParentPool.Children)
                    {
                        var iSASym = (SASymbol)DocSink.SASymbols[iSymKey];
                        if (iSASym != null
                            && iSASym.MinorTypeNumber == (long)Utilities.SATypeNumbers.Lane)
                        {
                            lstTaskinPool.Add(iSASym);
                        }

                        if (aSymIn.Guid == iSymKey)
                        {
                            // Dont add this symbol which has already been added.
                            return aSymParentPool;
                        }
                    }

                    if (lstTaskinPool.Count == 0)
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

                        foreach (var iSymTask in lstTaskinPool)
                        {
                            if (lstTaskinPool.Count == 1)
                            {
                                if (!iSymTask.Shape.Cells["Height"].FormulaU.Contains("GUARD"))
                                {
                                    // Analysis disable once UnusedVariable
                                    var ltHeight = iSymTask.Shape.Cells["Height"].get_Result("");
                                    // Analysis disable once UnusedVariable
                                    var symInHeight = aSymIn.Height;
                                }
                            }

                            if (!iSymTask.Shape.Cells["PinY"].FormulaU.Contains("GUARD"))
                            {
                                heightAbovepinY = heightAbovepinY + iSymTask.Shape.Cells["Height"].get_Result("");
                            }
                        }

                        if (!aSymIn.Shape.Cells["PinY"].FormulaU.Contains("GUARD"))
                        {
                            aSymIn.SetShapeProperty(
                                "PinY",
                                aSymParentPool.Shape.NameID + "!PinY" + " - "
                                + (heightAbovepinY).ToString(),
                                true,
                                true);
                        }

                        aSymIn.ParentGuid = aSymParentPool.Guid;

                        aSymParentPool.AddChild(aSymIn.Guid);
                    }
                }

                // Adding a Pool you have to reposition the symbols below it
                if (aSymIn != null && aSymParent != null && aSymIn.MinorTypeNumber == (long)Utilities.SATypeNumbers.Pool)
                {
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
                                var newPinY = pinY - height - OffSetMagicNumber;
                                aSymIn.SetShapeProperty("PinY", newPinY.ToString(), true, true);
                                foreach (Shape iShape in _visioApplication.ActivePage.Shapes)
                                {
                                    var uniqueIDstr = iShape.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                                    var aSASymbol1 = (SASymbol)_docSink.SASymbols[uniqueIDstr];
                                    if (aSASymbol1 == null)
                                    {
                                        continue;
                                    }
                                    var pinY1 = aSASymbol1.Shape.Cells["PinY"].get_Result("");
                                    var pinY2 = aSymIn.Shape.Cells["PinY"].get_Result("");
                                    if (pinY1 <= pinY2 && aSASymbol1.Guid != aSymIn.Guid)
                                    {
                                        RepositionOnSymbolAdd(aSymIn, aSASymbol1);
                                    }
                                }
                            }
                        }
                    }
                }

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

                    var childSymKeys = new List<string>(parentPool.Children);
                    foreach (var iSymKey in childSymKeys)
                    {
                        var aSymChild = (SASymbol)DocSink.SASymbols[iSymKey];
                        totHeight = totHeight + aSymChild.Height;
                    }

                    if (totHeight != parentPool.Height)
                    {
                        parentPool.SetShapeProperty("Height", totHeight.ToString(), true, true);
                        aSymParent = parentPool;
                    }
                }

                RepositionSymbolsBeyondOrigin(aSymParent, reposition);

                return resizedSymbol;
            }
            finally
            {
                _visioApplication.EventsEnabled = lEventsEnabled;
            }
        }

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
                    var localChildren = new List<string>(aSymParent.Children);
                    foreach (var iChildStr in localChildren)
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
			if(aSymIn == null || aSymParent == null)
				return null;

			SASymbol aSymPool = null;
			
			_visioApplication = aSymIn.Shape.Application;
			try
			{
				if(aSymIn.MinorTypeNumber == ST_Constants.ST_Lane)
				{
					if(aSymParent.MinorTypeNumber != ST_Constants.ST_Pool)
						aSymPool = (SASymbol)_docSink.SASymbols[aSymParent.ParentGuid];
					else
						aSymPool = aSymParent;
					//do the yOrderingForLanes for lanes
					Hashtable lanes = doYOrderingForLanes(aSymPool);
					int dictlength = lanes.Count;
					int lanelength = aSymPool.Children.Count;
					double heightdiff = 0;
					double maxYOfY = 0;
					double maxY = 0;
					//calculate the difference in height which will be added to the pool
					if(aSymIn.Shape.CellExistsU["Height", 0] != 0)
					{
						dictlength = lanes.Count;
						maxY = aSymIn.Shape.Cells["Height"].Result[""];
						heightdiff = maxY - aSymIn.Height;
					}
					if(aSymIn.Shape.CellExistsU["Height", 0] != 0)
					{
						maxYOfY = aSymIn.Shape.Cells["PinY"].Result[""];
					}
					int i = 0;
					foreach (DictionaryEntry de in lanes) 
					{
						if( aSymIn.Guid == ((SASymbol)de.Value).Guid )
						{
							i = (int)de.Key;
							break;
						}
					}

					if(heightdiff == 0)
					{
						double y = 0;
						bool bDecreasingY = false;
						bool bSameID = false;

						bool bAllLanesinPool = AllLanesSelectedinPoolSymbolMoved(aSymIn);
						if(bAllLanesinPool)
						{
							return aSymPool;
						}

						if(aSymIn.Shape.CellExistsU["PinY", 0] != 0)
						{
							y = aSymIn.Shape.Cells["PinY"].Result[""];
						}
						if(y > aSymIn.PinY)
							bDecreasingY = true;
						else
							bDecreasingY = false;
						for(int d = 1; d<=lanes.Count; d++)
						{
							if (   (y > ((SASymbol)lanes[d]).PinY )  ||
								   (d == lanes.Count && y > aSymPool.PinY - aSymPool.Height)    )
							{
								//change PinY of all symbols now
								_visioApplication.EventsEnabled = 0;
								if(bDecreasingY)
								{
									double j = 0;
									for(int k = 1; k < d; k++)
									{
										j += ((SASymbol)lanes[k]).Height;
									}
									double i1 = j + aSymIn.Height;
									for(int l = d; l < lanes.Count; l++)
									{
										if(l != i)
										{
											if(aSymIn.Shape.CellExistsU["PinY", 0] != 0)
											{	
												((SASymbol)lanes[l]).Shape.Cells["PinY"].FormulaU = aSymPool.Shape.NameID + "!PinY-" + i1;
												((SASymbol)lanes[l]).PinY = ((SASymbol)lanes[l]).Shape.Cells["PinY"].Result[""];
												i1 += ((SASymbol)lanes[l]).Height;
											}
										}
									}
									if(aSymIn.Shape.CellExistsU["PinY", 0] != 0)
									{	
										aSymIn.Shape.Cells["PinY"].FormulaU = aSymPool.Shape.NameID + "!PinY-" + j ;
										aSymIn.PinY	= aSymIn.Shape.Cells["PinY"].Result[""];
									}
									bSameID = true;
								}
								else
								{
									y = 0;
									for(int h = 1; h <= lanes.Count; h++)
									{
										if(h != i)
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
						if(maxYOfY != aSymIn.PinY )
							bIncreasingY = true;
						else if( maxYOfY - maxY != aSymIn.PinY - aSymIn.Height)
							bIncreasingY = false;
						else
							bIncreasingY = true;
						int bIY = 1;
						if(!bIncreasingY)
							bIY *= -1;

						_visioApplication.EventsEnabled = 0;
						aSymPool.SetPropertiesFromShape();
						if((bIncreasingY && i == 1) || (!bIncreasingY && i == lanes.Count))
						{
							double poolheight = 0;
							double allY = 0;
							double i2 = 0;
							for(int j = 1; j < i; j++)
							{
								SASymbol j1 = (SASymbol)lanes[j];
								j1.Height = j1.Shape.Cells["Height"].Result[""];
								allY += j1.Height;
							}
							foreach (DictionaryEntry de in lanes) 
							{
								double d = ((SASymbol)de.Value).Shape.Cells["Height"].ResultIU;
								poolheight += d;
							}
							if( (aSymIn.Height != aSymIn.Shape.Cells["Height"].ResultIU ) && (aSymIn.Shape.Cells["Height"].ResultIU >= findMinLaneHight(aSymIn)))
							{
								if(bIncreasingY)
								{
									aSymIn.Height = aSymIn.Shape.Cells["Height"].ResultIU;
									i2 = aSymIn.Height;
									for(int k = 1; k <= lanes.Count; k++)
									{
										if(k != i)
										{
											if(aSymIn.Shape.CellExistsU["PinY", 0] != 0)
											{	
												((SASymbol)lanes[k]).Shape.Cells["PinY"].FormulaU = aSymPool.Shape.NameID + "!PinY-" + i2;
												((SASymbol)lanes[k]).PinY = ((SASymbol)lanes[k]).Shape.Cells["PinY"].Result[""];
												i2 += ((SASymbol)lanes[k]).Height;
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
							double maxY1 = aSymIn.Shape.Cells["Height"].Result[""];
							aSymIn.SetShapeProperty("Height", maxY1.ToString(), true, true);
							aSymIn.SetShapeProperty("PinY", aSymPool.Shape.NameID + "!PinY-" + allY, true, true);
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

						curMinY = aSymIn.Shape.Cells["PinY"].Result[""];
						height = aSymIn.Shape.Cells["Height"].Result[""];
						previousMinY = ((SASymbol)lanes[i-bIY]).Shape.Cells["PinY"].Result[""];
						previousHeight = ((SASymbol)lanes[i-bIY]).Shape.Cells["Height"].Result[""];
						previousMinY -= previousHeight;

						if (bIncreasingY && 
							previousMinY <= curMinY 
							|| 
							(!bIncreasingY && (previousMinY >= curMinY - height ))
							||
							(((height - heightdiff) < findMinLaneHight(aSymIn)) 
							 ||
							((previousHeight - heightdiff) < findMinLaneHight((SASymbol)lanes[i-bIY]))))
						{
							//scenario4 : PinY changes to be smaller than PinY of the previous symbol 
							//or less than minimum height +Height. Lane must not be shrinked more than the minimum height 
							double j1 = 0;
							for(int m = 1; m < i; m++)
							{
								SASymbol aLane = (SASymbol)lanes[m];
								aLane.Height = aLane.Shape.Cells["Height"].Result[""];
								j1 += aLane.Height;
							}
							aSymIn.SetShapeProperty("Height", height.ToString() , true, true);
							for(int m = i; m <= lanes.Count; m++)
							{
								SASymbol i2 = (SASymbol)lanes[m];
								i2.SetShapeProperty("PinY", aSymPool.Shape.NameID + "!PinY-" + j1, true, true);
								j1 += i2.Height;
							}
							return aSymPool;
						}
						SASymbol i3 = (SASymbol)lanes[i-bIY];
						if(i3.Shape.Cells["Height"].FormulaU.Contains("GUARD") == false)
						{
							double j1 = i3.Shape.Cells["Height"].Result[""];
							j1 -= heightdiff;
							if(_docSink.canEmbed(i3.Shape) == true)
							{
								i3.SetShapeProperty("Height", j1.ToString() , true, true);
							}
						}
						if(aSymIn.Shape.Cells["Height"].FormulaU.Contains("GUARD") == false)
						{
							aSymIn.Height = aSymIn.Shape.Cells["Height"].Result[""];
						}

						double k1 = 0;
						double m1 = 0;
						for(int m = 1; m <= i; m++)
						{
							SASymbol n = (SASymbol)lanes[m];
							n.Height = n.Shape.Cells["Height"].Result[""];
							m1 += n.Height;
							if(m != i)
								k1 += n.Height;
						}
						if(aSymIn.Shape.Cells["PinY"].FormulaU.Contains("GUARD") == false)
						{
							string s = aSymPool.Shape.NameID + "!PinY-"+k1;
							aSymIn.Shape.Cells["PinY"].FormulaU = s;
							aSymIn.PinY	= aSymIn.Shape.Cells["PinY"].Result[""];
						}
						if( !bIncreasingY && aSymIn.Shape.Cells["PinY"].FormulaU.Contains("GUARD") == false)
						{
							string s = aSymPool.Shape.NameID + "!PinY-"+m1;
							i3.Shape.Cells["PinY"].FormulaU = s;
							i3.PinY	= i3.Shape.Cells["PinY"].Result[""];
						}
					}
				}
			}
			catch(Exception)
			{
			}
			return aSymPool;
		}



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

		private double findMinLaneHight(SASymbol aSymIn)
		{
			double minlanesize = 1.2;

			return minlanesize;
		}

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
							list.Add(lane.PinY + (idx * 0.0000001), lane); //a sure method to also get the same pinY sorted in
							idx++;
						}
					}
				}
				//sort symbol list into hashtable
				idx = 1;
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

		public void InitialiseSequenceNumber(Hashtable _symbolseqnum)
		{
			long value = 1;
			if (_symbolseqnum != null)
			{
				_symbolseqnum.Add(ST_Constants.ST_DataObject,value);
				_symbolseqnum.Add(ST_Constants.ST_Event,value);
				_symbolseqnum.Add(ST_Constants.ST_Gateway,value);
				_symbolseqnum.Add(ST_Constants.ST_Group,value);
				_symbolseqnum.Add(ST_Constants.ST_Lane,value);
				_symbolseqnum.Add(ST_Constants.ST_MessageFlow,value);
				_symbolseqnum.Add(ST_Constants.ST_Pool,value);
				_symbolseqnum.Add(ST_Constants.ST_Process,value);
				_symbolseqnum.Add(ST_Constants.SA_Rectangle,value);
				_symbolseqnum.Add(ST_Constants.ST_SequenceFlow,value);
				_symbolseqnum.Add(ST_Constants.ST_Association,value);
				_symbolseqnum.Add(ST_Constants.ST_DataStore,value);
			}
		}
		
		public long FindSequenceNumber(long MinorTypeNum, string strName)
		{
			long strRetVal = -1;
			string strShapeName = string.Empty;
			string intnum = string.Empty;

			strShapeName = GetSymbolName(MinorTypeNum);
			
			if (strName.StartsWith(strShapeName))
			{
				int pos = strName.IndexOf(strShapeName);
				pos = pos + strShapeName.Length;
				intnum  = strName.Substring(pos);
			}
			if (long.TryParse(intnum, out strRetVal) == false)
			{
				strRetVal = -1;
			}
			return strRetVal;
		}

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

		public void setPageFromProperties()
		{
			if(_docSink.Application == null)
				return;
			Microsoft.Office.Interop.Visio.Page aPage = _docSink.Application.ActiveDocument.Pages[1];
			if(DDiD ==0 || DDiD == -1)
			{
				Random r = new Random();
				DDiD = r.Next(1, 32000) * -1;
				aPage.PageSheet.Cells["User.SAObjId"].FormulaU = DDiD.ToString();
			}
			else
			{
				aPage.PageSheet.Cells["User.SAObjId"].FormulaU = DDiD.ToString();
			}
		}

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
				DDiD = r.Next(1, 32000) * -1;
				aPage.PageSheet.Cells["User.SAObjId"].FormulaU = DDiD.ToString();
			}
		}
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

		public bool NotAllChildrenSelected(SASymbol aSym)
		{
			return false;
		}

	}
}

namespace SADesigner
{
	using System;
	using System.Collections;
	using Visio = Microsoft.Office.Interop.Visio;

	/*
	 * The diagram's state: the application, service, offline folders and encyclopedia it is saved
	 * through, its DocEventSink and DDID, the tables ConvertToXMLAndSave and ConvertToVSD fill, and
	 * whether it is written to or read from an exchange XML file.
	 */
	public partial class SADiagram : SABase
	{
		private DocEventSink _docSink;
		private Visio.Application _visioApplication;
		private SAApplication _SAApplication;
		private SAServiceWrapper _servicewrapper;
		private VisioFolderManager _folderManager;
		/// <summary>The encyclopedia in use: the one the application has open now.</summary>
		private SAEncyclopedia _encyclopedia
		{
			get { return _SAApplication.saEncylcopedia; }
		}
		private long _ddid;
		private Hashtable _droppedSymHash, _droppedDefinitionHash, _incompleteConHash, _containerHash, _subContainerHash,
			_symbolHash, _attachedDefinitionInfo, _symbolsequencenum;
		private ArrayList _connectorArray;
		private bool _xmlexport, _xmlimport, _xmlvisiorouting;
		private string _xmlimpexpfile;

		public SADiagram(SAApplication saApplication)
		{
			_SAApplication = saApplication;
			_servicewrapper = SAServiceWrapper.Initialize();
			_folderManager = new VisioFolderManager();
		}

		/// <summary>A diagram exported to (ConvertToXMLAndSave) or imported from (ConvertToVSD) the XML file.</summary>
		public SADiagram(SAApplication saApplication, Utilities.ImpExpFlag impExp, string xmlFile) : this(saApplication)
		{
			_xmlexport = impExp == Utilities.ImpExpFlag.Export;
			_xmlimport = impExp == Utilities.ImpExpFlag.Import;
			_xmlimpexpfile = xmlFile;
		}

		public DocEventSink DocSink
		{
			get { return _docSink; }
			set { _docSink = value; }
		}

		public Visio.Application VisioApplication
		{
			get { return _visioApplication; }
			set { _visioApplication = value; }
		}

		public long DDiD
		{
			get { return _ddid; }
			set { _ddid = value; }
		}

		/// <summary>
		/// Saves the diagram XML to SA (not for an unassigned or offline save), keeps a copy in the
		/// encyclopedia's folder when asked and records the diagram in its offline XML. Null on success.
		/// </summary>
		private SADesignerError SaveDiagramXML_SA(string fileName, long ddid, string diagramXml, bool keepCopy, bool unlabelled,
			bool isOpenedFromSA, bool isNewDocument)
		{
			if (!unlabelled && _servicewrapper.SaveDiagram(ddid, diagramXml) == null)
			{
				SADesignerError error = new SADesignerError();
				error.ErrorDescription = "Can not save diagram to SA!";
				return error;
			}
			string encyclopediaName = _encyclopedia == null ? Utilities.UNASSIGNED : _encyclopedia.EncyclopediaName;
			string server = _encyclopedia == null ? _SAApplication.Server : _encyclopedia.ConnectionName;
			if (keepCopy)
			{
				_folderManager.SaveFile(fileName, encyclopediaName, server, Utilities.SA_DIAGRAM_BPMN_ID, diagramXml);
			}
			_folderManager.UpdateEncyclopediaXML_Offline(encyclopediaName, server, diagramXml, Utilities.SA_DIAGRAM_BPMN_ID,
				DiagramItems.Diagram, 0, isOpenedFromSA || !unlabelled, isNewDocument);
			return null;
		}

		/// <summary>The definition check XML with SA's answer for each definition; unchanged when not checked in SA.</summary>
		private string CheckDefinitionXML_SA(string definitionXml, bool checkInSA, bool unlabelled)
		{
			if (!checkInSA || unlabelled)
			{
				return definitionXml;
			}
			return _servicewrapper.CheckDefintionXML(definitionXml);
		}
	}
}
