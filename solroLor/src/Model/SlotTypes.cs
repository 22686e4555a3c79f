/*
 * String constants for slot kinds, each equal to its own name.
 */
namespace solroLor.Model
{
    public class SlotTypes
    {
        public const string VDO = "VDO";
        public const string IMG = "IMG";
        public const string WEB = "WEB";
        public const string CONTENT = "CONTENT";
    }
}
