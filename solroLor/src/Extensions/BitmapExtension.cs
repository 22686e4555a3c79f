/*
 * Converts images to and from Base64 text. A Bitmap or an image file is re-encoded as JPEG into
 * memory and those bytes are Base64-encoded, while Base64 text is decoded back into a new Bitmap.
 */
using System;
using System.Drawing;
using System.IO;

namespace solroLor.Extensions
{
    public static class BitmapExtension
    {
        /// <summary>
        /// A null bitmap yields null. Any other bitmap is re-encoded as JPEG whatever its source
        /// format, so the result always decodes to a JPEG.
        /// </summary>
        public static string ToBase64(this Bitmap bitmap)
        {
            string base64 = null;
            if (bitmap != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    byte[] arr = new byte[stream.Length];
                    // Save leaves the stream position at the end, so it is rewound before the
                    // bytes are read back.
                    stream.Position = 0;
                    stream.Read(arr, 0, (int)stream.Length);
                    base64 = Convert.ToBase64String(arr);
                }
            }

            return base64;
        }

        //图片路径转换为base64格式
        public static string FileToBase64String(string filePath)
        {
            //把Bitmap转换成Base64字符串
            var vBase64 = "";
            using (Bitmap vBmp = new Bitmap(filePath))
            using (MemoryStream stream = new MemoryStream())
            {
                vBmp.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                var vBytes = stream.ToArray();
                vBase64 = Convert.ToBase64String(vBytes);
            }

            return vBase64;
        }

        //base64字符串转换为图片
        /// <summary>
        /// 将Base64字符串转换为图片
        /// </summary>
        /// <param name="vBase64"> base64格式字符串</param>
        /// <returns>Bitmap对象</returns>
        public static Bitmap Base64StringToImage(string vBase64)
        {
            Bitmap vBmp = null;
            byte[] vBytes = Convert.FromBase64String(vBase64);
            using (MemoryStream ms = new MemoryStream(vBytes))
            using (Image image = Image.FromStream(ms))
            {
                // The pixels are copied into a new Bitmap because an image from FromStream needs
                // its stream kept open, and both the stream and the image are disposed here.
                vBmp = new Bitmap(image);
            }

            return vBmp;
        }
    }
}
