/*
 * Tests the save, delete and approve checks of several member-sheet validators against rows seeded
 * once. All seeded keys start with "VV", so they can be cleared first. Each check returns a bool
 * and sets the err string passed by ref. Some validators collect several messages into that
 * string. The seeded approve_flag, sale_status, card_status and limit_sendbranch values decide
 * which cases pass.
 */
using System.Collections.Generic;
using JalviNo.CalteNo.Domain.Vip.Implement;
using JalviNo.CalteNo.Entity;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Domain
{
    public class VipSheetValidatorTests
    {
        static VipSheetValidatorTests()
        {
            Exec(@"DELETE FROM t_rm_vip_packageinfo WHERE package_no LIKE 'VV%'; DELETE FROM t_rm_vip_packageplan_master WHERE package_planno LIKE 'VV%';
                   DELETE FROM t_rm_vip_plusmaster WHERE sheet_no LIKE 'VV%'; DELETE FROM t_rm_saleman WHERE sale_id LIKE 'VV%';
                   DELETE FROM t_rm_vip_storedinfo WHERE server_no LIKE 'VV%'; DELETE FROM t_rm_vip_storedinfo_branch WHERE server_no LIKE 'VV%';
                   DELETE FROM t_rm_vip_info WHERE card_id LIKE 'VV%'");
            // limit_sendbranch '0' offers VV-A at every store. '1' limits a service to the stores
            // listed in t_rm_vip_storedinfo_branch: VV-B only at 0001 and VV-C only at 0002. VV-X
            // has no row at all.
            Exec(@"INSERT INTO t_rm_vip_packageinfo (package_no, approve_flag, branch_no) VALUES ('VV-P1', '1', 'ALL');
                   INSERT INTO t_rm_vip_packageplan_master (package_planno, approve_flag, branch_no) VALUES ('VV-Q1', '0', 'ALL');
                   INSERT INTO t_rm_vip_packageplan_master (package_planno, approve_flag, branch_no) VALUES ('VV-Q2', '2', 'ALL');
                   INSERT INTO t_rm_vip_plusmaster (sheet_no, approve_flag) VALUES ('VV-PL1', '1');
                   INSERT INTO t_rm_vip_plusmaster (sheet_no, approve_flag) VALUES ('VV-PL2', '0');
                   INSERT INTO t_rm_saleman (sale_id, sale_status) VALUES ('VV-S1', '0');
                   INSERT INTO t_rm_saleman (sale_id, sale_status) VALUES ('VV-S2', '1');
                   INSERT INTO t_rm_vip_storedinfo (server_no, limit_sendbranch) VALUES ('VV-A', '0');
                   INSERT INTO t_rm_vip_storedinfo (server_no, limit_sendbranch) VALUES ('VV-B', '1');
                   INSERT INTO t_rm_vip_storedinfo (server_no, limit_sendbranch) VALUES ('VV-C', '1');
                   INSERT INTO t_rm_vip_storedinfo_branch (server_no, branch_no, flag) VALUES ('VV-B', '0001', '0');
                   INSERT INTO t_rm_vip_storedinfo_branch (server_no, branch_no, flag) VALUES ('VV-C', '0002', '0');
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_status) VALUES ('VV-C1', 'VV-C1', '0');
                   INSERT INTO t_rm_vip_info (card_id, card_no, card_status) VALUES ('VV-C2', 'VV-C2', '3')");
        }

        /// <summary>
        /// Builds package detail rows that carry only a server_no, which is all the store check
        /// reads.
        /// </summary>
        private static List<t_rm_vip_packageinfo_detail> Services(params string[] serverNos)
        {
            return new List<string>(serverNos).ConvertAll(s => new t_rm_vip_packageinfo_detail { server_no = s });
        }

        [Fact]
        public void PackageServicesMustBeOfferedAtEveryNamedStore()
        {
            var validator = new JiCiPackageValidator();
            string err = null;
            // The stores in branch_no are separated by ';'. With 0001 and ALL, both VV-A (any
            // store) and VV-B (store 0001) pass.
            Assert.True(validator.ValidateBeforeNewSave(new t_rm_vip_packageinfo { package_no = "VV-P2", branch_no = "0001;ALL" }, Services("VV-A", "VV-B"), ref err, null), err);

            err = null;
            // Across stores 0001 and 0002, each store gets its own message listing the services it
            // lacks, in detail order. Store 0001 lacks VV-C and VV-X, and store 0002 lacks VV-B
            // and VV-X.
            Assert.False(validator.ValidateBeforeUpdateSave(new t_rm_vip_packageinfo { package_no = "VV-P2", branch_no = "0001;0002" },
                Services("VV-A", "VV-B", "VV-C", "VV-X"), null, null, null, ref err, null));
            Assert.Contains("门店0001下不存在计次方案VV-C,VV-X！", err);
            Assert.Contains("门店0002下不存在计次方案VV-B,VV-X！", err);

            err = null;
            // VV-P1 already exists, so saving it as new is refused as a duplicate code. It is also
            // approved, so deleting it is refused.
            Assert.False(validator.ValidateBeforeNewSave(new t_rm_vip_packageinfo { package_no = "VV-P1", branch_no = "ALL" }, Services("VV-A"), ref err, null));
            Assert.Equal("此套餐编码已存在，请重新输入！", err);
            Assert.False(validator.ValidateBeforeDelete("VV-P1", ref err));
        }

        [Fact]
        public void PackagePlanNumberIsUniqueAndOnlyOpenPlansAreDeleted()
        {
            var validator = new JiCiPackagePlanValidator();
            string err = null;
            // VV-Q1 exists, so a new save with that number is a duplicate even with no details.
            Assert.False(validator.ValidateBeforeNewSave(new t_rm_vip_packageplan_master { package_planno = "VV-Q1", branch_no = "ALL" },
                new List<t_rm_vip_packageplan_detail>(), ref err, null));
            Assert.Equal("此套餐编码已存在，请重新输入！", err);
            // Only the open plan (approve_flag '0') can be deleted. An approved plan ('2') and a
            // plan number that does not exist are both refused.
            Assert.True(validator.ValidateBeforeDelete("VV-Q1", ref err));
            Assert.False(validator.ValidateBeforeDelete("VV-Q2", ref err));
            Assert.False(validator.ValidateBeforeDelete("VV-NONE", ref err));
        }

        [Fact]
        public void PlusSheetRefusesDuplicateItemsAndDeletingApprovedSheets()
        {
            var validator = new PLValidator();
            string err = null;
            // Item A appears twice, and the message names it.
            var details = new List<t_rm_vip_plusdetail> { new t_rm_vip_plusdetail { item_no = "A" }, new t_rm_vip_plusdetail { item_no = "B" }, new t_rm_vip_plusdetail { item_no = "A" } };
            Assert.False(validator.ValidateBeforeNewSave(new t_rm_vip_plusmaster(), details, ref err, null));
            Assert.Equal("明细商品[A]重复", err);

            Assert.False(validator.ValidateBeforeDelete("VV-PL1", ref err));
            Assert.Equal("该单据已审核，不可删除！", err);
            Assert.True(validator.ValidateBeforeDelete("VV-PL2", ref err));
            // A sheet number with no row is reported as already deleted.
            Assert.False(validator.ValidateBeforeDelete("VV-NONE", ref err));
            Assert.Equal("该单据已删除！", err);
        }

        [Fact]
        public void ConversionSheetNeedsAUsableCardAndAnActiveSalesperson()
        {
            var validator = new CCValidator();
            string err = null;
            var details = new List<t_rm_tend_vip_conver_detail> { new t_rm_tend_vip_conver_detail() };
            // VV-C1 is a usable card (status '0') and VV-S1 an active salesperson (status '0'), so
            // approval passes with one detail row.
            Assert.True(validator.ValidateBeforeApprove(new t_rm_tend_vip_conver_master { card_id = "VV-C1", sale_man_id = "VV-S1" }, details, ref err, null), err);

            // The card with status '3' and the salesperson with status '1' are both reported in
            // the one err string.
            Assert.False(validator.ValidateBeforeApprove(new t_rm_tend_vip_conver_master { card_id = "VV-C2", sale_man_id = "VV-S2" }, details, ref err, null));
            Assert.Contains("会员卡[VV-C2]已停用或挂失!", err);
            Assert.Contains("营业员【VV-S2】已禁用，禁止发生任何业务！", err);

            // Even with a valid card and salesperson, an empty detail list refuses approval.
            Assert.False(validator.ValidateBeforeApprove(new t_rm_tend_vip_conver_master { card_id = "VV-C1", sale_man_id = "VV-S1" },
                new List<t_rm_tend_vip_conver_detail>(), ref err, null));
            Assert.Equal("单据明细不能为空！", err);
        }

        [Fact]
        public void VisitRecordChecksTheSalespersonAndNewSaveNeedsDetails()
        {
            var validator = new ComRegValidator();
            string err = null;
            // The message for an unknown salesperson ends with a new line.
            Assert.False(validator.ValidateBeforeNewSave(new t_vip_ta_flow_master { sale_id = "VV-S9" }, null, ref err, null));
            Assert.Equal("营业员[VV-S9]不存在!" + System.Environment.NewLine, err);
            // With a known salesperson, null details are the next reason for refusal.
            Assert.False(validator.ValidateBeforeNewSave(new t_vip_ta_flow_master { sale_id = "VV-S1" }, null, ref err, null));
            Assert.Equal("单据明细不能为空！", err);
            Assert.True(validator.ValidateBeforeNewSave(new t_vip_ta_flow_master { sale_id = "VV-S1" }, new List<t_vip_ta_flow_detail> { new t_vip_ta_flow_detail() }, ref err, null));
            // Approval with null details is refused as well.
            Assert.False(validator.ValidateBeforeApprove(new t_vip_ta_flow_master { sale_id = "VV-S1" }, null, ref err, null));
        }
    }
}
