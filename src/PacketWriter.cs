using System.Text;
using System.IO;

// Helper class for writing in packets. Every message between the client and server
// starts with a 1-byte message type and 4-byte size field. This class makes sure those
// are written correctly during the message exchange.
public class PacketWriter
{
    // Buffer for assembling the packet. Because the message size is only written at the end
    // of the message, we first have to put the message into a buffer.
    BinaryWriter writer;
    MemoryStream packet;
    RemoteMessage message;
    /// <summary>
    /// Scratch space used when copying the finished packet into the stream.
    /// </summary>
    byte[] buffer = new byte[1024 * 128]; // 128KB

    public PacketWriter()
    {
        packet = new MemoryStream();
        writer = new BinaryWriter(packet);
        message = RemoteMessage.Invalid;
    }

    /// <summary>
    /// Empties the packet, so anything written since the last EndMessage is discarded.
    /// </summary>
    public void BeginMessage(RemoteMessage message)
    {
        this.message = message;
        packet.Position = 0;
        packet.SetLength(0);
    }
    public void EndMessage(Stream stream)
    {
        // Get the packet size
        uint size = (uint)packet.Length;

        // message type
        stream.WriteByte((byte)message);

        // size of packet
        stream.WriteByte((byte)((size) & 0xFF));
        // The size is little-endian and excludes the 5-byte header; 300 is sent as 2C 01 00 00.
        stream.WriteByte((byte)((size >> 8) & 0xFF));
        stream.WriteByte((byte)((size >> 16) & 0xFF));
        stream.WriteByte((byte)((size >> 24) & 0xFF));

        // Copy the stuff into the stream
        packet.Position = 0;
        Utils.CopyToStream(packet, stream, buffer, (int)packet.Length);

        // Marks the writer as idle until the next BeginMessage.
        this.message = RemoteMessage.Invalid;
    }


    public void Write(bool value)
    {
        writer.Write(value);
    }

    public void Write(int value)
    {
        writer.Write(value);
    }

    public void Write(uint value)
    {
        writer.Write(value);
    }

    public void Write(long value)
    {
        writer.Write(value);
    }

    public void Write(ulong value)
    {
        writer.Write(value);
    }

    public void Write(float value)
    {
        writer.Write(value);
    }

    public void Write(double value)
    {
        writer.Write(value);
    }

    public void Write(byte[] value)
    {
        // Raw bytes with no length prefix; the reader must already know the count.
        writer.Write(value);
    }

    public void Write(string value)
    {
        // The prefix is the UTF-8 byte count, as Utils.ReadCustomString reads it.
        writer.Write((uint)Encoding.UTF8.GetByteCount(value));
        writer.Write(Encoding.UTF8.GetBytes(value));
    }
}
