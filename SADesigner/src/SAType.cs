/*
 * One SAType entry of SADefinitionData.xml: a major and minor type number and the minor type's name.
 */
namespace SADesigner
{
    public class SAType
    {
        public long MajorTypeNum { get; set; }
        public long MinorTypeNum { get; set; }
        public string MinorTypeName { get; set; }
    }
}
