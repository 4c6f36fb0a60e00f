/*
 * Pairs an action that takes the Revit UIApplication with its owner and a OneTime or Repeating
 * kind; all three are fixed at construction, while Message stays writable.
 */
using Autodesk.Revit.UI;
using System;

namespace Torvoza.Galtenix.Revit
{
    public class IdleTask
    { 
        public IdleTask(Action<UIApplication> action, ITaskOwner owner, TaskType type)
        {
            Action = action;
            Owner = owner;
            Type = type;
        }

        public Action<UIApplication> Action { get; private set; }

        public ITaskOwner Owner { get; private set; }

        public TaskType Type { get; private set; }

        public string Message { get; set; }

        public enum TaskType
        {
            OneTime,
            Repeating
        }
    }    
}
