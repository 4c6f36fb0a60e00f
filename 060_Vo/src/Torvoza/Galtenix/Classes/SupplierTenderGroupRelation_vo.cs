using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes {
}
