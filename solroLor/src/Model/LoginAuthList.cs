namespace solroLor.Model
{
    /// <summary>
    /// Staff login record. Every field but uid is a string, so privilege and status codes must be
    /// compared as text such as "1" or "0", not as numbers.
    /// </summary>
    public class LoginAuthList
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int uid { get; set; }
        /// <summary>
        /// 工号
        /// </summary>
        public string employeeNumber { get ; set ; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get ; set ; }
        /// <summary>
        /// 密码
        /// </summary>
        public string password { get ; set ; }
        /// <summary>
        /// 手机
        /// </summary>
        public string phone { get ; set ; }
        /// <summary>
        /// 权限：一位数，1管理员2员工3运行
        /// </summary>
        public string privilege { get ; set ; }
        /// <summary>
        /// 权限功能名称：N功能权限 O订单权限 OE订单执行
        /// </summary>
        public string privilegeFunctionName { get ; set ; }
        /// <summary>
        /// 角色：N普通角色 SN工艺员
        /// </summary>
        public string role { get ; set ; }
        /// <summary>
        /// 状态：在职在岗,0,在职离岗,1,离职,2
        /// </summary>
        public string status { get ; set ; }
    }
}
