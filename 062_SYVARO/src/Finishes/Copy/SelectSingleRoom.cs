/*
 * Lets the user pick one room and copies equipment from it into ToRoom by invoking methods found
 * by name on CallbackDataContext. Show chooses the path from ToRoom's runtime type. A Room target
 * always asks for confirmation naming the picked room, while a RoomTemplate target asks only when
 * ContainsOccurrences reports existing items for ToRoom and the equipment list type. Both paths
 * check the callback's signature before opening the dialog, then ask CanCopyItemsFromRoom for
 * permission, and call the callback with the chosen room unless copying was refused. Each path
 * builds its own SqlExecuter and dialog service for the current project.
 */
using System;
using System.Linq;
using System.Reflection;
using Domain;
using Frontend.WPF.Dialogs.ViewFirst;
using Frontend.WPF.Framework.Values;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using AbstractRoom = Domain.AbstractRoom;
using Room = Domain.Room;

namespace SYVARO.Finishes.Copy
{
    public class SelectSingleRoom : System.Windows.FrameworkElement, IDialog
    {
        /// <summary>
        /// Object searched by reflection for the callback, for CanCopyItemsFromRoom and, for
        /// templates, for ContainsOccurrences; the dialog methods call GetType on it, so it must
        /// not be null.
        /// </summary>
        public static DependencyProperty<SelectSingleRoom, object> CallbackDataContextProperty =
            DependencyProperty<SelectSingleRoom, object>.Register(s => s.CallbackDataContext);

        public object CallbackDataContext
        {
            get { return (object)CallbackDataContextProperty.GetValue(this); }
            set { CallbackDataContextProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Name of the method that receives the chosen room; it must take exactly one parameter of
        /// type AbstractRoom.
        /// </summary>
        public static DependencyProperty<SelectSingleRoom, string> SelectRoomCallbackProperty =
            DependencyProperty<SelectSingleRoom, string>.Register(s => s.SelectRoomCallback);

        public string SelectRoomCallback
        {
            get { return (string)SelectRoomCallbackProperty.GetValue(this); }
            set { SelectRoomCallbackProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Its Id scopes the room picker and is passed to the occurrence check.
        /// </summary>
        public static DependencyProperty<SelectSingleRoom, EquipmentListType> EquipmentListTypeProperty =
            DependencyProperty<SelectSingleRoom, EquipmentListType>.Register(s => s.EquipmentListType);

        public EquipmentListType EquipmentListType
        {
            get { return (EquipmentListType)EquipmentListTypeProperty.GetValue(this); }
            set { EquipmentListTypeProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Target of the copy. Its runtime type picks the dialog path, and its Id and
        /// RoomFunctionNumber feed the template occurrence check and warning.
        /// </summary>
        public static DependencyProperty<SelectSingleRoom, AbstractRoom> ToRoomProperty =
            DependencyProperty<SelectSingleRoom, AbstractRoom>.Register(s => s.ToRoom);

        public AbstractRoom ToRoom
        {
            get { return (AbstractRoom)ToRoomProperty.GetValue(this); }
            set { ToRoomProperty.SetValue(this, value); }
        }

        public void Show()
        {
            // A null ToRoom, or one whose type is neither Room nor RoomTemplate, matches neither
            // test, and Show then does nothing.
            if (ToRoom is Room)
            {
                ShowDialogForRoom();
                return;
            }

            if (ToRoom is RoomTemplate)
            {
                ShowDialogForRoomTemplate();
            }
        }

        private void ShowDialogForRoom()
        {
            var callbackMethod = CallbackDataContext.GetType().GetMethod(SelectRoomCallback);
            // The Room path looks up only the callback and CanCopyItemsFromRoom and runs no
            // occurrence check.
            var canCopyItemsMethod = CallbackDataContext.GetType().GetMethod("CanCopyItemsFromRoom");

            // The null check must come before GetParameters, and the count check must come before
            // the type check reads index 0.
            ThrowIfSelectRoomCallbackMethodIsMissing(callbackMethod);
            ThrowIfNotOneParameterInCallback(callbackMethod);
            ThrowIfParameterIsWrongType(callbackMethod);

            var sqlExecuter = new SqlExecuter(ErrorHandling.ErrorMessage);
            var selectDialogService = new SelectSingleRoomDialogService(new SelectSingleRoomDialogParameterFactory(sqlExecuter, ProjectBase.CurrentInstance));

            selectDialogService.ShowDialog(EquipmentListType.Id, room =>
            {
                // On this path the warning always appears, with the picked room's
                // RoomFunctionNumber filling the format placeholder; No ends the copy before any
                // permission check.
                if (System.Windows.MessageBox.Show(
                    string.Format(
                        Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"),
                    room.RoomFunctionNumber),
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM"),
                    System.Windows.MessageBoxButton.YesNo)
                    == System.Windows.MessageBoxResult.No)
                    return;
                // The second slot is read back after Invoke; reflection fills it only if that
                // parameter is out or ref, and its text becomes the warning message.
                var canCopyItemsParameters = new object[] { room, null };
                object canCopyItemsFromRoom = canCopyItemsMethod.Invoke(CallbackDataContext, canCopyItemsParameters);
                // Only a returned false stops the copy; a null or non-bool result falls through to
                // the callback.
                if (canCopyItemsFromRoom != null && canCopyItemsFromRoom is bool && ((bool)canCopyItemsFromRoom == false))
                {
                    System.Windows.MessageBox.Show(
                        (string)canCopyItemsParameters[1],
                        string.Empty,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Exclamation);
                    return;
                }
                callbackMethod.Invoke(CallbackDataContext, new object[] { room });
            });
        }

        private void ShowDialogForRoomTemplate()
        {
            var callbackMethod = CallbackDataContext.GetType().GetMethod(SelectRoomCallback);
            var canCopyItemsMethod = CallbackDataContext.GetType().GetMethod("CanCopyItemsFromRoom");
            // This overload takes two ints and is called with the target's Id and the list type
            // Id, not with the picked room.
            var containsOccurrencesMethod = CallbackDataContext.GetType().GetMethod("ContainsOccurrences", new[] { typeof(int), typeof(int) });

            ThrowIfSelectRoomCallbackMethodIsMissing(callbackMethod);
            ThrowIfNotOneParameterInCallback(callbackMethod);
            ThrowIfParameterIsWrongType(callbackMethod);

            var sqlExecuter = new SqlExecuter(ErrorHandling.ErrorMessage);
            var selectDialogService = new SelectSingleRoomDialogService(new SelectSingleRoomDialogParameterFactory(sqlExecuter, ProjectBase.CurrentInstance));

            selectDialogService.ShowDialog(EquipmentListType.Id, room =>
            {
                var occurrencesParameters = new object[] { ToRoom.Id, EquipmentListType.Id };
                var containsOccurrences = containsOccurrencesMethod.Invoke(CallbackDataContext, occurrencesParameters);
                // Short-circuiting means the Yes/No prompt appears only when ContainsOccurrences
                // returned true; the message names ToRoom's function number, not the picked
                // room's.
                if (containsOccurrences is bool && (bool) containsOccurrences &&  System.Windows.MessageBox.Show(
                    String.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOM"), ToRoom.RoomFunctionNumber),
                   Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_EQUIPMENT_FROM_TEMPLATE"),
                    System.Windows.MessageBoxButton.YesNo)
                    == System.Windows.MessageBoxResult.No)
                    return;


                // As on the Room path, index 1 receives the refusal text only if
                // CanCopyItemsFromRoom declares that parameter as out or ref.
                var canCopyItemsParameters = new object[]{room, null};
                object canCopyItemsFromRoom = canCopyItemsMethod.Invoke(CallbackDataContext, canCopyItemsParameters);
                // An explicit false stops the copy, and any other result continues to the
                // callback.
                if (canCopyItemsFromRoom is bool && ((bool) canCopyItemsFromRoom == false))
                {
                    System.Windows.MessageBox.Show(
                        (string) canCopyItemsParameters[1], 
                        string.Empty,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Exclamation);
                    return;
                }
                
                // Reached only after the occurrence prompt, if one was shown, and the permission
                // check both let the copy through.
                callbackMethod.Invoke(CallbackDataContext, new[] { room });
            });
        }

        private void ThrowIfParameterIsWrongType(MethodInfo method)
        {
            // Compares types exactly, so a parameter declared as Room or RoomTemplate is rejected.
            if (method.GetParameters()[0].ParameterType != typeof(AbstractRoom))
            {
                throw new ArgumentException(string.Format("Argument for {0} on {1} must be of type {2}", SelectRoomCallback, DataContext.GetType().AssemblyQualifiedName, typeof(AbstractRoom).Name));
            }
        }

        private void ThrowIfNotOneParameterInCallback(MethodInfo method)
        {
            if (method.GetParameters().Length != 1)
            {
                throw new ArgumentException(string.Format("Method {0} on {1} must take a parameter for the selected room ({2})", SelectRoomCallback, DataContext.GetType().AssemblyQualifiedName, typeof(AbstractRoom).Name));
            }
        }

        private void ThrowIfSelectRoomCallbackMethodIsMissing(MethodInfo method)
        {
            // GetMethod returns null when the data context's type has no public method with that
            // name.
            if (method == null)
            {
                throw new ArgumentException(string.Format("Method '{0}' is missing from '{1}'", SelectRoomCallback, DataContext.GetType().AssemblyQualifiedName));
            }
        }
    }
}
