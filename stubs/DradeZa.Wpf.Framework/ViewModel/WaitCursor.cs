// Stand-in for the maker's WaitCursor (not to be had): shows the wait cursor until disposed.
using System;
using System.Windows.Input;

namespace DradeZa.Wpf.Framework.ViewModel
{
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor m_Previous;

        public WaitCursor()
        {
            m_Previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = m_Previous;
        }
    }
}
