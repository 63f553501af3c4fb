/*
 * Seeds C16-prefixed branches, a grant, stocktakes, customers and operators, then has each test
 * set a login with ApiLogin.As and post to a Common route through ApiRoutes.Post, checking the
 * JSON it returns. The tests share the database and the process-wide login in GlobalContext.Gvar,
 * so each one sets the login it needs before posting.
 */
using System.Linq;
using JalviNo.CalteNo.Common;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.WebApi.Common
{
    /// <summary>
    /// Pick lists scoped by the login: area C16A holds branches C16B1 and C16B2, the area operator C16OP is granted C16B1
    /// only; each branch has an open stocktake and a customer. Branch C16B3 (trade type 3) is outside the area.
    /// </summary>
    [Collection("Site")]
    public class CommonPickListTests : System.IDisposable
    {
        public CommonPickListTests()
        {
            // Clears any C16 rows left by an earlier run that ended without Dispose, so the
            // inserts start from none.
            Dispose();
            Exec(@"INSERT INTO t_bd_branch_info (branch_no, branch_name, area_no, trade_type) VALUES ('C16B1', N'甲店', 'C16A', '3');
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, area_no, trade_type) VALUES ('C16B2', N'乙店', 'C16A', '3');
                   INSERT INTO t_bd_branch_info (branch_no, branch_name, area_no, trade_type) VALUES ('C16B3', N'丙店', 'C16X', '3');
                   INSERT INTO t_sys_oper_branch (oper_id, branch_no) VALUES ('C16OP', 'C16B1');
                   INSERT INTO t_im_check_master (sheet_no, branch_no, approve_flag) VALUES ('C16PD1', 'C16B1', '0');
                   INSERT INTO t_im_check_master (sheet_no, branch_no, approve_flag) VALUES ('C16PD2', 'C16B2', '0');
                   INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag, branch_no) VALUES ('C16C1', N'甲店客户', 'C', 'C16B1');
                   INSERT INTO t_bd_supcust_info (supcust_no, sup_name, supcust_flag, branch_no) VALUES ('C16C3', N'丙店客户', 'C', 'C16B3');
                   INSERT INTO t_sys_operator (oper_id, oper_name, branch_no, oper_status) VALUES ('C16O1', N'在用员', 'C16B1', '1'), ('C16O2', N'停用员', 'C16B1', '0')");
        }

        public void Dispose()
        {
            // The single-character wildcard in 'C16O_' matches the seeded operators C16O1 and
            // C16O2.
            Exec(@"DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'C16%'; DELETE FROM t_sys_oper_branch WHERE oper_id = 'C16OP';
                   DELETE FROM t_im_check_master WHERE sheet_no LIKE 'C16%'; DELETE FROM t_bd_supcust_info WHERE supcust_no LIKE 'C16%';
                   DELETE FROM t_sys_operator WHERE oper_id LIKE 'C16O_'");
        }

        [Fact]
        public void AnAreaOperatorsStocktakeListHoldsOnlyTheGrantedBranchesOfTheArea()
        {
            // C16B2 lies in area C16A but is not granted to C16OP, so only C16B1's stocktake
            // C16PD1 should come back, with a total of 1.
            ApiLogin.As("C16OP", "C16B1", "3", isAreaOper: true, areaNo: "C16A");

            JObject result = ApiRoutes.Post("Common/QueryCheckNos", "{rows:10, page:1, query:'C16'}");

            Assert.True((bool)result["success"], (string)result["message"]);
            Assert.Equal(new[] { "C16PD1" }, result["rows"].Select(r => (string)r["id"]).ToArray());
            Assert.Equal(1, (int)result["total"]);
        }

        [Fact]
        public void CustomersComeFromTheLoginBranchWhateverBranchTheRequestNames()
        {
            ApiLogin.As("C16OP", "C16B1", "3");

            JObject own = ApiRoutes.Post("Common/QueryCustomers", "{rows:10, page:1, query:'C16', branch:''}");
            // C16B3 is outside this login's branch, so naming it yields no rows rather than its
            // customer C16C3.
            JObject other = ApiRoutes.Post("Common/QueryCustomers", "{rows:10, page:1, query:'C16', branch:'C16B3'}");

            Assert.Equal(new[] { "C16C1" }, own["rows"].Select(r => (string)r["id"]).ToArray());
            Assert.Empty((JArray)other["rows"]);
        }

        [Fact]
        public void TheHeadOfficeFindsStoppedOperatorsTooWhenItAsksForAllOnTheMobile()
        {
            // Branch 0000 with trade type 0 is the login the test's name treats as the head
            // office.
            ApiLogin.As("C16OP", "0000", "0");

            JObject inUse = ApiRoutes.Post("Common/MobleQueryOpers", "{query:'C16O'}");
            // Adding status 'all' brings in C16O2, whose oper_status is '0'; without it only
            // C16O1, with status '1', is listed.
            JObject all = ApiRoutes.Post("Common/MobleQueryOpers", "{query:'C16O', status:'all'}");

            Assert.Equal(new[] { "C16O1" }, inUse["data"].Select(r => (string)r["id"]).ToArray());
            Assert.Equal(new[] { "C16O1", "C16O2" }, all["data"].Select(r => (string)r["id"]).ToArray());
        }

        [Fact]
        public void WithoutLoginNoBranchIsInScopeAndAMissingArgumentIsReported()
        {
            // With no login, no branch is in scope, so a query naming C16B1 still succeeds but
            // returns no rows.
            JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar.Value = null;

            JObject none = ApiRoutes.Post("Common/QueryCustomers", "{rows:10, page:1, query:'C16', branch:'C16B1'}");
            // Leaving out rows makes the call fail with Message.ArgNull formatted with the
            // argument name "rows".
            JObject missing = ApiRoutes.Post("Common/QueryCheckNos", "{page:1}");

            Assert.True((bool)none["success"], (string)none["message"]);
            Assert.Empty((JArray)none["rows"]);
            Assert.False((bool)missing["success"]);
            Assert.Equal(string.Format(Message.ArgNull, "rows"), (string)missing["message"]);
        }
    }
}
