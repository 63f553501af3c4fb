/*
 * Covers the member endpoints under api/POS: finding a member by card number or by query, a
 * stored-value top-up and branch stock lookups. The constructor seeds a branch, a stored-value
 * member type and one member A14M001 with a balance of 50. That balance is stored encrypted
 * through RMVipInfoBll, and Balance decrypts it again, so the top-up test can check the stored
 * amount directly. Cleanup removes every A14-prefixed row from the tables these calls write to,
 * before and after each test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalviNo.CalteNo.Application.Core;
using JalviNo.eShop.PosModel;
using JalviNo.eShop.PosModel.common;
using JalviNo.eShop.PosModel.vip;
using JalviNo.Tests.Site;
using Newtonsoft.Json.Linq;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi
{
    /// <summary>
    /// POSController.Recharge, .MemberCard and .VipInfo through api/POS: a member found by card and by query, a stored-value top-up posted in the
    /// binary format, the branch stock of an item and of a bundle.
    /// </summary>
    [Collection("Site")]
    public class PosMemberApiTests : IDisposable
    {
        private const string Branch = "A14B3";
        /// <summary>
        /// Card is the member's card_id. The card number used at the till is A14N001, which is a
        /// different value.
        /// </summary>
        private const string Card = "A14M001";

        public PosMemberApiTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
            Exec("INSERT INTO t_bd_branch_info (branch_no, branch_name) VALUES (@b, N'A14门店3')", P("@b", Branch));
            Exec("INSERT INTO t_rm_vip_type (type_id, type_name, saving_flag) VALUES ('A14T', N'储值会员', '1')");
            // residual_amt is written through RMVipInfoBll.Encrypt, so the server reads a balance
            // of 50 in the same form it writes. vip_end_date lies one year ahead of today.
            Exec("INSERT INTO t_rm_vip_info (card_id, card_no, card_type, card_status, branch_no, vip_name, mobile, pass, acc_num, residual_amt, vip_end_date) " +
                "VALUES (@c, 'A14N001', 'A14T', '0', @b, N'甲十四', '13914140001', '123', 10, @r, @end)", P("@c", Card), P("@b", Branch), P("@end", DateTime.Today.AddYears(1)),
                P("@r", new EVMETOR.ISHOP4.BLL.RMVipInfoBll().Encrypt("50")));
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            Exec("DELETE FROM t_rm_vip_savelist WHERE card_id LIKE 'A14%'");
            Exec("DELETE FROM t_rm_vip_acclist WHERE card_id LIKE 'A14%'");
            Exec("DELETE FROM t_rm_payflow WHERE flow_no LIKE 'A14%'");
            Exec("DELETE FROM t_rm_vip_info WHERE card_id LIKE 'A14%'");
            Exec("DELETE FROM t_rm_vip_type WHERE type_id LIKE 'A14%'");
            Exec("DELETE FROM t_im_branch_stock WHERE branch_no LIKE 'A14%'");
            Exec("DELETE FROM t_bd_item_combsplit WHERE comb_item_no LIKE 'A14%'");
            Exec("DELETE FROM t_bd_branch_info WHERE branch_no LIKE 'A14%'");
        }

        /// <summary>
        /// Reads the stored balance and decrypts it with the same class that encrypted it, so the
        /// tests compare plain amounts.
        /// </summary>
        private static decimal Balance()
        {
            return new EVMETOR.ISHOP4.BLL.RMVipInfoBll().Decrypt(Query("SELECT residual_amt FROM t_rm_vip_info WHERE card_id = @c", P("@c", Card)).Rows[0][0].ToString());
        }

        [Fact]
        public void AMemberIsFoundByCardAndByQuery()
        {
            // GetVipInfo answers a JSON string, which is parsed a second time to reach card_id.
            JObject vip = JObject.Parse(PosApi.Post<string>("GetVipInfo?cardNo=A14N001"));
            Assert.Equal(Card, (string)vip["card_id"]);

            var found = PosApi.Post<Result<string>>("QueryVipInfo", new VipQueryRequest { mobile = "13914140001" });
            // The query result comes back as a binary-format string and is decoded into a
            // DataTable with a single row.
            DataTable rows = DataTableConvertor.FromBinaryString<DataTable>(found.Data);
            Assert.Equal(Card, rows.Rows.Cast<DataRow>().Single()["card_id"].ToString());

            // No match gives null Data with the not-found message. A request with no conditions at
            // all gets the ask-for-conditions message instead.
            var none = PosApi.Post<Result<string>>("QueryVipInfo", new VipQueryRequest { vip_name = "无此人A14" });
            Assert.Null(none.Data);
            Assert.Equal("未找到符合条件的会员！", none.Message);
            Assert.Equal("请输入会员查询条件！", PosApi.Post<Result<string>>("QueryVipInfo", new VipQueryRequest()).Message);
        }

        [Fact]
        public void ATopUpPostedInTheBinaryFormatRaisesTheBalanceAndAWrongCardNumberChangesNothing()
        {
            // addAmt of 100 on top of the seeded balance of 50 is expected to leave 150.
            var topUp = new SavCardAddAmtByRMBDTO
            {
                storeNo = Branch, cashierNO = "1001", shiftNumber = "1", sheetNo = "A14S001", cardId = Card, cardNo = "A14N001", addAmt = 100m, addAcc = 0m,
                strRemainAmt = "50", payAmt = 100m, payType = "RMB", payCardNum = "", sendCnt = "0", sendAmt = "0"
            };
            Assert.True(PosApi.Post<bool>("SavCardAddAmtSPay", new CheckdataAndModDto<SavCardAddAmtByRMBDTO> { mod = topUp, checkdata = "" }));
            Assert.Equal(150m, Balance());

            // A new sheet number is used, so the only change from the accepted post is the wrong
            // card number. The balance must then stay at 150.
            topUp.sheetNo = "A14S002";
            topUp.cardNo = "A14WRONG";
            Assert.False(PosApi.Post<bool>("SavCardAddAmtSPay", new CheckdataAndModDto<SavCardAddAmtByRMBDTO> { mod = topUp, checkdata = "" }));
            Assert.Equal(150m, Balance());
        }

        [Fact]
        public void TheStockOfAnItemOrOfABundlesPartsIsAnswered()
        {
            // Branch stock is 7 for A14I1 and 3 for A14I2.
            Exec("INSERT INTO t_im_branch_stock (branch_no, item_no, stock_qty) VALUES (@b, 'A14I1', 7), (@b, 'A14I2', 3)", P("@b", Branch));
            // Bundle A14K is made of 1 × A14I1 and 2 × A14I2.
            Exec("INSERT INTO t_bd_item_combsplit (comb_item_no, item_no, item_qty) VALUES ('A14K', 'A14I1', 1), ('A14K', 'A14I2', 2)");

            // itemType 0 looks up the item itself and answers its own stock of 7.
            JObject single = JObject.Parse(PosApi.Post("GetItemStockQtyWithGeneral?branchNo=" + Branch + "&itemNo=A14I1&itemType=0"));
            Assert.Equal(7m, (decimal)single["Data"][0]["stock_qty"]);

            // itemType 1 answers each part of the bundle with its raw branch stock. A14I2 shows 3,
            // not 3 divided by its bundle quantity of 2.
            JArray parts = (JArray)JObject.Parse(PosApi.Post("GetItemStockQtyWithGeneral?branchNo=" + Branch + "&itemNo=A14K&itemType=1"))["Data"];
            Assert.Equal(new[] { "A14I1:7", "A14I2:3" }, parts.Select(p => (string)p["item_no"] + ":" + (decimal)p["stock_qty"]).ToArray());
        }
    }
}
