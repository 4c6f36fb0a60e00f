/*
 * Supplies the default mapping for standard room items under
 * StandardRoomAttributeConfigurationBuilder.TYPE, built from the same two elements as the space
 * standard room default.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;

    // ReSharper disable once InconsistentNaming
    internal class DefaultStandardRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultStandardRoomAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, StandardRoomAttributeConfigurationBuilder.TYPE)
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // DefaultSpaceStandardRoomAttributeConfiguration holds its own identical copy of this
            // list, so a change to these keys or directions has to be made in both places to keep
            // them equal.
            var answer = new List<AttributeConfigurationElement>
                             {
                                 this.AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.Up),
                                 this.AddElement("name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.Both)
                             };

            return answer;
        }
    }
}
