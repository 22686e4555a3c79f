/*
 * Holds a store's record as read from or written to JSON with Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System;

namespace solroLor.Model
{
    public class StoreInfo
    {
        public long id { get; set; }
        public string guid { get; set; }
        public string name { get; set; }
        public string addr { get; set; }
        public string industry { get; set; }
        public string contacter { get; set; }
        public string tel { get; set; }
        public string phone { get; set; }
        public string qq { get; set; }
        public string wechat { get; set; }

        /// <summary>
        /// The JSON names createAt and reviseAt map to these snake_case properties, while the other
        /// properties use their own names.
        /// </summary>
        [JsonProperty("createAt")]
        public DateTime? create_at { get; set; }

        [JsonProperty("reviseAt")]
        public DateTime? revise_at { get; set; }
        /// <summary>
        /// Nullable, unlike is_synced, so an absent or null value stays null rather than 0.
        /// </summary>
        public long? is_deleted { get; set; }
        public long is_synced { get; set; }
        public string fingerprint { get; set; }
        public string discount_settings { get; set; }
        public string settings { get; set; }
    }
}
