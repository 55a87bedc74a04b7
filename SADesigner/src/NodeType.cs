/*
 * The kind of tree node a TreeNodeTag describes. No code names a member yet; a tag's type keeps
 * the default until the tree that builds the tags sets one.
 */
using System;

namespace SADesigner
{
    public enum NodeType
    {
    }
}
