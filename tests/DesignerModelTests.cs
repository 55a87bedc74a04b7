/*
 * Checks the add-in's model classes without toolbars: SARuleEngine's containment and connection
 * rules given by minor type numbers, flow rules between symbols on a drawing, how SASymbol writes
 * and reads shape cells, and automatic naming. ModelDrawing opens a template whose masters carry
 * the cells the add-in reads, creates an SADiagram and a DocEventSink that refer to each other,
 * and registers the Pool, Process and Event masters. Its Drop creates SASymbols, registers them in
 * the sink and nests them under a parent. The tests use symbols only after this setup. Dispose
 * releases the registry value and deletes the temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Visio;
using Microsoft.Win32;
using SADesigner;
using Xunit;

namespace Tests
{
    // A drawing on the stand-in Visio with masters of the cells the add-in reads, its diagram and document sink.
    sealed class ModelDrawing : IDisposable
    {
        /// <summary>
        /// Minor types are fixed per master: Pool 779, Process 777, Event 12. The connector's is
        /// 781 + User.TypeIdx, where LOOKUP gives the zero-based position of Prop.Type in its list,
        /// so Message flow is 781, Sequence flow 782 and Association 783. INDEX(1,…) makes Sequence
        /// flow the default, and the Event defaults to End with Terminate.
        /// </summary>
        const string Template = @"<VisioDocument>
  <Master Name='Pool'><Shape Name='Pool'><Cell N='User.SAObjId' F='0'/><Cell N='User.SAMinorTypeNum' F='779'/>
    <Cell N='Width' F='8'/><Cell N='Height' F='4'/><Cell N='Prop.Errors' F='""""'/><Cell N='Prop.ErrorSeverity' F='0'/></Shape></Master>
  <Master Name='Process'><Shape Name='Process'><Cell N='User.SAObjId' F='0'/><Cell N='User.SAMinorTypeNum' F='777'/>
    <Cell N='Width' F='1.5'/><Cell N='Height' F='1'/><Cell N='Prop.Description' F='""""'/>
    <Cell N='Prop.Stereotype' F='INDEX(0,Prop.Stereotype.Format)'/><Cell N='Prop.Stereotype.Format' F='""Task;Sub-Process;Call Activity""'/>
    <Cell N='Prop.Stereotype.Label' F='""Stereotype""'/><Cell N='User.StereotypeIdx' F='LOOKUP(Prop.Stereotype,Prop.Stereotype.Format)'/>
    <Cell N='User.Precedents' F='""""'/><Cell N='User.Dependents' F='""""'/></Shape></Master>
  <Master Name='Event'><Shape Name='Event'><Cell N='User.SAObjId' F='0'/><Cell N='User.SAMinorTypeNum' F='12'/>
    <Cell N='Width' F='0.5'/><Cell N='Height' F='0.5'/><Cell N='Prop.EventType' F='INDEX(2,Prop.EventType.Format)'/>
    <Cell N='Prop.EventType.Format' F='""Start;Intermediate;End""'/><Cell N='Prop.TriggerType' F='INDEX(3,Prop.TriggerType.Format)'/>
    <Cell N='Prop.TriggerType.Format' F='""None;Message;Timer;Terminate""'/></Shape></Master>
  <Master Name='Dynamic connector'><Shape Name='Dynamic connector'><Cell N='User.SAObjId' F='0'/>
    <Cell N='BeginX' F='0'/><Cell N='BeginY' F='0'/><Cell N='EndX' F='1'/><Cell N='EndY' F='0'/>
    <Cell N='Prop.Type' F='INDEX(1,Prop.Type.Format)'/><Cell N='Prop.Type.Format' F='""Message flow;Sequence flow;Association""'/>
    <Cell N='User.TypeIdx' F='LOOKUP(Prop.Type,Prop.Type.Format)'/><Cell N='User.SAMinorTypeNum' F='781+User.TypeIdx'/>
    <Cell N='User.StartShapeId' F='""""'/><Cell N='User.EndShapeId' F='""""'/><Cell N='Prop.Errors' F='""""'/><Cell N='Prop.ErrorSeverity' F='0'/></Shape></Master>
  <Page Name='Page-1'/>
</VisioDocument>";

        /// <summary>
        /// A new folder for each drawing, so tests never share offline files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "sapi-" + Guid.NewGuid().ToString("N"));
        readonly RegValues reg = new RegValues(Registry.CurrentUser, "PROCESSINTEGRATOR_OFFLINE_ROOT");
        public readonly ApplicationClass App = new ApplicationClass();
        public readonly Document Doc;
        public readonly SADiagram Diagram;
        public readonly DocEventSink Sink;

        public ModelDrawing()
        {
            Directory.CreateDirectory(dir);
            // The offline root points at this folder while the drawing lives. reg is released in
            // Dispose before the folder is deleted.
            reg.Set("PROCESSINTEGRATOR_OFFLINE_ROOT", dir);
            File.WriteAllText(Path.Combine(dir, "model.vst"), Template);
            Doc = App.Documents.Add(Path.Combine(dir, "model.vst"));
            // The sink is built with the diagram, and DocSink is set only afterwards, since the
            // sink must exist first.
            Diagram = new SADiagram(new SAApplication());
            Sink = new DocEventSink(App, Diagram);
            Diagram.DocSink = Sink;
            // Only these three masters are registered here, with type index -1. Tests register the
            // connector themselves with an index of 0 to 2.
            foreach (string name in new[] { "Pool", "Process", "Event" })
                Master(name, -1);
        }

        public SAMaster Master(string name, int typeIndex)
        {
            var master = new SAMaster(Sink) { Master = Doc.Masters[name] };
            master.SetPropertiesFromShape(typeIndex, -1);
            // SAMasters is keyed by minor type, so each connector index registers its own entry
            // (781 to 783), and registering the same number again replaces the earlier master.
            Sink.SAMasters[master.MinorTypeNumber] = master;
            return master;
        }

        public SASymbol Drop(string master, double x, double y, SASymbol parent = null)
        {
            // The master is dropped at (x, y) in inches. The symbol then reads its properties from
            // the new shape and is keyed in the sink by its Guid.
            var symbol = new SASymbol(Sink, Diagram) { Shape = Doc.Pages[1].Drop(Doc.Masters[master], x, y) };
            symbol.SetPropertiesFromShape();
            Sink.SASymbols[symbol.Guid] = symbol;
            if (parent != null)
            {
                // The link is kept on both sides: the child's ParentGuid and the parent's child
                // list.
                symbol.ParentGuid = parent.Guid;
                parent.AddChild(symbol.Guid);
            }
            return symbol;
        }

        public void Dispose()
        {
            reg.Dispose();
            Directory.Delete(dir, true);
        }
    }

    public class DesignerModelTests
    {
        readonly SARuleEngine rules = new SARuleEngine();

        /// <summary>
        /// message starts as "-", so the assertion proves CheckRule writes it: null when there is
        /// no error and the description otherwise. Returns "" when there is no error.
        /// </summary>
        string Containment(long parent, long child)
        {
            string message = "-", parentName = null;
            var error = rules.CheckRule(parent, child, ref message, ref parentName);
            Assert.Equal(error.ErrorSeverity == ErrorSeverity.None ? null : error.ErrorDescription, message);
            return error.ErrorSeverity == ErrorSeverity.None ? "" : error.ErrorDescription;
        }

        /// <summary>
        /// Every error returned must have Error severity. The descriptions are joined with "|",
        /// giving "" when there are none.
        /// </summary>
        string Connection(long start, long connector, long end)
        {
            string message = "-", connectorName = null, startName = null, endName = null;
            var errors = rules.CheckRule(start, connector, end, ref message, ref connectorName, ref startName, ref endName);
            Assert.All(errors, e => Assert.Equal(ErrorSeverity.Error, e.ErrorSeverity));
            return string.Join("|", errors.Select(e => e.ErrorDescription));
        }

        [Fact]
        public void ContainmentKeepsLanesInPoolsAndPoolsOnThePage()
        {
            // Parent 0 is the page. A lane (780) may sit only in a pool (779): on the page or
            // inside another lane it is refused, and a pool may not sit inside a lane.
            Assert.Equal("", Containment(779, 780));
            Assert.Equal("", Containment(780, 777));
            Assert.Equal("", Containment(0, 777));
            Assert.Equal("", Containment(0, 779));
            Assert.Equal(SARuleEngine.SA_LANE_OUTSIDE_POOL, Containment(0, 780));
            Assert.Equal(SARuleEngine.SA_LANE_OUTSIDE_POOL, Containment(780, 780));
            Assert.Equal("A pool shape cannot be placed inside a lane shape", Containment(780, 779));
        }

        [Fact]
        public void ConnectionsFollowTheConnectorRules()
        {
            // Connectors 781, 782 and 783 are the message, sequence and association flows of the
            // template. A connection whose end is 0 is not valid, and associations between the
            // listed pairs are refused with their own messages.
            Assert.Equal("", Connection(777, 782, 12));
            Assert.Equal("", Connection(6, 782, 777));
            Assert.Equal("", Connection(777, 781, 779));
            Assert.Equal("", Connection(778, 783, 777));
            Assert.Equal(Utilities.SA_TEXT_NOTVALIDCONNECTION, Connection(777, 782, 0));
            Assert.Equal(Utilities.SA_ASSOCIATION_EVENTDATASTOREOBJECT, Connection(1152, 783, 12));
            Assert.Equal(Utilities.SA_ASSOCIATION_EVENTDATASTOREOBJECT, Connection(12, 783, 1152));
            Assert.Equal(Utilities.SA_ASSOCIATION_PROCESSEVENT, Connection(12, 783, 777));
            Assert.Equal(Utilities.SA_ASSOCIATION_DATAOBJECT, Connection(778, 783, 778));
            Assert.Equal(Utilities.SA_ASSOCIATION_DATASTOREOBJECT, Connection(778, 783, 1152));
            Assert.Equal("Sequence flow connector cannnot be connected between process and dataobject shapes", Connection(777, 782, 778));
            Assert.Equal("Message flow connector cannnot be connected between gateway and process shapes", Connection(6, 781, 777));
        }

        [Fact]
        public void FlowsMeetTheirEventsAndPools()
        {
            using (var d = new ModelDrawing())
            {
                // Both flow kinds are registered, so the connector's minor type can change from
                // 782 to 781 later in the test.
                d.Master("Dynamic connector", 0);
                d.Master("Dynamic connector", 1);
                // Pool A at y 8 holds a1, a2 and the end event. Pool B at y 3 holds b1.
                SASymbol poolA = d.Drop("Pool", 4, 8), poolB = d.Drop("Pool", 4, 3);
                SASymbol a1 = d.Drop("Process", 2, 8, poolA), a2 = d.Drop("Process", 5, 8, poolA), b1 = d.Drop("Process", 2, 3, poolB);
                SASymbol end = d.Drop("Event", 7, 8, poolA);
                SASymbol flow = d.Drop("Dynamic connector", 0, 0);
                // The defaults of the template: Sequence flow gives 782, and the Event is End with
                // Terminate.
                Assert.Equal((782L, "Sequence flow", "End", "Terminate"), (flow.MinorTypeNumber, flow.TypeValue, end.TypeValue, end.SubTypeValue));

                // A sequence flow may join processes in one pool but not processes in two pools.
                // It may run into the terminate end event but not out of it.
                Assert.Equal(ErrorSeverity.None, rules.ParentContainmentCheck(a1, flow, a2).ErrorSeverity);
                Assert.Equal(SARuleEngine.SA_SEQUENCEFLOW_ACROSS_POOLS, rules.ParentContainmentCheck(a1, flow, b1).ErrorDescription);
                Assert.Equal(ErrorSeverity.None, rules.CheckSpecialConnectivity(a1, end, flow).ErrorSeverity);
                Assert.Equal(SARuleEngine.SA_SEQUENCEFLOW_FROM_TERMINATE, rules.CheckSpecialConnectivity(end, a1, flow).ErrorDescription);

                // Choosing list index 0 re-reads the shape, so the minor type becomes 781 + 0.
                flow.SetShapeProperty("Prop.Type", "INDEX(0,Prop.Type.Format)", true, true);
                Assert.Equal(781, flow.MinorTypeNumber);
                // A message flow follows the opposite rule: it is allowed across pools, refused
                // within one pool, and refused to an event that is not a message event.
                Assert.Equal(ErrorSeverity.None, rules.ParentContainmentCheck(a1, flow, b1).ErrorSeverity);
                Assert.Equal(SARuleEngine.SA_MESSAGEFLOW_WITHIN_POOL, rules.ParentContainmentCheck(a1, flow, a2).ErrorDescription);
                Assert.Equal(SARuleEngine.SA_MESSAGEFLOW_NOT_MESSAGE_EVENT, rules.CheckSpecialConnectivity(b1, end, flow).ErrorDescription);
            }
        }

        [Fact]
        public void SymbolsWriteAndReadTheirShapes()
        {
            using (var d = new ModelDrawing())
            {
                // Index 2 gives the Association entry, 783. It is marked as a connector whose type
                // cell is Prop.Type.
                SAMaster association = d.Master("Dynamic connector", 2);
                Assert.Equal((783L, "Association", true, "Prop.Type"), (association.MinorTypeNumber, association.Name, association.IsConnector, association.TypeCell));

                SASymbol task = d.Drop("Process", 3, 4);
                Shape shape = task.Shape;
                // A new Process reads type 777, index 0 ("Task"), width 1.5 and the Stereotype
                // label from its shape.
                Assert.Equal((777L, 0, "Task", 1.5, "Stereotype"), (task.MinorTypeNumber, task.TypeIndex, task.TypeValue, task.Width, task.saMaster.TypeLabel));

                task.Name = "Review";
                task.Description = "say \"hi\"";
                task.Id = -12;
                task.TypeIndex = 1;
                task.Width = 2;
                // Writes every property back to the shape. The quotes in the description come back
                // unchanged, and index 1 selects "Sub-Process" with User.StereotypeIdx 1.
                task.SetShapeFromProperties();
                Assert.Equal(("Review", "say \"hi\"", -12.0, "Sub-Process", 1.0, 2.0), (shape.Text, shape.get_Cells("Prop.Description").get_ResultStr(""),
                    shape.get_Cells("User.SAObjId").ResultIU, shape.get_Cells("Prop.Stereotype").get_ResultStr(""),
                    shape.get_Cells("User.StereotypeIdx").ResultIU, shape.get_Cells("Width").ResultIU));

                task.SetShapeProperty("PinX", "4.5", true, false);
                // After the call, Visio's events are on (-1) and the sink's suspendEvents is
                // false.
                Assert.Equal((4.5, 3.0, (short)-1, false), (shape.get_Cells("PinX").ResultIU, task.PinX, d.App.EventsEnabled, d.Sink.suspendEvents));
                // Setting the stereotype cell updates TypeIndex and TypeValue, and PinX keeps its
                // value of 4.5.
                task.SetShapeProperty("Prop.Stereotype", "INDEX(2,Prop.Stereotype.Format)", true, true);
                Assert.Equal((4.5, 2, "Call Activity"), (task.PinX, task.TypeIndex, task.TypeValue));

                SASymbol pool = d.Drop("Pool", 4, 4);
                pool.AddChild(task.Guid);
                // The pool, 8 wide, holds the task. At 2 wide, centred at x 4, it spans 3 to 5
                // while the task, 2 wide at 4.5, spans 3.5 to 5.5, so the resize is invalid.
                Assert.False(pool.isResizeInvalid());
                pool.Shape.get_Cells("Width").ResultIU = 2;
                Assert.True(pool.isResizeInvalid());

                SASymbol flow = d.Drop("Dynamic connector", 0, 0);
                flow.AddPrecedent(task.Guid);
                flow.AddDependent(pool.Guid);
                task.AddDependent(flow.Guid);
                // A precedent gives the connector's StartGuid and a dependent its EndGuid. The
                // task's User.Dependents cell holds the flow's Guid as text.
                Assert.Equal((task.Guid, pool.Guid, flow.Guid), (flow.StartGuid, flow.EndGuid, shape.get_Cells("User.Dependents").get_ResultStr("")));
                // Removing the only precedent leaves StartGuid empty.
                flow.RemovePrecedent(task.Guid);
                Assert.Equal("", flow.StartGuid);

                flow.AddError(new SADesignerError { ErrorDescription = "first", ErrorSeverity = ErrorSeverity.Warning });
                flow.AddError(new SADesignerError { ErrorDescription = "second", ErrorSeverity = ErrorSeverity.Error });
                // After a warning and then an error, the severity cell reads 2, and the
                // descriptions are joined with a newline.
                Assert.Equal((2.0, "first\nsecond"), (flow.Shape.get_Cells("Prop.ErrorSeverity").ResultIU, flow.Shape.get_Cells("Prop.Errors").get_ResultStr("")));
                flow.ClearErrors();
                Assert.Equal((0.0, ""), (flow.Shape.get_Cells("Prop.ErrorSeverity").ResultIU, flow.Shape.get_Cells("Prop.Errors").get_ResultStr("")));
            }
        }

        [Fact]
        public void AutoNamingNumbersEachTypeInTurn()
        {
            using (var d = new ModelDrawing())
            {
                // A name is the type's prefix plus the next number of that type.
                Func<long, string> next = minor => d.Diagram.GetSymbolName(minor) + d.Sink.GenerateSequenceNumber(minor);
                // Each minor type counts on its own, so the first lane is Lane_1 even after two
                // processes.
                Assert.Equal(new[] { "Process_1", "Process_2", "Lane_1" }, new[] { next(777), next(777), next(780) });
                // After Process_1 and Process_2, decrementing with 2 makes 2 the next number for
                // 777 again.
                d.Sink.DecrementSequenceNumber(777, 2);
                Assert.Equal("Process_2", next(777));
                // A minor type with no name gives -1.
                Assert.Equal(-1, d.Sink.GenerateSequenceNumber(999));
                // The number is read from a name with the type's prefix, so Process_7 gives 7 and
                // Lane_3 gives -1 for type 777.
                Assert.Equal((7L, -1L), (d.Diagram.FindSequenceNumber(777, "Process_7"), d.Diagram.FindSequenceNumber(777, "Lane_3")));
            }
        }
    }
}
