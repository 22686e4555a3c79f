namespace solroLor.Model
{
    /// <summary>
    /// 店员
    /// </summary>
    public class Clerk
    {
        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        ///账号ID
        /// </summary>
        public long? uid { get; set; }

        /// <summary>
        /// 店员姓名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public long? role { get; set; }

        /// <summary>
        /// 状态: 0 不启用,  1 启用
        /// </summary>
        public long? status { get; set; }

        /// <summary>
        /// 状态: 权限判断
        /// </summary>
        public string privilege { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        public string phone { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string gender { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; }

        /// <summary>
        /// 店员号
        /// </summary>
        public string employee_number { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string password { get; set; }
    }
}
