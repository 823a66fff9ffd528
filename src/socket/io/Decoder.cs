/*
 * Parses socket.io text frames into Packet fields: a leading engine type digit, then for messages
 * a socket type digit, an optional namespace, an optional numeric id and the remaining body.
 */
namespace socket.io
{
    using System;
    public static class Decoder
    {
        public static Packet Decode(this string data)
        {
            try
            {
                Packet packet = new Packet();
                // Converts the digit to the enum by character offset; an empty string throws here,
                // and the catch rethrows it.
                packet.enginePktType = (EnginePacketTypes)(data[0] - '0');

                if (data.Length == 1)
                    return packet; // no socket type

                if (packet.enginePktType != EnginePacketTypes.MESSAGE)
                {
                    // Packets that are not messages keep everything after the first digit as their
                    // body.
                    packet.body = data.Substring(1);
                    return packet;
                }

                packet.socketPktType = (SocketPacketTypes)(data[1] - '0');
                if (data.Length == 2)
                    return packet;


                // Tracing "42/chat,7[...]" with a MESSAGE engine digit gives nsp "/chat", then the
                // comma is skipped, then id 7 and body "[...]".
                int readPos = 2;
                if (data[readPos] == '/') // read namespace
                    packet.nsp = ReadChunk(ref data, ref readPos);
                if (readPos == data.Length)
                    return packet;

                if (data[readPos] == ',') // skip to packet id
                    readPos++;
                if (readPos == data.Length)
                    return packet;

                if (data[readPos] != '[') // read packet id
                    Int32.TryParse(ReadChunk(ref data, ref readPos), out packet.id);

                packet.body = data.Substring(readPos); // read body
                return packet;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private static string ReadChunk(ref string data, ref int readPos)
        {
            // Returns the text from readPos up to the first comma, the first bracket or the end,
            // and leaves readPos on that delimiter rather than past it.
            int endPos = readPos;
            for (; endPos < data.Length; endPos++)
                if (data[endPos] == ',' || data[endPos] == '[')
                    break;

            int chunkIndex = readPos;
            int chunkLength = endPos - readPos;
            readPos = endPos; // update read position

            return data.Substring(chunkIndex, chunkLength);
        }
    }
}
