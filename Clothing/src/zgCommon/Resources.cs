using System.Drawing;

namespace zgCommon.Properties
{
    /// <summary>
    /// The images the framework shows; each edition puts its own in place at start.
    /// </summary>
    public static class Resources
    {
        public static Image ErrorPage { get; set; }
        public static Image logo { get; set; }
        public static Image LogoImage { get; set; }
        public static Image qrcode { get; set; }
        public static Image top { get; set; }
        public static Icon Icon { get; set; }
        public static Icon DefaultProgramIcon { get; set; }
        public static Image back_bg { get; set; }
        public static Image Advert { get; set; }
    }
}
