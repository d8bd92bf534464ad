/*
 * Event data carrying one exception, which is stored at construction and returned unchanged by the
 * read-only Exception property.
 */
namespace Dorrevia.MiniScada.WinUI
{
    using System;

    public class AppExceptionEventArgs : EventArgs
    {
        private readonly Exception _exception;

        public AppExceptionEventArgs(Exception e)
        {
            _exception = e;
        }

        public Exception Exception
        {
            get
            {
                return _exception;
            }
        }
    }
}
