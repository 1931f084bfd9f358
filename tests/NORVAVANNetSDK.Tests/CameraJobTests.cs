using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using NORVAVAN.Camera;
using Xunit;
using static NORVAVAN.NetSDK.NORVAVANNetSDK;

namespace NORVAVAN.NetSDK.Tests {
   // The device jobs of ../shared/JOBS.md through NORVAVANNetSDK's public calls, against the camera stand-in.
   public class CameraJobTests : IDisposable {
      private const string user = "admin";
      private const string password = "norvavan";
      private readonly NORVAVANCamera camera;
      private readonly string server;

      public CameraJobTests() {
         int port = FreePort();
         camera = new NORVAVANCamera(port, user, password);
         camera.Start();
         server = "127.0.0.1:" + port;
      }

      public void Dispose() {
         camera.Stop();
      }

      /// <summary>
      /// Binding to port 0 lets the operating system pick an unused loopback port. The listener is
      /// stopped at once, so the returned port has nothing listening on it until someone binds it
      /// again. ErrorsReachTheCaller relies on that to get an address that refuses connections.
      /// </summary>
      private static int FreePort() {
         TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
         listener.Start();
         int port = ((IPEndPoint)listener.LocalEndpoint).Port;
         listener.Stop();
         return port;
      }

      private void Set(string path, string json) {
         camera.State[path] = Encoding.UTF8.GetBytes(json);
      }

      /// <summary>
      /// Gives the stored bytes as they arrived, so a test can compare the SDK's serialized JSON
      /// character for character. That includes property order, spacing, and the absence of other
      /// fields. It throws KeyNotFoundException if nothing was stored under the path.
      /// </summary>
      private string Text(string path) {
         return Encoding.UTF8.GetString(camera.State[path]);
      }

      /// <summary>
      /// Parses the stored body so a test can check single properties without caring about their
      /// order or spacing.
      /// </summary>
      private JsonElement Stored(string path) {
         return JsonDocument.Parse(camera.State[path]).RootElement;
      }

      /// <summary>
      /// C# evaluates the arguments left to right before Assert.All runs. The calls therefore
      /// happen in the written order, so a PUT listed before a GET is always done first. Every code
      /// is checked, and any that is not OK fails the test.
      /// </summary>
      private static void AllOK(params int[] codes) {
         Assert.All(codes, code => Assert.Equal(OK, code));
      }

      // Job 1.
      [Fact]
      public void ReadsDeviceInformationAndCapacities() {
         Set("/admin/info", "{\"device-fw\": {\"name\": \"fw\", \"version\": [3, 1, 0, 36], \"build\": \"b1\"}, \"device-model\": \"NV-384\", \"update-counter\": 4}");
         Set("/admin/boot-id", "\"boot-7\"");
         Set("/admin/clip", "{\"h\": 288, \"w\": 384}");
         Set("/admin/recipe/sensor-clip", "{\"h\": 240, \"w\": 320}");
         // Each path is seeded with its 1-based position, from 1 for /admin/max-fps to 11 for
         // /isp/instrument/max-region-num. A getter that reads the wrong path gives a number out
         // of place in the comparison at the end.
         string[] paths = {"/admin/max-fps", "/admin/recipe/motor", "/admin/recipe/max-point-num", "/admin/recipe/max-region-num",
                           "/admin/recipe/max-policy-num", "/admin/recipe/max-raw-num", "/admin/recipe/max-pri-num", "/admin/recipe/max-sub-num",
                           "/nut/max-policy-num", "/isp/instrument/max-point-num", "/isp/instrument/max-region-num"};
         for (int i = 0; i < paths.Length; i++) {
            Set(paths[i], (i + 1).ToString());
         }
         AdminInfo info;
         string bootID;
         // clip is read from /admin/clip (w 384) and clipV31 from /admin/recipe/sensor-clip (h
         // 240), so each assertion below tells the two sources apart.
         AdminClip clip, clipV31;
         int[] values = new int[paths.Length];
         AllOK(GetAdminInfo(server, user, password, out info), GetAdminBootID(server, user, password, out bootID),
               GetAdminClip(server, user, password, out clip), GetAdminClip_V31(server, user, password, out clipV31),
               GetAdminMaxFPS(server, user, password, out values[0]), GetAdminMotor(server, user, password, out values[1]),
               GetAdminMaxPointNum(server, user, password, out values[2]), GetAdminMaxRegionNum(server, user, password, out values[3]),
               GetAdminMaxPolicyNum(server, user, password, out values[4]), GetAdminMaxRawNum(server, user, password, out values[5]),
               GetAdminMaxPriNum(server, user, password, out values[6]), GetAdminMaxSubNum(server, user, password, out values[7]),
               GetNUTMaxPolicyNum(server, user, password, out values[8]), GetISPInstrumentMaxPointNum(server, user, password, out values[9]),
               GetISPInstrumentMaxRegionNum(server, user, password, out values[10]));
         Assert.Equal("NV-384", info.Device_Model);
         Assert.Equal(VERSION_3_1_0_36, info.Device_FW.Version);
         Assert.Equal(4, info.Update_Counter);
         Assert.Equal("boot-7", bootID);
         Assert.Equal(384, clip.W);
         Assert.Equal(240, clipV31.H);
         Assert.Equal(Enumerable.Range(1, paths.Length), values);

         string recipeName;
         AdminRecipe recipe;
         // The same path first holds a bare JSON string and then an object. The two GetAdminRecipe
         // overloads, one with a string out and one with an AdminRecipe out, are each read while
         // their form is stored.
         Set("/admin/recipe", "\"recipe-a\"");
         Assert.Equal(OK, GetAdminRecipe(server, user, password, out recipeName));
         Set("/admin/recipe", "{\"build\": \"b2\", \"name\": \"recipe-b\", \"version\": [4, 0, 0, 0]}");
         Assert.Equal(OK, GetAdminRecipe(server, user, password, out recipe));
         Assert.Equal("recipe-a", recipeName);
         Assert.Equal("recipe-b", recipe.Name);
      }

      // Job 2.
      [Fact]
      public void WritesDeviceIdentityAndHardwareInfo() {
         // The assertion expects the device identity to be PUT to /admin/hsi, the same path as the
         // hardware info below. Every later PUT therefore replaces what this one stored.
         Assert.Equal(OK, PutAdminDevice_ID(server, user, password, new AdminDevice_ID { Device_ID = "NV-1", Create_Date = "2026-12-10", Recipe = "r" }));
         Assert.Equal("NV-1", Stored("/admin/hsi").GetProperty("device-id").GetString());
         Assert.Equal(OK, PutAdminHSI(server, user, password, new AdminHSI { Sensor_Clip = new AdminClip { H = 288, W = 384 }, Motor = 1 }));
         Assert.Equal(384, Stored("/admin/hsi").GetProperty("sensor-clip").GetProperty("w").GetInt32());
         Assert.Equal(1, Stored("/admin/hsi").GetProperty("motor").GetInt32());
         Assert.Equal(OK, PutAdminHSI(server, user, password, new AdminHSI__Motor { Max_FPS = 30 }));
         Assert.Equal(30, Stored("/admin/hsi").GetProperty("max-fps").GetInt32());
         Assert.False(Stored("/admin/hsi").TryGetProperty("motor", out _));
         Assert.Equal(OK, PutAdminHSI(server, user, password, new AdminHSI_Max_Raw_Num { Max_Raw_Num = 2 }));
         // The exact text shows that this type sends only max-raw-num, with no other fields and no
         // whitespace.
         Assert.Equal("{\"max-raw-num\":2}", Text("/admin/hsi"));
         Assert.Equal(OK, PutAdminHSI(server, user, password, new AdminHSI_V31 { Recipe_File = "recipe.json" }));
         Assert.Equal("recipe.json", Stored("/admin/hsi").GetProperty("recipe-file").GetString());
      }

      // Job 3.
      [Fact]
      public void SealsAndUnsealsTheDevice() {
         bool isSealed, isUnsealed;
         AllOK(PostAdminSeal(server, user, password, new AdminSeal { Seal_Date = "2026-12-10" }), GetAdminSealed(server, user, password, out isSealed),
               PostAdminUnseal(server, user, password), GetAdminSealed(server, user, password, out isUnsealed));
         Assert.True(isSealed);
         Assert.False(isUnsealed);
      }

      // Job 4.
      [Fact]
      public void WritesAndReadsNetworkInterfaceSettings() {
         AdminIFacesEth0 eth0;
         AllOK(PutAdminIFacesEth0(server, user, password, new AdminIFacesEth0__IPV6__MAC { DNS = new[] {"192.0.2.1"}, Gateway = new[] {"192.0.2.254"}, IP = "192.0.2.10", Netmask = "255.255.255.0" }),
               GetAdminIFacesEth0(server, user, password, out eth0));
         Assert.Equal("192.0.2.10", eth0.IP);
         Assert.Equal(new[] {"192.0.2.254"}, eth0.Gateway);
         Assert.Equal("255.255.255.0", eth0.Netmask);
         Set("/admin/ifaces/eth0", "{\"sc\": 503}");
         Assert.Equal(503, GetAdminIFacesEth0(server, user, password, out eth0));
      }

      // Job 5.
      [Fact]
      public void ReadsAndWritesCloudAndMediaServerSettings() {
         Set("/admin/cloud", "{\"ms\": {\"domain\": \"ms.example\", \"link\": \"tcp\", \"path\": \"/live\", \"port\": 8554}}");
         Set("/admin/jconfig", "{\"failout\": 3, \"ms\": [{\"link\": \"udp\", \"port\": 9000}]}");
         AdminCloud cloud;
         AdminJConfig_GET jconfig;
         AllOK(GetAdminCloud(server, user, password, out cloud), GetAdminJConfig(server, user, password, out jconfig));
         Assert.Equal("/live", cloud.MS.Path);
         Assert.Equal(8554, cloud.MS.Port);
         Assert.Equal(3, jconfig.FailOut);
         Assert.Equal("udp", jconfig.MS[0].Link);

         // A PUT with AdminJConfig_PUT sends ms as a single object, so port is read straight off
         // it. The V31 type below sends ms as an array and is indexed with [0].
         Assert.Equal(OK, PutAdminJConfig(server, user, password, new AdminJConfig_PUT { MS = new MS_Link_Port { Link = "tcp", Port = 8554 } }));
         Assert.Equal(8554, Stored("/admin/jconfig").GetProperty("ms").GetProperty("port").GetInt32());
         Assert.Equal(OK, PutAdminJConfig(server, user, password, new AdminJConfig_PUT_V31 { MS = new[] { new MS_Link_Port { Link = "rtmp", Port = 1935 } } }));
         Assert.Equal("rtmp", Stored("/admin/jconfig").GetProperty("ms")[0].GetProperty("link").GetString());
      }

      // Job 6.
      [Fact]
      public void SetsAndReadsTheDeviceClock() {
         string clock;
         AllOK(PutAdminClock(server, user, password, "2026-12-10 16:30:00"), GetAdminClock(server, user, password, out clock));
         Assert.Equal("2026-12-10 16:30:00", clock);
      }

      // Job 7.
      [Fact]
      public void SendsMaintenanceCommands() {
         AllOK(PostAdminReset(server, user, password), PostAdminWipeOut(server, user, password), PostAdminResetFactory(server, user, password),
               PostAdminResetRestore(server, user, password), PostAdminRootify(server, user, password));
         // The camera started empty and each body-less POST was filed under its path and query.
         // These five keys are therefore all there is. An ordinal sort puts /admin/reset before
         // /admin/reset?factory because the shorter string is a prefix of the longer.
         Assert.Equal(new[] {"/admin/reset", "/admin/reset?factory", "/admin/reset?restore", "/admin/rootify", "/admin/wipe-out"},
                      camera.State.Keys.OrderBy(key => key, StringComparer.Ordinal));
      }

      // Job 8.
      [Fact]
      public void UploadsFirmwareThenPostsItsPath() {
         byte[] firmware = {1, 2, 3, 250};
         Assert.Equal(OK, PostAdminUpdate(server, user, password, new MemoryStream(firmware)));
         Assert.Equal(firmware, camera.State[Stored("/admin/update").GetProperty("path").GetString()]);
      }

      // Job 9.
      [Fact]
      public void SendsRawSensorCommands() {
         SensorData data, dataNoTimeout;
         AllOK(PostSensorCommand(server, user, password, new SensorCommand { CMD0 = "10", CMD1 = "01", Data = "0a0b", Timeout = 100 }, out data),
               PostSensorCommand(server, user, password, new SensorCommand__Timeout { CMD0 = "10", CMD1 = "02", Data = "0c" }, out dataNoTimeout));
         Assert.Equal("ok", data.Status);
         Assert.Equal("0a0b", data.Data);
         Assert.Equal("0c", dataNoTimeout.Data);
      }

      // Job 10.
      [Fact]
      public void WritesAndReadsLensAndTemperatureRange() {
         SensorLens[] lens;
         SensorT_Range[] ranges;
         SensorJConfig jconfig;
         AllOK(PutSensorLens(server, user, password, new[] { new SensorLens { Model = "19mm" }, new SensorLens { Model = "35mm" } }),
               GetSensorLens(server, user, password, out lens),
               PutSensorT_Range(server, user, password, new[] { new SensorT_Range { High = 150, Low = -20 } }),
               GetSensorT_Range(server, user, password, out ranges),
               PutSensorJConfig(server, user, password, new SensorJConfig { Selected_Lens = 1, Selected_T_Range = 2 }),
               GetSensorJConfig(server, user, password, out jconfig));
         Assert.Equal(new[] {"19mm", "35mm"}, lens.Select(item => item.Model));
         Assert.Equal(-20f, ranges[0].Low);
         Assert.Equal(150f, ranges[0].High);
         Assert.Equal(1, jconfig.Selected_Lens);
         Assert.Equal(2, jconfig.Selected_T_Range);

         // Each single-field type replaces the stored body with just its own property, as the
         // exact texts show.
         Assert.Equal(OK, PutSensorJConfig(server, user, password, new SensorJConfig_Selected_Lens { Selected_Lens = 3 }));
         Assert.Equal("{\"selected-lens\":3}", Text("/sensor/jconfig"));
         Assert.Equal(OK, PutSensorJConfig(server, user, password, new SensorJConfig_Selected_T_Range { Selected_T_Range = 4 }));
         Assert.Equal("{\"selected-t-range\":4}", Text("/sensor/jconfig"));
      }

      // Job 11.
      [Fact]
      public void ReadsAndWritesTemperatureLUTs() {
         // /sensor/lut holds the current index, 1. /sensor/luts/1 is seeded for GetSensorLUT with
         // index 1.
         Set("/sensor/lut", "1");
         Set("/sensor/luts/1", "{\"lens\": 1, \"t-range\": 0}");
         int index;
         SensorLUT[] luts;
         SensorLUT lut;
         SensorLUTItem[] table;
         AllOK(GetSensorCurrentLUTIndex(server, user, password, out index),
               PutSensorLUTs(server, user, password, new[] { new SensorLUT { Lens = 0, T_Range = 1 } }), GetSensorLUTs(server, user, password, out luts),
               GetSensorLUT(server, user, password, 1, out lut),
               PutSensorLUTTable(server, user, password, 1, new[] { new SensorLUTItem { R = 7000, T = -20 }, new SensorLUTItem { R = 9000, T = 25.5f } }),
               GetSensorLUTTable(server, user, password, 1, out table));
         Assert.Equal(1, index);
         Assert.Equal(1, luts[0].T_Range);
         Assert.Equal(1, lut.Lens);
         Assert.Equal(9000, table[1].R);
         Assert.Equal(25.5f, table[1].T);
         Assert.True(camera.State.ContainsKey("/sensor/luts/1?list"));
      }

      // Job 12.
      [Fact]
      public void CalibratesAndSetsCalibrationMode() {
         string mode;
         AllOK(PostSensorCali(server, user, password), PutSensorCaliMode(server, user, password, CALI_MODE_MANUAL), GetSensorCaliMode(server, user, password, out mode));
         // The body-less calibration POST leaves only an empty entry under its path, which proves
         // the request was made.
         Assert.True(camera.State.ContainsKey("/sensor/cali"));
         Assert.Equal(CALI_MODE_MANUAL, mode);
      }

      // Job 13.
      [Fact]
      public void ReadsDimensionAndSetsMirroring() {
         Set("/sensor/dimension", "{\"h\": 288, \"w\": 384}");
         SensorDimension dimension;
         SensorMirror mirror;
         AllOK(GetSensorDimension(server, user, password, out dimension),
               PutSensorMirror(server, user, password, new SensorMirror { H = true, V = false }), GetSensorMirror(server, user, password, out mirror));
         Assert.Equal(384, dimension.W);
         Assert.Equal(288, dimension.H);
         Assert.True(mirror.H);
         Assert.False(mirror.V);
      }

      // Job 14.
      [Fact]
      public void ReadsAndWritesVideoStreamSettings() {
         string video = "{\"bitrate\": 4000, \"connections\": 1, \"width\": 384, \"height\": 288, \"pixel-format\": \"h264\", \"max-packet-size\": 1400, \"max-connection-num\": 4}";
         Set("/stream/video/pri", video);
         // Replace changes only the width, the one place 384 occurs, so the sub stream reads width
         // 192.
         Set("/stream/video/sub", video.Replace("384", "192"));
         StreamVideoRaw raw;
         StreamVideoPri pri;
         StreamVideoSub sub;
         // The bitrate PUTs come last among the arguments, so the pri and sub GETs read the seeded
         // bodies before these PUTs overwrite them with {"bitrate":...}.
         AllOK(PutStreamVideoRaw(server, user, password, new StreamVideoRaw_FPS { FPS = 12.5f }), GetStreamVideoRaw(server, user, password, out raw),
               GetStreamVideoPri(server, user, password, out pri), GetStreamVideoSub(server, user, password, out sub),
               PutStreamVideoPri(server, user, password, new StreamVideoPri_BitRate { BitRate = 2000 }),
               PutStreamVideoSub(server, user, password, new StreamVideoSub_BitRate { BitRate = 500 }));
         Assert.Equal(12.5f, raw.FPS);
         Assert.Equal(384, pri.Width);
         Assert.Equal("h264", pri.Pixel_Format);
         Assert.Equal(192, sub.Width);
         Assert.Equal("{\"bitrate\":2000}", Text("/stream/video/pri"));
         Assert.Equal("{\"bitrate\":500}", Text("/stream/video/sub"));
      }

      // Job 15.
      [Fact]
      public void ReadsTemperatures() {
         Set("/isp/t-motion/values", "{\"max\": {\"r\": 9500, \"t\": 36.5, \"x\": 200, \"y\": 140}, \"min\": {\"r\": 8100, \"t\": 18.25, \"x\": 12, \"y\": 280}}");
         // The key includes the query, so the test requires GetISPInstrumentT(…, 10, 20, …) to
         // request exactly x=10&y=20, in that order.
         Set("/isp/instrument/t?x=10&y=20", "{\"raw\": 8800, \"t\": 24.5}");
         ISPTMotionValues motion;
         ISPInstrumentJconfig jconfig;
         ISPInstrumentT t;
         AllOK(GetISPTMonitonValues(server, user, password, out motion),
               PutISPInstrumentJconfig(server, user, password, new ISPInstrumentJconfig { Emissivity = 0.95f, Distance = 2 }),
               GetISPInstrumentJconfig(server, user, password, out jconfig), GetISPInstrumentT(server, user, password, 10, 20, out t));
         Assert.Equal(36.5f, motion.Max.T);
         Assert.Equal(200, motion.Max.X);
         Assert.Equal(280, motion.Min.Y);
         Assert.Equal(0.95f, jconfig.Emissivity);
         Assert.Equal(2f, jconfig.Distance);
         Assert.Equal(8800, t.Raw);
         Assert.Equal(24.5f, t.T);
      }

      // Job 16.
      [Fact]
      public void WritesReadsAndDeletesMeasurementPointsAndRegions() {
         Pos[] square = { new Pos { X = 1, Y = 1 }, new Pos { X = 9, Y = 1 }, new Pos { X = 9, Y = 9 } };
         ISPInstrumentObjectsPoint spot1, spot2;
         ISPInstrumentObjectsRegion rect1, rect2;
         // rect2 gets the three points reversed. Its third point is (1, 1), while rect1's is (9,
         // 9), which the X and Y checks below tell apart.
         AllOK(PutISPInstrumentObjectsPoint(server, user, password, new ISPInstrumentObjectsPoint { Point = new Pos { X = 10, Y = 20 }, Label = "spot1" }),
               PutISPInstrumentObjectsPoint(server, user, password, new ISPInstrumentObjectsPoint_Emission { Point = new Pos { X = 30, Y = 40 }, Emission = 0.9f, Label = "spot2" }),
               PutISPInstrumentObjectsRegion(server, user, password, new ISPInstrumentObjectsRegion { Polygon = square, Label = "rect1" }),
               PutISPInstrumentObjectsRegion(server, user, password, new ISPInstrumentObjectsRegion_Emission { Polygon = square.Reverse().ToArray(), Label = "rect2" }),
               GetISPInstrumentObjectsPoint(server, user, password, "spot1", out spot1), GetISPInstrumentObjectsPoint(server, user, password, "spot2", out spot2),
               GetISPInstrumentObjectsRegion(server, user, password, "rect1", out rect1), GetISPInstrumentObjectsRegion(server, user, password, "rect2", out rect2));
         Assert.Equal(20, spot1.Point.Y);
         Assert.Equal(30, spot2.Point.X);
         Assert.Equal(0.9f, spot2.Emission);
         Assert.Equal(9, rect1.Polygon[2].Y);
         Assert.Equal(1, rect2.Polygon[2].X);

         Assert.Equal(OK, DeleteISPInstrumentObjectsPoints(server, user, password));
         Assert.Equal(NotFound, GetISPInstrumentObjectsPoint(server, user, password, "spot1", out spot1));
         Assert.Equal(OK, GetISPInstrumentObjectsRegion(server, user, password, "rect1", out rect1));
         Assert.Equal(OK, DeleteISPInstrumentObjectsRegions(server, user, password));
         Assert.Equal(NotFound, GetISPInstrumentObjectsRegion(server, user, password, "rect2", out rect2));
      }

      // Job 17.
      [Fact]
      public void WritesAndReadsTheBadPixelList() {
         ISPBadPoints[] points;
         AllOK(PutISPBadpoints(server, user, password, new[] { new ISPBadPoints { X = 17, Y = 42 }, new ISPBadPoints { X = 300, Y = 5 } }),
               GetISPBadPoints(server, user, password, out points));
         // Flattening to X, Y pairs checks every coordinate and the order of both points in one
         // comparison.
         Assert.Equal(new[] {17, 42, 300, 5}, points.SelectMany(point => new[] {point.X, point.Y}));
      }

      // GetISPBadPoints reads the list from the cached file that /isp/badpoints names.
      [Fact]
      public void BadPixelListFailsWhenItsFileIsMissingOrNotAList() {
         ISPBadPoints[] points;
         Set("/isp/badpoints", "{\"path\": \"/file/cache/9\"}");
         Assert.Equal(NotFound, GetISPBadPoints(server, user, password, out points));
         Set("/file/cache/9", "not a list");
         // Text that is not a list gives BadRequest, and points is left as an empty array rather
         // than null.
         Assert.Equal(BadRequest, GetISPBadPoints(server, user, password, out points));
         Assert.Empty(points);
      }

      // Job 18.
      [Fact]
      public void TakesSnapshotsAndReadsThePalette() {
         Set("/sensor/dimension", "{\"h\": 2, \"w\": 4}");
         Set("/isp/t-ray/plt", "{\"inverse\": true, \"name\": \"iron\"}");
         Stream isp, osd;
         ISPTTrayPlt palette;
         AllOK(GetISPSnapshot(server, user, password, out isp), GetOSDSnapshot(server, user, password, out osd), GetISPTTrayPlt(server, user, password, out palette));
         byte[] frame = {0, 1, 2, 3, 4, 5, 6, 7, 128, 128, 128, 128};
         // A snapshot GET is answered only with the JSON path of a cache file holding the frame.
         // Equal bytes therefore require the SDK to fetch that file, and the cast requires the
         // stream it gives back to be a MemoryStream.
         Assert.Equal(frame, ((MemoryStream)isp).ToArray());
         Assert.Equal(frame, ((MemoryStream)osd).ToArray());
         Assert.True(palette.Inverse);
         Assert.Equal("iron", palette.Name);
      }

      // Job 20.
      [Fact]
      public void FocusesAndSetsFocusParameters() {
         PeriPTZFocusOLDC oldc;
         AllOK(PostISPPTZAF(server, user, password), PostPeriPTZAF(server, user, password),
               PostPeriPTZFocus(server, user, password, PERI_PTZ_FOCUS_OP_FAR), PostPeriPTZFocus2(server, user, password, PERI_PTZ_FOCUS_OP_NEAR),
               PutPeriPTZFocusOLDC(server, user, password, new PeriPTZFocusOLDC { Culling = 10, Fine = 2, Full = 1000 }), GetPeriPTZFocusOLDC(server, user, password, out oldc));
         Assert.True(camera.State.ContainsKey("/isp/af"));
         Assert.True(camera.State.ContainsKey("/peri/ptz/af"));
         Assert.Equal("far", Stored("/peri/ptz/focus").GetProperty("op").GetString());
         // The test never passes a step, so the 50 stored with op far comes from PostPeriPTZFocus
         // itself.
         Assert.Equal(50, Stored("/peri/ptz/focus").GetProperty("step").GetInt32());
         // PostPeriPTZFocus2 sends its operation and step in the query of /peri/focus rather than
         // in a body.
         Assert.True(camera.State.ContainsKey("/peri/focus?op=near&step=50"));
         Assert.Equal(1000, oldc.Full);
         Assert.Equal(2, oldc.Fine);
      }

      // Job 21.
      [Fact]
      public void ReadsAndWritesTheSerialPort() {
         string port = "{\"baudrate\":19200,\"command-gap\":50,\"csize\":8,\"modbus-address\":3,\"modbus-slave\":true,\"parity\":\"even\",\"stopbit\":\"2\"}";
         Set("/peri/serial-port", port);
         Set("/peri/serial-port/baudrates", "[9600, 19200]");
         Set("/peri/serial-port/stopbits", "[\"1\", \"2\"]");
         Set("/peri/serial-port/parities", "[\"none\", \"even\"]");
         PeriPTZSerialPort serialPort;
         int[] baudRates;
         string[] stopBits, parities;
         AllOK(GetPeriPTZSerialPort(server, user, password, out serialPort), GetPeriPTZSerialPortBaudRates(server, user, password, out baudRates),
               GetPeriPTZSerialPortStopBits(server, user, password, out stopBits), GetPeriPTZSerialPortParities(server, user, password, out parities));
         Assert.Equal(new[] {9600, 19200}, baudRates);
         Assert.Equal(new[] {"1", "2"}, stopBits);
         Assert.Equal(new[] {"none", "even"}, parities);
         Assert.Equal(19200, serialPort.BaudRate);
         Assert.True(serialPort.ModbusSlave);

         // Clearing State makes the next check depend on the PUT alone. Writing back the object
         // just read must reproduce the seeded text byte for byte, which fixes property names,
         // their order and the compact spacing.
         camera.State.Clear();
         Assert.Equal(OK, PutPeriPTZSerialPort(server, user, password, serialPort));
         Assert.Equal(port, Text("/peri/serial-port"));
         serialPort.BaudRate = 9600;
         serialPort.Parity = "none";
         Assert.Equal(OK, PutPeriPTZSerialPort(server, user, password, serialPort));
         Assert.Equal(9600, Stored("/peri/serial-port").GetProperty("baudrate").GetInt32());
         Assert.Equal("none", Stored("/peri/serial-port").GetProperty("parity").GetString());
      }

      // Job 22.
      [Fact]
      public void MovesAndKeepsPTZPresets() {
         AllOK(PostPeriPTZMove(server, user, password, 1, 10, -5), PostPeriPTZGoto(server, user, password, 1, 3), PostPeriPTZSet(server, user, password, 1, 4),
               PostPeriPTZClear(server, user, password, 1, 5), PostPeriPTZStop(server, user, password, 1));
         // Each PTZ call leaves a key holding its parameters in the query. The vy=-5 entry shows a
         // negative speed written as is.
         Assert.Equal(new[] {"/peri/ptz/clear?id=1&data=5", "/peri/ptz/goto?id=1&data=3", "/peri/ptz/move?id=1&vx=10&vy=-5", "/peri/ptz/set?id=1&data=4", "/peri/ptz/stop?id=1"},
                      camera.State.Keys.OrderBy(key => key, StringComparer.Ordinal));
      }

      // Job 23.
      [Fact]
      public void PostsAndGetsAFileOfTheCache() {
         // Zero, 255, LF and CR bytes check that the upload and download pass binary content
         // through unchanged, since 255 alone is not valid UTF-8.
         byte[] content = {0, 255, 10, 13, 42};
         FileCache file;
         Stream s;
         AllOK(PostFile(server, user, password, new MemoryStream(content), out file), GetFile(server, user, password, file.Path, out s));
         Assert.Equal(content, ((MemoryStream)s).ToArray());
      }

      // Job 24.
      [Fact]
      public void ReadsWatchdogStatus() {
         string item = "{\"fsm\": \"run\", \"idle\": 1, \"loss\": 2, \"port\": 80}";
         Set("/wd/status", "{\"admin\": " + item + ", \"isp\": " + item + ", \"keep-alive\": 30, \"nut\": {\"idle\": 3, \"loss\": 4, \"port\": 81}, \"osd\": " + item +
                           ", \"peri\": " + item + ", \"sensor\": " + item + ", \"stream\": " + item + ", \"wd\": {\"idle\": 5, \"loss\": 6, \"port\": 82}}");
         Set("/wd/wmr", "wmr: 0 restarts");
         WDStatus status;
         string wmr;
         AllOK(GetWDStatus(server, user, password, out status), GetWDWMRStr(server, user, password, out wmr));
         // Each watchdog item is one line in property order, with the name and fsm fields padded
         // so the idle fields line up. Items without fsm, nut and wd, keep that column blank.
         // Lines are joined with CRLF.
         string line = "fsm:run;   idle:1; loss:2; port:80";
         Assert.Equal(string.Join("\r\n", "admin:     " + line, "isp:       " + line, "keep-alive:30", "nut:                  idle:3; loss:4; port:81",
                                  "osd:       " + line, "peri:      " + line, "sensor:    " + line, "stream:    " + line, "wd:                   idle:5; loss:6; port:82"),
                      status.ToString());
         Assert.Equal("wmr: 0 restarts", wmr);
      }

      // Job 25.
      [Fact]
      public void ErrorsReachTheCaller() {
         Set("/admin/info", "{\"sc\": 503}");
         AdminInfo info;
         Stream s;
         Assert.Equal(401, GetAdminInfo(server, user, "wrong", out info));
         Assert.Equal(NotFound, GetFile(server, user, password, "/no/such/file", out s));
         Assert.Equal(503, GetAdminInfo(server, user, password, out info));

         // Nothing listens on this released port, so the connection fails. The SDK is expected to
         // report BadRequest and to trace the method, URL, user and code.
         string nowhere = "127.0.0.1:" + FreePort();
         StringWriter log = new StringWriter();
         TextWriterTraceListener listener = new TextWriterTraceListener(log);
         // Trace.Listeners is shared by the whole process. The listener is removed in finally so
         // that later tests do not write into this log even if the assertion throws.
         Trace.Listeners.Add(listener);
         try {
            Assert.Equal(BadRequest, GetAdminInfo(nowhere, user, password, out info));
         } finally {
            Trace.Listeners.Remove(listener);
         }
         // The writer is flushed before its text is read, so the assertion sees every line written
         // so far.
         listener.Flush();
         Assert.Contains("GET http://" + nowhere + "/admin/info admin 400", log.ToString());
      }
   };
}
