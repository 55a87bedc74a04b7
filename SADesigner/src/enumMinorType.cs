/*
 * The minor types of the swimlane symbols, which paste lays out apart from the rest.
 */
namespace SADesigner
{
    public enum enumMinorType : long
    {
        POOL = Utilities.SA_POOL_MINORTYPENUM,
        LANE = Utilities.SA_LANE_MINORTYPENUM
    }
}
