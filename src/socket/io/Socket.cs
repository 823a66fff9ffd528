namespace socket.io
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.Json;
    using UnityEngine;

    /// <summary>
    /// A socket.io client over engine.io v4 HTTP long-polling, made with the engine's WWW and driven by
    /// coroutines on a hidden GameObject kept across scene loads. Handlers run on the main thread.
    /// </summary>
    public class Socket
    {
        const char RecordSeparator = '\x1e';

        string pollUrl;
        bool connected;
        readonly List<Action> connectHandlers = new List<Action>();
        readonly Dictionary<string, List<Action<string>>> handlers = new Dictionary<string, List<Action<string>>>();
        readonly List<string> outbox = new List<string>();

        public bool IsConnected { get { return connected; } }

        public static Socket Connect(string url)
        {
            Socket socket = new Socket();
            GameObject driver = new GameObject("socket.io");
            UnityEngine.Object.DontDestroyOnLoad(driver);
            SocketDriver runner = driver.AddComponent<SocketDriver>();
            runner.StartCoroutine(socket.Open(runner, url));
            return socket;
        }

        public void On(string name, Action callback)
        {
            if (name == "connect")
                connectHandlers.Add(callback);
        }

        public void On(string name, Action<string> callback)
        {
            if (!handlers.ContainsKey(name))
                handlers[name] = new List<Action<string>>();
            handlers[name].Add(callback);
        }

        public void Emit(string name, string data)
        {
            string body = "[" + JsonSerializer.Serialize(name) + "," + JsonSerializer.Serialize(data) + "]";
            outbox.Add(new Packet(EnginePacketTypes.MESSAGE, SocketPacketTypes.EVENT, body).Encode());
        }

        /// <summary>Handshake (retried each second until the server answers), namespace connect, then the poll and send loops.</summary>
        IEnumerator Open(MonoBehaviour runner, string url)
        {
            string handshakeUrl = url + "socket.io/?EIO=4&transport=polling";
            while (true)
            {
                WWW handshake = new WWW(handshakeUrl);
                yield return handshake;
                if (handshake.error == null && handshake.text.Length > 1 && handshake.text.Decode().enginePktType == EnginePacketTypes.OPEN)
                {
                    string sid = JsonDocument.Parse(handshake.text.Decode().body).RootElement.GetProperty("sid").GetString();
                    pollUrl = handshakeUrl + "&sid=" + sid;
                    break;
                }
                yield return new WaitForSeconds(1f);
            }

            outbox.Add(new Packet(EnginePacketTypes.MESSAGE, SocketPacketTypes.CONNECT).Encode());
            runner.StartCoroutine(SendLoop());
            yield return runner.StartCoroutine(PollLoop());
        }

        IEnumerator SendLoop()
        {
            // engine.io refuses a second POST while one is open, so packets wait and go together.
            while (pollUrl != null)
            {
                if (outbox.Count == 0)
                {
                    yield return null;
                    continue;
                }
                string payload = string.Join(RecordSeparator.ToString(), outbox);
                outbox.Clear();
                WWW post = new WWW(pollUrl, Encoding.UTF8.GetBytes(payload));
                yield return post;
            }
        }

        IEnumerator PollLoop()
        {
            while (true)
            {
                WWW poll = new WWW(pollUrl);
                yield return poll;
                if (poll.error != null)
                    break;
                foreach (string data in poll.text.Split(RecordSeparator))
                {
                    if (data.Length > 0)
                        Handle(data.Decode());
                }
                if (pollUrl == null)
                    break;
            }
            connected = false;
            pollUrl = null;
        }

        void Handle(Packet packet)
        {
            switch (packet.enginePktType)
            {
                case EnginePacketTypes.PING:
                    outbox.Add(new Packet(EnginePacketTypes.PONG).Encode());
                    return;
                case EnginePacketTypes.CLOSE:
                    pollUrl = null;
                    return;
                case EnginePacketTypes.MESSAGE:
                    break;
                default:
                    return;
            }

            if (packet.socketPktType == SocketPacketTypes.CONNECT)
            {
                connected = true;
                foreach (Action callback in connectHandlers)
                    callback();
            }
            else if (packet.socketPktType == SocketPacketTypes.DISCONNECT)
            {
                pollUrl = null;
            }
            else if (packet.socketPktType == SocketPacketTypes.EVENT && packet.HasBody)
            {
                JsonElement args = JsonDocument.Parse(packet.body).RootElement;
                string name = args[0].GetString();
                string arg = args.GetArrayLength() < 2 ? string.Empty
                    : args[1].ValueKind == JsonValueKind.String ? args[1].GetString() : args[1].GetRawText();
                if (!handlers.ContainsKey(name))
                    return;
                foreach (Action<string> callback in handlers[name].ToArray())
                {
                    try { callback(arg); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }

    /// <summary>The hidden object whose coroutines run a socket.</summary>
    public class SocketDriver : MonoBehaviour
    {
    }
}
