/*
 * The encyclopedia the add-in works in: its name, the connection (SA server or offline folders) it
 * belongs to and the audit id it was opened with. Diagrams checked out from SA through it are
 * recorded in its offline folder.
 */
using System;
using System.Collections;

namespace SADesigner
{
    public class SAEncyclopedia
    {
        public SAEncyclopedia(string encyclopediaName, string connectionName, string auditId)
        {
            EncyclopediaName = encyclopediaName;
            ConnectionName = connectionName;
            AuditId = auditId;
        }

        public string EncyclopediaName { get; private set; }
        public string ConnectionName { get; private set; }
        public string AuditId { get; private set; }

        /// <summary>
        /// Checks the diagram out from SA and records it in the encyclopedia's offline XML as checked
        /// out, so a later save recognises it as the diagram opened from SA.
        /// </summary>
        public bool CheckOutDiagram(long ddid, string name)
        {
            if (!SAServiceWrapper.Initialize().CheckOutDiagram(ddid))
            {
                return false;
            }
            new VisioFolderManager().UpdateEncyclopediaXML_Offline(EncyclopediaName, ConnectionName, Utilities.SA_DIAGRAM_BPMN_ID,
                DiagramItems.Diagram, 1, name, ddid, AuditId, 0, true);
            return true;
        }

        /// <summary>SAObjectInfo of the SA definitions of a minor type; null when SA gives none.</summary>
        public ArrayList GetFilteredDefinitions(string wildcard, int minorType)
        {
            return SAServiceWrapper.Initialize().GetFilterDefForMinorType(wildcard, minorType);
        }
    }
}
