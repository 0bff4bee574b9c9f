using System;

namespace RALRITIA.Connection
{
   /// <summary>
   /// Every field, including start and pageSize, is a string and is sent as text.
   /// </summary>
   public class EnterpriseMembersParam
    {
        /// <summary>
        /// 企业id
        /// </summary>
        public String enpId { get; set; }

        /// <summary>
        /// 排序规则key
        /// </summary>
        public String orderKey { get; set; }

        /// <summary>
        /// 排序规则（顺序|倒序）
        /// </summary>
        public String turn { get; set; }

        /// <summary>
        /// 页起始
        /// </summary>
        public String start { get; set; }

        /// <summary>
        /// 查询数量
        /// </summary>
        public String pageSize { get; set; }

        /// <summary>
        /// 关键字过滤
        /// </summary>
        public String keyWord { get; set; }
    }
}
