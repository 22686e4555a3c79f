/*
 * Three download outcomes, numbered 0 for success, 1 failure, 2 cancelled.
 */
namespace solroLor.Files
{
    /// <summary>
    /// 下载结果
    /// </summary>
    public enum EDownLoadState
    {
        DownLoadFileSuccess,
        DownLoadFileFailed,
        DownLoadFileCanceled
    }
}
