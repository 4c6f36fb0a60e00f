/*
 * Base for report parts, with an ordering position and a name that is "Unknown" unless a subclass
 * overrides it.
 */
namespace Domain
{
    public abstract class ReportFragment : IReportFragment
    {
        protected ReportFragment()
        {

        }

        public int Position { get; set; }

        public virtual string Name
        {
            get { return "Unknown"; }
        }
    }
}
