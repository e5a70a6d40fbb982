using System;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Raised when the number of nozzles selected in one list changes.
    /// </summary>
    public class NozzleSelectionChangedEventArgs : EventArgs
    {
        public NozzleSelectionChangedEventArgs(NozzleSelectionType nozzleSelectionType, int oldCount, int newCount)
        {
            NozzleSelectionType = nozzleSelectionType;
            OldCount = oldCount;
            NewCount = newCount;
        }

        public NozzleSelectionType NozzleSelectionType { get; }

        public int OldCount { get; }

        public int NewCount { get; }
    }
}
