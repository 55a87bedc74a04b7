/*
 * Turns one SASymbol from the Visio page into a standalone XmlDocument whose root SASymbol element
 * carries the symbol's identity, style and geometry. FillSymbolInformation picks a line or box
 * attribute template, overwrites its attributes from the symbol and its shape cells, and converts
 * page positions to top-based values divided by Utilities.PixelToInchFormat. It then appends
 * SAProperty and SARelation children. GetPenStyle, GetFontHeight, GetFontFlag and
 * isNameInsideSymbol turn shape cells into the hex codes and flags it writes. It reads the
 * _xmlexport flag set by the constructor and resolves child symbols through _docSink.SASymbols, so
 * DocSink must be assigned before the call.
 */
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
        /// <summary>
        /// Returns the filled document; any exception other than those swallowed in the fill colour
        /// block reaches the caller. The ddid string is written as SASymIdDgm unchanged. Attributes
        /// are only set when the chosen template has them, so each null check silently skips the
        /// ones the other template lacks, e.g. SASymTextFlags for lines or SASymStartLocX for
        /// boxes.
        /// </summary>
        private XmlDocument FillSymbolInformation(SASymbol aSym, string ddid)
        {
            try
            {
                XmlDocument Symdoc = new XmlDocument();
                bool isFillColorOn = true;
                // Association, sequence flow and message flow symbols get the line template, which
                // has start and end points, arrow flags and SASymArrangement; every other minor
                // type gets the box template with a single location, a size and SASymTextFlags.
                // The template values stay as defaults for any attribute the steps below leave
                // alone.
                if (aSym.MinorTypeNumber == Utilities.SA_ASSOCIATION_MINORTYPENUM || aSym.MinorTypeNumber == Utilities.SA_SEQUENCEFLOW_MINORTYPENUM || aSym.MinorTypeNumber == Utilities.SA_MESSAGEFLOW_MINORTYPENUM)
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
                        // Outside export a positive id gets an underscore prefix, so 42 is written
                        // "_42"; zero and negative ids take the else branch and are written as
                        // plain numbers, e.g. -7 as "-7".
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
                    // Export negates positive ids only: 42 becomes -42, while -7 and 0 are written
                    // unchanged, so no exported id is positive.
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


                // The box template leaves the font name empty and zeroes height and flags, so
                // these three steps give every symbol Arial plus the font size and style read from
                // its own shape.
                if (symAttColl["SASymFontName"] != null)
                    symAttColl["SASymFontName"].Value = "Arial";


                // Height comes from the Char.Size cell through GetFontHeight, in tenths of a
                // point.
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
                    // Data stores always get 0x22; other box symbols get 0x082a when
                    // isNameInsideSymbol finds the label on or inside the shape and 0x083a when it
                    // lies outside. Line symbols never reach this, because their template has no
                    // SASymTextFlags.
                    if (aSym.MinorTypeNumber == Utilities.SA_DATASTORE_MINORTYPENUM)
                        symAttColl["SASymTextFlags"].Value = "0x22";
                    else if( isNameInsideSymbol(aSym))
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
                    // LineColor holds an index into the document's colour table, so its result is
                    // cast to short and looked up with Colors.get_Item16 for each channel. Without
                    // the cell the template's zero pen colour stays, although SASymPenColorOn was
                    // already set to "1".
                    short penColor = (short)aSym.Shape.Cells["LineColor"].ResultIU;

                    if (symAttColl["SASymPenColorRed"] != null)
                        symAttColl["SASymPenColorRed"].Value = aSym.Shape.Document.Colors.get_Item16(penColor).Red.ToString();

                    if (symAttColl["SASymPenColorGreen"] != null)
                        symAttColl["SASymPenColorGreen"].Value = aSym.Shape.Document.Colors.get_Item16(penColor).Green.ToString();

                    if (symAttColl["SASymPenColorBlue"] != null)
                        symAttColl["SASymPenColorBlue"].Value = aSym.Shape.Document.Colors.get_Item16(penColor).Blue.ToString();

                }

                //SASymFillColorOn
                try
                {
                    // -1 marks that no FillForegnd cell exists; the channel updates below then
                    // leave the template's 64/128/128 fill in place.
                    short fillColor = -1;
                    if (aSym.Shape.get_CellExistsU("FillForegnd", 0) != 0)
                    {
                        // A FillPattern below 2 uses the foreground colour index, any other
                        // pattern the background one, so a patterned fill is described by its
                        // background colour.
                        if (aSym.Shape.Cells["FillPattern"].ResultIU < 2)
                            fillColor = (short)aSym.Shape.Cells["FillForegnd"].ResultIU;
                        else
                            fillColor = (short)aSym.Shape.Cells["FillBkgnd"].ResultIU;
                    }
                     
                    if (symAttColl["SASymFillColorRed"] != null && fillColor > -1)
                        symAttColl["SASymFillColorRed"].Value = aSym.Shape.Document.Colors.get_Item16(fillColor).Red.ToString();

                    if (symAttColl["SASymFillColorGreen"] != null && fillColor > -1)
                        symAttColl["SASymFillColorGreen"].Value = aSym.Shape.Document.Colors.get_Item16(fillColor).Green.ToString();

                    if (symAttColl["SASymFillColorBlue"] != null && fillColor > -1)
                        symAttColl["SASymFillColorBlue"].Value = aSym.Shape.Document.Colors.get_Item16(fillColor).Blue.ToString();

                    // A pure white fill, all three channels "255", is recorded as no fill by
                    // clearing isFillColorOn. Any exception in this block is swallowed, leaving
                    // isFillColorOn true and whichever channels were already written.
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

                // Font colour follows the same steps as the pen colour, using the Char.Color
                // index; without the cell the template's black stays.
                if (aSym.Shape.get_CellExistsU("Char.Color", 0) != 0)
                {
                    short penColor = (short)aSym.Shape.Cells["Char.Color"].ResultIU;

                    if (symAttColl["SASymFontColorRed"] != null)
                        symAttColl["SASymFontColorRed"].Value = aSym.Shape.Document.Colors.get_Item16(penColor).Red.ToString();

                    if (symAttColl["SASymFontColorGreen"] != null)
                        symAttColl["SASymFontColorGreen"].Value = aSym.Shape.Document.Colors.get_Item16(penColor).Green.ToString();

                    if (symAttColl["SASymFontColorBlue"] != null)
                        symAttColl["SASymFontColorBlue"].Value = aSym.Shape.Document.Colors.get_Item16(penColor).Blue.ToString();
 
                }

                //For Connector
                double pageWidth, pageHeight, pageMargin, laneLeft, drawWidth, drawHeight;
                // Only pageHeight and pageMargin enter the calculations below. Visio measures Y
                // upward from the page bottom, so each Y value is flipped as pageHeight minus the
                // position, and both axes lose the margin before division by
                // Utilities.PixelToInchFormat.
                getPageProperties(aSym.Shape.ContainingPage.PageSheet, out pageWidth, out pageHeight, out pageMargin, out laneLeft, out drawWidth, out drawHeight);

                // The branch follows the master's IsConnector flag, not the minor type that picked
                // the template; attributes missing from the chosen template are skipped by their
                // null checks.
                if (aSym.saMaster.IsConnector)
                {
                    // Replaces the 0x0002 written above for all symbols, so this step must stay
                    // after the common SASymFlags assignment.
                    if (symAttColl["SASymFlags"] != null)
                        symAttColl["SASymFlags"].Value = "0x8001";  //Connector


                    if (symAttColl["SASymStartLocX"] != null)
                    {
                        // Example: a begin point X of 2.5 with a 0.5 margin gives 2.0, which is
                        // then divided by Utilities.PixelToInchFormat.
                        symAttColl["SASymStartLocX"].Value = ((aSym.ConnectorBeginX - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }

                    if (symAttColl["SASymStartLocY"] != null)
                    {
                        // Example: page height 11, begin Y 3 and margin 0.5 give 11 - 3 - 0.5 =
                        // 7.5 before division, the distance down from the top.
                        symAttColl["SASymStartLocY"].Value = ((pageHeight - aSym.ConnectorBeginY - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }


                    if (symAttColl["SASymEndLocX"] != null)
                    {
                        symAttColl["SASymEndLocX"].Value = ((aSym.ConnectorEndX - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }

                    if (symAttColl["SASymEndLocY"] != null)
                    {
                        symAttColl["SASymEndLocY"].Value = ((pageHeight - aSym.ConnectorEndY - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }
                    

                    // Label position and size are written only when the label has a nonzero width
                    // or height; otherwise the template's empty strings remain. Each size is also
                    // written only when that dimension itself is nonzero.
                    if (aSym.LabelWidth != 0 || aSym.LabelHeight != 0)
                    {
                        if (symAttColl["SASymNameLocX"] != null)
                        {
                            // The label offset is relative to the connector's begin point; adding
                            // half the width gives the label's centre X, e.g. begin 2, offset 1
                            // and width 1 give 3.5 before the margin.
                            symAttColl["SASymNameLocX"].Value = ((aSym.ConnectorBeginX + aSym.LabelPosX + aSym.LabelWidth * 0.5 - pageMargin) / Utilities.PixelToInchFormat).ToString();
                        }
                        if (symAttColl["SASymNameLocY"] != null)
                        {
                            // Y subtracts the begin point and label offset from the page height,
                            // then adds half the label height.
                            symAttColl["SASymNameLocY"].Value = ((pageHeight - aSym.ConnectorBeginY - aSym.LabelPosY + aSym.LabelHeight * 0.5 - pageMargin) / Utilities.PixelToInchFormat).ToString();
                        }
                        
                        if (symAttColl["SASymNameSizeX"] != null && aSym.LabelWidth != 0)
                            symAttColl["SASymNameSizeX"].Value = ((aSym.LabelWidth) / Utilities.PixelToInchFormat).ToString();
                        
                        if (symAttColl["SASymNameSizeY"] != null && aSym.LabelHeight != 0)
                            symAttColl["SASymNameSizeY"].Value = (aSym.LabelHeight / Utilities.PixelToInchFormat).ToString();
                    }

                    // Unlike boxes, connectors always write the comment location, even when the
                    // comment offsets are zero; in that case it is the begin point plus half the
                    // comment size.
                    if (symAttColl["SASymDescLocX"] != null)
                    {
                        symAttColl["SASymDescLocX"].Value = ((aSym.ConnectorBeginX + aSym.CommentPosX + aSym.CommentWidth * 0.5 - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }

                    if (symAttColl["SASymDescLocY"] != null)
                    {
                        symAttColl["SASymDescLocY"].Value = ((pageHeight - aSym.ConnectorBeginY - aSym.CommentPosY + aSym.CommentHeight * 0.5 - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }

                   
                    
                    // The comment text goes into SASymZPDesc in both branches; the Description
                    // property is added separately further down.
                    if (symAttColl["SASymZPDesc"] != null)
                        symAttColl["SASymZPDesc"].Value = aSym.Comment;
                }
                else
                {
                    if (symAttColl["SASymLocX"] != null)
                    {
                        // PinX - LocPinX is the shape's left edge, so adding Width gives its right
                        // edge: PinX 4, LocPinX 1 and Width 2 give 5, then the margin is removed.
                        symAttColl["SASymLocX"].Value = ((aSym.PinX + aSym.Width - aSym.LocPinX - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }

                    if (symAttColl["SASymLocY"] != null)
                    {
                        // PinY - LocPinY is the bottom edge, so this is its distance from the top:
                        // page height 11, PinY 6 and LocPinY 0.5 give 5.5 before the margin.
                        // Together with LocX it places the lower-right corner.
                        symAttColl["SASymLocY"].Value = ((pageHeight - aSym.PinY + aSym.LocPinY - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }
                        
                    
                    if (symAttColl["SASymSizeX"] != null)
                    {
                        // Sizes take no margin and no flip, only the division, here and for
                        // SASymSizeY.
                        symAttColl["SASymSizeX"].Value = (aSym.Width / Utilities.PixelToInchFormat).ToString();
                    }


                    if (symAttColl["SASymSizeY"] != null)
                    {
                        symAttColl["SASymSizeY"].Value = (aSym.Height / Utilities.PixelToInchFormat).ToString();
                    }

                    if (aSym.LabelWidth != 0 || aSym.LabelHeight != 0)
                    {
                        if (symAttColl["SASymNameLocX"] != null)
                        {
                            // The label offset is measured from the shape's left and bottom edges,
                            // so PinX - LocPinX + LabelPosX is the label's left side, and half the
                            // width moves it to the centre.
                            symAttColl["SASymNameLocX"].Value = ((aSym.PinX + aSym.LabelPosX - aSym.LocPinX + aSym.LabelWidth * 0.5 - pageMargin) / Utilities.PixelToInchFormat).ToString();
                        }
                        if (symAttColl["SASymNameLocY"] != null)
                        {
                            // The label Y is flipped to a top-based value like LocY and then has
                            // half the label height added.
                            symAttColl["SASymNameLocY"].Value = ((pageHeight - aSym.PinY + aSym.LocPinY - aSym.LabelPosY + aSym.LabelHeight * 0.5 - pageMargin) / Utilities.PixelToInchFormat).ToString();
                        }
                        if (symAttColl["SASymNameSizeX"] != null && aSym.LabelWidth != 0)
                            symAttColl["SASymNameSizeX"].Value = ((aSym.LabelWidth) / Utilities.PixelToInchFormat).ToString();
                          
                        
                        if (symAttColl["SASymNameSizeY"] != null && aSym.LabelHeight != 0)
                            symAttColl["SASymNameSizeY"].Value = (aSym.LabelHeight / Utilities.PixelToInchFormat).ToString();
                    }



                    // The comment location is written per axis and only when that offset is
                    // nonzero, so a comment at zero X keeps the template's empty SASymDescLocX. In
                    // Y, half the comment height is subtracted, whereas the label adds half its
                    // height.
                    if (symAttColl["SASymDescLocX"] != null && aSym.CommentPosX != 0)
                    {
                        symAttColl["SASymDescLocX"].Value = ((aSym.PinX + aSym.CommentPosX - aSym.LocPinX + aSym.CommentWidth * 0.5 - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }
                    

                    if (symAttColl["SASymDescLocY"] != null && aSym.CommentPosY != 0)
                    {
                        symAttColl["SASymDescLocY"].Value = ((pageHeight - aSym.PinY + aSym.LocPinY - aSym.CommentPosY - aSym.CommentHeight * 0.5 - pageMargin) / Utilities.PixelToInchFormat).ToString();
                    }
                    

                    if (symAttColl["SASymZPDesc"] != null)
                        symAttColl["SASymZPDesc"].Value = aSym.Comment;
                }



                //Symbol Property:
                if (aSym.TypeIndex > -1)
                {
                    //Eg.SAProperty SAPrpName="Class Object Type" SAPrpValue="&quot;Non-persistent&quot;"
                    XmlDocument PropertyDoc = new XmlDocument();
                    // A TypeIndex of -1 means no type property. Otherwise the master's TypeLabel
                    // names it and TypeValue is written unchanged as the value.
                    PropertyDoc.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");

                    XmlAttributeCollection propAttColl = PropertyDoc.DocumentElement.Attributes;
                    propAttColl["SAPrpName"].Value = aSym.saMaster.TypeLabel;
                    propAttColl["SAPrpValue"].Value = aSym.TypeValue;

                    // A node from one XmlDocument must go through ImportNode before it can be
                    // appended to another; SelectSingleNode("//SASymbol") finds the root, the only
                    // SASymbol element in the document.
                    XmlNode newChild = Symdoc.ImportNode(PropertyDoc.DocumentElement, true);
                    Symdoc.SelectSingleNode("//SASymbol").AppendChild(newChild);
                }

                if (aSym.SubTypeIndex > -1)
                {
                    //Eg.SAProperty SAPrpName="Class Object Type" SAPrpValue="&quot;Non-persistent&quot;"
                    XmlDocument PropertyDoc = new XmlDocument();
                    PropertyDoc.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");

                    XmlAttributeCollection propAttColl = PropertyDoc.DocumentElement.Attributes;

                    // Sequence flows take their subtype value from the definition's initiating
                    // event, wrapped in double quotes, so an event named Start is written with its
                    // quotes. Other symbols pass SubTypeValue through GetAttributeValue.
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
                    // The second subtype uses its own index, label and value, independent of the
                    // first.
                    PropertyDoc.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");

                    XmlAttributeCollection propAttColl = PropertyDoc.DocumentElement.Attributes;
                    propAttColl["SAPrpName"].Value = aSym.saMaster.SubTypeLabel1;
                    propAttColl["SAPrpValue"].Value = GetAttributeValue(aSym.SubTypeValue1);

                    XmlNode newChild = Symdoc.ImportNode(PropertyDoc.DocumentElement, true);
                    Symdoc.SelectSingleNode("//SASymbol").AppendChild(newChild);
                }


                // Only shapes with a Prop.Sequential shape data cell get this property.
                // get_CellExists takes a local cell name, unlike the universal-name checks above.
                if (aSym.Shape.get_CellExists("Prop.Sequential", 0) != 0)
                {
                    //Eg.SAProperty SAPrpName="Class Object Type" SAPrpValue="&quot;Non-persistent&quot;"
                    XmlDocument PropertyDoc = new XmlDocument();
                    PropertyDoc.LoadXml("<SAProperty SAPrpName=\"\" SAPrpValue=\"\" />");

                    XmlAttributeCollection propAttColl = PropertyDoc.DocumentElement.Attributes;
                    //The label is read from the shape because the Visio label may have been renamed

                    propAttColl["SAPrpName"].Value = aSym.Shape.Cells["Prop.Sequential.Label"].get_ResultStr("");
                     
                    // The cell's result is compared as text, so exactly "1" gives "T" and any
                    // other value, including 0, gives "F".
                    if (aSym.Shape.Cells["Prop.Sequential"].get_Result("").ToString() == "1")
                        propAttColl["SAPrpValue"].Value = "T";
                    else
                        propAttColl["SAPrpValue"].Value = "F";


                    XmlNode newChild = Symdoc.ImportNode(PropertyDoc.DocumentElement, true);
                    Symdoc.SelectSingleNode("//SASymbol").AppendChild(newChild);
                }


                

                // A null or empty description adds no property.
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
                    // Each child key is looked up in _docSink.SASymbols; keys that yield no symbol
                    // add nothing. Every relation written is typed 28 with the name "embeds".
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
                                // Child ids follow the same rule as the symbol's own id: outside
                                // export, positive ids get the underscore prefix and zero or
                                // negative ones are written plain; on export, positive ids are
                                // negated.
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

                            // Relations are appended after all properties, so each symbol element
                            // lists its properties before its children.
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

        /// <summary>
        /// Maps the Char.Style formula to a FontFlag value and returns it through
        /// Utilities.IntToHex; without the cell, or for any code the switch does not list, the
        /// result is Plain.
        /// </summary>
        private string GetFontFlag(SASymbol aSym)
        {
            int Flag = (int)FontFlag.Plain;

            //From font style to get font Flag
            if (aSym.Shape.get_CellExistsU("Char.Style", 0) != 0)
            {
                string fontStyle = aSym.Shape.Cells["Char.Style"].FormulaU;

                // The formula text is parsed as a plain integer, so a formula that isn't one makes
                // Convert.ToInt32 throw into FillSymbolInformation.
                int result = Convert.ToInt32(fontStyle);

                // Only these exact codes are recognised; any other value, such as 5, stays Plain.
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

        /// <summary>
        /// Returns the font size in tenths of a point as hex: a 14 pt size gives 140 for
        /// Utilities.IntToHex. get_Result("pt") converts the cell to points whatever unit its
        /// formula uses. Without a Char.Size cell the fixed string "0x64" is returned.
        /// </summary>
        private string GetFontHeight(SASymbol aSym)
        {
            //From font style to get font size
            if (aSym.Shape.get_CellExistsU("Char.Size", 0) != 0)
            {
                //size in points, whatever units the formula uses
                double fontSize = aSym.Shape.Cells["Char.Size"].get_Result("pt");
                // Convert.ToInt32 rounds to the nearest integer with halves going to even, so
                // 10.25 pt gives 102.5 and then 102.
                return Utilities.IntToHex(Convert.ToInt32(fontSize * 10));

            }
            else
                return "0x64";
        }


        /// <summary>
        /// Returns the pen style code. Events always get PEN_STYLE_1, line symbols map the
        /// LinePattern result to a style, and other shapes use the LinePattern formula, falling
        /// back to line weight for pattern 0 or 1. Any path that finds no usable cell ends with
        /// PEN_STYLE_1.
        /// </summary>
        private string GetPenStyle(SASymbol aSym)
        {
            if (aSym.MinorTypeNumber == Utilities.SA_EVENT_MINORTYPENUM)
            {
                //Override Visio Line Pattern
                return Utilities.IntToHex(Utilities.PEN_STYLE_1);
            }
            else if (aSym.MinorTypeNumber == Utilities.SA_ASSOCIATION_MINORTYPENUM || aSym.MinorTypeNumber == Utilities.SA_MESSAGEFLOW_MINORTYPENUM || aSym.MinorTypeNumber == Utilities.SA_SEQUENCEFLOW_MINORTYPENUM)
            {
                // A line symbol without a LinePattern cell drops to the general check below, which
                // also finds no cell, and ends with PEN_STYLE_1.
                if (aSym.Shape.get_CellExistsU("LinePattern", 0) != 0)
                {
                    string ptrn = aSym.Shape.Cells["LinePattern"].get_ResultStr("");
                    double pattern = Convert.ToDouble(ptrn);
                    // Ranges: 1 gives style 1, above 1 up to 10 style 6, above 10 up to 20 style
                    // 7, above 20 up to 30 style 9, and anything above 30 or below 1, such as 0,
                    // style 8. A pattern of 15 thus gives PEN_STYLE_7.
                    if (pattern == 1)
                        return Utilities.IntToHex(Utilities.PEN_STYLE_1);
                    else if (pattern > 1 && pattern <= 10)
                        return Utilities.IntToHex(Utilities.PEN_STYLE_6);
                    else if (pattern > 10 && pattern <= 20)
                        return Utilities.IntToHex(Utilities.PEN_STYLE_7);
                    else if (pattern > 20 && pattern <= 30)
                        return Utilities.IntToHex(Utilities.PEN_STYLE_9);
                    else if (pattern > 30 )
                        return Utilities.IntToHex(Utilities.PEN_STYLE_8);
                    else
                        return Utilities.IntToHex(Utilities.PEN_STYLE_8);

                }
            }

        

            if (aSym.Shape.get_CellExistsU("LinePattern", 0) != 0)
            {
                string pattern = aSym.Shape.Cells["LinePattern"].FormulaU;
                // Here the formula text is compared, not its result, so a formula that evaluates
                // to 1 but isn't the literal "1" goes to the switch below.
                if(pattern == "1" || pattern == "0" ) 
                    {
                        //Use LineWeight to distinguish
                        if (aSym.Shape.get_CellExistsU("LineWeight", 0) != 0)
                        {
                            // Weight is read in points: 0.75 pt gives style 1, 1.5 pt style 2, 2.5
                            // pt style 3, and above 3 pt style 4; zero or negative also gives
                            // style 4. Without a LineWeight cell the method ends with PEN_STYLE_1.
                            double lineWeight = aSym.Shape.Cells["LineWeight"].get_Result("pt");

                            if(lineWeight > 0 && lineWeight <= 1) 
                                return Utilities.IntToHex(Utilities.PEN_STYLE_1);
                            else if (lineWeight > 1 && lineWeight <= 2) 
                                return Utilities.IntToHex(Utilities.PEN_STYLE_2);
                            else if (lineWeight > 2 && lineWeight <= 3) 
                                return Utilities.IntToHex(Utilities.PEN_STYLE_3);
                            else if (lineWeight > 3) 
                                return Utilities.IntToHex(Utilities.PEN_STYLE_4);
                            else 
                                return Utilities.IntToHex(Utilities.PEN_STYLE_4);

                        }
                    }
                else
                {
                    // Formula "16" gives style 6, "2" style 7 and "23" style 9; "4", "5", "7" and
                    // every other formula give style 8.
                    switch (pattern)
                    {
                        case "16":
                            return Utilities.IntToHex(Utilities.PEN_STYLE_6);
                        case "2":
                            return Utilities.IntToHex(Utilities.PEN_STYLE_7);
                        case "23":
                            return Utilities.IntToHex(Utilities.PEN_STYLE_9);
                        case "4":
                        case "5":
                        case "7":
                            return Utilities.IntToHex(Utilities.PEN_STYLE_8);
                        default:
                            return Utilities.IntToHex(Utilities.PEN_STYLE_8);
                    }
                }
            }

            return Utilities.IntToHex(Utilities.PEN_STYLE_1);
        }

        /// <summary>
        /// True when the symbol's label counts as inside. Pools, lanes and the three flow types
        /// always do; other shapes ask Visio whether the label position lies on or inside the
        /// shape.
        /// </summary>
        private bool isNameInsideSymbol(SASymbol aSym)
        {
            if (aSym.MinorTypeNumber == Utilities.SA_POOL_MINORTYPENUM || aSym.MinorTypeNumber == Utilities.SA_LANE_MINORTYPENUM || aSym.MinorTypeNumber == Utilities.SA_ASSOCIATION_MINORTYPENUM || aSym.MinorTypeNumber == Utilities.SA_SEQUENCEFLOW_MINORTYPENUM || aSym.MinorTypeNumber == Utilities.SA_MESSAGEFLOW_MINORTYPENUM)
                return true;

            // The point is the shape's left and bottom edges plus the label offset, the same
            // reference used for SASymNameLocX, tested with zero tolerance.
            int hit = aSym.Shape.HitTest(aSym.PinX - aSym.LocPinX + aSym.LabelPosX, aSym.PinY - aSym.LocPinY + aSym.LabelPosY, 0);

            // Visio's HitTest returns 0 for outside, 1 on the boundary and 2 inside, so a label on
            // the outline counts as inside.
            if (hit > 0)
                return true;

            return false;
        }

    }
}
