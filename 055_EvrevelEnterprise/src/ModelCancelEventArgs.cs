using System;
using System.ComponentModel;

namespace Evrevel.Enterprise {
  /// <summary>
  /// Arguments for cancelable events that occur after model events.
  /// </summary>
  public class ModelCancelEventArgs : CancelEventArgs {
    /// <summary>
    /// Both fields are set only in the constructor, so the object and action stay fixed while
    /// handlers can still change Cancel.
    /// </summary>
    private ModelAction action;
    private ParametricObject parametricObject;

    /// <summary>
    /// Creates an instance of the ModelCancelEventArgs class.
    /// </summary>
    /// <param name="parametricObject">The parametric object affected by the event.</param>
    /// <param name="cancel">True to cancel the event; otherwise, false.</param>
    /// <param name="action">The type of operation lead to the event.</param>
    public ModelCancelEventArgs(ParametricObject parametricObject, bool cancel, ModelAction action)
      : base(cancel) {
      this.parametricObject = parametricObject;
      this.action = action;
    }

    /// <summary>
    /// Returns the parametric object affected by the event.
    /// </summary>
    public ParametricObject ParametricObject {
      get { return this.parametricObject; }
    }

    /// <summary>
    /// Returns the type of operation lead to the event.
    /// </summary>
    public ModelAction Action {
      get { return this.action; }
    }
  }
}
