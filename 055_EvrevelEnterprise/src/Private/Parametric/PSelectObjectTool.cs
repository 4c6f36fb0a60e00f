/*
 * Adds selection events to a native tool by forwarding each subscription straight to the model's
 * BeforeSelect and AfterSelect events. Handlers therefore live on the model: one added here can be
 * removed from the model directly, and the reverse also holds.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    /// <summary>
    /// The select tool; its selection events are the model's, which the engine raises.
    /// </summary>
    internal class PSelectObjectTool : PTool, SelectObjectTool
    {
        private readonly Model model;

        public PSelectObjectTool(IntPtr tool, EnterpriseInstance enterpriseInstance, Model model)
            : base(tool, enterpriseInstance)
        {
            this.model = model;
        }

        public event ModelCancelEventHandler BeforeSelect
        {
            add { model.BeforeSelect += value; }
            remove { model.BeforeSelect -= value; }
        }

        public event ModelEventHandler AfterSelect
        {
            add { model.AfterSelect += value; }
            remove { model.AfterSelect -= value; }
        }
    }
}
