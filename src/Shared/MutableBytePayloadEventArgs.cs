/*
 * Event arguments with a byte payload and a handled flag that start empty; the payload stays null
 * until a handler assigns it through Payload.
 */
using System;

namespace JalvoTo.Shared
{
    internal sealed class MutableBytePayloadEventArgs : EventArgs
    {
        internal byte[] PayloadData;
        internal bool IsHandled = false;

        public MutableBytePayloadEventArgs()
        {
        }

        public byte[] Payload
        {
            get { return PayloadData; }
            set { PayloadData = value; }
        }

        public bool Handled
        {
            get { return IsHandled; }
            set { IsHandled = value; }
        }
    }
}
