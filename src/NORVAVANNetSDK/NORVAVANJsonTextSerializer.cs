/*
 * Keeps one DataContractJsonSerializer per type T, built once in a static field, and uses it to
 * write a T to a stream as JSON and read one back.
 */
using System.IO;
using System.Runtime.Serialization.Json;

namespace NORVAVAN.NetSDK {
   internal static class NORVAVANJsonTextSerializer<T> {
      private static readonly DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));

      public static void Serialize(Stream s, T value) {
         serializer.WriteObject(s, value);
      }

      public static T Deserialize(Stream s) {
         return (T)serializer.ReadObject(s);
      }
   };
}
