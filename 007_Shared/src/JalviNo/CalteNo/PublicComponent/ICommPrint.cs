/*
 * A single-method contract whose print model arrives untyped, so implementers must cast it.
 */
namespace JalviNo.CalteNo.PublicComponent
{
    /// <summary>
    /// 可打印的页面：把要打印的数据、标题和附加信息填入打印对象（CommReport）
    /// </summary>
    public interface ICommPrint
    {
        void PrintSheet(object printModel);
    }
}
