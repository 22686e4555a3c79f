namespace solroLor.Model
{
    /// <summary>
    /// Base for packages; the lengths in the notes are not checked here.
    /// </summary>
    public class PackageBase
    {
        /// <summary>
        /// 长度512
        /// </summary>
        public string SysUid { get; set; }

        /// <summary>
        /// 长度16
        /// </summary>
        public string SysSid { get; set; }
    }
}
