/*
 * Declares a one-member enumeration for lane and competitor association.
 */
using DradeZa.Drc.Data;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public enum LaneCompAssoc
    {
        Assoc
    } // MvcExtOneLaneCompAssoc
}
