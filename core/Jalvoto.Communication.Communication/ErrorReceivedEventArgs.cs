using System;

namespace Jalvoto.Communication.Communication
{
    /// <summary>
    /// Carries what went wrong while validating or reading the weather station.
    /// </summary>
    public class ErrorReceivedEventArgs : EventArgs
    {
        public ErrorReceivedEventArgs(Exception underlyingException)
        {
            UnderlyingException = underlyingException;
        }

        public Exception UnderlyingException { get; }
    }
}
