// Stand-in for the DRC runtime's Chrono (DradeZa.Drc): a stopwatch; End returns the milliseconds since Start.
using System.Diagnostics;

namespace DradeZa.Drc
{
    public class Chrono
    {
        private readonly Stopwatch m_Watch = new Stopwatch();

        public void Start()
        {
            m_Watch.Restart();
        }

        public long End()
        {
            m_Watch.Stop();
            return m_Watch.ElapsedMilliseconds;
        }
    }
}
