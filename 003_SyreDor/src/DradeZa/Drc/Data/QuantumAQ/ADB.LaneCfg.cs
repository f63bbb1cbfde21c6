/*
 * Separates lane-level from pool-level configuration parameters.
 */
using DradeZa.Drc.Data;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public enum PoolConfigParamType
    {
        LANES,
        POOL
    } //ADB_PoolConfigParamType
}
