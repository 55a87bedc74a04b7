/*
 * What a diagram, a symbol and a definition have in common as objects of the encyclopedia: an id,
 * a name, the major and minor type, the audit fields, and the Visio shape and document they live in.
 */
using Microsoft.Office.Interop.Visio;

namespace SADesigner
{
    public abstract class SABase
    {
        private Document _document;

        public long Id { get; set; }
        public string Name { get; set; }
        public long MajorTypeNumber { get; set; }
        public long MinorTypeNumber { get; set; }
        public string MinorTypeName { get; set; }
        public string AuditId { get; set; }
        public string UpdateDate { get; set; }
        public string UpdateTime { get; set; }

        public virtual Shape Shape { get; set; }

        /// <summary>The document of the shape; an object without a shape (a diagram) keeps the one set.</summary>
        public Document Document
        {
            get { return Shape != null ? Shape.Document : _document; }
            set { _document = value; }
        }
    }
}
