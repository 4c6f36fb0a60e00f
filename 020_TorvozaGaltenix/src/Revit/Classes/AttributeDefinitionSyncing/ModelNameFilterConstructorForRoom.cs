/*
 * Turns the optional model name filter into the room-link view's filter info, making the extra
 * filter text visible and building it from the attribute label and model name.
 */
using System.Windows;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Components.Loading;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ViewModel;
using static Infrastructure.Extensions.StringExtensions;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing {
	public class ModelNameFilterConstructorForRoom
	{
		private readonly ICanCreateModelNameFilter commonLogic;

		public ModelNameFilterConstructorForRoom(ICanCreateModelNameFilter commonLogic) {
			this.commonLogic = commonLogic;
		}

		public LinkRoomViewModelBase.ModelFilterInfo CreateModelNameFilter()
		{
			// Without a filter a default ModelFilterInfo is returned; exceptions thrown by the
			// common logic are not caught here.
			return
				commonLogic.CreateModelNameFilter()
				.Take(definition => new LinkRoomViewModelBase.ModelFilterInfo {
					ModelFilter = definition.ModelFilter,
					ExtraFilterVisibility = Visibility.Visible,
					ExtraFilterText = Language.Language.GetLang("LANG_MODEL_FILTER").FormatWith(definition.GaltenixAttributeLabel, definition.ModelName),
					DbAttributeDefinition = definition.DbAttributeDefinition
				})
				.Else(() => new LinkRoomViewModelBase.ModelFilterInfo());
		}
	}
}
