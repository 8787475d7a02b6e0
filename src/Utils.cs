using System.IO;
using System.Text;

public static class Utils 
{
	public static string ReadCustomString(this BinaryReader reader)
	{
		// The length prefix is an unsigned 32-bit little-endian count of the UTF-8 bytes that
		// follow.
		int byteCount = (int)reader.ReadUInt32();
		var bytes = reader.ReadBytes(byteCount);
		return Encoding.UTF8.GetString(bytes);
	}

	/// <summary>
	/// Copies the contents of one stream to another.
	/// </summary>
	public static void CopyToStream(Stream src, Stream dst, byte[] buffer, int numBytes)
	{
		while (numBytes > 0)
		{
			// Copies in chunks no larger than buffer, until numBytes bytes are written.
			int bytesToRead = System.Math.Min(buffer.Length, numBytes);
			int bytesRead = src.Read(buffer, 0, bytesToRead);
			// A source that ends early cannot supply the rest.
			if (bytesRead == 0) throw new EndOfStreamException();
			dst.Write(buffer, 0, bytesRead);
			numBytes -= bytesRead;
		}
	}
}
