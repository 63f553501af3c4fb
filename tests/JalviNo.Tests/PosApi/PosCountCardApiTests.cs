/*
 * Drives the count-card endpoints under api/POS through a package listing and a sheet that is
 * created, approved and transferred. The constructor seeds one branch, two members (A14C1 and
 * A14C2), an approved package A14P1 with two plan lines and an unapproved package A14P2. The tests
 * then follow the data that the endpoints write into the stored-sheet, sale-flow and plan tables.
 * Cleanup removes child rows before their parents, both before and after every test. The tests run
 * in the "Site" collection so that xUnit keeps them from running in parallel with other classes
 * sharing these tables.
 */
using System;
using System.Data;
using System.Linq;
using EVMETOR.ISHOP4.WEBSERVICE;
using JalviNo.CalteNo.Application.Core;
using JalviNo.eShop.PosModel.common;
using JalviNo.Tests.Site;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi
{
    /// <summary>
    /// POSController.CountCards.cs through api/POS: count-card packages and their detail, a count-card sheet opened with its items,
    /// approved and transferred to another member's card.
    /// </summary>
    [Collection("Site")]
    public class PosCountCardApiTests : IDisposable
    {
        /// <summary>
        /// Only this exact branch is deleted in Cleanup, while member, package and plan rows are
        /// caught by their A14 prefix.
        /// </summary>
        private const string Branch = "A14B7";

        public PosCountCardApiTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES (@b, N'A14门店7')", P("@b", Branch));
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, vip_name, mobile, branch_no, card_status) VALUES ('A14C1', 'A14C1', N'甲', '1391414', @b, '0'), ('A14C2', 'A14C2', N'乙', '1391415', @b, '0')", P("@b", Branch));
            // approve_flag '1' on A14P1 against '0' on A14P2 is what the listing test tells apart.
            Exec("INSERT INTO t_rm_vip_packageinfo (package_no, approve_flag, branch_no, package_name, package_type, package_amt, valid_days) VALUES ('A14P1', '1', '', N'A14套卡', '1', 300, 90), ('A14P2', '0', '', N'A14未审套卡', '1', 100, 30)");
            // A14P1 gets two plan lines. The first, A14S1 with a count of 10, is the one checked
            // for order and value.
            Exec("INSERT INTO t_rm_vip_package_detail (package_no, server_no, store_count, item_amount) VALUES ('A14P1', 'A14S1', 10, 200), ('A14P1', 'A14S2', 5, 100)");
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            // Sheet items must go first: the subquery finds them through t_rm_vip_stored rows that
            // the next statement deletes.
            Exec("DELETE FROM t_rm_vip_stored_item WHERE sheet_no IN (SELECT sheet_no FROM t_rm_vip_stored WHERE card_id LIKE 'A14%')");
            Exec("DELETE FROM t_rm_vip_stored WHERE card_id LIKE 'A14%'");
            Exec("DELETE FROM t_rm_vip_stored_saleflow WHERE card_id LIKE 'A14%'");
            // Plan lines are removed before their plans, and package details before their
            // packages.
            Exec("DELETE FROM t_rm_vip_storedinfo_item WHERE server_no LIKE 'A14%'");
            Exec("DELETE FROM t_rm_vip_storedinfo WHERE server_no LIKE 'A14%'");
            Exec("DELETE FROM t_rm_vip_package_detail WHERE package_no LIKE 'A14%'");
            Exec("DELETE FROM t_rm_vip_packageinfo WHERE package_no LIKE 'A14%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'A14%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no = @b", P("@b", Branch));
        }

        [Fact]
        public void ThePackageListShowsApprovedPackagesWithTheirPlans()
        {
            // An empty package_id asks for the whole list. The result comes back as a
            // binary-format DataTable named SheetMaster.
            DataTable list = PosApi.PostBinary<DataTable>("GetJiCiPackageList?package_id=&branchNo=" + Branch);
            Assert.Equal("SheetMaster", list.TableName);
            Assert.Contains(list.Rows.Cast<DataRow>(), r => r["package_no"].ToString() == "A14P1");
            // The unapproved package is left out of the list.
            Assert.DoesNotContain(list.Rows.Cast<DataRow>(), r => r["package_no"].ToString() == "A14P2");

            DataTable detail = PosApi.PostBinary<DataTable>("GetPackageDetail?packageNo=A14P1");
            // Detail rows come back in plan order, A14S1 then A14S2, with A14S1's count of 10.
            Assert.Equal(new[] { "A14S1", "A14S2" }, detail.Rows.Cast<DataRow>().Select(r => r["server_no"].ToString()).ToArray());
            Assert.Equal(10m, Convert.ToDecimal(detail.Rows[0]["store_count"]));
        }

        [Fact]
        public void ASheetIsOpenedApprovedAndItsRemainingCountsTransferredOnce()
        {
            // The plan created here (A14S1, 10 counts) is the one the sheet below is opened
            // against.
            Assert.Equal(1, PosApi.Post<int>("AddJiCiPlan", new t_rm_vip_storedinfo { server_no = "A14S1", server_name = "A14疗程", store_count = 10, store_amt = 200, limit_sendbranch = "0" }));
            // A plan number that was never created answers Data false.
            Assert.False(PosApi.Post<Result<bool>>("CheckJiCiDate?server_no=A14SX").Data);

            // The item table has decimal quantity and price columns. One item (A14I1, quantity 1,
            // price 20) is posted along with the sheet header.
            var items = new DataTable("items");
            items.Columns.Add("item_no");
            items.Columns.Add("item_qty", typeof(decimal));
            items.Columns.Add("item_price", typeof(decimal));
            items.Rows.Add("A14I1", 1m, 20m);
            var added = PosApi.Post<Result<string>>("AddJiCiSheet2", new ModelAndDTDto<t_rm_vip_stored>
            {
                mod = new t_rm_vip_stored { card_id = "A14C1", server_no = "A14S1", branch_no = Branch, oper_id = "1001" },
                dataTable = items
            });
            Assert.True(added.Success, added.Message);
            // The server assigns the sheet number. Every later call in this test refers to it.
            string sheetNo = added.Data;
            // Approval answers 1 for the sheet just opened. Only approved sheets are shown as
            // transferable below.
            Assert.Equal(1, PosApi.Post<int>("ApproveJiCiSheet?sheetNo=" + sheetNo + "&operId=1001&flow_no=A14F1&pay_card=&other1=&other="));

            // Exactly one transferable sheet must exist for A14C1, namely the new one.
            DataTable mine = PosApi.PostBinary<DataTable>("GetJiCiForTransfer?branchNo=" + Branch + "&cardId=A14C1");
            Assert.Equal(sheetNo, mine.Rows.Cast<DataRow>().Single()["sheet_no"].ToString());

            // modOne names the sheet to move from and modTwo names the card to receive it.
            var body = new TwoModelAndDataTableDto<t_rm_vip_stored_saleflow, t_rm_vip_stored>
            {
                modOne = new t_rm_vip_stored_saleflow { sheet_no = sheetNo, oper_id = "1001" },
                modTwo = new t_rm_vip_stored { card_id = "A14C2", oper_id = "1001" }
            };
            Assert.True(PosApi.Post<bool>("JiCiTransfer?storeNo=" + Branch + "&flowNo=A14F2", body));

            // After the transfer A14C1 has nothing left, and A14C2 holds one sheet for plan A14S1
            // with all 10 counts remaining. The original sheet's sale-flow row is marked with
            // sell_way "T".
            Assert.Empty(PosApi.PostBinary<DataTable>("GetJiCiForTransfer?branchNo=" + Branch + "&cardId=A14C1").Rows);
            DataRow theirs = PosApi.PostBinary<DataTable>("GetJiCiForTransfer?branchNo=" + Branch + "&cardId=A14C2").Rows.Cast<DataRow>().Single();
            Assert.Equal(10m, Convert.ToDecimal(theirs["remain_count"]));
            Assert.Equal("A14S1", theirs["server_no"].ToString());
            Assert.Equal("T", Query("SELECT sell_way FROM t_rm_vip_stored_saleflow WHERE sheet_no = @s", P("@s", sheetNo)).Rows[0][0].ToString());

            // Nothing is left on the first sheet to transfer again.
            Assert.False(PosApi.Post<bool>("JiCiTransfer?storeNo=" + Branch + "&flowNo=A14F3", body));
        }
    }
}
