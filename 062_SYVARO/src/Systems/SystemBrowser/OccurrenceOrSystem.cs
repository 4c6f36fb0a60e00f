/*
 * Wraps either a system or an occurrence so that one tree can hold both kinds of node. Each
 * constructor sets exactly one of the two, and IsSystem and IsOccurrence report which one is set.
 * The injected label manager produces Label, and the wrapped object decides read-only state for
 * the current project user. ChildCount is set from outside by whoever loads the node.
 */
using Torvoza.Galtenix.Classes;

namespace SYVARO.Systems.SystemBrowser
{
	public class OccurrenceOrSystem
	{
		private readonly Domain.System system;
		private readonly IOccurrenceOrSystemLabelManager labelManager;
		private readonly Domain.Occurrence occurrence;

		public OccurrenceOrSystem(Domain.System system, IOccurrenceOrSystemLabelManager labelManager)
		{
			this.system = system;
			this.labelManager = labelManager;
		}

		public OccurrenceOrSystem(Domain.Occurrence occurrence, IOccurrenceOrSystemLabelManager labelManager)
		{
			this.occurrence = occurrence;
			this.labelManager = labelManager;
		}

		public Domain.System System
		{
			get { return system; }
		}

		public Domain.Occurrence Occurrence
		{
			get { return occurrence; }
		}

		public bool IsOccurrence
		{
			get { return occurrence != null; }
		}

		public bool IsSystem
		{
			get { return system != null; }
		}

		public string Label
		{
			get { return labelManager.GetLabelFor(this); }
		}

		public bool IsReadOnly
		{
			get {
				return IsOccurrence ? Occurrence.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser) : System.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser); }
		}

		public int ChildCount { get; set; }

		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		public override int GetHashCode()
		{
			// Hash and equality use only the wrapped system and occurrence, so two wrappers around
			// equal objects match whatever their ChildCount or label manager. The multiply by 397
			// keeps the two hashes from cancelling out when they are combined.
			unchecked
			{
				return ((system != null ? system.GetHashCode() : 0) * 397) ^ (occurrence != null ? occurrence.GetHashCode() : 0);
			}
		}

	    public override bool Equals(object obj)
	    {
	        if (ReferenceEquals(null, obj)) return false;
	        if (ReferenceEquals(this, obj)) return true;
	        if (obj.GetType() != this.GetType()) return false;
	        return Equals((OccurrenceOrSystem) obj);
	    }

	    protected bool Equals(OccurrenceOrSystem other)
	    {
	        return Equals(system, other.system) && Equals(occurrence, other.occurrence);
	    }
	}
}
