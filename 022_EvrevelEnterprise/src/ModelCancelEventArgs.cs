/*
 * Cancelable event data that pairs a parametric object with a model action. The initial cancel
 * flag goes to the CancelEventArgs base, so handlers can still set Cancel while object and action
 * stay read-only.
 */
using System;
using System.ComponentModel;

namespace Evrevel.Enterprise
{
	public class ModelCancelEventArgs : CancelEventArgs
	{
		#region Private data
		private ModelAction action;
		private ParametricObject parametricObject;
		#endregion
		#region Public methods
		public ModelCancelEventArgs( ParametricObject parametricObject, bool cancel, ModelAction action ) : base( cancel )
		{
			this.parametricObject = parametricObject;
			this.action = action;
		}
		#endregion
		#region Public properties
		public ParametricObject ParametricObject { get { return parametricObject; } }
		public ModelAction Action { get { return action; } }
		#endregion
	}
}
