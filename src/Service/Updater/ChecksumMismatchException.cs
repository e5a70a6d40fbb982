using System;

namespace JalvoTo.Service.Updater
{
    /// <summary>
    /// The downloaded installer's hash differs from the Checksum in the update manifest.
    /// </summary>
    public class ChecksumMismatchException : Exception
    {
        public ChecksumMismatchException(string message) : base(message)
        {
        }
    }
}
