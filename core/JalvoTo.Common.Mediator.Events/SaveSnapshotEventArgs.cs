using System;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Asks for a snapshot of the current calculation to be saved.
    /// </summary>
    public class SaveSnapshotEventArgs : EventArgs
    {
    }
}
