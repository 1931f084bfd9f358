/*
 * Tests the SDK's YUV-to-RGB conversion without a camera, with 16 Y bytes rising from 96 and the
 * four U and four V bytes making the 24-byte input.
 */
using Xunit;

namespace NORVAVAN.NetSDK.Tests {
   public class NORVAVANNetSDKTests {
      // Job 19: a 4x4 YUV420P frame, one chroma sample per 2x2 block, converted to R, G and B planes.
      [Fact]
      public void ConvertYUV2RGB_UsesEachBlocksChromaAndClamps() {
         byte[] yuvFrame = new byte[24];
         for (int i = 0; i < 16; i++) {
            yuvFrame[i] = (byte)(96 + i);
         }
         byte[] u = {128, 255, 0, 128};
         byte[] v = {255, 0, 128, 128};
         u.CopyTo(yuvFrame, 16);
         v.CopyTo(yuvFrame, 20);
         byte[] rgbFrame = new byte[48];

         NORVAVANNetSDK.ConvertYUV2RGB(yuvFrame, rgbFrame, 4, 4);

         // For the R plane, where V is 128, R equals Y (104 to 111). V at 255 or 0 clamps R to 255
         // or 0.
         Assert.Equal(new byte[] {255, 255, 0, 0, 255, 255, 0, 0, 104, 105, 106, 107, 108, 109, 110, 111}, rgbFrame[0..16]);
         Assert.Equal(new byte[] {5, 6, 145, 146, 9, 10, 149, 150, 148, 149, 106, 107, 152, 153, 110, 111}, rgbFrame[16..32]);
         Assert.Equal(new byte[] {96, 97, 255, 255, 100, 101, 255, 255, 0, 0, 106, 107, 0, 0, 110, 111}, rgbFrame[32..48]);
      }
   };
}
