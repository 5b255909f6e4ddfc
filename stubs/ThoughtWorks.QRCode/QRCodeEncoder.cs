// Stand-in for the ThoughtWorks.QRCode library, which no registry here serves. It holds only what
// QRCodeHelper.CreateQRCode calls and hands the encoding on to the QRCoder package.
using System;
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { BYTE }
        public enum ERROR_CORRECTION { M }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }
        /// <summary>Pixels per module, on each side</summary>
        public int QRCodeScale { get; set; }
        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }
        public int QRCodeVersion { get; set; }

        /// <summary>
        /// Encodes the text's bytes in the given encoding at exactly QRCodeVersion, drawn dark on
        /// white. Throws when they do not fit that version.
        /// </summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            // One char below 256 a byte: QRCoder writes such text byte for byte. It takes the
            // numeric or alphanumeric mode by itself where every byte allows it.
            string data = Encoding.GetEncoding(28591).GetString(encoding.GetBytes(content));
            QRCodeGenerator.ECCLevel ecc = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData qr = generator.CreateQrCode(data, ecc, false, false, QRCodeGenerator.EciMode.Default, QRCodeVersion))
            {
                // The matrix includes QRCoder's quiet zone of 4 modules on each side.
                int size = qr.ModuleMatrix.Count;
                Bitmap bm = new Bitmap(size * QRCodeScale, size * QRCodeScale);
                using (Graphics g = Graphics.FromImage(bm))
                {
                    g.Clear(Color.White);
                    for (int y = 0; y < size; y++)
                        for (int x = 0; x < size; x++)
                            if (qr.ModuleMatrix[y][x])
                                g.FillRectangle(Brushes.Black, x * QRCodeScale, y * QRCodeScale, QRCodeScale, QRCodeScale);
                }
                return bm;
            }
        }
    }
}

// CreateQRCode names these namespaces too; a using needs a type in each.
namespace ThoughtWorks.QRCode.Codec.Data { internal class NamespaceAnchor { } }
namespace ThoughtWorks.QRCode.Codec.Util { internal class NamespaceAnchor { } }
