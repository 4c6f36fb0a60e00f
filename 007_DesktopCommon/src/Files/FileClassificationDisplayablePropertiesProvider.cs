using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Files
{
    /// <summary>
    /// Describes a displayable properties provider for file classifications.
    /// </summary>
    public class FileClassificationDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<FileClassification>
    {
        private readonly IIconHelper iconHelper;
        private readonly IUserPermission user;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileClassificationDisplayablePropertiesProvider" /> class.
        /// </summary>
        /// <param name="executer">The SQL executer with parameters.</param>
        /// <param name="iconHelper">The icon helper.</param>
        /// <param name="user">The user.</param>
        /// <param name="itemPropertyMapperFactory">The item property mapper factory.</param>
        public FileClassificationDisplayablePropertiesProvider(ISqlExecuterWithParams executer, IIconHelper iconHelper, IUserPermission user, IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(executer, itemPropertyMapperFactory)
        {
            this.iconHelper = iconHelper;
            this.user = user;
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public override object Icon
        {
            get { return this.iconHelper.GetIcon("ClassificationIcon"); }
        }

        /// <summary>
        /// Gets the label.
        /// </summary>
        /// <value>
        /// The label.
        /// </value>
        public override string Label
        {
            // For example, with an item named "Drawings" the label reads "<translated caption>:
            // Drawings". The label reads the item each time it is requested.
            get { return Languages.Language.GetLang("LANG_FILE_CLASSIFICATION") + ": " + this.Item.Name; }
        }

        /// <summary>
        /// Gets a value indicating whether the item is read only.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public override bool IsReadOnly
        {
            // Read-only state depends on the current user's permissions, not on the classification
            // alone.
            get { return this.Item.IsReadOnly(this.user); }
        }
    }
}
