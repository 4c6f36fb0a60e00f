/*
 * Declares a service that creates an occurrence from an article level or a classification entry,
 * plus a property dialog data provider.
 */
using Desktop.Common;

namespace Desktop.Systems.DialogServices {
    #region Using Directives


    using Domain;

    using MindFusion.Diagramming;

    using Desktop.Common.Property;

    #endregion

    public interface ISystemComponentDialogService {
        Occurrence CreateSystemComponentFor(ArticleLevel articleLevel);
        Occurrence CreateSystemComponentFor(ClassificationEntry classificationEntry);
    }

    public interface ISystemComponentDialogDataProvider : IPropertyDialogDataProvider {
        /// <summary>
        /// Declared with new, so it hides the inherited LoadItem member.
        /// </summary>
        new void LoadItem(Occurrence systemComponent);
    }
}
