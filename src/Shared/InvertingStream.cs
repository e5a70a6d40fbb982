/*
 * Wraps another stream and flips every bit of each byte as it is read or written, passing all
 * other members straight to the inner stream. Seeking and length work unchanged because inverting
 * a byte keeps the byte count.
 */
using System.IO;
using System.Security.Cryptography;

namespace JalvoTo.Shared {
	internal sealed class InvertingStream : Stream {
		private Stream _inner;
		internal InvertingStream(Stream inner) {
			this._inner = inner;
		}
		public override bool CanRead {
			get {
				return _inner.CanRead;
			}
		}
		public override bool CanSeek {
			get {
				return _inner.CanSeek;
			}
		}
		public override bool CanWrite {
			get {
				return _inner.CanWrite;
			}
		}
		public override void Flush() {
			_inner.Flush();
		}
		public override long Length {
			get {
				return _inner.Length;
			}
		}
		public override long Position {
			get {
				return _inner.Position;
			}
			set {
				_inner.Position = value;
			}
		}
		/// <summary>
		/// Inverts only the bytes actually read, in place, inside the caller's buffer.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count) {
			int read = _inner.Read(buffer, offset, count);
			for (int i = 0; i < read; i++) {
				buffer[offset+i] = (byte)~buffer[offset+i];
			}
			return read;
		}
		public override long Seek(long offset, SeekOrigin origin) {
			return _inner.Seek(offset, origin);
		}
		public override void SetLength(long value) {
			_inner.SetLength(value);
		}
		/// <summary>
		/// Writes an inverted copy, so the caller's buffer is left unchanged.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count) {
			var inverted = new byte[count];
			for (int i = 0; i < count; i++) {
				inverted[i] = (byte)~buffer[offset+i];
			}
			_inner.Write(inverted, 0, count);
		}
	}
}
