// Cloud-storage stand-in (not Google Cloud Storage): a small HTTP server on 127.0.0.1 that keeps objects
// in a folder and answers the requests that Google.Cloud.Storage.V1 makes when its BaseUri points here:
// a resumable upload (POST names the object, PUT sends its bytes) and a media download.
// Usage: StorageStandIn <port> <folder>
using System.IO.Compression;
using System.Net;
using System.Text.Json;

var prefix = $"http://127.0.0.1:{args[0]}/";
var root = Path.GetFullPath(args[1]);
var sessions = new Dictionary<string, (string Bucket, string Name, MemoryStream Data)>();
var listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine("Cloud-storage stand-in listening on " + prefix + ", objects in " + root);

while (true)
{
    var context = listener.GetContext();
    var request = context.Request;
    var response = context.Response;
    Console.WriteLine(request.HttpMethod + " " + request.Url);
    try
    {
        var path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (request.HttpMethod == "POST" && path is ["upload", "storage", "v1", "b", var bucket, "o"])
        {
            Stream body = request.InputStream;
            if (request.Headers["Content-Encoding"] == "gzip") body = new GZipStream(body, CompressionMode.Decompress);
            var name = JsonDocument.Parse(body).RootElement.GetProperty("name").GetString();
            var id = Guid.NewGuid().ToString("N");
            lock (sessions) sessions[id] = (bucket, name, new MemoryStream());
            response.Headers["Location"] = $"{prefix}upload/storage/v1/b/{bucket}/o?uploadType=resumable&upload_id={id}";
            Reply(response, 200, "{}");
        }
        else if (request.HttpMethod == "PUT" && request.QueryString["upload_id"] is string id && sessions.TryGetValue(id, out var session))
        {
            // Each PUT's bytes are appended as they arrive; unlike Cloud Storage, this stub never
            // checks the Content-Range start against the bytes already held.
            request.InputStream.CopyTo(session.Data);
            // Content-Range: bytes first-last/total, or bytes */total; total is '*' until the last chunk
            var total = request.Headers["Content-Range"]?.Split('/').Last();
            if (total == "*")
            {
                response.Headers["Range"] = $"bytes=0-{session.Data.Length - 1}";
                Reply(response, 308, "");
                continue;
            }
            var file = ObjectPath(session.Bucket, session.Name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, session.Data.ToArray());
            lock (sessions) sessions.Remove(id);
            // The reported contentType is always application/octet-stream, whatever type the
            // upload named, unlike Cloud Storage.
            Reply(response, 200, JsonSerializer.Serialize(new
            {
                kind = "storage#object", id = session.Bucket + "/" + session.Name, bucket = session.Bucket, name = session.Name,
                size = session.Data.Length.ToString(), contentType = "application/octet-stream",
                crc32c = Crc32c(session.Data.ToArray()), md5Hash = Convert.ToBase64String(System.Security.Cryptography.MD5.HashData(session.Data.ToArray()))
            }));
        }
        else if (request.HttpMethod == "GET" && path is ["storage", "v1", "b", var b, "o", var encoded] && request.QueryString["alt"] == "media"
            && File.Exists(ObjectPath(b, Uri.UnescapeDataString(encoded))))
        {
            var data = File.ReadAllBytes(ObjectPath(b, Uri.UnescapeDataString(encoded)));
            response.StatusCode = 200;
            response.ContentType = "application/octet-stream";
            response.OutputStream.Write(data);
            response.Close();
        }
        else
        {
            // Any other request, such as an object metadata GET without alt=media, gets 404 here,
            // though Cloud Storage would answer it.
            Reply(response, 404, "{\"error\":{\"code\":404,\"message\":\"No such object or request.\"}}");
        }
    }
    catch (Exception e)
    {
        Console.WriteLine(e);
        Reply(response, 400, JsonSerializer.Serialize(new { error = new { code = 400, message = e.Message } }));
    }
}

string ObjectPath(string bucket, string name) => Path.Combine(root, bucket, name);

// the object's CRC32C (Castagnoli), big-endian and base64 as the client checks it after an upload
static string Crc32c(byte[] data)
{
    uint crc = 0xFFFFFFFF;
    foreach (byte b in data)
    {
        crc ^= b;
        for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? crc >> 1 ^ 0x82F63B78 : crc >> 1;
    }
    crc = ~crc;
    return Convert.ToBase64String(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
}

static void Reply(HttpListenerResponse response, int status, string json)
{
    response.StatusCode = status;
    response.ContentType = "application/json";
    var bytes = System.Text.Encoding.UTF8.GetBytes(json);
    response.OutputStream.Write(bytes);
    response.Close();
}
