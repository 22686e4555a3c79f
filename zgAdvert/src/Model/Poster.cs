/*
 * Holds one poster record: id, two image fields, a link, order index, change time and an is_del
 * flag.
 */
namespace zgAdvert.Model
{
    public class Poster
    {
        public long id { get; set; }
        public string remoteImg { get; set; }
        public string img { get; set; }
        public string url { get; set; }
        public long changeTime { get; set; }
        public long orderIndex { get; set; }
        public short is_del { get; set; }

    }
}
