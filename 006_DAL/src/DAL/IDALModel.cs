using System.Collections.Generic;

namespace DAL
{
    /// <summary>
    /// 可由 ModSqlExecute 自动生成增删改语句的数据模型
    /// </summary>
    public interface IDALModel
    {
        /// <summary>
        /// 本次要生成的语句类型（新增、修改、删除）
        /// </summary>
        SqlPartStatus SqlStatus { get; }

        /// <summary>
        /// 对应的数据表名
        /// </summary>
        string TableName { get; }

        /// <summary>
        /// 生成各列的 Sql 工作单（列名、参数、列类型）
        /// </summary>
        List<SqlPart> CreateSqlPart();
    }

    /// <summary>
    /// Sql 工作单的语句类型
    /// </summary>
    public enum SqlPartStatus
    {
        /// <summary>
        /// 新增
        /// </summary>
        Insert,
        /// <summary>
        /// 修改
        /// </summary>
        Update,
        /// <summary>
        /// 删除
        /// </summary>
        Delete
    }

    /// <summary>
    /// Sql 工作单的列类型
    /// </summary>
    public enum SqlPartColumnType
    {
        /// <summary>
        /// 自增主键：新增时不写入，修改、删除时作为条件
        /// </summary>
        AutoKeys,
        /// <summary>
        /// 普通主键：新增时写入，修改、删除时作为条件
        /// </summary>
        InKeys,
        /// <summary>
        /// 非主键列：新增、修改时写入
        /// </summary>
        NotKeys
    }

    /// <summary>
    /// Sql 工作单的取值方式（SqlPart 只保存，不参与拼接语句）
    /// </summary>
    public enum SqlPartValueType
    {
        /// <summary>
        /// 值由 SqlParameter 传入
        /// </summary>
        Parameter
    }
}
