/*
 * Wraps a room template as an item for a parametric item list and gives a display label for its
 * kind: the standard-room label when the template's TemplateType is null or empty, otherwise the
 * templates label.
 */
using Domain;
using Frontend.Controls.WPF.ParametricItemList;
using Torvoza.Galtenix.Language;

namespace SYVARO.Finishes.SelectRoomTemplate
{
    public class RoomTemplateViewModel : ParametricItemListItemViewModelBase<RoomTemplate>
    {
        public RoomTemplateViewModel(RoomTemplate roomTemplate)
        {
            this.Item = roomTemplate;
        }

        public RoomTemplate RoomTemplate
        {
            get { return this.Item; }
        }

        public string TemplateType
        {
            get
            {
                if (string.IsNullOrEmpty(this.RoomTemplate.TemplateType))
                {
                    return Language.GetLang("LANG_STANDARD_ROOM");
                }

                return Language.GetLang("LANG_TEMPLATES");
            }
        }
    }
}
