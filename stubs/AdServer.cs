// Stand-in for the game's own ad server: a plain server on loopback that reads one request (a
// ClientRequest in JSON) per connection and answers a ServerResponse whose data it takes from a JSON
// file, keyed by the request's command; a command the file has no entry for gets a failure with no
// data, which is how a reply without a config looks to the scripts. It answers both framings the
// clients use: bare JSON read until the server closes, or JSON after its length in four bytes,
// answered by a four-byte length and the reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class AdServer : IDisposable
{
    public const int DefaultPort = 5017;
    readonly Dictionary<string, string> replies = new Dictionary<string, string>();
    readonly TcpListener listener;
    readonly Thread thread;

    /// <summary>Serves the file's entries on 127.0.0.1: {"COMMAND": data, ...}; a data that is not a string is sent as its JSON.</summary>
    public AdServer(string dataFile, int port = DefaultPort)
    {
        foreach (KeyValuePair<string, JToken> e in JObject.Parse(File.ReadAllText(dataFile)))
            replies[e.Key] = e.Value.Type == JTokenType.String ? (string)e.Value : e.Value.ToString(Formatting.None);
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        thread = new Thread(Serve) { IsBackground = true };
        thread.Start();
    }

    void Serve()
    {
        while (true)
        {
            Socket client;
            try { client = listener.AcceptSocket(); }
            catch (Exception) { return; }
            using (client)
            {
                try { Answer(client); }
                catch (Exception e) { Console.WriteLine("ad server: " + e.Message); }
            }
        }
    }

    void Answer(Socket client)
    {
        // A length below 16 MB ends in a zero byte; JSON text has none.
        byte[] head = new byte[4];
        if (!ReadExactly(client, head)) throw new IOException("request ended early");
        bool framed = head[3] == 0;
        byte[] request = ReadJsonObject(client, framed ? new byte[0] : head);
        string command = (string)JObject.Parse(Encoding.UTF8.GetString(request))["c"];
        string data;
        JObject response = replies.TryGetValue(command ?? string.Empty, out data)
            ? new JObject { ["s"] = true, ["m"] = "OK", ["d"] = data }
            : new JObject { ["s"] = false };
        byte[] body = Encoding.UTF8.GetBytes(response.ToString(Formatting.None));
        if (framed) client.Send(BitConverter.GetBytes(body.Length));
        client.Send(body);
        client.Shutdown(SocketShutdown.Both);
    }

    /// <summary>Reads, after the bytes already read, up to the brace that closes the first JSON object, skipping braces inside strings.</summary>
    static byte[] ReadJsonObject(Socket client, byte[] start)
    {
        MemoryStream text = new MemoryStream();
        byte[] one = new byte[1];
        int depth = 0;
        bool inString = false, escaped = false, started = false;
        for (int next = 0; !started || depth > 0; next++)
        {
            if (next < start.Length) one[0] = start[next];
            else if (client.Receive(one) == 0) throw new IOException("request ended early");
            text.WriteByte(one[0]);
            char c = (char)one[0];
            if (inString)
            {
                if (escaped) escaped = false;
                else if (c == '\\') escaped = true;
                else if (c == '"') inString = false;
            }
            else if (c == '"') inString = true;
            else if (c == '{') { depth++; started = true; }
            else if (c == '}') depth--;
        }
        return text.ToArray();
    }

    static bool ReadExactly(Socket client, byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = client.Receive(buffer, read, buffer.Length - read, SocketFlags.None);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    public void Dispose() { listener.Stop(); }
}
