/*
 * Turns diagram XML with SADiagram, SASymbol, SAProperty and SARelation elements into a Visio
 * drawing, and builds a skeleton SADiagram XML for the other direction. ConvertToVSD does the main
 * work. It opens a document from the template, resets the per-run hashtables and attaches the
 * document's event sink. It then drops non-connector symbols by nesting level and drops connectors
 * afterwards, gluing each one to endpoints already held in _droppedSymHash. Finally it resolves
 * Initiating Event definitions and saves the file. HandleConnectDroppedShape and
 * GetConnectorRelativePos decide where connectors glue, getTreeDepth measures nesting, and
 * GetDefinitionInfoFromSA and findSymbolParent answer lookups against the server and the container
 * tables.
 */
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

        /// <summary>
        /// Builds a one-element SADiagram document from fixed values plus the Visio document's edit
        /// time, then appends one or two SAProperty children; exceptions are rethrown unchanged.
        /// </summary>
        XmlDocument FillDiagramInformation(Document aVisDocObj, string aDigName, long aDDiD)
        {
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // Every attribute is declared in the template string so that the indexer lookups
                // below find an existing attribute; SAObjAuditId keeps its empty value.
                xmldoc.LoadXml("<SADiagram SAObjId=\"\" SAObjName=\"\" SAObjMinorTypeName=\"\" SAObjMinorTypeNum=\"\" SAObjMajorTypeNum=\"\" SAObjAuditId=\"\" SAObjUpdateDate=\"\" SAObjUpdateTime=\"\" SAObjFQName=\"\" SADgmBIsHierarchy=\"\" SADgmBBackgroundColorOn=\"0\" SADgmRGBBackgroundColor=\"0x00ffffff\" SADgmWLinePenStyle=\"0x0003\" />");
                XmlAttributeCollection xmlAttrColl = xmldoc.DocumentElement.Attributes;
                // The id comes from the DDiD member, not from the aDDiD argument.
                xmlAttrColl["SAObjId"].Value = DDiD.ToString();
                xmlAttrColl["SAObjName"].Value = aDigName;
                xmlAttrColl["SAObjMinorTypeName"].Value = "Business Process";
                xmlAttrColl["SAObjMinorTypeNum"].Value = Utilities.SA_DIAGRAM_BPMN_ID.ToString();
                xmlAttrColl["SAObjMajorTypeNum"].Value = "1";
                // Date and time of the last edit are written separately: the date part keeps
                // midnight as its time, and TimeOfDay gives an hh:mm:ss style TimeSpan string.
                xmlAttrColl["SAObjUpdateDate"].Value = aVisDocObj.TimeEdited.Date.ToString();
                xmlAttrColl["SAObjUpdateTime"].Value = aVisDocObj.TimeEdited.TimeOfDay.ToString();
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

                // The property element belongs to xmldocProp, so it has to be imported into xmldoc
                // before AppendChild, which refuses nodes owned by another document.
                XmlNode importNode = xmldoc.ImportNode(xmldocProp.DocumentElement, true);
                xmldoc.SelectSingleNode("//SADiagram").AppendChild(importNode);

                // The "Last Modified By" property is added only when this is not an XML export, so
                // an export carries just "Check Connections".
                if (!_xmlexport)
                {
                    // Reloading replaces xmldocProp's root with a new element, so the attribute
                    // collection has to be fetched again rather than reused from the first
                    // property.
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
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Returns false for empty input, when no document can be created, or when the diagram name
        /// has special characters. It returns true after SaveAsEx succeeds, and any other failure
        /// propagates as an exception.
        /// </summary>
        public bool ConvertToVSD(string aSAXML, Microsoft.Office.Interop.Visio.Application aVisioApp)
        {
            try
            {
                // Null and empty strings are rejected before anything touches Visio.
                if (aSAXML == null || aSAXML == "" || aSAXML == string.Empty)
                    return false;

                _xmlvisiorouting = false;

                // This routing flag picks the gluing branch inside HandleConnectDroppedShape for
                // every connector in this run.
                _xmlvisiorouting = Utilities.VisioLineRouting;

                VisioApplication = aVisioApp;

                Documents lVisioAppDocs = aVisioApp.Documents;
                Document lVisioDocObj = null;

                bool splCharsInName = false;
                // CreateSubKey opens the key or creates it under the current user. A missing value
                // gives an empty prefix, so the existence check then resolves the bare template
                // name against the current directory.
                RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\Elvator\\SAProcessIntegrator");
                string templatePath = registryKey.GetValue("PROCESSINTEGRATOR_HOME", string.Empty).ToString();
                registryKey.Close();

                if (File.Exists(templatePath + Resources.TemplateName))
                {
                    lVisioDocObj = lVisioAppDocs.Add(templatePath + Resources.TemplateName);
                }


                // The template is looked for in this order: the registry home, then the current
                // directory, then a bare name handed to Visio's Documents.Add.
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

                // The stencil has to be open already, because it is fetched by name from the
                // application's document collection.
                Document lVisioStencilObj = lVisioAppDocs[Resources.StencilName];
                // These tables live on the instance and are shared with HandleShapeDrop and the
                // other helpers, so each conversion starts them empty.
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
                    // Each Visio document gets one DocEventSink, kept in
                    // AppEventSink.myDocSinkHash. A new sink is registered and advised only once,
                    // and a document already seen reuses its sink.
                    DocSink = new DocEventSink(aVisioApp, this);
                    DocSink.saApplication = _SAApplication;
                    DocSink.Document = lVisioDocObj;

                    AppEventSink.myDocSinkHash.Add(lVisioDocObj, DocSink);
                    DocSink.DocAddAdvise();
                }
                else
                {
                    DocSink = (DocEventSink)AppEventSink.myDocSinkHash[lVisioDocObj];
                }

                // The fresh table from above is replaced by the sink's sequence table, and that
                // table is handed back to the sink after saving.
                _symbolsequencenum = _docSink.SymbolSequenceNum;

                DocSink.IsOpenedFromSA = true;
                DocSink.IsXMLReadOperation = true;

                XmlDocument aSAXmlDoc = new XmlDocument();
                // With no resolver, LoadXml fetches no external DTD or entity referenced by the
                // input.
                aSAXmlDoc.XmlResolver = null;
                aSAXmlDoc.LoadXml(aSAXML);

                XmlNode diaNode = aSAXmlDoc.SelectSingleNode("//SADiagram");

                string diaName = string.Empty;
                if (diaNode.Attributes["SAObjName"] != null)
                    diaName = diaNode.Attributes["SAObjName"].Value.ToString();

                string sDDiD = string.Empty;
                if (diaNode.Attributes["SAObjId"] != null)
                    sDDiD = diaNode.Attributes["SAObjId"].Value.ToString();
                // Ids can be stored as "_42" or "42", and both give 42. A missing SAObjId leaves
                // an empty string, which Convert.ToInt32 rejects with a FormatException.
                if (sDDiD.StartsWith("_"))
                    DDiD = Convert.ToInt32(sDDiD.Split('_')[1]);
                else
                    DDiD = Convert.ToInt32(sDDiD);

                // For retriving diagram properties
                setPageFromProperties();

                // Only the diagram's direct SAProperty children are read here. The message box
                // appears only outside XML import, when "Last Modified By" equals "SA".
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

                // The TreeView is never shown; it is used as a keyed tree whose node Level gives
                // each symbol's embedding depth.
                TreeView symbolTree = new TreeView();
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

                    // Symbols whose minor type has no SAMaster are skipped entirely and never
                    // dropped. Duplicate SAObjIds among non-connectors make
                    // nonconnectorSymHash.Add throw.
                    SAMaster mast = (SAMaster)_docSink.SAMasters[Convert.ToInt64(symAttrColl["SAObjMinorTypeNum"].Value)];
                    if (mast != null)
                    {
                        if (mast.IsConnector == true)
                        {
                            this._connectorArray.Add(symnode);
                        }
                        else
                        {
                            TreeNode tn = symbolTree.Nodes.Add(objid, objid);
                            tn.Tag = symnode;
                            nonconnectorSymHash.Add(objid, symnode);
                        }
                    }
                }

                // maxlevel ends as the deepest embedding found, and it bounds the level-by-level
                // drop loop below.
                int maxlevel = 0;
                // Each "embeds" relation moves the child's tree node under the node of the
                // SASymbol that holds the relation. A pair is skipped when either id is not a
                // non-connector in the tree.
                XmlNodeList symChildNodes = aSAXmlDoc.SelectNodes("//SASymbol//SARelation[@SARelTypeName='embeds']");
                foreach (XmlNode node in symChildNodes)
                {
                    string sChildObjId = string.Empty;
                    if (node.Attributes["SARelId"] != null)
                        sChildObjId = node.Attributes["SARelId"].Value;
                    string sParentObjId = string.Empty;
                    if (node.ParentNode.Attributes["SAObjId"] != null)
                        sParentObjId = node.ParentNode.Attributes["SAObjId"].Value;
                    TreeNode[] childFoundNodes = symbolTree.Nodes.Find(sChildObjId, true);
                    TreeNode[] parentFoundNodes = symbolTree.Nodes.Find(sParentObjId, true);
                    if (parentFoundNodes.Length > 0 && childFoundNodes.Length > 0)
                    {
                        symbolTree.Nodes.Remove(childFoundNodes[0]);
                        parentFoundNodes[0].Nodes.Add(childFoundNodes[0]);
                    }

                }

                // getTreeDepth passes its result back through the ref argument. For example, A
                // embeds B, which embeds C, gives nDep 2 for A's tree.
                foreach (TreeNode tn in symbolTree.Nodes)
                {
                    int nDep = 0;
                    getTreeDepth(tn, ref nDep);
                    if (nDep > maxlevel)
                    {
                        maxlevel = nDep;
                    }

                }

                IDictionaryEnumerator ide = nonconnectorSymHash.GetEnumerator();

                // Symbols are dropped one level per pass, so containers exist before what they
                // embed. For example, if A embeds B, pass 0 drops A (Level 0) and pass 1 drops B
                // (Level 1).
                for (int lCounter = 0; lCounter <= maxlevel; lCounter++)
                {
                    //iterate thru the hashtable
                    
                    ide.Reset();
                    while (ide.MoveNext())
                    {
                        DictionaryEntry myder = (DictionaryEntry)ide.Current;

                        string lName = (string)myder.Key;

                        TreeNode[] foundNodes = symbolTree.Nodes.Find(lName, true);
                        // Each key was added to the tree, so Find returns at least one node. The
                        // first match is taken because ids are unique keys in the hashtable.
                        if (foundNodes[0].Level == lCounter)
                        {
                            XmlNode symnode = (XmlNode)foundNodes[0].Tag;
                            XmlAttributeCollection symAttrColl = symnode.Attributes;

                            SASymbol lNewSymbol = null;

                            // IsMidXMLReadOperation stays true only while one shape is dropped and
                            // registered, then it is cleared again.
                            _docSink.IsMidXMLReadOperation = true;

                            lNewSymbol = HandleShapeDrop(symnode, lVisioDocObj, lVisioStencilObj);
                            lNewSymbol.SetShapeFromProperties();

                            // Recording the dropped symbol under its XML id lets the connector
                            // pass resolve its start and end cards.
                            _droppedSymHash.Add(lName, lNewSymbol);
                            _docSink.SASymbols.Add(lNewSymbol.Guid, lNewSymbol);
                            _docSink.IsMidXMLReadOperation = false;
                        }
                    }
                }

                // Connectors run only after every other symbol is in _droppedSymHash. An endpoint
                // id that was never dropped leaves startsym or endsym null, and the connector is
                // then left unglued.
                foreach (XmlNode symnode in _connectorArray)
                {
                    SASymbol startsym = null, endsym = null, ConnSym = null;
                    string lDescription = null;
                    XmlNodeList connChildNodes = symnode.ChildNodes;
                    foreach (XmlNode node in connChildNodes)
                    {
                        // A child SAProperty without SAPrpName makes the .Value access throw,
                        // because the name attribute is read before the type check ends.
                        if (node.Name == "SAProperty" && node.Attributes["SAPrpName"].Value == "Description")
                        {
                            if (node.Attributes["SAPrpValue"] != null)
                                lDescription = node.Attributes["SAPrpValue"].Value;
                        }

                        // Initiating Event information is stored under the connector's raw
                        // SAObjId, and only when both name and minor type are present. A second
                        // entry with the same id makes Add throw.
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

                    // The connector is dropped and registered the same way as other shapes, and
                    // then glued with the endpoints gathered above.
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

                // Definitions are resolved against the server only outside XML import. Each stored
                // connector is matched by name against the definitions that the server returns for
                // the given filter and type number.
                if (!_xmlimport)
                {
                    ArrayList definitions = _servicewrapper.GetFilterDefForMinorType("*", 602);
                    foreach (DictionaryEntry symentry in _attachedDefinitionInfo)
                    {
                        DefinitionAttachedSymbolInfo defsyminfo = (DefinitionAttachedSymbolInfo)symentry.Value;
                        foreach (SAObjectInfo def in definitions)
                        {
                            // A quoted name uses the text between the first pair of quotes, so
                            // `Event "Order Received"` gives "Order Received"; a name without
                            // quotes is used whole.
                            string[] definitionarraysplit = defsyminfo.definitionname.Split('"');
                            int myind = 0;
                            if (definitionarraysplit.GetUpperBound(0) == 0)
                                myind = 0;
                            else
                                myind = 1;
                            // CompareTo is culture-sensitive. The inner loop breaks at the first
                            // matching definition whose XML loads with no error, so a failed fetch
                            // moves on to the next candidate.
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
                                    // The raw key is tried first; if nothing matches, a
                                    // "_"-prefixed key is retried without its prefix.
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
                                    // The break stops the search once a matching definition has
                                    // been applied; SetPropertiesFromDefinition runs only when the
                                    // shape has a Definition.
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
                // The special-character check comes after the drawing is built, so the document
                // stays open in Visio, unsaved, when false is returned.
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

                // Outside import, both the .vsd and a copy of the input XML go into the folder
                // manager's path for the encyclopedia, and "Unassigned Encyclopedia" is used when
                // none is set.
                if (!_xmlimport)
                {
                    if (_encyclopedia == null)
                    {
                        sVSDFile = _folderManager.createFilePath(diaName + ".vsd", Utilities.SA_DIAGRAM_BPMN_ID, "Unassigned Encyclopedia", _SAApplication.Server);
                        xmlFile = _folderManager.createFilePath(diaName + ".xml", Utilities.SA_DIAGRAM_BPMN_ID, "Unassigned Encyclopedia", _SAApplication.Server);
                    }
                    else
                    {
                        sVSDFile = _folderManager.createFilePath(diaName + ".vsd", Utilities.SA_DIAGRAM_BPMN_ID, _encyclopedia.EncyclopediaName, _SAApplication.Server);
                        xmlFile = _folderManager.createFilePath(diaName + ".xml", Utilities.SA_DIAGRAM_BPMN_ID, _encyclopedia.EncyclopediaName, _SAApplication.Server);
                    }

                    aSAXmlDoc.Save(xmlFile);
                }
                else
                {
                    // In import mode the .vsd is written next to the imported XML file, named
                    // after the diagram, and no XML copy is saved.
                    string lxmlpath = System.IO.Path.GetDirectoryName(_xmlimpexpfile);
                    sVSDFile = lxmlpath + "\\" + diaName + ".vsd";
                }


                // The file is saved with the visSaveAsWS flag under the name worked out above.
                lVisioDocObj.SaveAsEx(sVSDFile, (short)VisOpenSaveArgs.visSaveAsWS);

                // The sequence numbers updated during the drops are handed back to the document's
                // sink before the read flag is cleared.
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
            // Returns with nothing changed when there is no service wrapper or the server is not
            // running.
            if (_servicewrapper == null)
                return;
            if (!_servicewrapper.IsSARunning())
                return;
            // A DDID of zero or less is resolved by exact name among the encyclopedia's
            // definitions of DefMinorType, and the first match is written back through the ref
            // DDID. Without a match the fetch below still runs with the original value.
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
                // DefStereotype changes only when the fetch reports no error and returns XML. It
                // becomes "none" when that XML has no Stereotype property with a value.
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

        /// <summary>
        /// Walks the subtree and raises currentDepth to the deepest level below tv. A leaf leaves
        /// it unchanged, and each child adds one.
        /// </summary>
        public int getTreeDepth(TreeNode tv, ref int currentDepth)
        {
            if (tv.Nodes.Count == 0)
                return currentDepth;
            else
            {
                int max = 0;
                // index1 is shared by ref across all children, so it carries the deepest value
                // seen so far from one sibling to the next. The return value is the last child's
                // result, while currentDepth holds the maximum.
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

        /// <summary>
        /// Returns the first container or sub-container node that has an SARelation of type number
        /// "28" naming the symbol, or null when none does. Containers are searched before
        /// sub-containers.
        /// </summary>
        XmlNode findSymbolParent(string aSymbolObjID)
        {
            IDictionaryEnumerator conidenum = _containerHash.GetEnumerator();
            while (conidenum.MoveNext())
            {
                DictionaryEntry myder = (DictionaryEntry)conidenum.Current;

                XmlNodeList myarrlist = ((XmlNode)myder.Value).ChildNodes;
                foreach (XmlNode node1 in myarrlist)
                {
                    // Hashtable enumeration order is unspecified, so when several containers name
                    // the same symbol the one returned is not fixed.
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

        /// <summary>
        /// Drops a connector master at a position worked out from the XML, copies its name, ids and
        /// comment, glues its ends to the two given symbols, and updates the sequence table.
        /// </summary>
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
            double pageWidth, pageHeight, pageMargin, laneLeft, drawWidth, drawHeight;
            // The page size, margin and drawing height from the page sheet feed the pixel-to-page
            // position conversion below.
            getPageProperties(activePage.PageSheet, out pageWidth, out pageHeight, out pageMargin, out laneLeft, out drawWidth, out drawHeight);

            SASymbol newShape = new SASymbol(_SAApplication, this);
            newShape.DocSink = (DocEventSink)AppEventSink.myDocSinkHash[aVisioDocObj];
            newShape.saMaster = itemMaster;

            // The sizes are set before the pins because both pin formulas scale the master's local
            // pin by the new size.
            if (symAttrColl["SASymSizeX"] != null)
                newShape.Width = ConvertPixalToInch(symAttrColl["SASymSizeX"].Value);
            if (symAttrColl["SASymSizeY"] != null)
                newShape.Height = ConvertPixalToInch(symAttrColl["SASymSizeY"].Value);

            // The master's LocPinX is scaled by newWidth/masterWidth. For example, locX 3 in,
            // width 1, margin 0.25, and a master 2 wide with LocPinX 1 give 3 - 1 + 0.25 + 0.5 =
            // 2.75.
            newShape.PinX = ConvertPixalToInch(symAttrColl["SASymLocX"].Value) - newShape.Width + (pageMargin) + (itemMaster.LocPinX / ((itemMaster.Width) / newShape.Width));
            // locY is subtracted from the page top, which turns an XML y that grows downward into
            // Visio's upward y. The master's distance from pin to top is scaled by the height
            // ratio.
            newShape.PinY = (pageHeight) - (drawHeight) - ConvertPixalToInch(symAttrColl["SASymLocY"].Value) + newShape.Height - ((itemMaster.Height - itemMaster.LocPinY) / ((itemMaster.Height) / (newShape.Height)));

            Shape lNewShape = activePage.Drop(symMaster, newShape.PinX, newShape.PinY);
            newShape.Shape = lNewShape;

            newShape.Name = fnav.GetAttribute("SAObjName", string.Empty);

            // The same "_" prefix rule as the diagram id applies: "_7" and "7" both give 7.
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

            // DefinitionId is set only when SASymIdDef is present and not empty.
            if (stringDefId != string.Empty)
            {
                newShape.DefinitionId = Convert.ToInt32(stringDefId);
            }

            // The definition id is written into the User.SASymDefId cell only when the master has
            // a User.SAObjId cell, whether local or inherited, and that cell's text differs from
            // the id.
            if (newShape != null && newShape.Shape.get_CellExistsU("User.SAObjId", 0) != 0 && id != newShape.Shape.get_Cells("User.SAObjId").get_ResultStr(""))
            {
                newShape.Shape.get_Cells("User.SASymDefId").FormulaU = stringDefId;
            }

            // TypeIndex and MinorTypeName are updated only when the master's own name appears in
            // its TypeList.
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
                    // A comment position of "0","0" counts as unset. Otherwise the offset is taken
                    // from the symbol's location and adjusted by half the symbol's width and
                    // height. A conversion failure leaves the position unset.
                    if (fnav.GetAttribute("SASymDescLocX", string.Empty) != "0" || fnav.GetAttribute("SASymDescLocY", string.Empty) != "0")
                    {
                        newShape.CommentPosX = ConvertPixalToInch(fnav.GetAttribute("SASymDescLocX", string.Empty)) - ConvertPixalToInch(fnav.GetAttribute("SASymLocX", string.Empty)) + (ConvertPixalToInch(fnav.GetAttribute("SASymSizeX", string.Empty)) / 2);
                        newShape.CommentPosY = ConvertPixalToInch(fnav.GetAttribute("SASymDescLocY", string.Empty)) - ConvertPixalToInch(fnav.GetAttribute("SASymLocY", string.Empty)) - (ConvertPixalToInch(fnav.GetAttribute("SASymSizeY", string.Empty)) / 2);
                    }
                }
            }
            catch (Exception ) { }    //exc doesnt affect visio operation

            // The connector's begin is glued to the start symbol's PinX cell and its end to the
            // end symbol's PinY cell.
            Cell celBeginX = newShape.Shape.get_Cells("BeginX");
            Cell celEndX = newShape.Shape.get_Cells("EndX");

            Cell celPinX = aStartSym.Shape.get_Cells("PinX");
            Cell celPinY = anEndShape.Shape.get_Cells("PinY");

            celBeginX.GlueTo(celPinX);
            celEndX.GlueTo(celPinY);

            //calculation of hash value
            try
            {
                // A sequence number parsed from the name raises the stored counter for its type to
                // one past it, for example 5 gives 6 when 3 is stored. A type not yet in the table
                // is not added, and -1 means no number was found.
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

        /// <summary>
        /// Returns where the connector point lies along the span from adjsymbolloc - adjsymbolsize
        /// up to adjsymbolloc, as a fraction of the size. For example, loc 5, size 2 and connector
        /// 4 give 0.5. A point before the span gives 0.
        /// </summary>
        private double GetConnectorRelativePos(double adjsymbolloc, double adjsymbolsize, double connectorloc)
        {
            double connrelval = 0;
            // A zero size makes the double division give infinity, or NaN when the connector sits
            // exactly at the location.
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
                // If a connector's start or end symbol could not be resolved, the connector is
                // left where it was dropped, without glue.
                if ((cnctrSymbol == null) || (startSym == null) || (endSym == null))
                    return;

                // Without Visio routing, the ends are glued at positions on each symbol taken from
                // the XML coordinates. With routing, they are glued to the symbols' pin cells.
                if (!_xmlvisiorouting)
                {
                    double strelx = 0.0, strely = 0.0, endrelx = 0.0, endrely = 0.0;
                    Cell celBeginX = cnctrSymbol.Shape.get_Cells("BeginX");
                    Cell celEndX = cnctrSymbol.Shape.get_Cells("EndX");
                    strelx = GetConnectorRelativePos(startSym.SAXMLLocPinX, startSym.SAXMLSizeX, cnctrSymbol.SAXMLConnectorStartLocX);
                    // The y fraction is flipped because GlueToPos measures from the shape's
                    // bottom. For example, locY 10, sizeY 2 and connector y 9.5 give 0.75, and 1 -
                    // 0.75 = 0.25.
                    strely = 1 - (GetConnectorRelativePos(startSym.SAXMLLocPinY, startSym.SAXMLSizeY, cnctrSymbol.SAXMLConnectorStartLocY));
                    endrelx = GetConnectorRelativePos(endSym.SAXMLLocPinX, endSym.SAXMLSizeX, cnctrSymbol.SAXMLConnectorEndLocX);
                    endrely = 1 - (GetConnectorRelativePos(endSym.SAXMLLocPinY, endSym.SAXMLSizeY, cnctrSymbol.SAXMLConnectorEndLocY));
                    celBeginX.GlueToPos(startSym.Shape, strelx, strely);
                    celEndX.GlueToPos(endSym.Shape, endrelx, endrely);
                }
                else
                {
                    // Glues the ends to the two symbols' pin cells instead of to computed
                    // positions. Any COM failure in either branch is swallowed, which can leave
                    // one or both ends unglued.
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
