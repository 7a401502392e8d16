// Stand-in for Unity's WWW (a yield instruction that waits for its request, built on
// UnityWebRequest as in Unity) and WWWForm (form-urlencoded, or multipart once binary data is
// added).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Wraps one UnityWebRequest, sent as the WWW is made, so waiting, error, text and bytes all
    /// read that request.
    /// </summary>
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(UnityWebRequest.Get(url)) { }
        public WWW(string url, WWWForm form) : this(UnityWebRequest.Post(url, form)) { }
        WWW(UnityWebRequest request)
        {
            this.request = request;
            request.SendWebRequest();
        }

        public override bool keepWaiting => !request.isDone;
        public bool isDone => request.isDone;
        /// <summary>Null on success; "404 Not Found" for an HTTP error, as in Unity.</summary>
        public string error => !isDone || request.result == UnityWebRequest.Result.Success ? null : request.error.Replace("HTTP/1.1 ", "");
        public string text => isDone ? request.downloadHandler.text : "";
        public byte[] bytes => (isDone ? request.downloadHandler.data : null) ?? new byte[0];

        public void Dispose() => request.Dispose();

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }
    }

    public class WWWForm
    {
        readonly List<(string name, string value, byte[] data, string fileName, string type)> fields = new List<(string, string, byte[], string, string)>();
        readonly string boundary = Encoding.ASCII.GetString(UnityWebRequest.GenerateBoundary());
        bool multipart;

        public void AddField(string fieldName, string value) => fields.Add((fieldName, value, Encoding.UTF8.GetBytes(value), null, "text/plain; charset=\"utf-8\""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            fields.Add((fieldName, null, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.name) + "=" + WebUtility.UrlEncode(f.value))));
                var body = new MemoryStream();
                foreach (var f in fields)
                {
                    body.Write(Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Type: " + f.type + "\r\nContent-disposition: form-data; name=\"" + f.name + "\""
                        + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\n\r\n"));
                    body.Write(f.data);
                    body.Write(Encoding.UTF8.GetBytes("\r\n"));
                }
                body.Write(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
                return body.ToArray();
            }
        }
    }
}
