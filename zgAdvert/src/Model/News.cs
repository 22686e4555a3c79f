/*
 * Holds one news message together with a numeric type code.
 */
namespace zgAdvert.Model
{
    public class News
    {
        public long type { get; set; }
        public string message { get; set; }
    }
}
