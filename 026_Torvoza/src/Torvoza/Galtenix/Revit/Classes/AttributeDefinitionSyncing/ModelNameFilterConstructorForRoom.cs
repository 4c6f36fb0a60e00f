/*
 * Adapts the model name filter definition into the room view model's ModelFilterInfo. It adds a
 * visible, localized hint that names the database attribute label and the model name.
 */
using System.Windows;
using Torvoza.Galtenix.ViewModel;
using Infrastructure.Syntax;
using Languages;
using Infrastructure.Extensions;
using Integration.Components.Loading;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    using Language = Languages.Language;
    public class ModelNameFilterConstructorForRoom
    {
        /// <summary>
        /// Supplies the filter definition; ModelNameAttribute passes a ModelNameFilterConstructor
        /// here.
        /// </summary>
        private readonly IModelNameFilter commonLogic;

        public ModelNameFilterConstructorForRoom(IModelNameFilter commonLogic)
        {
            this.commonLogic = commonLogic;
        }

        public LinkRoomViewModelBase.ModelFilterInfo CreateModelNameFilter(bool allowEmpty)
        {
            // The common logic is asked with empty values allowed, so items without a model name
            // remain included. When no filter applies, a default ModelFilterInfo is returned.
            return
                commonLogic.CreateModelNameFilter(true)
                .Take(
                    definition =>
                        new LinkRoomViewModelBase.ModelFilterInfo()
                        {
                            ModelFilter = definition.ModelFilter,
                            ExtraFilterVisibility = Visibility.Visible,
                            ExtraFilterText = Language.GetLang("LANG_MODEL_FILTER").FormatWith(new object[] { definition.GaltenixAttributeLabel, definition.ModelName }),
                            DbAttributeDefinition = definition.DbAttributeDefinition
                        })
                .Else(() => new LinkRoomViewModelBase.ModelFilterInfo());
        }
    }
}
