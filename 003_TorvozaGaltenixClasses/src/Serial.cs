/*
 * Keeps a running unsigned counter: the constructor sets its start value, CurrVal reads it without
 * changing it, and each read of NextVal first increments it and then returns it.
 */
using Vo = Vulcan.VO;
using Vulcan;
using VulcanRTFuncs;
using Library;
using Usual = Vulcan.__Usual;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    public class Serial
    {
        
        protected uint nCurrentVal;

        public virtual uint CurrVal
        {
            get
            {
                return nCurrentVal;

            }
        }

        public Serial(params Usual[] args)
        {
            Usual nStartVal = default(Usual);
            if (args != null && args.Length > 0)
            {
                nStartVal = args[0];
            }

            // If no start value is passed, the value stays NIL and Default sets it to 0, so the
            // first NextVal read returns 1.
            Default(ref nStartVal, 0);


            nCurrentVal = nStartVal;
        }

        public virtual uint NextVal
        {
            get
            {
                    // Reading this property changes state, so each read hands out a new value.
                    nCurrentVal++;

                    return nCurrentVal;
            }
        }




    }
}
