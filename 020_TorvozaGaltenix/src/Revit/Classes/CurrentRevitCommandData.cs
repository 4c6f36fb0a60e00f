/*
 * Tracks which Revit command data and UI document are current by keeping them on one shared stack.
 * SetCurrent pushes a pair and ClearCurrent pops it, while the static Instance and UIDocument
 * accessors read the top entry, so nested calls see the innermost pair. Each SetCurrent therefore
 * needs a matching ClearCurrent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Castle.Core.Internal;

namespace Torvoza.Galtenix.Revit.Classes
{
    struct RevitData
    {
        internal IRevitCommandData CommandData { get; set; }
        internal UIDocument UiDocument { get; set; }
    }

    class CurrentRevitCommandData : ICurrentRevitCommandData
    {
        public static ICurrentRevitCommandData CurrentInterface { get; }

        /// <summary>
        /// The single shared object, built in the static constructor; every static member works on
        /// its stack.
        /// </summary>
        private static readonly CurrentRevitCommandData Current;

        private readonly Stack<RevitData> instances = new Stack<RevitData>();

        static CurrentRevitCommandData()
        {
            Current = new CurrentRevitCommandData();
            CurrentInterface = Current;
        }

        public static IRevitCommandData Instance
        {
            get { return CurrentInterface.Instance; }
        }

        public static UIDocument UIDocument
        {
            get { return CurrentInterface.UIDocument; }
        }

        bool ICurrentRevitCommandData.InCommandScope
        {
            // True while at least one SetCurrent has not yet been matched by a ClearCurrent.
            get { return instances.Any(); }
        }

        IRevitCommandData ICurrentRevitCommandData.Instance
        {
            get
            {
                if (instances.IsNullOrEmpty())
                {
                    throw new InvalidOperationException("Command data can not be resolved. Make sure you are in API context");
                }
                return instances.Peek().CommandData;
            }
        }

        UIDocument ICurrentRevitCommandData.UIDocument
        {
            get
            {
                // On an empty stack, Peek itself throws InvalidOperationException with its own
                // message.
                return instances.Peek().UiDocument;
            }
        }
        public static void SetCurrent(IRevitCommandData instance, UIDocument uiDoc)
        {
            Current.instances.Push(new RevitData { CommandData = instance, UiDocument = uiDoc });
        }

        public static void ClearCurrent()
        {
            Current.Clear();
        }

        private void Clear()
        {
            // A ClearCurrent with nothing pushed does nothing rather than throwing.
            if (instances.Any())
            { 
                instances.Pop();
            }
        }
    }
}
