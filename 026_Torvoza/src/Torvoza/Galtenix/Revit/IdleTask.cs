/*
 * Bundles an action that receives the UIApplication with an owner and a one-time or repeating
 * type, all fixed at construction. It also carries a settable message and a flag allowing the task
 * to run without login.
 */
using Autodesk.Revit.UI;
using System;

namespace Torvoza.Galtenix.Revit
{
    internal sealed class IdleTask
    {
        public IdleTask(Action<UIApplication> action, ITaskOwner owner, TaskType type)
        {
            this.Action = action;
            this.Owner = owner;
            this.Type = type;
        }

        #region Properties

        /// <summary>
        /// These three are set only by the constructor; Message and CanRunWithoutLogin can be
        /// changed afterwards.
        /// </summary>
        public Action<UIApplication> Action { get; private set; }
        public ITaskOwner Owner { get; private set; }
        public TaskType Type { get; private set; }

        public string Message { get; set; }

        public bool CanRunWithoutLogin { get; set; }

        #endregion Properties

        #region Enums

        public enum TaskType
        {
            OneTime,
            Repeating
        }

        #endregion Enums
    }
}
