/*
 * Holds the flag, group and group element numbers that together identify one group element; the
 * constructor sets all three once.
 */
namespace Domain.DynGui
{
    public class GroupElementKey
    {
        public GroupElementKey(string flagNo, string groupNo, string groupElementNo)
        {
            this.FlagNo = flagNo;
            this.GroupNo = groupNo;
            this.GroupElementNo = groupElementNo;
        }

        public string FlagNo { get; }

        public string GroupNo { get; }

        public string GroupElementNo { get; }
    }
}
