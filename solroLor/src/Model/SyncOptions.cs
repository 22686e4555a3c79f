/*
 * Holds sync settings as four boolean switches and an integer interval.
 */
namespace solroLor.Model
{
    public class SyncOptions
    {

        public bool loginEnabled { get; set; }

        public bool logoutEnabled { get; set; }

        public bool activeEnabled { get; set; }

        public bool autoEnabled { get; set; }

        public int syncInterval { get; set; }
    }
}
