/*
 * A symbol of an SA diagram: one Visio shape with the encyclopedia properties the add-in keeps for it,
 * the master (symbol type) it was dropped from, the definition it stands for, its place in the
 * containment tree (parent and children), its connections (precedents and dependents), and the rule
 * errors found on it. The properties are the symbol's own copy of the shape's state:
 * SetPropertiesFromShape reads them from the shape's cells, SetShapeFromProperties writes them back,
 * SetShapeProperty writes one cell, and keeps ParentGuid when that cell is User.ParentShapeId.
 * Its geometry, until set or read, is the shape's.
 * Cells: User.SAObjId (Id), User.SAMinorTypeNum, User.SASymDefId (DefinitionId), the text (Name),
 * User.ParentShapeId (ParentGuid),
 * Prop.Description, the sub-shape "Comment" (Comment, its size), FillForegnd, PinX, PinY, Width,
 * Height, LocPinX, LocPinY, BeginX/Y and EndX/Y (connectors), Controls.Label(.Y), TxtWidth and
 * TxtHeight (the label), Controls.Comment(.Y), the master's type cells, and Prop.Errors and
 * Prop.ErrorSeverity for the errors. A connector's start and end are its precedent and dependent,
 * kept in User.StartShapeId and User.EndShapeId; another symbol's connectors in User.Precedents and
 * User.Dependents.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Visio;

namespace SADesigner
{
    public class SASymbol : SABase
    {
        private readonly List<string> _children = new List<string>();
        private readonly List<string> _precedents = new List<string>();
        private readonly List<string> _dependents = new List<string>();
        private readonly List<SADesignerError> _errors = new List<SADesignerError>();
        private string _guid = string.Empty;

        public SASymbol(DocEventSink docSink, SADiagram diagram)
        {
            DocSink = docSink;
            ParentGuid = string.Empty;
            TypeIndex = SubTypeIndex = SubTypeIndex1 = SubTypeIndex2 = -1;
            IsLabelInsideShape = true;
        }

        /// <summary>A symbol read from the encyclopedia; the diagram's sink, if it has one yet.</summary>
        public SASymbol(SAApplication application, SADiagram diagram)
            : this(diagram.DocSink, diagram)
        {
        }

        public DocEventSink DocSink { get; set; }
        public SAMaster saMaster { get; set; }
        public SADefinition Definition { get; set; }
        public long DefinitionId { get; set; }

        public string Description { get; set; }
        public string Comment { get; set; }
        public string FillColor { get; set; }
        public string ParentGuid { get; set; }

        public int TypeIndex { get; set; }
        public int SubTypeIndex { get; set; }
        public int SubTypeIndex1 { get; set; }
        public int SubTypeIndex2 { get; set; }
        public string TypeValue { get; private set; }
        public string SubTypeValue { get; private set; }
        public string SubTypeValue1 { get; private set; }

        // The geometry set, or read by SetPropertiesFromShape; until then the shape's own.
        private double? _pinX, _pinY, _width, _height, _locPinX, _locPinY;
        public double PinX { get { return _pinX ?? Number(Utilities.SHAPEPinX, 0); } set { _pinX = value; } }
        public double PinY { get { return _pinY ?? Number(Utilities.SHAPEPinY, 0); } set { _pinY = value; } }
        public double Width { get { return _width ?? Number(Utilities.SHAPEWidth, 0); } set { _width = value; } }
        public double Height { get { return _height ?? Number(Utilities.SHAPEHeight, 0); } set { _height = value; } }
        public double LocPinX { get { return _locPinX ?? Number(Utilities.SHAPELocPinX, 0); } set { _locPinX = value; } }
        public double LocPinY { get { return _locPinY ?? Number(Utilities.SHAPELocPinY, 0); } set { _locPinY = value; } }
        public double ConnectorBeginX { get; set; }
        public double ConnectorBeginY { get; set; }
        public double ConnectorEndX { get; set; }
        public double ConnectorEndY { get; set; }
        public double LabelPosX { get; set; }
        public double LabelPosY { get; set; }
        public double LabelWidth { get; set; }
        public double LabelHeight { get; set; }
        public double CommentPosX { get; set; }
        public double CommentPosY { get; set; }
        public double CommentWidth { get; set; }
        public double CommentHeight { get; set; }
        public bool IsLabelInsideShape { get; set; }

        // Where a paste put the symbol, and the positions of the SA diagram XML it was read from.
        public double PasteXPosition { get; set; }
        public double PasteYPosition { get; set; }
        public bool pasteoperation { get; set; }
        public double SAXMLLocPinX { get; set; }
        public double SAXMLLocPinY { get; set; }
        public double SAXMLSizeX { get; set; }
        public double SAXMLSizeY { get; set; }
        public double SAXMLConnectorStartLocX { get; set; }
        public double SAXMLConnectorStartLocY { get; set; }
        public double SAXMLConnectorEndLocX { get; set; }
        public double SAXMLConnectorEndLocY { get; set; }

        public string Guid
        {
            get { return _guid; }
        }

        /// <summary>
        /// Attaching a shape gives the symbol its GUID and, unless they were set before, its minor type,
        /// its master and its name (the shape's text).
        /// </summary>
        public override Shape Shape
        {
            get { return base.Shape; }
            set
            {
                base.Shape = value;
                if (value == null)
                    return;
                _guid = value.get_UniqueID((short)VisUniqueIDArgs.visGetOrMakeGUID);
                if (MinorTypeNumber == 0)
                    MinorTypeNumber = (long)Number(Utilities.USERMinorTypeNum, 0);
                if (saMaster == null)
                    saMaster = FindMaster();
                if (Name == null)
                    Name = value.Text;
            }
        }

        public List<string> Children
        {
            get { return _children; }
        }

        public List<string> Precedents
        {
            get { return _precedents; }
        }

        public List<string> Dependents
        {
            get { return _dependents; }
        }

        /// <summary>The shape a connector starts at (its precedent), or an empty string.</summary>
        public string StartGuid
        {
            get { return Text(Utilities.USERStartShapeId); }
        }

        /// <summary>The shape a connector ends at (its dependent), or an empty string.</summary>
        public string EndGuid
        {
            get { return Text(Utilities.USEREndShapeId); }
        }

        public bool IsSequenceFlow()
        {
            return MinorTypeNumber == Utilities.SA_SEQUENCEFLOW_MINORTYPENUM;
        }

        public void AddChild(string guid)
        {
            if (!_children.Contains(guid))
                _children.Add(guid);
        }

        public void RemoveChild(string guid)
        {
            _children.Remove(guid);
        }

        public void AddPrecedent(string guid)
        {
            if (!_precedents.Contains(guid))
                _precedents.Add(guid);
            StoreConnections();
        }

        public void RemovePrecedent(string guid)
        {
            _precedents.Remove(guid);
            StoreConnections();
        }

        public void AddDependent(string guid)
        {
            if (!_dependents.Contains(guid))
                _dependents.Add(guid);
            StoreConnections();
        }

        public void RemoveDependent(string guid)
        {
            _dependents.Remove(guid);
            StoreConnections();
        }

        /// <summary>Re-reads the children (their pins follow this shape), dropping those gone from the page.</summary>
        public void RefreshChildren()
        {
            if (DocSink == null)
                return;
            foreach (string guid in _children.ToArray())
            {
                SASymbol child = (SASymbol)DocSink.SASymbols[guid];
                if (child == null)
                {
                    _children.Remove(guid);
                    continue;
                }
                child.SetPropertiesFromShape();
                child.RefreshChildren();
            }
        }

        public void AddError(SADesignerError error)
        {
            _errors.Add(error);
            ShowErrors();
        }

        public void ClearErrors()
        {
            _errors.Clear();
            ShowErrors();
        }

        /// <summary>
        /// A container may not be made smaller than the children it holds: true when a child's box
        /// reaches out of the box the shape's cells now give.
        /// </summary>
        public bool isResizeInvalid()
        {
            if (Shape == null || DocSink == null || _children.Count == 0)
                return false;
            double left = Number(Utilities.SHAPEPinX, 0) - Number(Utilities.SHAPELocPinX, 0);
            double bottom = Number(Utilities.SHAPEPinY, 0) - Number(Utilities.SHAPELocPinY, 0);
            double right = left + Number(Utilities.SHAPEWidth, 0);
            double top = bottom + Number(Utilities.SHAPEHeight, 0);
            foreach (string guid in _children)
            {
                SASymbol child = (SASymbol)DocSink.SASymbols[guid];
                if (child == null || child.Shape == null)
                    continue;
                double l, b, r, t;
                child.Shape.BoundingBox((short)VisBoundingBoxArgs.visBBoxExtents, out l, out b, out r, out t);
                if (l < left || b < bottom || r > right || t > top)
                    return true;
            }
            return false;
        }

        /// <summary>Reads the symbol's properties from its shape.</summary>
        public void SetPropertiesFromShape()
        {
            if (Shape == null)
                return;
            MinorTypeNumber = (long)Number(Utilities.USERMinorTypeNum, MinorTypeNumber);
            if (saMaster == null || saMaster.MinorTypeNumber != MinorTypeNumber)
                saMaster = FindMaster() ?? saMaster;
            Id = (long)Number(Utilities.USERObjID, Id);
            long definitionId;
            if (long.TryParse(Text(Utilities.USERSymDefId), out definitionId))
                DefinitionId = definitionId;
            Name = Shape.Text;
            ParentGuid = Text(Utilities.USERParentShapeId);
            Description = Text(Utilities.PROPDescription);
            FillColor = Utilities.CellExists(Shape, "FillForegnd") ? Shape.get_Cells("FillForegnd").FormulaU : FillColor;

            PinX = Number(Utilities.SHAPEPinX, PinX);
            PinY = Number(Utilities.SHAPEPinY, PinY);
            Width = Number(Utilities.SHAPEWidth, Width);
            Height = Number(Utilities.SHAPEHeight, Height);
            LocPinX = Number(Utilities.SHAPELocPinX, LocPinX);
            LocPinY = Number(Utilities.SHAPELocPinY, LocPinY);
            if (Shape.OneD != 0)
            {
                ConnectorBeginX = Number(Utilities.SHAPEBeginX, ConnectorBeginX);
                ConnectorBeginY = Number(Utilities.SHAPEBeginY, ConnectorBeginY);
                ConnectorEndX = Number(Utilities.SHAPEEndX, ConnectorEndX);
                ConnectorEndY = Number(Utilities.SHAPEEndY, ConnectorEndY);
            }
            LabelPosX = Number(Utilities.CONTROLSLabelX, LabelPosX);
            LabelPosY = Number(Utilities.CONTROLSLabelY, LabelPosY);
            LabelWidth = Number(Utilities.SHAPETxtWidth, LabelWidth);
            LabelHeight = Number(Utilities.SHAPETxtHeight, LabelHeight);
            CommentPosX = Number(Utilities.CONTROLSCommentX, CommentPosX);
            CommentPosY = Number(Utilities.CONTROLSCommentY, CommentPosY);
            Shape comment = CommentShape();
            if (comment != null)
            {
                Comment = comment.Text;
                CommentWidth = comment.get_Cells(Utilities.SHAPEWidth).ResultIU;
                CommentHeight = comment.get_Cells(Utilities.SHAPEHeight).ResultIU;
            }

            if (saMaster != null)
            {
                MinorTypeName = saMaster.MinorTypeName;
                TypeIndex = Index(saMaster.TypeIndexCell);
                SubTypeIndex = Index(saMaster.SubTypeIndexCell);
                SubTypeIndex1 = Index(saMaster.SubTypeIndexCell1);
                SubTypeIndex2 = Index(saMaster.SubTypeIndexCell2);
                TypeValue = Text(saMaster.TypeCell);
                SubTypeValue = Text(saMaster.SubTypeCell);
                SubTypeValue1 = Text(saMaster.SubTypeCell1);
                if (Definition == null && saMaster.DefinitionTypeNumber != 0)
                {
                    Definition = new SADefinition(DocSink) { Shape = Shape };
                    Definition.SetDefinitionPropertiesFromShape();
                }
            }
            if (Definition != null)
            {
                AuditId = Definition.AuditId;
                UpdateDate = Definition.UpdateDate;
                UpdateTime = Definition.UpdateTime;
            }
        }

        /// <summary>
        /// Writes the symbol's properties onto its shape: those it holds when called, though a cell written may have
        /// the sink read the symbol from the shape again before the rest are written.
        /// </summary>
        public void SetShapeFromProperties()
        {
            ((SASymbol)MemberwiseClone()).WriteShapeFromProperties();
        }

        private void WriteShapeFromProperties()
        {
            if (Shape == null)
                return;
            if (Id != 0)
                Put(Utilities.USERObjID, Id.ToString());
            if (DefinitionId != 0)
                Put(Utilities.USERSymDefId, DefinitionId.ToString());
            if (Name != null)
                Shape.Text = Name;
            if (Description != null)
                Put(Utilities.PROPDescription, StringValueInCell.StringToFormulaForString(Description));
            if (!string.IsNullOrEmpty(FillColor))
                Put("FillForegnd", FillColor);

            if (Shape.OneD != 0)
            {
                if (ConnectorBeginX != 0 || ConnectorBeginY != 0 || ConnectorEndX != 0 || ConnectorEndY != 0)
                {
                    Put(Utilities.SHAPEBeginX, ConnectorBeginX.ToString());
                    Put(Utilities.SHAPEBeginY, ConnectorBeginY.ToString());
                    Put(Utilities.SHAPEEndX, ConnectorEndX.ToString());
                    Put(Utilities.SHAPEEndY, ConnectorEndY.ToString());
                }
            }
            else if (_width > 0 && _height > 0)
            {
                Put(Utilities.SHAPEWidth, Width.ToString());
                Put(Utilities.SHAPEHeight, Height.ToString());
                Put(Utilities.SHAPELocPinX, LocPinX.ToString());
                Put(Utilities.SHAPELocPinY, LocPinY.ToString());
                Put(Utilities.SHAPEPinX, PinX.ToString());
                Put(Utilities.SHAPEPinY, PinY.ToString());
            }
            if (!IsLabelInsideShape)
            {
                Put(Utilities.CONTROLSLabelX, LabelPosX.ToString());
                Put(Utilities.CONTROLSLabelY, LabelPosY.ToString());
            }
            if (LabelWidth > 0 && LabelHeight > 0)
            {
                Put(Utilities.SHAPETxtWidth, LabelWidth.ToString());
                Put(Utilities.SHAPETxtHeight, LabelHeight.ToString());
            }
            Shape comment = CommentShape();
            if (comment != null && Comment != null)
            {
                comment.Text = Comment;
                if (CommentWidth > 0 && CommentHeight > 0)
                {
                    comment.get_Cells(Utilities.SHAPEWidth).FormulaU = CommentWidth.ToString();
                    comment.get_Cells(Utilities.SHAPEHeight).FormulaU = CommentHeight.ToString();
                }
                if (CommentPosX != 0 || CommentPosY != 0)
                {
                    Put(Utilities.CONTROLSCommentX, CommentPosX.ToString());
                    Put(Utilities.CONTROLSCommentY, CommentPosY.ToString());
                }
            }

            if (saMaster != null)
            {
                PutIndex(saMaster.TypeCell, saMaster.TypeList, TypeIndex);
                PutIndex(saMaster.SubTypeCell, saMaster.SubTypeList, SubTypeIndex);
                PutIndex(saMaster.SubTypeCell1, saMaster.SubTypeList1, SubTypeIndex1);
                PutIndex(saMaster.SubTypeCell2, saMaster.SubTypeList2, SubTypeIndex2);
            }
        }

        /// <summary>
        /// Writes a formula into one cell of the shape: with events suspended (the sink ignores the
        /// change) when suspendEvents is true, and then re-reads the symbol's properties when
        /// refreshProperties is true.
        /// </summary>
        public void SetShapeProperty(string cellName, string formula, bool suspendEvents, bool refreshProperties)
        {
            if (Shape == null || !Utilities.CellExists(Shape, cellName))
                return;
            Application application = Shape.Application;
            short eventsEnabled = application.EventsEnabled;
            bool sinkSuspended = DocSink != null && DocSink.suspendEvents;
            if (suspendEvents)
            {
                application.EventsEnabled = 0;
                if (DocSink != null)
                    DocSink.suspendEvents = true;
            }
            try
            {
                Shape.get_Cells(cellName).FormulaU = formula;
            }
            finally
            {
                if (suspendEvents)
                {
                    application.EventsEnabled = eventsEnabled;
                    if (DocSink != null)
                        DocSink.suspendEvents = sinkSuspended;
                }
            }
            if (refreshProperties)
                SetPropertiesFromShape();
            else if (cellName == Utilities.USERParentShapeId)
                ParentGuid = Text(cellName);
        }

        private SAMaster FindMaster()
        {
            return DocSink == null ? null : (SAMaster)DocSink.SAMasters[MinorTypeNumber];
        }

        // A connector keeps its ends, another symbol its connectors, in the shape.
        private void StoreConnections()
        {
            if (Shape == null)
                return;
            if (Shape.OneD != 0)
            {
                Put(Utilities.USERStartShapeId, StringValueInCell.StringToFormulaForString(_precedents.Count > 0 ? _precedents[0] : ""));
                Put(Utilities.USEREndShapeId, StringValueInCell.StringToFormulaForString(_dependents.Count > 0 ? _dependents[0] : ""));
            }
            else
            {
                Put(Utilities.USERPrecedents, StringValueInCell.StringToFormulaForString(string.Join(Utilities.Separator, _precedents.ToArray())));
                Put(Utilities.USERDependents, StringValueInCell.StringToFormulaForString(string.Join(Utilities.Separator, _dependents.ToArray())));
            }
        }

        // The errors' texts and their highest severity, which the smart tag's face shows.
        private void ShowErrors()
        {
            ErrorSeverity severity = ErrorSeverity.None;
            List<string> texts = new List<string>();
            foreach (SADesignerError error in _errors)
            {
                texts.Add(error.ErrorDescription);
                if (error.ErrorSeverity > severity)
                    severity = error.ErrorSeverity;
            }
            Put(Utilities.PROPErrors, StringValueInCell.StringToFormulaForString(string.Join("\n", texts.ToArray())));
            Put(Utilities.PROPErrorSeverity, ((int)severity).ToString());
        }

        private Shape CommentShape()
        {
            try
            {
                return Shape.Shapes.get_Item("Comment");
            }
            catch (COMException)
            {
                return null;
            }
        }

        private double Number(string cellName, double otherwise)
        {
            return Shape != null && Utilities.CellExists(Shape, cellName) ? Shape.get_Cells(cellName).ResultIU : otherwise;
        }

        private string Text(string cellName)
        {
            if (Shape == null || cellName == null || !Utilities.CellExists(Shape, cellName))
                return string.Empty;
            string text = Shape.get_Cells(cellName).get_ResultStr("");
            return text == "0.0000" ? string.Empty : text;
        }

        private int Index(string cellName)
        {
            return cellName == null ? -1 : (int)Number(cellName, -1);
        }

        private void Put(string cellName, string formula)
        {
            if (cellName != null && Utilities.CellExists(Shape, cellName))
                Shape.get_Cells(cellName).FormulaU = formula;
        }

        // Chooses an entry of a list cell, as a drop from the explorer does.
        private void PutIndex(string cellName, string[] list, int index)
        {
            if (list != null && index > -1 && index < list.Length)
                Put(cellName, "INDEX(" + index + "," + cellName + ".Format)");
        }
    }
}
