/*
 * Holds a single developer name, set by the constructor and changeable later.
 */
namespace solroLor.Controls
{
    /// <summary>
    /// 设备属性：开发者名称
    /// </summary>
    public class SysProp
    {
        public SysProp(string developer)
        {
            this.developer = developer;
        }

        public string developer { get; set; }
    }
}
