/*
 * Supplies one resource dictionary, loaded by an absolute pack URI from the room data templates
 * XAML in the Desktop.Rooms assembly, for registration through
 * IHaveResourceDictionariesToRegister. Each call creates a new list and dictionary.
 */
using System.Collections.Generic;
using System.Windows;
using Frontend.Resources.WPF.ResourceDictionaryVault;

namespace Desktop.Rooms.Resources
{
    public class RoomResourceDictionaries : IHaveResourceDictionariesToRegister
    {
        public IEnumerable<ResourceDictionary> GetDictionaries()
        {
            return new List<ResourceDictionary>
                {
                    new ResourceDictionary
                        {
                            Source = new System.Uri("pack://application:,,,/Desktop.Rooms;component/Resources/RDRoomDataTemplates.xaml", System.UriKind.Absolute)
                        }
                };
        }
    }
}
