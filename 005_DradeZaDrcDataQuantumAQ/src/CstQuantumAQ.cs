/*
 * Declares opaque value types with no fields, whose only content is a fixed byte size, so pointers
 * into the native store have a distinct type for each block. Each size must match the byte count
 * the matching file class passes to DrcNative.Root, for example 296 for PoolConfig and 152 for
 * CompetitorsStringMap. Changing the size on one side alone makes the two disagree.
 */
using System.Runtime.InteropServices;

// Native blocks of the QuantumAQ schema (CstQuantumAQ.dll). The managed code only holds pointers to
// them; the sizes are those the file classes allocate and the member infos state.
[StructLayout(LayoutKind.Sequential, Size = 568)]
internal struct CstQuantumAQFT_GLOBALS
{
}

/// <summary>
/// RACES and COMPETITORS share 120 bytes, and RAW_PULSES and IOSETUP share 184. Each is still its
/// own type, so a pointer to one cannot stand for another without a cast.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 120)]
internal struct CstQuantumAQFT_RACES
{
}

[StructLayout(LayoutKind.Sequential, Size = 120)]
internal struct CstQuantumAQFT_COMPETITORS
{
}

[StructLayout(LayoutKind.Sequential, Size = 184)]
internal struct CstQuantumAQFT_RAW_PULSES
{
}

[StructLayout(LayoutKind.Sequential, Size = 184)]
internal struct CstQuantumAQFT_IOSETUP
{
}

[StructLayout(LayoutKind.Sequential, Size = 296)]
internal struct CstQuantumAQFT_GLOBALSPoolConfig
{
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct CstQuantumAQFT_GLOBALSDistancesDefault
{
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct CstQuantumAQFT_GLOBALSStylesDefault
{
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct CstQuantumAQFT_GLOBALSCategoriesDefault
{
}

[StructLayout(LayoutKind.Sequential, Size = 568)]
internal struct CstQuantumAQFT_GLOBALSRoundsDefault
{
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct CstQuantumAQFT_GLOBALSStatusDefaults
{
}

[StructLayout(LayoutKind.Sequential, Size = 96)]
internal struct CstQuantumAQFT_GLOBALSParameters
{
}

[StructLayout(LayoutKind.Sequential, Size = 128)]
internal struct CstQuantumAQFT_GLOBALSRecords
{
}

[StructLayout(LayoutKind.Sequential, Size = 280)]
internal struct CstQuantumAQFT_RACESScheduleEntries
{
}

[StructLayout(LayoutKind.Sequential, Size = 152)]
internal struct CstQuantumAQFT_COMPETITORSCompetitorsStringMap
{
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct CstQuantumAQFT_RAW_PULSESPoolEvents
{
}

/// <summary>
/// Same 296 bytes as CstQuantumAQFT_GLOBALSPoolConfig.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 296)]
internal struct CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig
{
}

[StructLayout(LayoutKind.Sequential, Size = 248)]
internal struct CstQuantumAQFT_IOSETUPIOs
{
}

[StructLayout(LayoutKind.Sequential, Size = 120)]
internal struct CstQuantumAQFT_IOSETUPIODefaultTypeParams
{
}
