/*
 * Contract for factories that accept tree-selection dialog parameters; both node types must be
 * parametric database items with parameterless constructors.
 */
using Desktop.Common.Search;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.Articles
{
    public interface ISupportExternalConfiguration<TTreeNode,TLeafNode>
     where TTreeNode : DbParametricItem, new()
     where TLeafNode : DbParametricItem, new()
    {
        void ConfigureWith( TreeListSelectionDialogParameters<TTreeNode, TLeafNode> options );
    }
}
