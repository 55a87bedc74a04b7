/*
 * The explorer anchor bar: the diagram's symbols as a tree following their containment, kept up to
 * date through SymbolChange; selecting one selects its shape. Below it the stencil's masters with
 * their types: double-clicking one drops that master, of that type, on the page.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using SAVisioUtils;
using Visio = Microsoft.Office.Interop.Visio;

namespace SADesigner
{
    /// <summary>
    /// Symbol nodes are keyed by shape guid (the node's Name), so SymbolChange and the selection
    /// handler find a symbol's node with a recursive Find; master nodes carry their SAMaster and
    /// type nodes their index in the master's TypeList.
    /// </summary>
    public class ExplorerAnchorBarForm : Form
    {
        private readonly TreeView symbolTree = new TreeView();
        private readonly TreeView masterTree = new TreeView();
        private DocEventSink documentSink;
        /// <summary>
        /// True only while SymbolChange selects a node for the sink, so symbolTree_AfterSelect does
        /// not select that shape again.
        /// </summary>
        private bool selectingFromSink;

        public ExplorerAnchorBarForm()
        {
            DragType = -1;
            symbolTree.Dock = DockStyle.Fill;
            symbolTree.HideSelection = false;
            symbolTree.AfterSelect += symbolTree_AfterSelect;
            // The master tree keeps 150 pixels at the bottom; the symbol tree, added first, fills
            // the rest.
            masterTree.Dock = DockStyle.Bottom;
            masterTree.Height = 150;
            masterTree.NodeMouseDoubleClick += masterTree_NodeMouseDoubleClick;
            Controls.Add(symbolTree);
            Controls.Add(masterTree);
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
        }

        public Visio.Application ParentVisioApplication { get; set; }
        public Visio.Window AnchorWindow { get; set; }

        /// <summary>The master being dropped from this explorer, with the index of its type (-1: none).</summary>
        public SAMaster DragMaster { get; private set; }
        public int DragType { get; private set; }

        public DocEventSink DocumentSink
        {
            get { return documentSink; }
            set
            {
                // The value must not be null: both trees are rebuilt from it at once.
                documentSink = value;
                symbolTree.Nodes.Clear();
                masterTree.Nodes.Clear();
                foreach (SAMaster master in documentSink.ListSAMasters)
                {
                    TreeNode masterNode = masterTree.Nodes.Add(master.Name);
                    masterNode.Tag = master;
                    // A master whose TypeList is null gets no type nodes, so only the master
                    // itself can be dropped.
                    for (int i = 0; master.TypeList != null && i < master.TypeList.Length; i++)
                    {
                        masterNode.Nodes.Add(master.TypeList[i]).Tag = i;
                    }
                }
                // Two passes: every symbol is first added at the root, then each is moved under
                // its parent, so a child met before its parent still finds the parent's node; e.g.
                // a child listed first stays at the root in pass one and moves under its parent in
                // pass two.
                foreach (DictionaryEntry entry in documentSink.SASymbols)
                {
                    SymbolChange(DocEventSink.ChangeActionType.SymbolAdded, (string)entry.Key);
                }
                foreach (DictionaryEntry entry in documentSink.SASymbols)
                {
                    SymbolChange(DocEventSink.ChangeActionType.SymbolMoved, (string)entry.Key);
                }
            }
        }

        public void ShowAnchorBar(Visio.Application visioApplication)
        {
            AnchorBarsUsage anchorBars = new AnchorBarsUsage();
            AnchorWindow = anchorBars.AddAnchorWindow(visioApplication, Properties.Resources.ExplorerAnchorBarTitle,
                (Visio.VisWindowStates)402653792, Visio.VisWinTypes.visAnchorBarAddon);
            anchorBars.AddFormToAnchorWindow(AnchorWindow, this);
        }

        public void SymbolChange(DocEventSink.ChangeActionType action, string guid)
        {
            // Each action is skipped when the node or symbol it needs is missing; a SymbolAdded
            // for a guid already in the tree therefore adds no second node.
            SASymbol symbol = (SASymbol)documentSink.SASymbols[guid];
            TreeNode[] found = symbolTree.Nodes.Find(guid, true);
            TreeNode node = found.Length > 0 ? found[0] : null;
            switch (action)
            {
                case DocEventSink.ChangeActionType.SymbolAdded:
                    if (node == null && symbol != null)
                    {
                        symbolTree.Nodes.Add(guid, symbol.Name);
                    }
                    break;
                case DocEventSink.ChangeActionType.SymbolChanged:
                    if (node != null && symbol != null)
                    {
                        node.Text = symbol.Name;
                    }
                    break;
                case DocEventSink.ChangeActionType.SymbolMoved:
                    if (node != null && symbol != null)
                    {
                        // A null or empty ParentGuid, or a parent not in the tree, puts the node
                        // at the root.
                        TreeNode[] parents = string.IsNullOrEmpty(symbol.ParentGuid) ? new TreeNode[0] : symbolTree.Nodes.Find(symbol.ParentGuid, true);
                        TreeNode parent = parents.Length > 0 ? parents[0] : null;
                        // The node is moved only when its parent changes; Remove and Add carry its
                        // whole subtree along.
                        if (node.Parent != parent)
                        {
                            node.Remove();
                            (parent == null ? symbolTree.Nodes : parent.Nodes).Add(node);
                        }
                    }
                    break;
                case DocEventSink.ChangeActionType.SymbolDeleted:
                    // Deleting does not look at the symbol, so a null lookup does not stop the
                    // removal.
                    if (node != null)
                    {
                        // Its children stay in the tree, one level up.
                        TreeNodeCollection target = node.Parent == null ? symbolTree.Nodes : node.Parent.Nodes;
                        // Children are moved from a copy of the collection, because each Remove
                        // changes node.Nodes.
                        foreach (TreeNode child in new ArrayList(node.Nodes))
                        {
                            child.Remove();
                            target.Add(child);
                        }
                        node.Remove();
                    }
                    break;
                case DocEventSink.ChangeActionType.SymbolSelected:
                    if (node != null)
                    {
                        selectingFromSink = true;
                        symbolTree.SelectedNode = node;
                        selectingFromSink = false;
                    }
                    break;
            }
        }

        private void symbolTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!selectingFromSink && e.Node != null)
            {
                // The node's Name is the shape guid it was added with.
                documentSink.SelectShape(e.Node.Name, true, false);
            }
        }

        private void masterTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A double-click on a master node drops the master with type -1; on a type node it
            // drops the parent master with that node's index, e.g. the second type under a master
            // gives DragType 1.
            TreeNode masterNode = e.Node.Parent ?? e.Node;
            DragMaster = (SAMaster)masterNode.Tag;
            DragType = e.Node.Parent == null ? -1 : (int)e.Node.Tag;
            try
            {
                // DragMaster and DragType are set only while DropMasterType runs and are reset in
                // finally even when the drop throws.
                documentSink.DropMasterType(DragMaster.Name, DragType);
            }
            finally
            {
                DragMaster = null;
                DragType = -1;
            }
        }
    }
}
