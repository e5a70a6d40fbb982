/*
 * Event arguments that carry a byte array and a handled flag; the payload is set at construction,
 * and handlers can read or replace both through the public properties.
 */
using System;

namespace JalvoTo.Shared
{
    internal sealed class BytePayloadEventArgs : EventArgs
    {
        internal byte[] PayloadData;
        internal bool IsHandled = false;

        internal BytePayloadEventArgs(byte[] payload)
        {
            PayloadData = payload;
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
