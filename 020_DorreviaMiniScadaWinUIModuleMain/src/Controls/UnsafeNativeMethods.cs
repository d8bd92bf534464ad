using System;
using System.Runtime.InteropServices;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Controls
{
    /// <summary>
    /// The window style calls of user32 that the dialogs use.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        internal const int GWL_STYLE = -16;

        [Flags]
        internal enum WindowStyles
        {
            WS_MAXIMIZEBOX = 0x00010000,
            WS_MINIMIZEBOX = 0x00020000
        }

        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Returns the previous value, or 0 on failure.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
