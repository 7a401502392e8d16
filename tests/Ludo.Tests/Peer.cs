using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Another player's phone at the online table: a small socket.io v4 client (Engine.IO's text
/// protocol over a WebSocket) that keeps every event it receives and waits for acks.
/// </summary>
public sealed class Peer : IDisposable
{
    readonly ClientWebSocket ws = new ClientWebSocket();
    readonly List<(string name, JToken data)> events = new List<(string, JToken)>();
    readonly Dictionary<int, TaskCompletionSource<JToken>> acks = new Dictionary<int, TaskCompletionSource<JToken>>();
    readonly TaskCompletionSource<bool> connected = new TaskCompletionSource<bool>();
    int lastAck;
    public readonly string Token;
    public string Room;
    public int Position;

    public Peer(string token)
    {
        Token = token;
        // Off the game's thread (and its SynchronizationContext), as the phone's own socket would be.
        Task.Run(() => ws.ConnectAsync(new Uri("ws://127.0.0.1:3013/socket.io/?EIO=4&transport=websocket"), CancellationToken.None)).Wait(5000);
        Task.Run(Receive);
        connected.Task.Wait(5000);
        Emit("join", new { token });
    }

    async Task Receive()
    {
        var buffer = new byte[1 << 16];
        while (ws.State == WebSocketState.Open)
        {
            var text = new StringBuilder();
            WebSocketReceiveResult result;
            do
            {
                try { result = await ws.ReceiveAsync(buffer, CancellationToken.None); }
                catch (Exception) { return; }
                text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
            } while (!result.EndOfMessage);
            var packet = text.ToString();
            if (packet.StartsWith("0")) Send("40");
            else if (packet == "2") Send("3");
            else if (packet.StartsWith("40")) connected.TrySetResult(true);
            else if (packet.StartsWith("42"))
            {
                var args = JArray.Parse(packet.Substring(2));
                lock (events) events.Add(((string)args[0], args.Count > 1 ? args[1] : null));
            }
            else if (packet.StartsWith("43"))
            {
                int start = packet.IndexOf('[');
                var id = int.Parse(packet.Substring(2, start - 2));
                TaskCompletionSource<JToken> ack;
                lock (acks) acks.Remove(id, out ack);
                ack?.TrySetResult(JArray.Parse(packet.Substring(start))[0]);
            }
        }
    }

    void Send(string packet)
    {
        lock (ws) Task.Run(() => ws.SendAsync(Encoding.UTF8.GetBytes(packet), WebSocketMessageType.Text, true, CancellationToken.None)).Wait(5000);
    }

    /// <summary>Emits an event and returns its ack.</summary>
    public JToken Emit(string name, object data)
    {
        var ack = new TaskCompletionSource<JToken>();
        int id;
        lock (acks) acks[id = ++lastAck] = ack;
        Send("42" + id + JsonConvert.SerializeObject(new[] { name, data }));
        return ack.Task.Wait(5000) ? ack.Task.Result : throw new TimeoutException("no ack for " + name);
    }

    /// <summary>Takes the first kept event of that name that matches (dropping the earlier ones of that name), or null.</summary>
    public JToken Take(string name, Func<JToken, bool> match = null)
    {
        lock (events)
        {
            var i = events.FindIndex(e => e.name == name && (match == null || match(e.data)));
            if (i < 0) return null;
            var data = events[i].data;
            events.RemoveAll(e => e.name == name && events.IndexOf(e) <= i);
            return data;
        }
    }

    /// <summary>Sits down at a public table and keeps its room and seat.</summary>
    public JToken JoinPublic(int players, int fee)
    {
        var reply = Emit("joinPublicTabel", new { token = Token, no_of_players = players.ToString(), room_fee = fee.ToString() });
        Room = (string)reply["table"]?["room"];
        Position = (int)reply["position"];
        return reply;
    }

    /// <summary>Rolls the given die on its turn; returns the ack.</summary>
    public JToken Roll(int dice) => Emit("dice_rolled", new { room = Room, dice_value = dice.ToString(), pending_dices = "" });

    public JToken Move(int token, int dice) =>
        Emit("move_made", new { room = Room, player_index = Position.ToString(), token_index = token.ToString(), dice_value = dice.ToString(), pending_dices = "[" + dice + "]" });

    /// <summary>Leaves its table and hangs up.</summary>
    public void Dispose()
    {
        if (ws.State != WebSocketState.Open) return;
        if (Room != null) Emit("leaveTable", new { token = Token, room = Room });
        ws.Abort();
        ws.Dispose();
    }
}
