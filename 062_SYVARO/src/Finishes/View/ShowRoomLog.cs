/*
 * Dialog element that opens a room's quantity log by calling, through reflection, a window object
 * held in the static VulcanWindowSource. Show picks the standard-room log method for a
 * RoomTemplate and the room log method otherwise. It passes the room's Id and EquipmentListTypeId.
 */
using System.Reflection;
using System.Windows;
using Domain;
using Frontend.WPF.Dialogs.ViewFirst;
using Frontend.WPF.Framework.Values;

namespace SYVARO.Finishes.View
{
    public class ShowRoomLog : FrameworkElement, IDialog
    {
        public static DependencyProperty<ShowRoomLog, AbstractRoom> RoomProperty =
            DependencyProperty<ShowRoomLog, AbstractRoom>.Register(s => s.Room);
        
        public static DependencyProperty<ShowRoomLog, int> EquipmentListTypeIdProperty =
            DependencyProperty<ShowRoomLog, int>.Register(s => s.EquipmentListTypeId);

        public AbstractRoom Room
        {
            get { return RoomProperty.GetValue(this); }
            set { RoomProperty.SetValue(this, value); }
        }

        public int EquipmentListTypeId
        {
            get { return EquipmentListTypeIdProperty.GetValue(this); }
            set { EquipmentListTypeIdProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Static, so every instance shares one source; while it is null, Show does nothing.
        /// </summary>
        public static object VulcanWindowSource { get; set; }

        public void Show()
        {
            if (VulcanWindowSource == null)
            {
                return;
            }

            var type = VulcanWindowSource.GetType();

            MethodInfo method;

            // This is an exact type match, so a subclass of RoomTemplate goes to the room log.
            if (Room.GetType() == typeof(RoomTemplate))
            {
                method = type.GetMethod("ShowQuantityStandardRoomLog", new[] { typeof(int), typeof(int) });
            }
            else
            {
                method = type.GetMethod("ShowQuantityRoomLog", new[] { typeof(int), typeof(int) });
            }

            // Both methods are looked up as public with two int parameters; if the source type
            // lacks the one chosen, method is null and this line throws.
            method.Invoke(VulcanWindowSource, new object[] { Room.Id, EquipmentListTypeId });
        }
    }
}
