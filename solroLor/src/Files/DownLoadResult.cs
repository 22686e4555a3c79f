/*
 * Carries a download's outcome state together with a message.
 */
namespace solroLor.Files
{
    public class DownLoadResult
    {
        public string Message { get; set; }
        public EDownLoadState Result { get; set; }
    }
}
