using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    /// <summary>
    /// A tool with no members of its own; it only adds the SelectObjectTool interface to PTool.
    /// </summary>
    internal class PSelectObjectTool : PTool, SelectObjectTool
    {
        public PSelectObjectTool(IntPtr tool, EnterpriseInstance enterpriseInstance)
            : base(tool, enterpriseInstance)
        { }
    }
}
