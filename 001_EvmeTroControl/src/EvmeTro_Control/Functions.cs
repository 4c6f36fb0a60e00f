/*
 * Exposes a static init hook on a sealed class that cannot be instantiated from outside.
 */
namespace EvmeTro_Control {
[ System.Runtime.CompilerServices.CompilerGlobalScope, System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto) ]
public sealed class Functions {
   private Functions() {
      return;
   }
   [ System.Runtime.CompilerServices.SpecialName ]
   public static void InitProcs() {
      return;
   }
}
}
