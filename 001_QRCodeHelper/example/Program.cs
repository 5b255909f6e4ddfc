/*
 * Command-line front end for CreateQRCode: with exactly three arguments it encodes the first in
 * the encoding named by the second and saves the symbol at the third, printing its pixel size.
 * Exit code 2 means a wrong argument count, 1 means no image came back, and 0 means success.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using QRCodeHelper;

namespace QRCodeExample
{
    class Program
    {
        /// <summary>
        /// QRCodeExample 文本 编码 输出.png
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: QRCodeExample <text> <encoding> <output.png>");
                return 2;
            }
            Bitmap bm = new CreateQRCode().CreatCodeImage(args[0], args[1]);
            if (bm == null)
            {
                Console.Error.WriteLine("no QR code: unknown encoding, or the text is too long for version 30");
                return 1;
            }
            // The image is written as PNG whatever extension the path has.
            bm.Save(args[2], ImageFormat.Png);
            Console.WriteLine(args[2] + ": " + bm.Width + "x" + bm.Height);
            return 0;
        }
    }
}
