/*
 * Wraps a list of ads; the parameterless constructor leaves ADItems null.
 */
using System.Collections.Generic;

namespace zgAdvert.Model
{
    public class Advert
    {
        public Advert() { 
        }

        public Advert(List<ADItem> items)
        {
            ADItems = items;
        }

        public List<ADItem> ADItems { get; set; }
    }
}
