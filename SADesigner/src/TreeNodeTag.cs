/*
 * A plain record attached to a tree node. It holds the node's display name, numeric id and node
 * type, and whether the node is only a placeholder.
 */
using System;
using SAService;

namespace SADesigner
{
    public class TreeNodeTag
    {
        /// <summary>
        /// These fields back simple get/set properties with no checks. Until they are set, the name
        /// is null, the id is zero, the type is the NodeType default and the placeholder flag is
        /// false.
        /// </summary>
        private string _nodeName;
        private int _id;
        private NodeType _type;
        /// <summary>
        /// Flag is set if node is added to give + in tree list
        /// </summary>
        private bool _isDummyNode;

        public string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public NodeType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool IsDummyNode
        {
            get { return _isDummyNode; }
            set { _isDummyNode = value; }
        }
    }
}
