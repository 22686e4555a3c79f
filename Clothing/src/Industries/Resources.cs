/*
 * Supplies each image as a new white bitmap of a fixed size, made afresh on every read of a
 * property, so two reads give two separate objects that only the caller holds. The two icons are
 * taken from an unfilled 32 by 32 bitmap instead of Blank.
 */
using System.Drawing;

namespace Industries.Properties
{
    /// <summary>
    /// This edition's images. The art is missing, so each is a blank placeholder.
    /// </summary>
    public static class Resources
    {
        public static Image ErrorPage => Blank(800, 600);
        public static Image logo => Blank(128, 128);
        public static Image LogoImage => Blank(256, 64);
        public static Image qrcode => Blank(200, 200);
        public static Image top => Blank(800, 60);
        public static Icon ico => Icon.FromHandle(new Bitmap(32, 32).GetHicon());
        public static Icon DefaultProgramIcon => Icon.FromHandle(new Bitmap(32, 32).GetHicon());
        public static Image back_bg => Blank(800, 600);
        public static Image Advert => Blank(400, 300);

        private static Image Blank(int width, int height)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(Color.White);
            return bitmap;
        }
    }
}
