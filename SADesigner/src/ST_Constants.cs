/*
 * The minor type numbers of the symbol types, as constants that case labels and hashtable keys take:
 * the same numbers as Utilities.SA_*_MINORTYPENUM.
 */
namespace SADesigner
{
    public static class ST_Constants
    {
        public const long ST_Process = Utilities.SA_PROCESS_MINORTYPENUM;
        public const long ST_Event = Utilities.SA_EVENT_MINORTYPENUM;
        public const long ST_Gateway = Utilities.SA_GATEWAY_MINORTYPENUM;
        public const long ST_Group = Utilities.SA_GROUP_MINORTYPENUM;
        public const long ST_Lane = Utilities.SA_LANE_MINORTYPENUM;
        public const long ST_Pool = Utilities.SA_POOL_MINORTYPENUM;
        public const long ST_MessageFlow = Utilities.SA_MESSAGEFLOW_MINORTYPENUM;
        public const long ST_SequenceFlow = Utilities.SA_SEQUENCEFLOW_MINORTYPENUM;
        public const long ST_Association = Utilities.SA_ASSOCIATION_MINORTYPENUM;
        public const long ST_DataObject = Utilities.SA_DATAOBJECT_MINORTYPENUM;
        public const long ST_DataStore = Utilities.SA_DATASTORE_MINORTYPENUM;
        public const long SA_Rectangle = Utilities.SA_RECTANGLE_MINORTYPENUM;
    }
}
