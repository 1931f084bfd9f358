/*
 * Writes each message with its level in front to the System.Diagnostics trace listeners, under the
 * category NORVAVANNetSDK.
 */
namespace NORVAVAN.NetSDK {
   internal static class NORVAVANLog {
      public static void Trace(LogWarnLevel level, string message) {
         System.Diagnostics.Trace.WriteLine(level + " " + message, "NORVAVANNetSDK");
      }
   };
}
