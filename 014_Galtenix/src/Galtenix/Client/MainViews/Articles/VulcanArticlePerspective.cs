/*
 * Configures the Articles perspective and the rules for which toolbar tab gets focus when an item
 * is selected in it. ArticlePerspectiveConfiguration passes its layouts, the Articles module type,
 * a toolbar-configuration factory and an ArticlePerspectiveFocusRules instance to
 * PerspectiveConfigurationBase. It also fixes the sidebar slot, title, icon and number-key
 * shortcut, and makes the perspective available only when the user can read both equipment and
 * rooms. ArticlePerspectiveFocusRules is a lookup table keyed by the pair (selected entity type,
 * view model type) that yields the TabType to bring forward.
 */
using Desktop.Articles.ViewModels;
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Files;
using Desktop.Common.Focus;
using Desktop.Common.Occurrences;
using Desktop.Common.Perspective;
using Desktop.Common.Products;
using Desktop.Common.Specification.ViewModels;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Galtenix.Client.MainViews.Configuration;
using Languages;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Desktop.Common.Images.ViewModels;

namespace Galtenix.Client.MainViews.Articles
{
    /// <summary>
    /// Defines the common global parameters for the Articles perspective.
    /// </summary>
    internal class ArticlePerspectiveConfiguration : PerspectiveConfigurationBase
    {
		/// <summary>
		/// Read only by AvailableToCurrentUser, so permission checks reflect the user's rights at
		/// the time the property is read.
		/// </summary>
		private readonly IUserPermission userPermission;

	    /// <summary>
	    /// The toolbar configuration is passed as a factory so the base class decides when to build
	    /// it; layouts are likewise supplied lazily through a Func.
	    /// </summary>
	    public ArticlePerspectiveConfiguration(
			Func<ArticlePerspectiveToolbarConfiguration> createToolbarConfiguration,
            ArticlePerspectiveFocusRules focusRules,
			IUserPermission userPermission,
            Func<IEnumerable<Desktop.Common.Perspective.Infrastructure.Layout>> layouts)
            : base(layouts, ModuleType.Articles, createToolbarConfiguration, focusRules)
	    {
		    this.userPermission = userPermission;
	    }

	    public override bool HasSidebarButton
        {
            get { return true; }
        }

        public override int DesiredOrder
        {
            get { return 3; }
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_ARTICLES"); }
        }

        public override string IconResourceName
        {
            get { return "ArticleIcon"; }
        }

		/// <summary>
		/// The digit 3 key; any modifier for this shortcut comes from the base class, since only
		/// the key is overridden here.
		/// </summary>
		public override Key KeybindingKey { get { return Key.D3; } }

		/// <summary>
		/// Both rights are required; lacking either equipment or room read permission hides the
		/// perspective.
		/// </summary>
		public override bool AvailableToCurrentUser
		{
			get { return userPermission.EquipmentRights.HasReadPermission() && userPermission.RoomRights.HasReadPermission(); }
		}
    }

	/// <summary>
	/// Keys are Tuples, which compare by their component values, so a lookup built with
	/// Tuple.Create for the same two types finds the entry. The same entity type can map to
	/// different tabs depending on the view model it was selected in, as Article and Product do.
	/// </summary>
	internal class ArticlePerspectiveFocusRules : Dictionary<Tuple<Type, Type>, TabType>, IFocusRules
	{
		public ArticlePerspectiveFocusRules()
		{
			// These entries map to TabType.NoTabs, so selecting these items in these view models
			// brings no specific tab forward. Dictionary.Add throws on a duplicate key, so each
			// type pair may appear only once.
			Add(Tuple.Create(typeof(Article), typeof(ArticleListViewModel)), TabType.NoTabs);
			Add(Tuple.Create(typeof(SubArticle), typeof(ArticleSubsListViewModel)), TabType.NoTabs);
			Add(Tuple.Create(typeof(Product), typeof(ProductListViewModel)), TabType.NoTabs);
			Add(Tuple.Create(typeof(Article), typeof(SpecificationPaneViewModel)), TabType.NoTabs);
			Add(Tuple.Create(typeof(Product), typeof(SpecificationPaneViewModel)), TabType.NoTabs);
			Add(Tuple.Create(typeof(ArticleLevel), typeof(ArticleLevelLazyNavigationPaneViewModel)), TabType.NoTabs);
			Add(Tuple.Create(typeof(IProject), typeof(ArticleLevelLazyNavigationPaneViewModel)), TabType.NoTabs);
			Add(Tuple.Create(typeof(ClassificationEntry), typeof(ClassificationTabViewModel)), TabType.NoTabs);
			Add(Tuple.Create(typeof(ClassificationType), typeof(ClassificationTabViewModel)), TabType.NoTabs);

			// Occurrence and template-occurrence selections map to the Occurrences tab.
			Add(Tuple.Create(typeof(Occurrence), typeof(OccurrenceListViewModel)), TabType.Occurrences);
			Add(Tuple.Create(typeof(TemplateOccurrence), typeof(TemplateOccurrenceListViewModel)), TabType.Occurrences);

			// File selection maps to the Documents tab and image selection to the Images tab;
			// these are the TabTypes used by DocumentsTab and ImagesTab.
			Add(Tuple.Create(typeof(File), typeof(FilePanelViewModel)), TabType.Documents);
			Add(Tuple.Create(typeof(Image), typeof(ImagePaneViewModel)), TabType.Images);
		}
	}
}
