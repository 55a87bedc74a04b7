/*
 * Records shape data when a shape is cut or copied, and rebuilds it when the shape is pasted.
 * handleShapeCutCopy saves a shape's document ID, unique ID, SAObjId and pin position, and these
 * snapshots are kept in the application's _cutcopybuffer. handleShapePaste reads the pasted shape,
 * finds the buffer entry with the same SAObjId and takes back its pre-cut pin position. It also
 * collects pin offsets, parent ID, type, size and fill formula. A snapshot must be in the buffer
 * before the paste object is built, or the pasted position is kept unchanged.
 */
namespace SADesigner
{
    public class handleShapeCutCopy
    {
        public int documentid;
        public string ShapeGuid;
        public long SAObjId;
        public double XInitialPos;
        public double YInitialPos;
        public handleShapeCutCopy(Microsoft.Office.Interop.Visio.Shape ShapeCutCopied)
        {
            //Basic Shape Information
            documentid = ShapeCutCopied.Document.ID;
            ShapeGuid = ShapeCutCopied.get_UniqueID((short)Microsoft.Office.Interop.Visio.VisUniqueIDArgs.visGetOrMakeGUID);
            // SAObjId is the key that paste handling matches on; the cell's double result is
            // truncated to long.
            SAObjId = (long)ShapeCutCopied.get_Cells("User.SAObjId").ResultIU;
            // Pin position in internal units, taken as it stands before the cut or copy.
            XInitialPos = ShapeCutCopied.get_Cells("PinX").ResultIU;
            YInitialPos = ShapeCutCopied.get_Cells("PinY").ResultIU;
        }
    }

    public class handleShapePaste
    {
        public double NewLocationX;
        public double NewLocationY;
        public double XPosition;
        public double YPosition;
        public double LocXPosition;
        public double LocYPosition;
        public string ShapeGuid;
        public string ShapeParentGuid;
        public long ShapeMinorType;
        public long ShapeSAId;
        public string ShapeName;
        public bool bProcessed;
        public string SymbolFillColor;
        public double ShapeHeight;
        public double ShapeWidth;
        public handleShapePaste(Microsoft.Office.Interop.Visio.Shape ShapeCutCopied, DocEventSink docsink)
        { 
            //Basic Shape Information
            ShapeName = ShapeCutCopied.Text;
            XPosition = ShapeCutCopied.get_Cells("PinX").ResultIU;
            YPosition =  ShapeCutCopied.get_Cells("PinY").ResultIU;
            // Uses the same key as the buffer entries; matching compares exact long values.
            ShapeSAId = (long)ShapeCutCopied.get_Cells("User.SAObjId").get_Result("");
            //handle PIN Shift
                ShapeGuid = ShapeCutCopied.get_UniqueID((short)Microsoft.Office.Interop.Visio.VisUniqueIDArgs.visGetOrMakeGUID);
                //Cut Copy Buffer contains nodes which are beeing cutcoppied

                if (docsink.saApplication._cutcopybuffer.Count >= 1)
                {
                    // Each matching entry overwrites the position, so with duplicate SAObjIds the
                    // last buffered entry wins. Example: a shape pasted at PinX 3.5 with a
                    // buffered XInitialPos of 2.0 ends with XPosition 2.0.
                    foreach (handleShapeCutCopy shapecutcopy in docsink.saApplication._cutcopybuffer)
                    {
                        if (shapecutcopy.SAObjId == ShapeSAId)
                        {
                            if (shapecutcopy.XInitialPos != XPosition)
                            {
                                XPosition = shapecutcopy.XInitialPos;
                            }
                            if (shapecutcopy.YInitialPos != YPosition)
                            {
                                YPosition = shapecutcopy.YInitialPos;
                            }
                        }
                    }
                }

             //LocPin Position are OffSet of Pin. These should be same in source and destination
            LocXPosition = ShapeCutCopied.get_Cells("LocPinX").get_Result("");
            LocYPosition = ShapeCutCopied.get_Cells("LocPinY").get_Result("");
            //Parent Shape
            if (docsink.canHaveParent(ShapeCutCopied))
            {
                // Stays null when the shape cannot have a parent.
                ShapeParentGuid = ShapeCutCopied.get_Cells("User.ParentShapeId").get_ResultStr("");
            }
            ShapeMinorType = (long)ShapeCutCopied.get_Cells("User.SAMinorTypeNum").get_Result("");
            ShapeHeight = ShapeCutCopied.get_Cells("Height").get_Result("");
            ShapeWidth = ShapeCutCopied.get_Cells("Width").get_Result("");
            //Get Fill Color
            if (ShapeCutCopied.get_CellExistsU("FillForegnd", (short)Microsoft.Office.Interop.Visio.VisExistsFlags.visExistsAnywhere) != 0)
            {
                Microsoft.Office.Interop.Visio.Cell fillcell;

                // Read only after the existence check, so a shape without that cell leaves
                // SymbolFillColor null. The formula text is stored, not its evaluated result.
                fillcell = ShapeCutCopied.get_CellsSRC(1, 3, 0);
                SymbolFillColor = fillcell.FormulaU;
            }
            // Every paste record starts unprocessed.
            bProcessed = false;
        }
    }    
}
