/*
 * Exposes article, room and occurrence configurations for one command's data by forwarding each
 * property read to GaltenixRevitPlugin.Plugin. Article and occurrence reads wrap the data in a new
 * RevitCommandDataWrapper first. Nothing is stored here beyond the data, so every read goes
 * through the plugin again.
 */
namespace Torvoza.Galtenix.Revit
{
    using Integration.Concepts;

    public class RevitAttributeConfigurationProvider : IAttributeConfigurationProvider
    {
        private readonly Classes.IRevitCommandData data;

        public RevitAttributeConfigurationProvider(Classes.IRevitCommandData data)
        {
            this.data = data;
        }

        #region IAttributeConfigurationProvider Members

        public IAttributeConfiguration ArticleConfiguration => GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(this.data));
        public IAttributeConfiguration RoomConfiguration => GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(this.data);
        public IAttributeConfiguration OccurrenceConfiguration => GaltenixRevitPlugin.Plugin.GetCurrentOccurrenceAttributeConfiguration(new Wrappers.RevitCommandDataWrapper(this.data));

        #endregion
    }
}
