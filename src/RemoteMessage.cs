/// <summary>
/// Message type, the first byte of every packet PacketWriter writes. Invalid marks a writer with no
/// message begun.
/// </summary>
public enum RemoteMessage : byte
{
    Invalid = 0,
    WebCamStream = 1
}
