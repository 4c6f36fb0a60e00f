namespace Ifc.Base.IfcClasses {
/// <desciption>
/// Task is an identifiable element of work (which contributes to a project), normally resulting in
/// work results. In the context of IFC Tasks can combine different types of work generally, such
/// as installation, procurement and manufacture of elements, but also construction operations as
/// such. A Task can also be implemented for specific types of processes, such as construction
/// operations, renovation, maintenance, repair, etc. The Task is the principal building block for
/// planning and progressing activities.
/// NOTE: Actual attribution of the objects type can be given by the IFC type object utilisation.
/// HISTORY New entity in Release 2.0.
/// </desciption>
public class IfcTask : IfcProcess {
	/// <desciption>
	/// The Task Identifier that uniquely distinguishes between tasks within a particular schedule. It has the sense of a Work Breakdown Structure element identifier.
	/// </desciption>
	public IfcIdentifier TaskId {
		get {
			// The stored string is converted to IfcIdentifier. A missing attribute reaches that
			// conversion as null.
			return (IfcIdentifier) (string) Attributes["TaskId"];
		}
		// Stored as a plain string so that the attribute map holds only primitive values.
		set { this.SetAttribute("TaskId", (string) value); }
	}
	/// <desciption>
	/// The current status of the task.
	/// </desciption>
	public IfcLabel Status {
		get {
			return (IfcLabel) (string) Attributes["Status"];
		}
		set { this.SetAttribute("Status", (string) value); }
	}
	/// <desciption>
	/// A description of the method by which the task is executed.
	/// </desciption>
	public IfcLabel WorkMethod {
		get {
			return (IfcLabel) (string) Attributes["WorkMethod"];
		}
		set { this.SetAttribute("WorkMethod", (string) value); }
	}
	/// <desciption>
	/// Indicates whether the task is a milestone or not.
	/// </desciption>
	public bool? IsMilestone {
		get {
			// Null means the milestone flag is unknown. It is not the same as false.
			return (bool?) Attributes["IsMilestone"];
		}
		set { this.SetAttribute("IsMilestone", value); }
	}
	/// <desciption>
	/// The priority of the task.
	/// </desciption>
	public int? Priority {
		get {
			// Unboxing requires that the stored value be a boxed int or null. A boxed long or a
			// boxed double throws InvalidCastException.
			return (int?) Attributes["Priority"];
		}
		// Priority has no range check. Any int, including negative values, is stored as given.
		set { this.SetAttribute("Priority", value); }
	}
}

} // namespace Ifc.Base.IfcClasses
