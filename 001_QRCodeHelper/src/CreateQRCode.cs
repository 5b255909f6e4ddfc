/*
 * Encodes a string as a QR code bitmap using byte mode, scale 3 and error correction level M. It
 * starts at version 3 and moves up one version each time encoding throws, giving up after version
 * 30.
 */
using System;
using System.Text;
using System.Drawing;
using ThoughtWorks.QRCode.Codec;
using ThoughtWorks.QRCode.Codec.Data;
using ThoughtWorks.QRCode.Codec.Util;

namespace QRCodeHelper
{
    public class CreateQRCode
    {
        #region 根据字符串生成二维码

        public Bitmap CreatCodeImage(string txt, string encodingName)
        {
            QRCodeEncoder enc = new QRCodeEncoder();
            enc.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
            enc.QRCodeScale = 3;//生成图像大小
            enc.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
            int version=3;
            while (true)
            {
                try
                {
                    enc.QRCodeVersion = version;
                    // GetEncoding is inside the try, so an unknown encoding name throws on every
                    // version and also ends in null.
                    return enc.Encode(txt, System.Text.Encoding.GetEncoding(encodingName));
                }
                catch (Exception)
                {
                    if (version == 30)
                    {
                        // Version 30 is the last one tried, so callers must check the result for
                        // null.
                        return null;
                    }
                    else
                    {
                        version++;
                        continue;
                    }
                }
            }
        }
        #endregion
    }
}
