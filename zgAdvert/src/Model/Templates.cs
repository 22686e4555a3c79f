/*
 * Carries a single html string for a template.
 */
namespace zgAdvert.Model
{
    public class Templates
    {
        public string html { get; set; }
    }
}
