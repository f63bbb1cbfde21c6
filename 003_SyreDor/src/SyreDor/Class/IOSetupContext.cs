/*
 * Declares the setup context type as an empty subclass of MvvmExtCstIOSetupContext.
 */
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;

namespace SyreDor.Class
{
    public class IOSetupContext : MvvmExtCstIOSetupContext
    {
    }
}
