/*
 * Lays out a list of element groups in a WPF panel and records each group's view model in the
 * inherited Groups collection. A single group is drawn straight into the panel. With two or more
 * groups, each one gets its own styled StackPanel, wrapped in a GroupBox when the group is framed.
 * Custom groups get a custom view model and all others a simple one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infrastructure.DynGUI;
using Desktop.Common.Property.Model;

namespace Desktop.Common.DynGui
{
    public class WrappingGroupsViewModel:AbstractFlagViewModel
    {
        readonly IList<IElementsGroup> elementGroups;

        public WrappingGroupsViewModel(
            IList<IElementsGroup> groups, bool multiEditMode) :
            base(multiEditMode)
        {
            this.elementGroups = groups;
        }

        public void Draw(Panel panel)
        {
            // This lets descendant grids with SharedSizeGroup columns share their widths, so
            // columns line up across groups.
            Grid.SetIsSharedSizeScope(panel, true);

            // With one group there is no styled panel, no frame and no custom check. That group
            // always becomes a SimpleGroupViewModel. With zero groups the loop below adds nothing.
            if (elementGroups.Count == 1)
            {
                // add group directly to panel
                var groupModel = new SimpleGroupViewModel(elementGroups.First(), MultiEditMode);
                groupModel.Draw(panel);
                Groups.Add(groupModel);
                return;
            }

            // if there is more groups add group in StackPanel and make it scrollable
            // and every group in StackPanel will be a child in scrollable Panel
            foreach (var elementsGroup in elementGroups)
            {
                var gridPanel = new StackPanel()
                {
                    Orientation = Orientation.Vertical
                };
                // Because this is a resource reference, the GroupGrid style is resolved from the
                // resources when the panel is used and not at this line.
                gridPanel.SetResourceReference(FrameworkElement.StyleProperty, "GroupGrid");
                FrameworkElement groupElement = gridPanel;
                if (elementsGroup.IsFramed)
                {
                    // Only the frame changes; the group is still drawn into gridPanel, which
                    // becomes the GroupBox content.
                    groupElement = new GroupBox
                    {
                        Header = elementsGroup.Label,
                        Content = gridPanel,
                        HorizontalContentAlignment = HorizontalAlignment.Stretch,
                    };
                }

                panel.Children.Add(groupElement);
                AbstractGroupViewModel groupModel;
                if (elementsGroup is ICustomElementGroup)
                {
                    // Custom group models are built without MultiEditMode, so multi-edit does not
                    // reach them.
                    groupModel = new CustomGroupViewModel((ICustomElementGroup)elementsGroup);
                }
                else {

                    groupModel = new SimpleGroupViewModel(elementsGroup, MultiEditMode);
                }

                groupModel.Draw(gridPanel);
                Groups.Add(groupModel);
            }
        }
    }
}
