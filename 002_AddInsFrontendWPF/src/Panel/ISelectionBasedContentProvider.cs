/*
 * Supplies view models for three selection states: linkable, invalid and linked, the last built
 * from the given selections.
 */
using System.Collections.Generic;
using Frontend.WPF.ViewModel;

namespace AddIns.Frontend.WPF.Panel
{
   public interface ISelectionBasedContentProvider
   {
      IViewModelFirstViewModelBase GetCanBeLinkedContent();
      IViewModelFirstViewModelBase GetInvalidSelectionContent();
      IViewModelFirstViewModelBase GetLinkedSelectionContent(IReadOnlyCollection<ExternalSelection> linkedItems);
   }
}
