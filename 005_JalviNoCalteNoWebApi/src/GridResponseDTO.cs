using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data;

namespace JalviNo.CalteNo.WebApi
{
    /// <summary>
    /// Grid响应结果对象(T排序响应数据的实体类)
    /// </summary>
    /// <typeparam name="TRow">实体类</typeparam>
    public class GridResponseDTO<TRow> : BaseResponseDTO
    {
        /// <summary>
        /// Both lists start empty so serialized responses always carry arrays, never null, even
        /// when no rows are added.
        /// </summary>
        public GridResponseDTO()
        {
            rows = new List<TRow>();

            footer = new List<TRow>();
        }

        /// <summary>
        /// 排序响应数据
        /// </summary>
        public List<TRow> rows { get; set; }

        /// <summary>
        /// 底部统计响应数据
        /// </summary>
        public List<TRow> footer { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int? total { get; set; }
    }

    /// <summary>
    /// Grid响应结果对象
    /// </summary>
    public class GridResponseDTO : BaseResponseDTO
    {
        /// <summary>
        /// The rows table starts empty, so a response without data serializes an empty table rather
        /// than null.
        /// </summary>
        public GridResponseDTO()
        {
            rows = new DataTable();
        }

        /// <summary>
        /// 排序响应数据
        /// </summary>
        public DataTable rows { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int? total { get; set; }
    }

    /// <summary>
    /// Grid响应结果对象(行数据为object)
    /// </summary>
    public class YunGridResponseDTO<T> : GridResponseDTO<T>
    {
        /// <summary>
        /// These set the new object-typed lists that hide the base lists; the base rows and footer
        /// are still filled by the base constructor.
        /// </summary>
        public YunGridResponseDTO()
        {
            rows = new List<object>();
            // Code working through a GridResponseDTO<T> reference reads the hidden base lists, not
            // these.
            footer = new List<object>();
        }

        /// <summary>
        /// 排序响应数据
        /// </summary>
        public new List<object> rows { get; set; }

        /// <summary>
        /// 排序响应数据
        /// </summary>
        public new List<object> footer { get; set; }

        /// <summary>
        /// 浏览量等数
        /// </summary>
        public List<object> otherInfo { get; set; }
    }

    /// <summary>
    /// Grid响应结果对象
    /// </summary>
    public class GridResponseResultDTO : BaseResponseDTO
    {
        /// <summary>
        /// Only the footer starts out set; rows stays null until assigned.
        /// </summary>
        public GridResponseResultDTO()
        {
            footer = new List<object>();
        }

        /// <summary>
        /// 排序响应数据
        /// </summary>
        public object rows { get; set; }

        /// <summary>
        /// 底部统计响应数据
        /// </summary>
        public List<object> footer { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int? total { get; set; }
    }

    /// <summary>
    /// 导入响应结果对象
    /// </summary>
    /// <typeparam name="T">实体类</typeparam>
    public class ImportResponseDTO<T> : BaseResponseDTO
    {
        /// <summary>
        /// details starts empty so an import with no rows returns an empty list.
        /// </summary>
        public ImportResponseDTO()
        {
            details = new List<T>();
        }

        /// <summary>
        /// 导入响应数据
        /// </summary>
        public List<T> details { get; set; }
    }

    /// <summary>
    /// 批量扫描响应结果对象
    /// </summary>
    /// <typeparam name="T">扫描值的实体类</typeparam>
    public class BatchScanResponseDTO<T> : BaseResponseDTO
    {
        /// <summary>
        /// errlist is not set here and stays null until errors are added.
        /// </summary>
        public BatchScanResponseDTO()
        {
            details = new List<T>();
        }

        /// <summary>
        /// 批量扫描响应数据,如果扫描的项有编码、名称等应有T相应内容
        /// </summary>
        public List<T> details { get; set; }

        /// <summary>
        /// 批量扫描响应信息,如果扫描的值不存在或有其他异常信息显示到该属性
        /// </summary>
        public List<BatchScanMsgDTO> errlist { get; set; }
    }
}
