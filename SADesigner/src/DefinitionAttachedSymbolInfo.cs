/*
 * The definition a symbol of an opened diagram refers to by name (its Initiating Event), resolved
 * once all symbols are dropped.
 */
namespace SADesigner
{
    public class DefinitionAttachedSymbolInfo
    {
        public string definitionname;
        public string definitiontype;
    }
}
