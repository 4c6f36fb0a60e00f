/*
 * Opens the function program top window for a native owner. Start creates the window with the
 * owner pointer and the current project, shows it and returns its handle, and Dispose releases it.
 * Start must run before Dispose or the FunctionProgramTopWindow property, which returns null until
 * then.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

using Torvoza.Galtenix.Classes;
using FunctionProgramTopWindow = galteNix2.FunctionProgramTopWindow;

namespace renraVo
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class StartFunctionProgramTopWindow
    {

      private FunctionProgramTopWindow oWindow;
      public virtual FunctionProgramTopWindow FunctionProgramTopWindow
      {
         get
         {
            return oWindow;
         }

      }

      public StartFunctionProgramTopWindow()
      {


      }

      /// <summary>
      /// returns pointer to the window for hwnd_strn
      /// </summary>
      /// <param name="ptrOwner"></param>
      /// <returns>pointer to window for hwnd_strn</returns>
      public virtual unsafe System.IntPtr Start(System.IntPtr ptrOwner)
      {
         // ProjectBase.CurrentInstance is cast to Project, so a current project of any other type
         // makes the cast throw.
         oWindow = new FunctionProgramTopWindow((IntPtr)ptrOwner.ToPointer(), __Usual.op_Implicit((Project)ProjectBase.CurrentInstance));
         oWindow.Show();
         return new IntPtr((int)oWindow.Handle());
      }

      public virtual void Dispose()
      {

         oWindow.Dispose();

      }


   }
}
