/*
 * Serialises a Packet into the same text layout that Decoder reads.
 */
namespace socket.io
{
    using System;
    using System.Text;
    public static class Encoder
    {
        public static string Encode(this Packet pkt)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append((int)pkt.enginePktType);

                // Packets that are not messages are written as just the engine digit, and any body
                // is dropped.
                if (!pkt.IsMessage)
                    return sb.ToString(); // engine noop / ping / pong, no body & socket type

                sb.Append((int)pkt.socketPktType);
                if (pkt.HasNamespace)
                {
                    sb.Append(pkt.nsp);
                    // The comma is written only when an id or body follows the namespace; without
                    // a namespace, id digits come straight after the socket digit, and Decoder
                    // reads them up to '[' as the id.
                    if (pkt.HasId || pkt.HasBody)
                        sb.Append(',');
                }

                if (pkt.HasId)
                    sb.Append(pkt.id);

                if (pkt.HasBody)
                    sb.Append(pkt.body);

                return sb.ToString();
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
