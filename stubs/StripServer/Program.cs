// Stand-in for the app's strip server (the service behind DatabaseAccess).
// POST /upload            multipart/form-data or application/x-www-form-urlencoded form;
//                         the strip is the part that carries a filename (or the field "stripFile").
//                         Answers the new key as plain text.
// GET  /download?key=K    answers the stored strip text; an unknown key gets 404.
// Strips are kept in memory only. Usage: StripServer <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

static class StripServer
{
    class Strip
    {
        public byte[] data;
        public Dictionary<string, string> fields;
    }

    static readonly Dictionary<string, Strip> strips = new Dictionary<string, Strip>();
    static readonly Random random = new Random();
    const string KeyChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

    static int Main(string[] args)
    {
        int port;
        if (args.Length < 1 || !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: StripServer <port>");
            return 2;
        }
        string prefix = "http://127.0.0.1:" + port + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine("listening on " + prefix);

        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            try
            {
                Handle(ctx);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                try { Reply(ctx.Response, 500, "server error"); } catch { }
            }
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        HttpListenerRequest req = ctx.Request;
        string path = req.Url.AbsolutePath.TrimEnd('/');

        if (path == "/upload" && req.HttpMethod == "POST")
        {
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            Strip strip = ParseForm(req.ContentType ?? "", body);
            if (strip.data == null)
            {
                Reply(ctx.Response, 400, "no strip file in form");
                return;
            }
            string key = NewKey();
            strips[key] = strip;
            Console.WriteLine("stored " + key + " (" + strip.data.Length + " bytes)");
            Reply(ctx.Response, 200, key);
            return;
        }

        if (path == "/download" && req.HttpMethod == "GET")
        {
            string key = req.QueryString["key"];
            Strip strip;
            if (key == null || !strips.TryGetValue(key, out strip))
            {
                Reply(ctx.Response, 404, "strip not found");
                return;
            }
            Reply(ctx.Response, 200, strip.data);
            return;
        }

        Reply(ctx.Response, 404, "not found");
    }

    static string NewKey()
    {
        while (true)
        {
            char[] c = new char[8];
            for (int i = 0; i < c.Length; i++) c[i] = KeyChars[random.Next(KeyChars.Length)];
            string key = new string(c);
            if (!strips.ContainsKey(key)) return key;
        }
    }

    static Strip ParseForm(string contentType, byte[] body)
    {
        Strip strip = new Strip();
        strip.fields = new Dictionary<string, string>();

        if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
        {
            string boundary = HeaderParam(contentType, "boundary");
            if (boundary == null) return strip;
            byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");

            int pos = IndexOf(body, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                // "--" after a delimiter closes the form.
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                int next = IndexOf(body, delim, start);
                if (next < 0) break;
                // The part sits between the CRLF after the delimiter and the CRLF before the next one.
                if (start + 1 < body.Length && body[start] == '\r' && body[start + 1] == '\n') start += 2;
                int end = next;
                if (end >= 2 && body[end - 2] == '\r' && body[end - 1] == '\n') end -= 2;

                int h = IndexOf(body, headerEnd, start);
                if (h >= 0 && h <= end)
                {
                    string headers = Encoding.UTF8.GetString(body, start, h - start);
                    int dataStart = h + headerEnd.Length;
                    byte[] data = new byte[Math.Max(0, end - dataStart)];
                    Array.Copy(body, dataStart, data, 0, data.Length);

                    string name = null, filename = null;
                    foreach (string line in headers.Split(new[] { "\r\n" }, StringSplitOptions.None))
                    {
                        if (line.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase))
                        {
                            name = HeaderParam(line, "name");
                            filename = HeaderParam(line, "filename");
                        }
                    }
                    if (filename != null) strip.data = data;
                    else if (name != null) strip.fields[name] = Encoding.UTF8.GetString(data);
                }
                pos = next;
            }
        }
        else
        {
            // application/x-www-form-urlencoded
            foreach (string pair in Encoding.ASCII.GetString(body).Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string name = Unescape(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : Unescape(pair.Substring(eq + 1));
                strip.fields[name] = value;
            }
        }

        string text;
        if (strip.data == null && strip.fields.TryGetValue("stripFile", out text))
        {
            strip.data = Encoding.UTF8.GetBytes(text);
            strip.fields.Remove("stripFile");
        }
        return strip;
    }

    // Value of a "name=value" or name="value" parameter in a header line.
    static string HeaderParam(string header, string param)
    {
        foreach (string piece in header.Split(';'))
        {
            string p = piece.Trim();
            if (!p.StartsWith(param + "=", StringComparison.OrdinalIgnoreCase)) continue;
            string v = p.Substring(param.Length + 1).Trim();
            if (v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"') v = v.Substring(1, v.Length - 2);
            return v;
        }
        return null;
    }

    static string Unescape(string s)
    {
        return Uri.UnescapeDataString(s.Replace('+', ' '));
    }

    static int IndexOf(byte[] hay, byte[] needle, int from)
    {
        for (int i = from; i <= hay.Length - needle.Length; i++)
        {
            int j = 0;
            while (j < needle.Length && hay[i + j] == needle[j]) j++;
            if (j == needle.Length) return i;
        }
        return -1;
    }

    static void Reply(HttpListenerResponse res, int status, string text)
    {
        Reply(res, status, Encoding.UTF8.GetBytes(text));
    }

    static void Reply(HttpListenerResponse res, int status, byte[] data)
    {
        res.StatusCode = status;
        res.ContentType = "text/plain; charset=utf-8";
        res.ContentLength64 = data.Length;
        res.OutputStream.Write(data, 0, data.Length);
        res.OutputStream.Close();
    }
}
