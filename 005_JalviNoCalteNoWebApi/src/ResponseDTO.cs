using System.Collections.Generic;

namespace JalviNo.CalteNo.WebApi
{
    /// <summary>
    /// 响应结果对象基类
    /// </summary>
    public class BaseResponseDTO
    {
        /// <summary>
        /// 一个响应从成功开始，出错的地方把它置为false
        /// </summary>
        public BaseResponseDTO()
        {
            success = true;
            message = string.Empty;
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string message { get; set; }
    }

    /// <summary>
    /// 查询单个对象的响应结果
    /// </summary>
    /// <typeparam name="T">实体类</typeparam>
    public class QueryOneResponseDTO<T> : BaseResponseDTO
    {
        /// <summary>
        /// 响应数据
        /// </summary>
        public T data { get; set; }

        /// <summary>
        /// 匹配的记录数
        /// </summary>
        public int count { get; set; }
    }

    /// <summary>
    /// 查询列表的响应结果
    /// </summary>
    /// <typeparam name="T">实体类</typeparam>
    public class QueryListResponseDTO<T> : BaseResponseDTO
    {
        /// <summary>
        /// data从空列表开始
        /// </summary>
        public QueryListResponseDTO()
        {
            data = new List<T>();
        }

        /// <summary>
        /// 响应数据
        /// </summary>
        public List<T> data { get; set; }
    }

    /// <summary>
    /// 导出响应结果
    /// </summary>
    public class ExportResponseDTO : BaseResponseDTO
    {
        /// <summary>
        /// 导出文件相对站点的路径（ExportFiles/文件名）
        /// </summary>
        public string filePath { get; set; }
    }

    /// <summary>
    /// 树节点
    /// </summary>
    /// <typeparam name="T">节点附带的实体类</typeparam>
    public class TreeNode<T>
    {
        /// <summary>
        /// 节点编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 节点显示文字
        /// </summary>
        public string text { get; set; }

        /// <summary>
        /// 节点状态（open/closed）
        /// </summary>
        public string state { get; set; }

        /// <summary>
        /// 节点附带的数据
        /// </summary>
        public T attributes { get; set; }

        /// <summary>
        /// 新建一个节点
        /// </summary>
        public static TreeNode<T> NewNode(string id, string text, string state, T attributes)
        {
            return new TreeNode<T> { id = id, text = text, state = state, attributes = attributes };
        }
    }

    /// <summary>
    /// 树（按父节点逐层加载）响应结果
    /// </summary>
    /// <typeparam name="T">节点附带的实体类</typeparam>
    public class TreeResponseDTO<T> : BaseResponseDTO
    {
        /// <summary>
        /// nodes从空列表开始
        /// </summary>
        public TreeResponseDTO()
        {
            nodes = new List<TreeNode<T>>();
        }

        /// <summary>
        /// 父节点编号
        /// </summary>
        public string pid { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public List<TreeNode<T>> nodes { get; set; }
    }

    /// <summary>
    /// 批量扫描的出错信息（BatchScanResponseDTO.errlist 的元素；还没有代码读写它的成员）
    /// </summary>
    public class BatchScanMsgDTO
    {
    }
}
