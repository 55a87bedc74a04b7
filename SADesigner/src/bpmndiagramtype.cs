/*
 * The BPMN diagramming modes (Utilities.SA_BPMN_DIAGRAMMING_SIMPLE, _DESCRIPTIVE, _ANALYTIC): they
 * decide which symbols may be added and which properties are shown.
 */
namespace SADesigner
{
    public enum bpmndiagramtype
    {
        simple,
        descriptive,
        analytical
    }
}
