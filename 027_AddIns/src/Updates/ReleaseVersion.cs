/*
 * Holds a four-part version with settable parts. It formats as Major.Minor.Revision.Build and
 * orders versions by those parts in that sequence.
 */
using System;


namespace AddIns.Updates
{
    public class ReleaseVersion : IComparable<ReleaseVersion>
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Revision { get; set; }
        public int Build { get; set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Revision, Build);
        }

        public int CompareTo(ReleaseVersion other)
        {
            if (ReferenceEquals(this, other))
            {
                return 0;
            }
            if (other == null)
            {
                return 1;   
            }

            var majorComparison = Major.CompareTo(other.Major);
            if (majorComparison != 0)
            {
                return majorComparison;
            }

            var minorComparison = Minor.CompareTo(other.Minor);
            if (minorComparison != 0)
            {
                return minorComparison;
            }

            var revisionComparison = Revision.CompareTo(other.Revision);
            if (revisionComparison != 0)
            {
                return revisionComparison;
            }

            return Build.CompareTo(other.Build);
        }
    }
}
