/*
 * Loads industry descriptions from the JSON files in the config folder under the application's
 * base directory, one file per industry, and looks one up by schema. GetIndustries reads and
 * deserializes each file, then sets schema to that file's name, so any schema value inside the
 * JSON is replaced. Both GetIndustry overloads rescan the folder on every call and match on that
 * file-derived schema; no state is kept between calls.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace solroLor.Model
{
    /// <summary>
    /// 行业信息类
    /// </summary>
    public class IndustryClass
    {
        /// <summary>
        /// 行业  中文名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 中文名称
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        public string ico { get; set; }

        /// <summary>
        /// 行业运行的文件地址
        /// </summary>
        public string classUrl { get; set; }

        /// <summary>
        /// 行业运行的类名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 行业的数据库结构
        /// </summary>
        public string schema { get; set; }

        /// <summary>
        /// 行业二级菜单名称
        /// </summary>
        public string subName { get; set; }

        /// <summary>
        /// 行业的密钥
        /// </summary>
        public string token { get; set; }

        /// <summary>
        /// 获取行业信息的列表
        /// </summary>
        /// <returns></returns>
        public static List<IndustryClass> GetIndustries()
        {
            List<IndustryClass> result = new List<IndustryClass>();

            // Plain string concatenation, so the folder is found only when BaseDirectory ends with
            // a path separator; Directory.GetFiles throws if the folder does not exist.
            string path = System.AppDomain.CurrentDomain.BaseDirectory + "config/";

            string[] files = System.IO.Directory.GetFiles(path, "*.json");

            foreach (var file in files)
            {
                // The read is outside the try, so a file that cannot be read stops the whole scan
                // instead of being skipped.
                var content = System.IO.File.ReadAllText(file);

                try
                {
                    // JSON that fails to parse is skipped by the catch below. A file holding only
                    // null deserializes to null, and the next line then throws, so that file is
                    // skipped as well.
                    IndustryClass model = JsonConvert.DeserializeObject<IndustryClass>(content);

                    // For example, config/retail.json gets the schema "retail".
                    model.schema = System.IO.Path.GetFileNameWithoutExtension(file);
                    result.Add(model);
                }
                catch { }
            }

            return result;
        }

        /// <summary>
        /// 获取执行行业信息
        /// </summary>
        /// <param name="schema">行业名</param>
        /// <returns></returns>
        public static IndustryClass GetIndustry(string schema)
        {
            var list = GetIndustries();
            // Returns null when no file name matches the schema.
            return list.SingleOrDefault(u => u.schema == schema);
        }

        /// <summary>
        /// 获取执行行业信息
        /// </summary>
        /// <param name="industry">行业</param>
        /// <returns></returns>
        internal static IndustryClass GetIndustry(IndustryClass industry)
        {
            var list = GetIndustries();
            // The lambda reads industry.schema for each entry, so a null industry throws once at
            // least one file has loaded.
            return list.SingleOrDefault(u => u.schema == industry.schema);
        }
    }
}
