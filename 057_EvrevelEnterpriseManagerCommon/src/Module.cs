namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// A named part of the plant, given by its bounding box (centre and size).
    /// </summary>
    public class Module
    {
        public Module()
        {
            Name = "";
        }

        public Module(string name, double bbCenterX, double bbCenterY, double bbCenterZ, double bbSizeX, double bbSizeY, double bbSizeZ)
        {
            Name = name;
            BBCenterX = bbCenterX;
            BBCenterY = bbCenterY;
            BBCenterZ = bbCenterZ;
            BBSizeX = bbSizeX;
            BBSizeY = bbSizeY;
            BBSizeZ = bbSizeZ;
        }

        public string Name { get; set; }
        public double BBCenterX { get; set; }
        public double BBCenterY { get; set; }
        public double BBCenterZ { get; set; }
        public double BBSizeX { get; set; }
        public double BBSizeY { get; set; }
        public double BBSizeZ { get; set; }
    }
}
