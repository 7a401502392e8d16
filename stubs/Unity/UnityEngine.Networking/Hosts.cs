// Stand-in for the phone's hosts file, used by every HTTP call and the socket: the environment
// variable LUDO_HOSTS (e.g. `media.example=127.0.0.1:3011,203.0.113.10=127.0.0.1`) sends a host
// named in a URL to another host, and to another port if one is given. A key may also name a
// port (`203.0.113.10:3013=127.0.0.1:4013`), which wins over a key without one. A redirected
// https/wss URL becomes http/ws: the servers behind the redirect are the plain stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    internal static class Hosts
    {
        internal static string Map(string url)
        {
            var setting = Environment.GetEnvironmentVariable("LUDO_HOSTS");
            if (string.IsNullOrEmpty(setting) || !Uri.TryCreate(url, UriKind.Absolute, out var uri)) return url;
            var entries = new Dictionary<string, string>();
            foreach (var kv in setting.Split(',').Select(e => e.Split('=', 2)).Where(kv => kv.Length == 2))
                entries[kv[0].Trim().ToLowerInvariant()] = kv[1].Trim();
            var host = uri.Host.ToLowerInvariant();
            if (!entries.TryGetValue(host + ":" + uri.Port, out var target) && !entries.TryGetValue(host, out target)) return url;

            var to = new UriBuilder(uri);
            if (to.Scheme == "https") to.Scheme = "http";
            if (to.Scheme == "wss") to.Scheme = "ws";
            var colon = target.LastIndexOf(':');
            to.Host = colon < 0 ? target : target.Substring(0, colon);
            to.Port = colon < 0 ? uri.Port : int.Parse(target.Substring(colon + 1));
            return to.Uri.AbsoluteUri;
        }
    }
}
