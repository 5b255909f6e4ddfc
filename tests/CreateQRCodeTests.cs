/*
 * Runs CreateQRCode.CreatCodeImage end to end. A ZXing reader decodes the bitmap back to the text,
 * and longer text must give a wider image. An unknown encoding name or text too long for version
 * 30 must give null rather than throw.
 */
using System.Drawing;
using QRCodeHelper;
using Xunit;
using ZXing;

namespace Tests
{
    public class CreateQRCodeTests
    {
        [Fact]
        public void ChineseTextInGb2312DecodesBack()
        {
            Bitmap bm = new CreateQRCode().CreatCodeImage("二维码助手 QRCodeHelper", "gb2312");
            BarcodeReader reader = new BarcodeReader();
            // This tells the reader the bytes are GB2312, matching the encoding the image was made
            // with.
            reader.Options.CharacterSet = "GB2312";
            Assert.Equal("二维码助手 QRCodeHelper", reader.Decode(bm).Text);
        }

        [Fact]
        public void LongerTextGetsLargerSymbol()
        {
            Bitmap small = new CreateQRCode().CreatCodeImage("short", "utf-8");
            // 300 bytes need a higher version than 5 bytes do, so this holds only if the version
            // follows the text length.
            Bitmap large = new CreateQRCode().CreatCodeImage(new string('x', 300), "utf-8");
            Assert.True(large.Width > small.Width);
        }

        [Fact]
        public void UnknownEncodingGivesNull()
        {
            Assert.Null(new CreateQRCode().CreatCodeImage("text", "no-such-encoding"));
        }

        [Fact]
        public void TextTooLongForVersion30GivesNull()
        {
            Assert.Null(new CreateQRCode().CreatCodeImage(new string('x', 2000), "utf-8"));
        }
    }
}
