/*
 * Gives each instance its own unshared 64-bit selected-IO-key wrapper, starting at zero.
 */
using System;
using SyreDor.Class;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public partial class MvvmExtQuantumAQFT_IOSETUP
    {
        private void ConstructExt()
        {
            SelectedIOKey = AddCustomDW<UInt64>();
        }
    }
}
