namespace JalviNo.CalteNo.Common
{
    /// <summary>
    /// 分页方式
    /// </summary>
    public enum PageType
    {
        /// <summary>
        /// ROW_NUMBER分页
        /// </summary>
        RowNumber = 0,

        /// <summary>
        /// OFFSET FETCH NEXT分页
        /// </summary>
        FetchNext = 1
    }
}
