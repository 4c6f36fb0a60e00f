using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

namespace Vo.ProjectLibrary
{
}
