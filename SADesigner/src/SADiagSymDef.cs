/*
 * One SADiagramSymbolDef entry of SADefinitionData.xml: on a diagram type, the definition type that a
 * symbol type stands for.
 */
namespace SADesigner
{
    public class SADiagSymDef
    {
        public long DiagramTypeNum { get; set; }
        public long SymbolTypeNum { get; set; }
        public long DefinitionTypeNum { get; set; }
    }
}
