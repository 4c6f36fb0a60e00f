/*
 * Wraps each occurrence in a list item view model whose text colour shows whether the current user
 * can edit it. Select is lazy, so the colours are worked out whenever the returned sequence is
 * enumerated, and again on each enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Domain;
using Frontend.Controls.WPF.ParametricItemList;

namespace Desktop.Common.Occurrences
{
    public class OccurrenceViewModelFactory : IParametricItemViewModelFactory<Occurrence, OccurrenceListItemViewModel>
    {
        private readonly IUserPermission user;

        public OccurrenceViewModelFactory(IUserPermission user)
        {
            this.user = user;
        }

        public IEnumerable<OccurrenceListItemViewModel> CreateViewModels(IEnumerable<Occurrence> items)
        {
            return items.Select(o => new OccurrenceListItemViewModel()
            {
                Item = o,
                TextColor = GetTextColor(o)
            });
        }

        private Brush GetTextColor(Occurrence occurrence)
        {
            // Gray is used only when the user has at least ChangeContent equipment rights yet this
            // occurrence is read-only for them. Users below that level see every row in black.
            if (user.EquipmentRights.HasAtLeast(PermissionLevel.ChangeContent) && occurrence.IsReadOnly(user))
            {
                return Brushes.Gray;
            }

            return Brushes.Black;
        }
    }
}
