/*
 * A master of the add-in's stencil as a symbol type: its minor type, size, and the list properties
 * (type and sub-types) that its symbols carry. SetPropertiesFromShape reads them from the master's
 * shape: User.SAMinorTypeNum, Width, Height, LocPinX, LocPinY, and each list row of TypeRows that the
 * shape has, in that order, becomes the type, sub-type, sub-type 1 and sub-type 2: its label from
 * <row>.Label, its choices from <row>.Format (separated by ';'; none when blank) and the index of the chosen entry
 * from the paired User cell. A master whose types follow one another (the connector: message flow,
 * sequence flow, association) stands for each of them in turn, given the type index.
 */
using System.Collections;
using Microsoft.Office.Interop.Visio;

namespace SADesigner
{
    public class SAMaster
    {
        // Type rows and the cells holding their chosen index, in the order they fill the slots.
        private static readonly string[,] TypeRows =
        {
            { Utilities.PROPType, Utilities.USERTypeIdx },
            { Utilities.PROPStereoType, Utilities.USERStereoTypeIdx },
            { Utilities.PROPPoolType, Utilities.USERPoolTypeIdx },
            { Utilities.PROPEventType, Utilities.USEREventTypeIdx },
            { Utilities.PROPDataStereotype, Utilities.USERDataStereotypeIdx },
            { Utilities.PROPProcessCharacter, Utilities.USERProcessCharacterIdx },
            { Utilities.PROPTriggerType, Utilities.USERTriggerTypeIdx },
            { Utilities.PROPStartType, Utilities.USERStartTypeIdx },
            { Utilities.PROPCollection, Utilities.USERCollection },
            { Utilities.PROPTaskType, Utilities.USERTaskTypeIdx },
            { Utilities.PROPTriggerBehavior, Utilities.USERTriggerbehaviorIdx },
            { Utilities.PROPSequential, Utilities.PROPSequential },
        };

        private readonly Hashtable _saDefinitions = new Hashtable();

        public SAMaster(DocEventSink docSink)
        {
            DocSink = docSink;
        }

        public DocEventSink DocSink { get; private set; }
        public Master Master { get; set; }
        public MasterShortcut MasterShortcut { get; set; }

        public string Name { get; set; }
        public string MinorTypeName { get; set; }
        public long MinorTypeNumber { get; private set; }
        public long DefinitionTypeNumber { get; set; }
        public string DefinitionTypeName { get; set; }
        public bool IsConnector { get; private set; }
        public int TypeIndex { get; set; }

        public double Width { get; private set; }
        public double Height { get; private set; }
        public double LocPinX { get; private set; }
        public double LocPinY { get; private set; }

        public string TypeCell { get; private set; }
        public string SubTypeCell { get; private set; }
        public string SubTypeCell1 { get; private set; }
        public string SubTypeCell2 { get; private set; }
        public string TypeIndexCell { get; private set; }
        public string SubTypeIndexCell { get; private set; }
        public string SubTypeIndexCell1 { get; private set; }
        public string SubTypeIndexCell2 { get; private set; }
        public string TypeLabel { get; private set; }
        public string SubTypeLabel { get; private set; }
        public string SubTypeLabel1 { get; private set; }
        public string[] TypeList { get; private set; }
        public string[] SubTypeList { get; private set; }
        public string[] SubTypeList1 { get; private set; }
        public string[] SubTypeList2 { get; private set; }

        /// <summary>The definitions (by id) that symbols of this master can stand for.</summary>
        public Hashtable SADefinitions
        {
            get { return _saDefinitions; }
        }

        /// <summary>
        /// Reads the master's shape; typeIndex picks the type this master stands for among its type
        /// list (-1: the master as it is), and the name returned is that type's or the master's.
        /// </summary>
        public string SetPropertiesFromShape(int typeIndex, int subTypeIndex)
        {
            Shape shape = Master.Shapes.get_Item(1);
            MinorTypeNumber = (long)shape.get_Cells(Utilities.USERMinorTypeNum).ResultIU;
            IsConnector = shape.OneD != 0;
            Width = shape.get_Cells(Utilities.SHAPEWidth).ResultIU;
            Height = shape.get_Cells(Utilities.SHAPEHeight).ResultIU;
            LocPinX = shape.get_Cells(Utilities.SHAPELocPinX).ResultIU;
            LocPinY = shape.get_Cells(Utilities.SHAPELocPinY).ResultIU;

            int slot = 0;
            for (int i = 0; i < TypeRows.GetLength(0) && slot < 4; i++)
            {
                string row = TypeRows[i, 0];
                if (!Utilities.CellExists(shape, row))
                    continue;
                string indexCell = TypeRows[i, 1];
                string label = Utilities.CellExists(shape, row + ".Label") ? shape.get_Cells(row + ".Label").get_ResultStr("") : row.Substring(5);
                string[] list = new string[0];
                if (Utilities.CellExists(shape, row + ".Format") && shape.get_Cells(row + ".Format").get_ResultStr("").Length > 0)
                    list = shape.get_Cells(row + ".Format").get_ResultStr("").Split(';');
                switch (slot++)
                {
                    case 0: TypeCell = row; TypeIndexCell = indexCell; TypeLabel = label; TypeList = list; break;
                    case 1: SubTypeCell = row; SubTypeIndexCell = indexCell; SubTypeLabel = label; SubTypeList = list; break;
                    case 2: SubTypeCell1 = row; SubTypeIndexCell1 = indexCell; SubTypeLabel1 = label; SubTypeList1 = list; break;
                    default: SubTypeCell2 = row; SubTypeIndexCell2 = indexCell; SubTypeList2 = list; break;
                }
            }

            Name = Master.Name;
            TypeIndex = -1;
            if (typeIndex > -1 && TypeList != null && typeIndex < TypeList.Length)
            {
                // The master's own minor type is that of the entry its shape has chosen.
                if (Utilities.CellExists(shape, TypeIndexCell))
                    MinorTypeNumber += typeIndex - (long)shape.get_Cells(TypeIndexCell).ResultIU;
                TypeIndex = typeIndex;
                Name = TypeList[typeIndex];
            }
            MinorTypeName = Name;
            return Name;
        }
    }
}
