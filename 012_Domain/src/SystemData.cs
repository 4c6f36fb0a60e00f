/*
 * Dynamic GUI data record that also references its owning System.
 */
using Domain.DynGui;

namespace Domain
{
    public class SystemData: DynGuiData
    {
        public System System { get; set; }
    }
}
