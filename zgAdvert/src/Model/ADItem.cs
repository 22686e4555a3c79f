using System.IO;
using solroLor.Extensions;
using solroLor.Files;
using solroLor.Model;

namespace zgAdvert.Model
{
    /// <summary>
    /// Plain data holder with no checks, so null strings and zero or negative numbers are all
    /// accepted. isDel is a short and IsDefault is a long.
    /// </summary>
    public class ADItem
    {
        public long id { get; set; }
        public string img { get; set; }
        public string comments { get; set; }
        public int index { get; set; }
        public int templateId { get; set; }
        public int duration { get; set; }
        public int location { get; set; }
        public short isDel { get; set; }
        public string html { get; set; }
        public string MaterialType { get; set; }
        public bool IsPalying { get; set; }

        public long IsDefault { get; set; }

        /// <summary>
        /// From MaterialType, whose values are SlotTypes; anything else is an image.
        /// </summary>
        public ADType Type
        {
            get
            {
                switch (MaterialType)
                {
                    case SlotTypes.WEB: return ADType.Html;
                    case SlotTypes.CONTENT: return ADType.HTMLContent;
                    case SlotTypes.VDO: return ADType.Video;
                    default: return ADType.Image;
                }
            }
        }

        /// <summary>
        /// 下载地址：网页广告取html，其他取img
        /// </summary>
        public string Url => Type == ADType.Html || Type == ADType.HTMLContent ? html : img;

        /// <summary>
        /// MD5 of Url, so the same address always maps to the same cached file.
        /// </summary>
        public string Guid => Url.GetMd5Hash();

        public string FileName => Guid + Path.GetExtension(Url);

        public string CachePath => FileHelper.GetCachePath() + "/ADFile/" + FileName;

        public string HtmlCachePath => FileHelper.GetCachePath() + "/ADFile/" + Guid + ".html";

        /// <summary>
        /// The cached file, once FileManager has found or stored it.
        /// </summary>
        public string LocalPath { get; set; }
    }
}
