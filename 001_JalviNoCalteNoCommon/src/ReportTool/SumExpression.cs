/*
 * Holds lambdas that compute a total-row cell from other cells of the same row, and collects which
 * row members those lambdas read. SumExpression compiles and invokes its lambda against a total
 * row and converts the result to decimal. SumExpressionCollect walks every non-null expression in
 * a dictionary and records the distinct member names read from the lambda parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace JalviNo.CalteNo.Common.ReportTool
{
    /// <summary>
    /// 合计行的计算表达式（由合计行的其他列计算得出，如毛利率）
    /// </summary>
    public class SumExpression
    {
        public SumExpression(LambdaExpression expression)
        {
            Expression = expression;
        }

        public LambdaExpression Expression { get; private set; }

        /// <summary>
        /// 用合计行计算结果
        /// </summary>
        public decimal ToSumResult<T>(T sumRow)
        {
            // The lambda is compiled again on every call. A result that cannot be parsed as a
            // decimal becomes 0 through TryDec.
            return SIConverter.TryDec(Expression.Compile().DynamicInvoke(sumRow));
        }
    }

    /// <summary>
    /// 收集合计表达式读取的成员字段
    /// </summary>
    public class SumExpressionCollect : ExpressionVisitor
    {
        public List<string> MemberFiled { get; private set; }

        public SumExpressionCollect(Dictionary<string, SumExpression> sumUpDic)
        {
            MemberFiled = new List<string>();
            if (sumUpDic == null)
            {
                return;
            }
            foreach (var exp in sumUpDic.Values.Where(e => e != null))
            {
                Visit(exp.Expression);
            }
        }

        protected override Expression VisitMember(MemberExpression node)
        {
            // Only members read directly from the parameter are counted, so r => r.a / r.b gives
            // [a, b]. Names already in the list are skipped.
            if (node.Expression is ParameterExpression && !MemberFiled.Contains(node.Member.Name))
            {
                MemberFiled.Add(node.Member.Name);
            }
            return base.VisitMember(node);
        }
    }
}
