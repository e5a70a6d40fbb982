using System;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Raised after a file has been written.
    /// </summary>
    public class SaveFileEventArgs : EventArgs
    {
    }
}
