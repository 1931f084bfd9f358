// A stand-in for the NORVAVAN camera's HTTP API, not the camera: it stores what is PUT or POSTed under the
// request's path and query and answers it to GET, so that NORVAVANNetSDK can be run and tested without the device.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace NORVAVAN.Camera {
   public sealed class NORVAVANCamera {
      // Request path and query, as the SDK sends it, to the bytes answered there.
      public readonly ConcurrentDictionary<string, byte[]> State = new ConcurrentDictionary<string, byte[]>();

      private readonly HttpListener listener = new HttpListener();
      private readonly string authorization;
      private int fileCount = 0;

      public NORVAVANCamera(int port, string username, string password) {
         listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
         authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
      }

      public static void Main(string[] args) {
         NORVAVANCamera camera = new NORVAVANCamera(int.Parse(args[0]), args[1], args[2]);
         using (JsonDocument device = JsonDocument.Parse(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "device.json")))) {
            foreach (JsonProperty property in device.RootElement.EnumerateObject()) {
               camera.State[property.Name] = Encoding.UTF8.GetBytes(property.Value.GetRawText());
            }
         }
         camera.Start();
         Console.WriteLine("NORVAVAN camera stand-in listening on http://127.0.0.1:" + args[0] + "/");
         Thread.Sleep(Timeout.Infinite);
      }

      public void Start() {
         listener.Start();
         new Thread(Serve) { IsBackground = true }.Start();
      }

      public void Stop() {
         listener.Close();
      }

      private void Serve() {
         while (true) {
            HttpListenerContext context;
            try {
               context = listener.GetContext();
            } catch (Exception) {
               return;
            }
            using (HttpListenerResponse response = context.Response) {
               byte[] answer;
               response.StatusCode = Answer(context.Request, out answer);
               if (answer != null) {
                  response.OutputStream.Write(answer, 0, answer.Length);
               }
            }
         }
      }

      private int Answer(HttpListenerRequest request, out byte[] answer) {
         answer = null;
         if (request.Headers["Authorization"] != authorization) {
            return 401;
         }
         string path = request.RawUrl;
         MemoryStream body = new MemoryStream();
         request.InputStream.CopyTo(body);
         switch (request.HttpMethod) {
            case "GET":
               if (path == "/isp/snapshot" || path == "/osd/snapshot") {
                  answer = StoreFile(Snapshot());
                  return 200;
               }
               return State.TryGetValue(path, out answer) ? 200 : 404;
            case "PUT":
               State[path] = body.ToArray();
               return 200;
            case "POST":
               if (path == "/file/cache") {
                  answer = StoreFile(body.ToArray());
               } else if (path == "/sensor/command") {
                  using (JsonDocument command = JsonDocument.Parse(body.ToArray())) {
                     answer = Encoding.UTF8.GetBytes("{\"status\":\"ok\",\"data\":" + command.RootElement.GetProperty("data").GetRawText() + "}");
                  }
               } else if (path == "/admin/seal" || path == "/admin/unseal") {
                  State["/admin/sealed"] = Encoding.UTF8.GetBytes(path == "/admin/seal" ? "true" : "false");
               } else {
                  State[path] = body.ToArray();
               }
               return 200;
            case "DELETE":
               foreach (string key in State.Keys.Where(key => key == path || key.StartsWith(path + "/") || key.StartsWith(path + "?"))) {
                  State.TryRemove(key, out _);
               }
               return 200;
         }
         return 405;
      }

      // Stores the bytes as a new file of the file cache and answers its path.
      private byte[] StoreFile(byte[] content) {
         string path = "/file/cache/" + Interlocked.Increment(ref fileCount);
         State[path] = content;
         return Encoding.UTF8.GetBytes("{\"path\":\"" + path + "\"}");
      }

      // A YUV420P frame of the stored sensor dimension: Y rising by one per pixel, U and V all 128.
      private byte[] Snapshot() {
         using (JsonDocument dimension = JsonDocument.Parse(State["/sensor/dimension"])) {
            int pixels = dimension.RootElement.GetProperty("w").GetInt32() * dimension.RootElement.GetProperty("h").GetInt32();
            byte[] frame = Enumerable.Repeat((byte)128, pixels + pixels / 2).ToArray();
            for (int i = 0; i < pixels; i++) {
               frame[i] = (byte)i;
            }
            return frame;
         }
      }
   };
}
