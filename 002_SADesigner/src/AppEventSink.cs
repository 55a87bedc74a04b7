/*
 * The add-in's application-level sink: the DocEventSink of each SA document, keyed by its Visio
 * document, and whether the active window has shapes selected.
 */
using System;
using System.Collections;

namespace SADesigner
{
    public class AppEventSink
    {
        /// <summary>Visio.Document to its DocEventSink.</summary>
        public static Hashtable myDocSinkHash = new Hashtable();

        /// <summary>True while the active window has at least one shape selected.</summary>
        public bool SelectionOnPage { get; private set; }

        public void handleNoSelectionOnPage(bool selectionOnPage)
        {
            SelectionOnPage = selectionOnPage;
        }
    }
}
