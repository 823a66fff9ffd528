namespace socket.io
{
    /// <summary>socket.io packet types, the digit after an engine.io MESSAGE.</summary>
    public enum SocketPacketTypes
    {
        CONNECT = 0,
        DISCONNECT = 1,
        EVENT = 2,
        ACK = 3,
        ERROR = 4,
        BINARY_EVENT = 5,
        BINARY_ACK = 6,
    }
}
