/*
 * Common contract for parameter objects: one readable and writable Info string.
 */
using DradeZa.Drc;

namespace SyreDor.IOsParams
{
    public interface IParams
    {
        string Info { get; set; }
    }
}
