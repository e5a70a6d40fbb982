using System;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Raised once, after the main window is shown.
    /// </summary>
    public class JalvoToStartupEventArgs : EventArgs
    {
    }
}
