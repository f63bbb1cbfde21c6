/*
 * Names the two simulated element kinds: the start and a lane.
 */
using SyreDor.ViewModels;
using SyreDor.Simulator;
using DradeZa.Drc.Data;

namespace SyreDor.Simulator
{
    enum Elements
    {
        START,
        LANE
    }
}
