/*
 * The diagram's rules, by minor type (Utilities.SA_*_MINORTYPENUM). Containment: a lane lies in a
 * pool, a pool in no other symbol. Connections: a connector is glued at both ends
 * (SA_TEXT_NOTVALIDCONNECTION); a sequence flow joins processes, events and gateways, a message flow
 * processes, events and pools (SA_CONNECTIVITY_ERROR); an association joins any two symbols but the
 * pairs Utilities names (SA_ASSOCIATION_*). Special connectivity: no sequence flow leaves a terminate
 * event, and a message flow meets only message events. Parent containment: a sequence flow stays
 * within its pool, a message flow goes from one pool to another. Every check returns an error, of
 * severity None when the rule holds.
 */
using System.Collections.Generic;

namespace SADesigner
{
    public class SARuleEngine
    {
        public const string SA_LANE_OUTSIDE_POOL = "A lane shape must be placed inside a pool shape";
        public const string SA_POOL_INSIDE_SHAPE = "A pool shape cannot be placed inside %1 shape";
        public const string SA_SEQUENCEFLOW_FROM_TERMINATE = "Sequence flow connector cannot start at a terminate event";
        public const string SA_MESSAGEFLOW_NOT_MESSAGE_EVENT = "Message flow connector can only be connected to message events";
        public const string SA_SEQUENCEFLOW_ACROSS_POOLS = "Sequence flow connector cannot connect shapes in different pools";
        public const string SA_MESSAGEFLOW_WITHIN_POOL = "Message flow connector cannot connect shapes in the same pool";

        // Error ids: which rule an error comes from.
        public const int ContainmentRule = 1, ConnectedRule = 2, ConnectivityRule = 3, SpecialRule = 4, PoolRule = 5;

        private static readonly long[] SequenceFlowEnds = { Utilities.SA_PROCESS_MINORTYPENUM, Utilities.SA_EVENT_MINORTYPENUM, Utilities.SA_GATEWAY_MINORTYPENUM };
        private static readonly long[] MessageFlowEnds = { Utilities.SA_PROCESS_MINORTYPENUM, Utilities.SA_EVENT_MINORTYPENUM, Utilities.SA_POOL_MINORTYPENUM };

        /// <summary>
        /// Whether a symbol of minor type minor may lie in a parent of minor type parentMinor (0: on
        /// the page). message gets the error's text (null when allowed), parentName the parent's kind.
        /// </summary>
        public SADesignerError CheckRule(long parentMinor, long minor, ref string message, ref string parentName)
        {
            parentName = TypeName(parentMinor);
            message = null;
            if (minor == Utilities.SA_LANE_MINORTYPENUM && parentMinor != Utilities.SA_POOL_MINORTYPENUM)
                message = SA_LANE_OUTSIDE_POOL;
            else if (minor == Utilities.SA_POOL_MINORTYPENUM && parentMinor != 0)
                message = SA_POOL_INSIDE_SHAPE.Replace("%1", "a " + parentName);
            return message == null ? new SADesignerError() : Error(ContainmentRule, message);
        }

        /// <summary>
        /// Whether a connector of minor type connector may join a start and an end of the given minor
        /// types (0: not glued). message gets the first error's text (null when none), and
        /// connectorName, startName and endName the kinds of the three.
        /// </summary>
        public SADesignerError[] CheckRule(long start, long connector, long end, ref string message, ref string connectorName, ref string startName, ref string endName)
        {
            connectorName = TypeName(connector);
            startName = TypeName(start);
            endName = TypeName(end);
            List<SADesignerError> errors = new List<SADesignerError>();
            if (start == 0 || end == 0)
            {
                errors.Add(Error(ConnectedRule, Utilities.SA_TEXT_NOTVALIDCONNECTION));
            }
            else if (connector == Utilities.SA_ASSOCIATION_MINORTYPENUM)
            {
                string text = AssociationError(start, end);
                if (text != null)
                    errors.Add(Error(ConnectivityRule, text));
            }
            else if ((connector == Utilities.SA_SEQUENCEFLOW_MINORTYPENUM && !(IsOneOf(start, SequenceFlowEnds) && IsOneOf(end, SequenceFlowEnds)))
                || (connector == Utilities.SA_MESSAGEFLOW_MINORTYPENUM && !(IsOneOf(start, MessageFlowEnds) && IsOneOf(end, MessageFlowEnds))))
            {
                errors.Add(Error(ConnectivityRule, Utilities.SA_CONNECTIVITY_ERROR.Replace("%0", connectorName).Replace("%1", startName).Replace("%2", endName)));
            }
            message = errors.Count > 0 ? errors[0].ErrorDescription : null;
            return errors.ToArray();
        }

        /// <summary>The rules on the kinds of event a connector meets.</summary>
        public SADesignerError CheckSpecialConnectivity(SASymbol start, SASymbol end, SASymbol connector)
        {
            if (start == null || end == null || connector == null)
                return new SADesignerError();
            if (connector.MinorTypeNumber == Utilities.SA_SEQUENCEFLOW_MINORTYPENUM && IsEvent(start, Utilities.SA_SYMBOL_EVENT_TERMINATE))
                return Error(SpecialRule, SA_SEQUENCEFLOW_FROM_TERMINATE);
            if (connector.MinorTypeNumber == Utilities.SA_MESSAGEFLOW_MINORTYPENUM
                && ((IsEvent(start, null) && !IsEvent(start, Utilities.SA_SYMBOL_EVENT_MESSAGE)) || (IsEvent(end, null) && !IsEvent(end, Utilities.SA_SYMBOL_EVENT_MESSAGE))))
                return Error(SpecialRule, SA_MESSAGEFLOW_NOT_MESSAGE_EVENT);
            return new SADesignerError();
        }

        /// <summary>The rules on the pools the two ends of a flow lie in.</summary>
        public SADesignerError ParentContainmentCheck(SASymbol start, SASymbol connector, SASymbol end)
        {
            if (start == null || end == null || connector == null || connector.DocSink == null)
                return new SADesignerError();
            System.Collections.Hashtable symbols = connector.DocSink.SASymbols;
            SASymbol startPool = PoolOf(start, symbols), endPool = PoolOf(end, symbols);
            if (connector.MinorTypeNumber == Utilities.SA_SEQUENCEFLOW_MINORTYPENUM && startPool != endPool)
                return Error(PoolRule, SA_SEQUENCEFLOW_ACROSS_POOLS);
            if (connector.MinorTypeNumber == Utilities.SA_MESSAGEFLOW_MINORTYPENUM && startPool != null && startPool == endPool)
                return Error(PoolRule, SA_MESSAGEFLOW_WITHIN_POOL);
            return new SADesignerError();
        }

        private static SADesignerError Error(int id, string text)
        {
            SADesignerError error = new SADesignerError();
            error.ErrorID = id;
            error.ErrorDescription = text;
            error.ErrorSeverity = ErrorSeverity.Error;
            return error;
        }

        // The texts name the pairs in either order.
        private static string AssociationError(long a, long b)
        {
            if (a > b)
            {
                long c = a; a = b; b = c;
            }
            if (a == Utilities.SA_DATASTORE_MINORTYPENUM && b == a) return Utilities.SA_ASSOCIATION_DATASTOREBOTHENDS;
            if (a == Utilities.SA_EVENT_MINORTYPENUM && b == a) return Utilities.SA_ASSOCIATION_EVENTBOTHENDS;
            if (a == Utilities.SA_DATAOBJECT_MINORTYPENUM && b == a) return Utilities.SA_ASSOCIATION_DATAOBJECT;
            if (a == Utilities.SA_EVENT_MINORTYPENUM && b == Utilities.SA_PROCESS_MINORTYPENUM) return Utilities.SA_ASSOCIATION_PROCESSEVENT;
            if (a == Utilities.SA_DATAOBJECT_MINORTYPENUM && b == Utilities.SA_DATASTORE_MINORTYPENUM) return Utilities.SA_ASSOCIATION_DATASTOREOBJECT;
            if (a == Utilities.SA_EVENT_MINORTYPENUM && b == Utilities.SA_DATASTORE_MINORTYPENUM) return Utilities.SA_ASSOCIATION_EVENTDATASTOREOBJECT;
            return null;
        }

        private static bool IsOneOf(long minor, long[] kinds)
        {
            return System.Array.IndexOf(kinds, minor) >= 0;
        }

        // An event, and with a keyword one whose type or trigger names it (for example TERMINATE).
        private static bool IsEvent(SASymbol symbol, string keyword)
        {
            if (symbol.MinorTypeNumber != Utilities.SA_EVENT_MINORTYPENUM)
                return false;
            return keyword == null || ((symbol.TypeValue + " " + symbol.SubTypeValue).ToUpper().Contains(keyword));
        }

        // The pool a symbol lies in (a pool is its own), following the parents; null outside pools.
        private static SASymbol PoolOf(SASymbol symbol, System.Collections.Hashtable symbols)
        {
            for (int depth = 0; symbol != null && depth < 64; depth++)
            {
                if (symbol.MinorTypeNumber == Utilities.SA_POOL_MINORTYPENUM)
                    return symbol;
                symbol = string.IsNullOrEmpty(symbol.ParentGuid) ? null : (SASymbol)symbols[symbol.ParentGuid];
            }
            return null;
        }

        private static string TypeName(long minor)
        {
            switch (minor)
            {
                case 0: return "page";
                case Utilities.SA_PROCESS_MINORTYPENUM: return "process";
                case Utilities.SA_EVENT_MINORTYPENUM: return "event";
                case Utilities.SA_GATEWAY_MINORTYPENUM: return "gateway";
                case Utilities.SA_DATAOBJECT_MINORTYPENUM: return "dataobject";
                case Utilities.SA_DATASTORE_MINORTYPENUM: return "datastore";
                case Utilities.SA_POOL_MINORTYPENUM: return "pool";
                case Utilities.SA_LANE_MINORTYPENUM: return "lane";
                case Utilities.SA_GROUP_MINORTYPENUM: return "group";
                case Utilities.SA_RECTANGLE_MINORTYPENUM: return "rectangle";
                case Utilities.SA_TEXT_MINORTYPE: return "text";
                case Utilities.SA_DOCBLOCK_MINORTYPENUM: return "docblock";
                case Utilities.SA_MESSAGEFLOW_MINORTYPENUM: return "Message flow";
                case Utilities.SA_SEQUENCEFLOW_MINORTYPENUM: return "Sequence flow";
                case Utilities.SA_ASSOCIATION_MINORTYPENUM: return "Association";
                default: return minor.ToString();
            }
        }
    }
}
