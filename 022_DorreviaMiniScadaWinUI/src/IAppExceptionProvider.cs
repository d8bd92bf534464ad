/*
 * Lets handlers subscribe to unhandled application exceptions.
 */
using System;

namespace Dorrevia.MiniScada.WinUI
{
    public interface IAppExceptionProvider
    {
        event EventHandler<AppExceptionEventArgs> ExceptionRaised;
    }
}
