using Vulcan;
using Vulcan.VO;
using Vulcan.IO;
using Vulcan.Internal;
using Vulcan.Data;
using Vulcan.Data.PostgreSQL;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes {
}
