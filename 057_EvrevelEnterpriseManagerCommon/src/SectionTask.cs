using System.Collections.Generic;

namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// A sectional view to cut: the plane (a point and a normal), the objects it cuts (all when
    /// Targets is null) and the object the section is assigned to.
    /// </summary>
    public class SectionTask
    {
        public SectionTask(string guid, string name, string assignTo, List<string> targets, List<float> planePoint, List<float> planeNormal)
        {
            GUID = guid;
            Name = name;
            AssignTo = assignTo;
            Targets = targets;
            PlanePoint = planePoint;
            PlaneNormal = planeNormal;
        }

        public string GUID { get; private set; }
        public string Name { get; private set; }
        public string AssignTo { get; private set; }
        public List<string> Targets { get; private set; }
        public List<float> PlanePoint { get; private set; }
        public List<float> PlaneNormal { get; private set; }
    }
}
