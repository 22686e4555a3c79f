/*
 * Holds the kiosk's saved configuration and login state as one flat object that Newtonsoft.Json
 * writes and reads. Nearly every option is a string; a key missing from the JSON leaves null,
 * except devicecode and printVipPrice, which start with initial values, and uid, which falls back
 * to 0. Four login properties carry JsonProperty names that differ from the C# names, so renaming
 * those properties does not change the stored keys. The three get-only properties are computed on
 * every read and, having no setter, are never filled from JSON.
 */
using Newtonsoft.Json;
using System;

namespace solroLor.Model
{
    /// <summary>
    /// No validation happens here: values such as the documented 1/2 switches are plain text, so
    /// any string, including an unexpected one, round-trips unchanged.
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// 设备编码
        /// </summary>
        public string devicecode { get; set; } = "kiosk_001";

        /// <summary>
        /// 打印机名称
        /// </summary>
        public string posprint { get; set; }

        /// <summary>
        /// Has no default, so it stays null until it is set or loaded, unlike devicecode above.
        /// </summary>
        public string tipprint { get; set; }

        public string show_ad { get; set; }

        /// <summary>
        /// Has no JsonProperty, so its JSON key is its own name, userremember.
        /// </summary>
        public string userremember { get; set; }

        public string remark_content { get; set; }

        public string font_value { get; set; }

        /// <summary>
        /// Like font_value, this is stored as text rather than a number, so any parsing is left to
        /// the code that reads it.
        /// </summary>
        public string line_height { get; set; }

        /// <summary>
        /// SetupPackge.exe完整路径
        /// </summary>
        public string SetupPackge { get { return AppDomain.CurrentDomain.BaseDirectory + "conf\\SetupPackge.exe"; } }

        /// <summary>
        /// 当前程序的系统名称
        /// </summary>
        public string systemName { get { return "JasmesKiosk"; } }

        /// <summary>
        /// 当前程序的小系统名称
        /// </summary>
        public string subName { get { return "JasmesKiosk"; } }

        /// <summary>
        /// 登录密码
        /// </summary>
        [JsonProperty("userpwd")]
        public string Pass { get; set; }

        /// <summary>
        /// 登录sid
        /// </summary>
        [JsonProperty("usersid")]
        public string sysSid { get; set; }

        /// <summary>
        /// 登录token
        /// </summary>
        [JsonProperty("usertoken")]
        public string Accesstoken { get; set; }

        /// <summary>
        /// 登录uid
        /// </summary>
        [JsonProperty("useruid")]
        public string sysUid { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        [JsonProperty("lastSync")]
        public string lastSync { get; set; }

        /// <summary>
        /// 是否开启库存
        /// </summary>
        public string stock { get; set; }

        /// <summary>
        /// 抹零
        /// </summary>
        public string cutsmallmoney { get; set; }

        /// <summary>
        /// 登录用户
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// 用户uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 当前操作员编号
        /// </summary>
        public string employeenumber { get; set; }

        /// <summary>
        /// 查询所有操作员的权限
        /// </summary>
        public bool? ultimate { get; set; }

        /// <summary>
        /// Held as a single string, not a collection type.
        /// </summary>
        public string employeenumber_list { get; set; }

        public string employeeremember { get; set; }

        public string period { get; set; }

        /// <summary>
        /// 打印页 截止时间
        /// </summary>
        public string enddate { get; set; }

        public string userlastime { get; set; }

        /// <summary>
        /// 是否打印小票
        /// </summary>
        public string print_cols { get; set; }


        /// <summary>
        /// Has no initializer, so a settings file without this key leaves it null.
        /// </summary>
        public string print_cols_label { get; set; }

        /// <summary>
        /// 是否打印消费信息
        /// </summary>
        public string print_small_ticket_afterpay { get; set; }

        /// <summary>
        /// 是否使用读卡器
        /// </summary>
        public string useCardReader { get; set; }

        /// <summary>
        /// 是否显示用户指引
        /// </summary>
        public string show_novice { get; set; }

        public string recycle { get; set; }

        /// <summary>
        /// 语音是否关闭
        /// </summary>
        public string voice_off { get; set; }

        /// <summary>
        /// 读卡器开启是否自动打印小票
        /// </summary>
        public string print_card_small_ticket_afterpay { get; set; }

        /// <summary>
        /// The copy counts are strings with no default, so a reader must parse them and handle null
        /// or non-numeric text.
        /// </summary>
        public string smallPrinterCopies { get; set; }

        public string labelPrinterCopies { get; set; }

        public string tipPrinterCopies { get; set; }

        /// <summary>
        /// 显示备注：1 备注，2 条码
        /// </summary>
        public string remarkSwitch { get; set; }

        /// <summary>
        /// 是否生成销售单：1 生成，2 不生成
        /// </summary>
        public string sales_order { get; set; }

        /// <summary>
        /// Has no default and no JsonProperty, so it is stored under its own name and is null when
        /// absent.
        /// </summary>
        public string has_moneybox { get; set; }

        public string labelprint { get; set; }

        public string moneybox { get; set; }

        public string memberInfoArr { get; set; }

        public string logAndCode { get; set; }

        /// <summary>
        /// 毛利率
        /// </summary>
        public string estimatedProfit { get; set; }

        /// <summary>
        /// 展开视图：1 展开，2 不展开
        /// </summary>
        public string eye { get; set; }

        /// <summary>
        /// 是否需要称重 
        /// </summary>
        public string hasWeigh { get; set; }
        /// <summary>
        /// 重量值 单位g
        /// </summary>
        public string weighValue { get; set; }
        /// <summary>
        /// 重量阈值类型 0忽略1小于2大于3小于等于4大于等于5等于
        /// </summary>
        public string weighTypeValue { get; set; }

        /// <summary>
        /// Like the weighing fields above it, this is free text and is not parsed or checked here.
        /// </summary>
        public string weighStatus { get; set; }

        public string showKexian { get; set; }

        public string kexianValue { get; set; }

        public string setLabelDefault { get; set; }

        /// <summary>
        /// 打印VIP价格 1小票打印VIP价格（默认）2标签打印VIP价格
        /// </summary>
        public string printVipPrice { get; set; } = "1";

        public string setTipDefault { get; set; }

        public string labelItem { get; set; }

        public string set_priceNotice { get; set; }

        public string isOnceOpen { get; set; }

        public string printMode { get; set; }

        public string codePrintValue { get; set; }

        /// <summary>
        /// Because it is nullable, a missing key deserializes to null rather than zero, so readers
        /// can tell an unset id from an id of 0.
        /// </summary>
        public int? syncHistoryId { get; set; }

        public string isTransverse { get; set; }

        public string tagModels { get; set; }

        /// <summary>
        /// Typed as int?, while the similarly named isTransverse is a string, so code comparing the
        /// two has to convert one of them.
        /// </summary>
        public int? tagIsTransverse { get; set; }

        public string tagPrint { get; set; }

        public string tagPrintCols { get; set; }

        /// <summary>
        /// A plain string with no attribute, so it is stored under the key info.
        /// </summary>
        public string info { get; set; }


    }
}
