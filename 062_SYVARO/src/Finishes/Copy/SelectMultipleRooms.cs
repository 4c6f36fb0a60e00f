/*
 * WPF element that, when shown, lets the user pick several rooms and passes them to a method on
 * CallbackDataContext, found by name through reflection. Show looks up the method named by
 * SelectRoomsCallback and a method named CanCopyItemsToRooms. It checks that the callback exists
 * and takes one IEnumerable<AbstractRoom> parameter, then opens the selection dialog for
 * EquipmentListType's id. After a selection, the user confirms a warning that names FromRoom's
 * room function number. CanCopyItemsToRooms then checks the rooms and returns a reason through its
 * out parameter, and the callback runs only if that check does not return false.
 */
using Domain;
using Frontend.WPF.Dialogs.ViewFirst;
using Frontend.WPF.Framework.Values;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace SYVARO.Finishes.Copy
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using AbstractRoom = Domain.AbstractRoom;

    public class SelectMultipleRooms : FrameworkElement, IDialog
    {
        /// <summary>
        /// Each public property below reads and writes its value through the matching static
        /// property object declared here.
        /// </summary>
        public static DependencyProperty<SelectMultipleRooms, object> CallbackDataContextProperty = DependencyProperty<SelectMultipleRooms, object>.Register(s => s.CallbackDataContext);
        public static DependencyProperty<SelectMultipleRooms, string> SelectRoomsCallbackProperty = DependencyProperty<SelectMultipleRooms, string>.Register(s => s.SelectRoomsCallback);
        public static DependencyProperty<SelectMultipleRooms, EquipmentListType> EquipmentListTypeProperty = DependencyProperty<SelectMultipleRooms, EquipmentListType>.Register(s => s.EquipmentListType);
        public static DependencyProperty<SelectMultipleRooms, AbstractRoom> FromRoomProperty = DependencyProperty<SelectMultipleRooms, AbstractRoom>.Register(s => s.FromRoom);

        public object CallbackDataContext
        {
            get { return CallbackDataContextProperty.GetValue(this); }
            set { CallbackDataContextProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Names a public method on CallbackDataContext; that method must take exactly one
        /// parameter of type IEnumerable&lt;AbstractRoom&gt;.
        /// </summary>
        public string SelectRoomsCallback
        {
            get { return SelectRoomsCallbackProperty.GetValue(this); }
            set { SelectRoomsCallbackProperty.SetValue(this, value); }
        }

        public EquipmentListType EquipmentListType
        {
            get { return EquipmentListTypeProperty.GetValue(this); }
            set { EquipmentListTypeProperty.SetValue(this, value); }
        }

        public AbstractRoom FromRoom
        {
            get { return FromRoomProperty.GetValue(this); }
            set { FromRoomProperty.SetValue(this, value); }
        }

        public void Show()
        {
            // Type.GetMethod(string) finds only public methods and throws AmbiguousMatchException
            // when the name is overloaded; if no method has the name, it returns null, which the
            // first check below reports.
            var callbackMethod = CallbackDataContext.GetType().GetMethod(SelectRoomsCallback);
            var canCopyItemsMethod = CallbackDataContext.GetType().GetMethod("CanCopyItemsToRooms");
            // The checks run in this order because the count check must pass before the type check
            // reads parameter index 0.
            ThrowIfSelectRoomsCallbackMethodIsMissing(callbackMethod);
            ThrowIfNotOneParameterInCallback(callbackMethod);
            ThrowIfParameterIsWrongType(callbackMethod);
            var dialogService = new SelectMultipleRoomsDialogService(new SelectMultipleRoomsDialogParameterFactory(new SqlExecuter(), ProjectBase.CurrentInstance));
            // The lambda receives the rooms the user selected; answering No to the warning ends it
            // without running the copy check or the callback.
            dialogService.ShowDialog(EquipmentListType.Id, rooms =>
            {
                if (MessageBox.Show(string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"), FromRoom.RoomFunctionNumber), Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }

                // The second slot stands for the out reason parameter; Invoke writes the out value
                // back into this array, which is why parameters[1] is read after the call.
                var parameters = new object[] { rooms, null };
                var result = canCopyItemsMethod.Invoke(CallbackDataContext, parameters);
                // Only a boolean false stops here; a null or non-bool result lets the callback
                // run.
                if (result is bool && !((bool)result))
                {
                    MessageBox.Show(parameters[1] as string, string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                callbackMethod.Invoke(this.CallbackDataContext, new object[] { rooms });
            });
        }

        private void ThrowIfParameterIsWrongType(MethodInfo method)
        {
            // The type must be exactly IEnumerable<AbstractRoom>; a parameter declared as
            // List<AbstractRoom> or IEnumerable<Room> fails this equality test.
            if (method.GetParameters()[0].ParameterType != typeof(IEnumerable<AbstractRoom>))
            {
                throw new ArgumentException(string.Format("Argument for {0} on {1} must be of type {2}", this.SelectRoomsCallback, this.DataContext.GetType().AssemblyQualifiedName, typeof(IEnumerable<AbstractRoom>).Name));
            }
        }

        private void ThrowIfNotOneParameterInCallback(MethodInfo method)
        {
            if (method.GetParameters().Length != 1)
            {
                throw new ArgumentException(string.Format("Method {0} on {1} must take a parameter for the selected rooms ({2})", this.SelectRoomsCallback, this.DataContext.GetType().AssemblyQualifiedName, typeof(IEnumerable<AbstractRoom>).Name));
            }
        }

        private void ThrowIfSelectRoomsCallbackMethodIsMissing(MethodInfo method)
        {
            if (method == null)
            {
                throw new ArgumentException(string.Format("Method '{0}' is missing from '{1}'", SelectRoomsCallback, DataContext.GetType().AssemblyQualifiedName));
            }
        }
    }
}
