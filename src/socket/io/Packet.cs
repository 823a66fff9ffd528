namespace socket.io
{
    /// <summary>
    /// One engine.io packet and, for MESSAGE packets, the socket.io packet inside it. An id of -1
    /// means the packet carries none.
    /// </summary>
    public class Packet
    {
        public EnginePacketTypes enginePktType;
        public SocketPacketTypes socketPktType;
        public string nsp;
        public int id = -1;
        public string body;

        public Packet() { }

        public Packet(EnginePacketTypes enginePktType, SocketPacketTypes socketPktType = SocketPacketTypes.CONNECT, string body = null)
        {
            this.enginePktType = enginePktType;
            this.socketPktType = socketPktType;
            this.body = body;
        }

        public bool IsMessage { get { return enginePktType == EnginePacketTypes.MESSAGE; } }
        public bool HasNamespace { get { return !string.IsNullOrEmpty(nsp) && nsp != "/"; } }
        public bool HasId { get { return id >= 0; } }
        public bool HasBody { get { return !string.IsNullOrEmpty(body); } }
    }
}
