/*
 * Carries an exception to ExceptionEvent handlers through its public field e.
 */
using System;

namespace SyreDor.Class
{
	public class ExceptionEventArgs : EventArgs
	{
		public ExceptionEventArgs(Exception e)
		{
            this.e = e;
		}
        public Exception e;
    }
}
