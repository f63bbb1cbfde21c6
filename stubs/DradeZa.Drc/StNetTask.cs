// Stand-in for the DRC runtime's StNetTask (DradeZa.Drc): the callback of DrcApp tasks, timers and messages.
namespace DradeZa.Drc
{
    public delegate void StNetTask(long cmd, long param, object data, object sender);
}
