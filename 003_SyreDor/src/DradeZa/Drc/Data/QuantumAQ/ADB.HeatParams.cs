/*
 * Names the keys of a heat's parameters, such as ids and the import source.
 */
using DradeZa.Drc.Data;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public enum HeatParams
    {
        IsPry,
        EventId,
        HeatId,
        HeatSeqNb,
        IsStartInWater,
        TPDisabledForSplits, //QuantumAQ
        ImportedFrom //QuantumAQ
    } //ADB_HeatParams
}
