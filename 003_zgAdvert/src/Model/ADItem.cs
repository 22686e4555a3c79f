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
    }
}
