/*
 * Builds diagram symbols from the symbol nodes of an SA XML document. HandleShapeDrop looks up the
 * Visio master for a node's minor type and drops it on the first page. It then fills an SASymbol
 * with size, pin, label, comment, type indexes and definition data, converting SA pixel
 * coordinates, which are measured down from the top, into Visio inches measured up from the
 * bottom. Definition data comes from the SA server through _servicewrapper, or, when _xmlimport is
 * set, from an SADefinition element elsewhere in the same XML; that element is passed to one of
 * the public Handle* methods, chosen by its minor type number. HandleTextDrop is a shorter path
 * that drops a master picked by name from a stencil document. The handlers share the diagram's
 * _docSink, its SAMasters and SADefSymbols tables, and the _symbolsequencenum table of expected
 * sequence numbers per minor type.
 */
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

        /// <summary>
        /// Returns null when anything before the symbol is constructed throws. A later exception is
        /// swallowed by the outer catch, so the caller gets a partly filled symbol whose shape is
        /// already on the page. aVisioStencilObj is not read here, because the master comes from
        /// _docSink.SAMasters.
        /// </summary>
        private SASymbol HandleShapeDrop(System.Xml.XmlNode aSymNode, Document aVisioDocObj, Document aVisioStencilObj)
        {
            SASymbol tempSym = null;
            try
            {   
                // SAMasters is keyed by the node's SAObjMinorTypeNum parsed as a long. A missing
                // attribute, a non-numeric value or a missing entry leads to an exception, and the
                // method returns null.
                SAMaster saMaster = (SAMaster)_docSink.SAMasters[System.Convert.ToInt64(aSymNode.Attributes["SAObjMinorTypeNum"].Value)];
                Master aMasterObj = saMaster.Master;

                XmlAttributeCollection symAttrColl = aSymNode.Attributes;
                Pages objPages = aVisioDocObj.Pages;
                // Visio page collections are 1-based, so this is always the first page of the
                // document. The margin and pageheight read from it feed every coordinate below.
                Page objPage = objPages[1];
                double pagewidth, pageheight, margin, laneLeft, drawWidth, drawHeight;
                getPageProperties(objPage.PageSheet, out pagewidth, out pageheight, out margin, out laneLeft, out drawWidth, out drawHeight);


                // Sizes and pins default to 0 when their attributes are absent, so a node without
                // SASymLocX and SASymLocY is dropped at the page origin.
                double width=0, height=0, PinX=0, PinY=0;
                if (symAttrColl["SASymSizeX"] != null)
                {
                    width = ConvertPixalToInch(symAttrColl["SASymSizeX"].Value);
                }
                if (symAttrColl["SASymSizeY"] != null)
                {
                    height = ConvertPixalToInch(symAttrColl["SASymSizeY"].Value);
                }
                if (symAttrColl["SASymLocX"] != null)
                {
                    // The pin is moved back by one width, in by the page margin, then out again by
                    // the master's relative pin. For example, a converted LocX of 3.0, width 1.0,
                    // margin 0.25 and a master whose LocPinX is half its Width give PinX = 3.0 -
                    // 1.0 + 0.25 + 0.5 = 2.75.
                    PinX = ConvertPixalToInch(symAttrColl["SASymLocX"].Value) - width + margin + saMaster.LocPinX / saMaster.Width * width;
                }
                if (symAttrColl["SASymLocY"] != null)
                {
                    // Y is flipped because Visio measures up from the page bottom while the SA
                    // value grows downward. With pageheight 11, margin 0.25, converted LocY 2.0,
                    // height 1.0 and a master pin at half its height, PinY = 11 - 0.25 - 2.0 + 1.0
                    // - 0.5 = 9.25.
                    PinY = pageheight - margin - ConvertPixalToInch(symAttrColl["SASymLocY"].Value) + height - (saMaster.Height - saMaster.LocPinY) / saMaster.Height * height;
                }


                // The drop uses the master's own size. The converted width and height are only
                // stored on the symbol below.
                Shape sDropShape = objPage.Drop(aMasterObj, PinX, PinY);

                tempSym = new SASymbol(_SAApplication, this);
                tempSym.DocSink = _docSink;

                // saMaster is kept on the symbol so the sequence number code near the end can read
                // the minor type through it.
                tempSym.saMaster = saMaster;

                tempSym.MinorTypeNumber = saMaster.MinorTypeNumber;
                // The same conversions are repeated onto the symbol, so its Width, Height, PinX
                // and PinY equal the values used for the drop. Width and Height must be assigned
                // first because the pin formulas read tempSym.Width and tempSym.Height.
                if (symAttrColl["SASymSizeX"] != null)
                {
                    tempSym.Width = ConvertPixalToInch(symAttrColl["SASymSizeX"].Value);
                }
                if (symAttrColl["SASymSizeY"] != null)
                {
                    tempSym.Height = ConvertPixalToInch(symAttrColl["SASymSizeY"].Value);
                }
                if (symAttrColl["SASymLocX"] != null)
                {
                    tempSym.PinX = ConvertPixalToInch(symAttrColl["SASymLocX"].Value) - tempSym.Width + margin + saMaster.LocPinX / saMaster.Width * tempSym.Width;
                }
                if (symAttrColl["SASymLocY"] != null)
                {
                    tempSym.PinY = pageheight - margin - ConvertPixalToInch(symAttrColl["SASymLocY"].Value) + tempSym.Height - (saMaster.Height - saMaster.LocPinY) / saMaster.Height * tempSym.Height;
                }

                if (!saMaster.IsConnector)
                {
                    // The local pin keeps the master's relative position at the new size. A master
                    // 2.0 wide with LocPinX 0.5 gives a ratio of 0.25, so a symbol 1.2 wide gets
                    // LocPinX 0.3. A master with zero Width or Height yields NaN or infinity here
                    // rather than an exception.
                    tempSym.LocPinX = tempSym.Width * (saMaster.LocPinX / saMaster.Width);
                    tempSym.LocPinY = tempSym.Height * (saMaster.LocPinY / saMaster.Height);
                }
                else  //for connector shapes, set the begin and end 
                {
                    // The switch below keys on the node's own attribute, which is the same number
                    // used to look up saMaster.
                    long minortype = System.Convert.ToInt64(aSymNode.Attributes["SAObjMinorTypeNum"].Value);

                    // Connectors use the centre as their local pin. Their end points come from
                    // child SALocation elements, with type '1' as the begin point and type '0' as
                    // the end point; either point is left unset when its element is absent.
                    tempSym.LocPinX = tempSym.Width * 0.5;
                    tempSym.LocPinY = tempSym.Height * 0.5;
                    
                    XmlNode beginlocNode = aSymNode.SelectSingleNode("SALocation[@SALocType='1']");
                    if (beginlocNode != null)  //if they contian begin and end.
                    {
                        // The X gets the same width and margin shift as a shape pin but no master
                        // pin term. The Y is flipped against pageheight and margin only.
                        tempSym.ConnectorBeginX = ConvertPixalToInch(beginlocNode.Attributes["SALocX"].Value) - tempSym.Width + margin;
                        tempSym.ConnectorBeginY = pageheight - margin - ConvertPixalToInch(beginlocNode.Attributes["SALocY"].Value);
                    } 
                    XmlNode endlocNode = aSymNode.SelectSingleNode("SALocation[@SALocType='0']");
                    if ( endlocNode != null)
                    {
                        tempSym.ConnectorEndX = ConvertPixalToInch(endlocNode.Attributes["SALocX"].Value) - tempSym.Width + margin;
                        tempSym.ConnectorEndY = pageheight - margin - ConvertPixalToInch(endlocNode.Attributes["SALocY"].Value);
                    }
                    // The three connector minor types get a fixed TypeIndex here, and any other
                    // minor type keeps its default. The TypeList matching further down can still
                    // replace this value.
                    switch (minortype)
                    {
                        case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM:
                            tempSym.TypeIndex = 1;
                            break;
                        case Utilities.SA_MESSAGEFLOW_MINORTYPENUM:
                            tempSym.TypeIndex = 0;
                            break;
                        case Utilities.SA_ASSOCIATION_MINORTYPENUM:
                            tempSym.TypeIndex = 2;
                            break;
                    }
                }

                // Shape is attached before the definition code so that definition.Shape and the
                // Handle* methods below can read it.
                tempSym.Shape = sDropShape;

                // SAObjId is required. When the id starts with an underscore, the text after the
                // first underscore is used, so "_42" and "42" both give 42 and "_12_3" gives 12. A
                // non-numeric id throws to the outer catch.
                string id = symAttrColl["SAObjId"].Value;
                if (id.StartsWith("_"))
                {
                    tempSym.Id = System.Convert.ToInt32(id.Split('_')[1]);
                }
                else
                {
                    tempSym.Id = System.Convert.ToInt32(id);
                }


                // defn stays null when the node has no SASymIdDef, which skips the server-backed
                // definition branch.
                string defn = null;
                if (symAttrColl["SASymIdDef"] != null) // v6.2 attribute
                    defn = symAttrColl["SASymIdDef"].Value;

                // This branch runs only for a normal load, not an _xmlimport, of a node that names
                // a definition id. It builds an SADefinition from the node's own SAObj attributes.
                if (defn != null && !_xmlimport)
                {
                    string defidstr;
                    if (defn.StartsWith("_"))
                        defidstr = defn.Split('_')[1];
                    else
                        defidstr = defn;

                    // The definition id follows the same underscore rule as SAObjId, so "_7"
                    // becomes 7.
                    tempSym.DefinitionId = System.Convert.ToInt32(defidstr);


                    // create a new definition, since one does not res already.
                    SADefinition definition = new SADefinition(_docSink);
                    definition.Shape = tempSym.Shape;
                    definition.Id = tempSym.DefinitionId;
                    if (symAttrColl["SAObjName"] != null) 
                        definition.Name = symAttrColl["SAObjName"].Value;

                    if (symAttrColl["SAObjMajorTypeNum"] != null) 
                        definition.MajorTypeNumber = System.Convert.ToInt64(symAttrColl["SAObjMajorTypeNum"].Value);
                    if (symAttrColl["SAObjMajorTypeName"] != null) 
                        definition.MajorTypeName = symAttrColl["SAObjMajorTypeName"].Value;
                    if (symAttrColl["SAObjMinorTypeName"] != null) 
                        definition.MinorTypeName = symAttrColl["SAObjMinorTypeName"].Value;

                    if (symAttrColl["SAObjFQName"] != null) 
                        definition.FQName = symAttrColl["SAObjFQName"].Value;
                    if (symAttrColl["SAObjAuditId"] != null) 
                        definition.AuditId = symAttrColl["SAObjAuditId"].Value;
                    if (symAttrColl["SAObjUpdateTime"] != null) 
                        definition.UpdateTime = symAttrColl["SAObjUpdateTime"].Value;
                    if (symAttrColl["SAObjUpdateDate"] != null) 
                        definition.UpdateDate = symAttrColl["SAObjUpdateDate"].Value;

                    // we set the definition 
                    if (!_docSink.SADefSymbols.ContainsKey(definition.Id))
                    {
                        // The first definition registered for an id stays in SADefSymbols. A later
                        // symbol with the same id still gets its own new definition object in
                        // tempSym.Definition.
                        _docSink.SADefSymbols.Add(definition.Id, definition);
                    }
                    
                    tempSym.Definition = definition;

                    
                    //get the additional definition properties from the SA Server
                    if (tempSym.DefinitionId > 1 && _servicewrapper != null)
                    {
                        // The fetch is made only for definition ids above 1 and only when a
                        // service wrapper exists. rxml is passed by reference to receive error
                        // text, so an empty rxml with a non-empty defxml counts as success.
                        string rxml = "";
                        string defxml = _servicewrapper.GetDefinitionXMLFromSA(tempSym.DefinitionId, ref rxml);
                        // check for errors
                        if (string.IsNullOrEmpty(rxml) && !string.IsNullOrEmpty(defxml))
                        {
                            // Malformed definition XML is swallowed by the empty catch, which
                            // leaves Description unset while the rest of the drop continues.
                            try
                            {
                                System.Xml.XmlDocument defdoc = new XmlDocument();
                                defdoc.LoadXml(defxml);

                                // The XPath starts with //, so the first SAProperty named
                                // Description anywhere in the returned document is used.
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
                    // In import mode definitions are matched by name rather than by id, so
                    // SAObjName is required here.
                    SADefinition definition = new SADefinition(_docSink);
                    definition.Shape = tempSym.Shape;

                    string name = symAttrColl["SAObjName"].Value;
                    
                    // the name is split at its double quotes into an XPath concat(), so any name matches as written
                    string identifier = "//Classes/Class/SADefinition[@SAObjName=concat(\"" + name.Replace("\"", "\",'\"',\"") + "\",\"\")]";

                    // As an example of the quote handling, the name a"b becomes
                    // concat("a",'"',"b",""), which XPath evaluates back to a"b. The trailing ""
                    // keeps concat at the two arguments XPath requires when the name has no
                    // quotes. The search covers the whole owner document and takes the first
                    // match, so duplicate names resolve to the first definition.
                    XmlNode symdefn = aSymNode.OwnerDocument.SelectSingleNode(identifier);
                    if (symdefn != null)
                    {
                        // The definition's own minor type number picks the property handler, and
                        // numbers without a case get no definition properties. The handlers run
                        // before the type matching below, which can overwrite the indexes they
                        // set.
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

                // Name and Comment are set here because the type, label and comment code below
                // tests them for null.
                if (symAttrColl["SAObjName"] != null) 
                    tempSym.Name = symAttrColl["SAObjName"].Value;
                if (symAttrColl["SASymZPDesc"] != null) 
                    tempSym.Comment = symAttrColl["SASymZPDesc"].Value;

                //set the index of the type value.
                // the TypeIndex cennot be set for Sequence flows. They are hardcoded to an index of 2.
                if (saMaster.TypeList != null && sDropShape.get_CellExistsU(saMaster.TypeIndexCell, 0) != 0)
                {
                    // CellExistsU with 0 also counts inherited cells, so a master that only
                    // inherits the type cell still passes. The property is looked for under the
                    // bare label first and then under "<DefinitionTypeName> <label>". With a null
                    // DefinitionTypeName, the second name is just the label with a leading space.
                    XmlNode nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + saMaster.TypeLabel + "']");
                    // try to find one without the type prefix
                    if (nodetype == null)
                        nodetype = aSymNode.SelectSingleNode("SAProperty[@SAPrpName='" + saMaster.DefinitionTypeName + " " + saMaster.TypeLabel + "']");

                    // set the type from the node found.
                    if (nodetype != null)
                    {
                        string typevalue = nodetype.Attributes["SAPrpValue"].Value;
                        // Matching is case-insensitive and the first equal entry wins; with no
                        // match, TypeIndex keeps its earlier value. For a TypeList of {"A","B"},
                        // the value "b" sets 1.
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
                        // For connectors, a match of DefinitionTypeName in TypeList runs after the
                        // property match. It replaces whatever TypeIndex the property or the minor
                        // type switch set.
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

                    // The trigger sub type uses the same two-name lookup with SubTypeLabel and
                    // SubTypeIndexCell. An absent SAPrpValue is read as an empty string, which
                    // matches only an empty list entry.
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
                            // Besides an exact case-insensitive match, a value of "t" or "T"
                            // selects a list entry "true", so a flag stored as T lands on an entry
                            // named True.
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
                    // The mechanism sub type repeats the trigger logic with SubTypeList1,
                    // SubTypeIndexCell1 and SubTypeLabel1, but without the "t" to "true" mapping.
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
                    // The SA property name is the label text of the shape's Prop.Sequential cell
                    // rather than a master field, so nothing is set if no SA property carries that
                    // exact label.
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
                            // Only "T", "t", "True" and "1" count as true. Any other value,
                            // including "true" or "TRUE", writes 0 to both the cell and
                            // SubTypeIndex2. A missing SAPrpValue leaves both untouched.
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


                if (symAttrColl["SAObjName"] != null) 
                    tempSym.Name = symAttrColl["SAObjName"].Value;
                if (symAttrColl["SASymZPDesc"] != null) 
                    tempSym.Comment = symAttrColl["SASymZPDesc"].Value;

                // One colour channel is enough to produce an RGB formula, and absent channels
                // become 0, so a lone SASymFillColorRed of 255 gives "RGB(255,0,0)". With no
                // channel present, FillColor is set to an empty string.
                string sFillString;
                if (symAttrColl["SASymFillColorRed"] != null ||
                    symAttrColl["SASymFillColorGreen"] != null ||
                    symAttrColl["SASymFillColorBlue"] != null)
                {
                    sFillString = "RGB(" + (symAttrColl["SASymFillColorRed"] != null ? symAttrColl["SASymFillColorRed"].Value.ToString() : "0")
                                              + "," + (symAttrColl["SASymFillColorGreen"] != null ? symAttrColl["SASymFillColorGreen"].Value.ToString() : "0")
                                              + "," + (symAttrColl["SASymFillColorBlue"] != null ? symAttrColl["SASymFillColorBlue"].Value.ToString() : "0") + ")";
                }
                else
                {
                    sFillString = "";
                }

                tempSym.FillColor = sFillString;
                // Label and comment sizes are converted before the position code below, which
                // subtracts half of each. Empty description sizes are skipped, so CommentWidth and
                // CommentHeight keep their previous values.
                if (symAttrColl["SASymNameSizeX"] != null) 
                    tempSym.LabelWidth = ConvertPixalToInch(symAttrColl["SASymNameSizeX"].Value);
                if (symAttrColl["SASymNameSizeY"] != null) 
                    tempSym.LabelHeight = ConvertPixalToInch(symAttrColl["SASymNameSizeY"].Value);
                if (symAttrColl["SASymDescSizeX"] != null)
                {
                    string val = symAttrColl["SASymDescSizeX"].Value;
                    if (val != "")
                        tempSym.CommentWidth = ConvertPixalToInch(symAttrColl["SASymDescSizeX"].Value);
                }
                if (symAttrColl["SASymDescSizeY"] != null)
                {
                    string val = symAttrColl["SASymDescSizeY"].Value;
                    if (val != "")
                        tempSym.CommentHeight = ConvertPixalToInch(symAttrColl["SASymDescSizeY"].Value);
                }
                if (!saMaster.IsConnector)
                {

                    // find out if the label name should be inside the symbol or not
                    if (tempSym.Name != null)
                    {
                        // A missing SASymTextFlags, or the one flag value compared here, puts the
                        // label inside the shape. Any other value places it outside, using
                        // SASymNameLocX and SASymNameLocY.
                        if (symAttrColl["SASymTextFlags"] != null && symAttrColl["SASymTextFlags"].Value != "0x082a")
                        {
                            tempSym.IsLabelInsideShape = false;

                            // The label box is centred at a position relative to the shape's local
                            // coordinates. With converted NameLocX 3.0, LocPinX 0.5, PinX 2.75,
                            // LabelWidth 1.0 and margin 0.25, LabelPosX = 3.0 + 0.5 - 2.75 - 0.5 +
                            // 0.25 = 0.5. With LocY 2.0, NameLocY 2.5 and LabelHeight 0.4,
                            // LabelPosY = 2.0 - 2.5 + 0.2 = -0.3.
                            tempSym.LabelPosX = ConvertPixalToInch(symAttrColl["SASymNameLocX"].Value) + tempSym.LocPinX - tempSym.PinX - tempSym.LabelWidth * 0.5 + margin;
                            tempSym.LabelPosY = ConvertPixalToInch(symAttrColl["SASymLocY"].Value) - ConvertPixalToInch(symAttrColl["SASymNameLocY"].Value) + tempSym.LabelHeight * 0.5;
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

                            // A description location of "0","0" means no placed comment, so its
                            // position stays unset. A missing SASymDescLocX or SASymDescLocY lands
                            // in the catch below, which skips only the position.
                            if (symAttrColl["SASymDescLocX"].Value != "0" || symAttrColl["SASymDescLocY"].Value != "0")
                            {
                                if (tempSym.Comment.Length > 0)
                                {
                                    tempSym.CommentPosX = ConvertPixalToInch(symAttrColl["SASymDescLocX"].Value) - tempSym.PinX + tempSym.LocPinX - tempSym.CommentWidth * 0.5 + margin;
                                    // Y is flipped from the page top and made relative to the
                                    // shape pin. With pageheight 11, PinY 9.25, LocPinY 0.5,
                                    // CommentHeight 0.4, margin 0.25 and converted DescLocY 2.5,
                                    // CommentPosY = 11 - 9.25 + 0.5 - 0.2 - 0.25 - 2.5 = -0.7.
                                    tempSym.CommentPosY = pageheight - tempSym.PinY + tempSym.LocPinY - tempSym.CommentHeight * 0.5 - margin - ConvertPixalToInch(symAttrColl["SASymDescLocY"].Value);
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

                    // Connector labels are always positioned from the name location, with no text
                    // flag check, using the same local-coordinate formula as shapes.
                    if (tempSym.Name != null)
                    {
                        tempSym.LabelPosX = ConvertPixalToInch(symAttrColl["SASymNameLocX"].Value) + tempSym.LocPinX - tempSym.PinX - tempSym.LabelWidth * 0.5 + margin;
                        tempSym.LabelPosY = ConvertPixalToInch(symAttrColl["SASymLocY"].Value) - ConvertPixalToInch(symAttrColl["SASymNameLocY"].Value) + tempSym.LabelHeight * 0.5;
                    }
                    
                    if (tempSym.Comment != null)
                    {
                        try
                        {

                            // The same comment placement rule as for shapes applies, with the
                            // connector's centre as the local pin.
                            if (symAttrColl["SASymDescLocX"].Value != "0" || symAttrColl["SASymDescLocY"].Value != "0")
                            {
                                if (tempSym.Comment.Length > 0)
                                {
                                    tempSym.CommentPosX = ConvertPixalToInch(symAttrColl["SASymDescLocX"].Value) - tempSym.PinX + tempSym.LocPinX - tempSym.CommentWidth * 0.5 + margin;
                                    tempSym.CommentPosY = pageheight - tempSym.PinY + tempSym.LocPinY - tempSym.CommentHeight * 0.5 - margin - ConvertPixalToInch(symAttrColl["SASymDescLocY"].Value);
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
                    // Sequence tracking is keyed by minor type number, so each kind of symbol
                    // keeps its own count.
                    long mnum = tempSym.saMaster.MinorTypeNumber;
                    // only add to sequence if it's expecting a sequence number.

                    if (tempSym.Name != null)
                    {
                        // A result of -1 is treated as no number found. The expected value is only
                        // raised, never lowered, and only for minor types already present in
                        // _symbolsequencenum. With 3 expected and 5 found, the expected becomes 6;
                        // with 1 found, nextnum is 2 and 3 stays.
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
                        // Raw SA values are stored only when Visio routing is off. Shapes read the
                        // SASymLoc and SASymSize attributes, and connectors read the SASymStartLoc
                        // and SASymEndLoc ones. A missing attribute throws to the catch below,
                        // which keeps the values already stored; unparseable text becomes 0
                        // through GetDoubleValue.
                        if (!saMaster.IsConnector)
                        {
                            tempSym.SAXMLLocPinX = GetDoubleValue(symAttrColl["SASymLocX"].Value);
                            tempSym.SAXMLLocPinY = GetDoubleValue(symAttrColl["SASymLocY"].Value);
                            tempSym.SAXMLSizeX = GetDoubleValue(symAttrColl["SASymSizeX"].Value);
                            tempSym.SAXMLSizeY = GetDoubleValue(symAttrColl["SASymSizeY"].Value);
                        }
                        else
                        {
                            tempSym.SAXMLConnectorEndLocX = GetDoubleValue(symAttrColl["SASymEndLocX"].Value);
                            tempSym.SAXMLConnectorEndLocY = GetDoubleValue(symAttrColl["SASymEndLocY"].Value);
                            tempSym.SAXMLConnectorStartLocX = GetDoubleValue(symAttrColl["SASymStartLocX"].Value);
                            tempSym.SAXMLConnectorStartLocY = GetDoubleValue(symAttrColl["SASymStartLocY"].Value);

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
            // Parsing uses the current culture's number format. Any conversion failure is
            // swallowed and gives 0, so callers cannot tell a real 0 from bad input.
            double retvalue = 0;
            try
            {
                retvalue = System.Convert.ToDouble(value);
            }
            catch { }
            return retvalue;
        }

        /// <summary>
        /// Drops a master chosen by name from the stencil document rather than from SAMasters. The
        /// location is used as converted, with Y flipped against pageheight but no margin, size or
        /// pin offset. This method has no outer try, so a missing master or a missing location or
        /// size attribute throws to the caller.
        /// </summary>
        private SASymbol HandleTextDrop(System.Xml.XmlNode aSymNode, string aMasterName, Document aVisioDocObj, Document aVisioStencilObj)
        {
            Master aMasterObj = aVisioStencilObj.Masters[aMasterName];

            XmlAttributeCollection symAttrColl = aSymNode.Attributes;

            Pages objPages = aVisioDocObj.Pages;
            Page objPage = objPages[1];

            double pagewidth, pageheight, margin, laneLeft, drawWidth, drawHeight;
            getPageProperties(objPage.PageSheet, out pagewidth, out pageheight, out margin, out laneLeft, out drawWidth, out drawHeight);


            SASymbol tempSym = new SASymbol(_SAApplication, this); ;

            tempSym.PinX = ConvertPixalToInch(symAttrColl["SASymLocX"].Value);
            tempSym.PinY = pageheight - ConvertPixalToInch(symAttrColl["SASymLocY"].Value);

            Shape sDropShape = objPage.Drop(aMasterObj, tempSym.PinX, tempSym.PinY);

            // The doc sink is found in AppEventSink.myDocSinkHash, keyed by the Visio document,
            // instead of the diagram's _docSink field used by HandleShapeDrop.
            tempSym.DocSink = (DocEventSink)AppEventSink.myDocSinkHash[aVisioDocObj];

            tempSym.Shape = sDropShape;

            // Width and Height are set only after the drop and after Shape is attached.
            tempSym.Width = ConvertPixalToInch(symAttrColl["SASymSizeX"].Value);
            tempSym.Height = ConvertPixalToInch(symAttrColl["SASymSizeY"].Value);

            try
            {
                // The comment text is copied only when the description has a nonzero location.
                // Missing attributes are skipped by the catch, which leaves Comment unset.
                if (symAttrColl["SASymDescLocX"].Value != "0" || symAttrColl["SASymDescLocY"].Value != "0")
                {
                    tempSym.Comment = symAttrColl["SASymZPDesc"].Value;
                }
            }
            catch (System.Exception)
            {
                //Dont do anything, just skip comment display
            }
            return tempSym;
        }


        /// <summary>
        /// Called during XML import with the matching SADefinition element, and returns the same
        /// symbol it was given. Every child is tested against each property name in turn, so a
        /// later duplicate property overrides an earlier one. Non-SAProperty children are skipped
        /// by the name test before any attribute is read.
        /// </summary>
        public SASymbol HandleProcessDrop(System.Xml.XmlNode aSymNode, SASymbol aTempSym)
        {
            XmlNodeList Childnodes = aSymNode.ChildNodes;
            foreach (XmlNode childnode in Childnodes)
            {
                if (childnode.Name == "SAProperty" && childnode.Attributes["SAPrpName"].Value == "Description")
                {
                   aTempSym.Description = childnode.Attributes["SAPrpValue"].Value;
                }
                // Only an exact "T" sets Prop.Sequential to 1 here, and the cell is written only
                // when the shape exists and has that cell. HandleShapeDrop's later Sequential
                // block can overwrite it with its wider set of true values.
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
                        // Task types map case-insensitively to fixed SubTypeIndex1 values from 0
                        // to 9. Any value not listed falls back to 0, the same as "none".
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
                        // An unlisted stereotype has no default case and leaves TypeIndex
                        // unchanged.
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
                        // Process character values map to SubTypeIndex 0 to 2, and other values
                        // leave it unchanged.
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
            // Only the Description property is copied, so for the minor types routed here no other
            // definition property affects the symbol.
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
                    // Data stereotype names are matched case-insensitively with no default, so any
                    // other value leaves SubTypeIndex as it was.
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
                    // "T", "True" and "1" set Prop.Collection to 1, and anything else, including
                    // "t", sets 0. The cell is written only when the shape exists and has a
                    // Prop.Collection cell.
                    if (childnode.Attributes["SAPrpValue"].Value == "T" || childnode.Attributes["SAPrpValue"].Value == "True" ||
                    childnode.Attributes["SAPrpValue"].Value == "1")
                    {
                        aTempSym.Shape.Cells["Prop.Collection"].ResultIU = 1;
                    }
                    else
                    {
                        aTempSym.Shape.Cells["Prop.Collection"].ResultIU = 0;
                    }
                }

            }
            return aTempSym;

        }

        /// <summary>
        /// Pools take the Description and the Collection flag under the same rules as
        /// HandleDataObject, but have no stereotype mapping.
        /// </summary>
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
                        aTempSym.Shape.Cells["Prop.Collection"].ResultIU = 1;
                    }
                    else
                    {
                        aTempSym.Shape.Cells["Prop.Collection"].ResultIU = 0;
                    }
                }

            }
            return aTempSym;

        }

	}
}
