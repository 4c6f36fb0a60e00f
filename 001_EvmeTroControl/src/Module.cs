internal class Module {
   /// <summary>
   /// Runs module init by calling Functions.InitProcs, which does nothing here.
   /// </summary>
   [ System.Runtime.CompilerServices.SpecialName ]
   public static void RunInitProcs() {
      EvmeTro_Control.Functions.InitProcs();
      return;
   }
}
