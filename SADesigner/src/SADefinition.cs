/*
 * The encyclopedia definition a named symbol stands for: its id (User.SASymDefId on the shape), name,
 * definition type (from the symbol's master) and the definition properties that the shape shows,
 * Initiating Event and Stereotype.
 */
using Microsoft.Office.Interop.Visio;

namespace SADesigner
{
    public class SADefinition : SABase
    {
        public SADefinition(DocEventSink docSink)
        {
            DocSink = docSink;
        }

        public DocEventSink DocSink { get; private set; }
        public string MajorTypeName { get; set; }
        public string FQName { get; set; }
        public string InitiatingEventName { get; set; }
        public string Stereotype { get; set; }

        /// <summary>Takes the definition's id, name, type and properties from the symbol's shape.</summary>
        public void SetDefinitionPropertiesFromShape()
        {
            if (Shape == null)
                return;
            if (Utilities.CellExists(Shape, Utilities.USERSymDefId))
            {
                long id;
                if (long.TryParse(Shape.get_Cells(Utilities.USERSymDefId).get_ResultStr(""), out id) && id != 0)
                    Id = id;
            }
            Name = Shape.Text;
            FQName = Name;
            SAMaster master = DocSink == null ? null
                : (SAMaster)DocSink.SAMasters[(long)Shape.get_Cells(Utilities.USERMinorTypeNum).ResultIU];
            if (master != null && master.DefinitionTypeNumber != 0)
            {
                MinorTypeNumber = master.DefinitionTypeNumber;
                MinorTypeName = master.DefinitionTypeName;
            }
            if (Utilities.CellExists(Shape, Utilities.PROPStartType))
                InitiatingEventName = Shape.get_Cells(Utilities.PROPStartType).get_ResultStr("");
            if (Utilities.CellExists(Shape, Utilities.PROPStereoType))
                Stereotype = Shape.get_Cells(Utilities.PROPStereoType).get_ResultStr("");
        }

        /// <summary>Writes the definition's id and properties onto the symbol's shape.</summary>
        public void SetPropertiesFromDefinition()
        {
            if (Shape == null)
                return;
            if (Id != 0 && Utilities.CellExists(Shape, Utilities.USERSymDefId))
                Shape.get_Cells(Utilities.USERSymDefId).FormulaU = Id.ToString();
            if (InitiatingEventName != null && Utilities.CellExists(Shape, Utilities.PROPStartType))
                Shape.get_Cells(Utilities.PROPStartType).FormulaU = StringValueInCell.StringToFormulaForString(InitiatingEventName);
            if (Stereotype != null && Utilities.CellExists(Shape, Utilities.PROPStereoType))
                Shape.get_Cells(Utilities.PROPStereoType).FormulaU = StringValueInCell.StringToFormulaForString(Stereotype);
        }
    }
}
