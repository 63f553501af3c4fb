/*
 * Carries one receipt-printer job, which is a title, print time, operator and the text lines in
 * print order; PosPrint in the stock summary service fills it.
 */
using System.Collections.Generic;

namespace JalviNo.CalteNo.Application.Stm
{
    /// <summary>
    /// 机顶盒（小票机）打印内容
    /// </summary>
    public class PosPrintDTO
    {
        /// <summary>
        /// lines从空列表开始
        /// </summary>
        public PosPrintDTO()
        {
            // Starting with an empty list lets callers add lines at once without a null check.
            lines = new List<string>();
        }

        /// <summary>标题</summary>
        public string title { get; set; }
        /// <summary>打印时间</summary>
        public string print_time { get; set; }
        /// <summary>打印人</summary>
        public string oper_id { get; set; }
        /// <summary>打印行</summary>
        public List<string> lines { get; set; }
    }
}
