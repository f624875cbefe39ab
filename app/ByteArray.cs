/*
 * Collects bytes one at a time in a memory stream and returns them together as one array.
 */
using System;
using System.IO;

[Serializable]
public class ByteArray {
	private MemoryStream stream;
	
	private BinaryWriter writer;
	
	public ByteArray() {
		this.stream = new MemoryStream();
		this.writer = new BinaryWriter(stream);
	}
	
	public virtual void writeByte(byte value) {
		this.writer.Write(value);
	}
	
	public virtual byte[] GetAllBytes() {
		byte[] _buffer = new byte[(int)this.stream.Length];
		// Reading leaves the position at the end again, so later writes still append.
		this.stream.Position = 0L;
		this.stream.Read(_buffer, 0, _buffer.Length);
		return _buffer;
	}
}
