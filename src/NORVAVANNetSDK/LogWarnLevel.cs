/*
 * Defines severity levels for trace messages, and DEBUG is the only one.
 */
namespace NORVAVAN.NetSDK {
   internal enum LogWarnLevel {
      DEBUG
   };
}
