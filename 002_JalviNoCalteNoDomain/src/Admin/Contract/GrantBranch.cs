/*
 * Holds the branches an operator may access as a number-to-name dictionary and lists their numbers
 * on demand.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalviNo.CalteNo.Domain.Admin.Contract
{
    /// <summary>
    /// 操作员有权限的分店
    /// </summary>
    public class GrantBranch
    {
        /// <summary>
        /// 分店编号与名称
        /// </summary>
        public Dictionary<string, string> Branches { get; } = new Dictionary<string, string>();

        /// <summary>
        /// 有权限的分店编号
        /// </summary>
        public List<string> GrantBranchNoList()
        {
            // Returns a new list built from the dictionary keys.
            return Branches.Keys.ToList();
        }
    }
}
