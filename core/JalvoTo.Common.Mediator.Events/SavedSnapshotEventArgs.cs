using System;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Raised once a snapshot has been written, with the file it went to.
    /// </summary>
    public class SavedSnapshotEventArgs : EventArgs
    {
        public SavedSnapshotEventArgs(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; }
    }
}
