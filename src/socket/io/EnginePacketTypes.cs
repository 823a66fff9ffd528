namespace socket.io
{
    /// <summary>engine.io packet types, written as the first digit of a packet.</summary>
    public enum EnginePacketTypes
    {
        OPEN = 0,
        CLOSE = 1,
        PING = 2,
        PONG = 3,
        MESSAGE = 4,
        UPGRADE = 5,
        NOOP = 6,
    }
}
