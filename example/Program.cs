// Example: reads a NORVAVAN camera's device information, sensor dimension and watchdog status, then takes an OSD
// snapshot and converts it to RGB. Usage: dotnet run --project example -- <host:port> <username> <password>
using System;
using System.IO;

namespace NORVAVAN.NetSDK.Example {
   public static class Program {
      /// <summary>
      /// Runs four SDK calls in order with the same server and credentials and prints each result.
      /// The snapshot step reuses the width and height from GetSensorDimension. Returns 0 if all
      /// succeed, or 1 from the first call that doesn't return OK.
      /// </summary>
      public static int Main(string[] args) {
         string server = args[0];
         string username = args[1];
         string password = args[2];

         NORVAVANNetSDK.AdminInfo info;
         int retVal = NORVAVANNetSDK.GetAdminInfo(server, username, password, out info);
         if (retVal != NORVAVANNetSDK.OK) {
            return Fail("GetAdminInfo", retVal);
         }
         Console.WriteLine("model:     " + info.Device_Model);
         Console.WriteLine("firmware:  " + info.Device_FW.Name + " " + string.Join(".", info.Device_FW.Version));

         NORVAVANNetSDK.SensorDimension dimension;
         retVal = NORVAVANNetSDK.GetSensorDimension(server, username, password, out dimension);
         if (retVal != NORVAVANNetSDK.OK) {
            return Fail("GetSensorDimension", retVal);
         }
         Console.WriteLine("dimension: " + dimension.W + "x" + dimension.H);

         NORVAVANNetSDK.WDStatus status;
         retVal = NORVAVANNetSDK.GetWDStatus(server, username, password, out status);
         if (retVal != NORVAVANNetSDK.OK) {
            return Fail("GetWDStatus", retVal);
         }
         Console.WriteLine(status);

         Stream s;
         retVal = NORVAVANNetSDK.GetOSDSnapshot(server, username, password, out s);
         if (retVal != NORVAVANNetSDK.OK) {
            return Fail("GetOSDSnapshot", retVal);
         }
         MemoryStream yuvFrame = new MemoryStream();
         // Rewinds the returned stream so CopyTo starts from its first byte, not wherever its
         // position was left.
         s.Position = 0;
         s.CopyTo(yuvFrame);
         // The RGB buffer holds three bytes per pixel, so 1920x1080 gives 2,073,600 pixels and
         // 6,220,800 bytes.
         int pixels = dimension.W * dimension.H;
         byte[] rgbFrame = new byte[pixels * 3];
         NORVAVANNetSDK.ConvertYUV2RGB(yuvFrame.ToArray(), rgbFrame, dimension.W, dimension.H);
         // This indexing treats the RGB buffer as three planes of one byte per pixel, so the first
         // pixel's G and B are at offsets pixels and 2 * pixels.
         Console.WriteLine("snapshot:  " + dimension.W + "x" + dimension.H + ", first pixel R " + rgbFrame[0] + " G " + rgbFrame[pixels] + " B " + rgbFrame[2 * pixels]);
         return 0;
      }

      /// <summary>
      /// Writes the failing call's name and status code to standard error, then returns 1 for Main
      /// to use as the exit code.
      /// </summary>
      private static int Fail(string call, int retVal) {
         Console.Error.WriteLine(call + " failed: " + retVal);
         return 1;
      }
   };
}
