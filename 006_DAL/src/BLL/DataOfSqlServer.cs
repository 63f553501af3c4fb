/*
 * Builds SQL Server query text for member SMS and WeChat reminder jobs, runs it, and returns each
 * result as a DataTable. Most public methods follow the same path. They optionally read a
 * checkpoint with getBreakpo and bind @beginTitem, @endTitem, @allsalehh and, where used, @point
 * as SqlParameter objects. They pair those with text from a private builder in a SqlTranParm, add
 * it to a fresh ModSqlExecute, and call SelectData, or SubmitChanges for the two purges. Several
 * builders switch to a different statement when GlobalVar.AppCode matches a ProductInfo database
 * name, and each builder appends its checkpoint filter only when the checkpoint string is
 * non-empty.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DAL;
using Model;
using System.Linq;

namespace BLL
{
    public partial class DataOfSqlServer
    {
        #region 拼Sql,返回表
        #region 拼Sql
        /// <summary>
        /// 拼Sql语句
        /// <para>余额短信提醒</para>
        /// </summary>
        /// <returns></returns>
        private string getObjpoDataListSqliShop4(decimal price, string beginTitem, string endTitem, int allsalehh)
        {
            // The statement uses comma-style joins over three sources. They are member rows A,
            // pending messages b (oper_type '0' or 'F', send_flag '0', flow_amt not negative) and
            // card sales c (sell_way 'A'), matched on card_id and on flow_no.
            StringBuilder StrB = new StringBuilder();

            StrB.Append(" SELECT distinct select_flag = '0',A.card_id,A.card_no,vip_name,vip_tel,social_id,mobile,vip_add,live_place,b.card_id as card_id ,b.flow_no as flow_no,b.flow_id as flow_id                                                          ");
            StrB.Append(" FROM t_rm_vip_info as A ,                                               ");
            StrB.Append(" (select card_id,flow_no,flow_id from  mess_t_vip_message  where card_id is not null  ");
            StrB.Append("   and (oper_type = '0' or oper_type='F') and send_flag = '0' and flow_amt>=0) as  b, ");
            // sale_money is ISNULL(sale_amount,0), so a sale with no recorded amount only passes
            // the price test when price is 0 or below.
            StrB.Append(" (select isnull(sale_amount,0) as sale_money,card_id, flow_no,oper_date  from t_rm_payflow where card_id is not null and sell_way='A'  )  as c ");
            StrB.Append("  WHERE  A.card_status = '0' AND (A.card_id = b.card_id ) and (A.card_id = c.card_id) ");
            // price is written into the text as a literal rather than bound as a parameter, so a
            // price of 50 produces "c.sale_money >=50".
            StrB.Append("  and (c.card_id = b.card_id) and c.sale_money >=" + price + " and c.flow_no = b.flow_no ");
            StrB.Append(" and c.oper_date >= @beginTitem and c.oper_date <= @endTitem ");
            // datediff with hh counts hour boundaries crossed. With @allsalehh 24, a sale 30 hours
            // old is excluded even when it lies inside the begin/end range.
            StrB.Append("  and datediff( hh, c.oper_date, GETDATE())<=@allsalehh ");
            return StrB.ToString();

        }

        /// <summary>
        /// 返回表
        /// <para>余额短信提醒</para>
        /// </summary>
        /// <returns></returns>
        public DataTable GetMobilePayMess(string beginTitem, string endTitem)
        {
            // Unlike the other readers here, this one attaches no SqlParameter array; the two date
            // strings are handed only to GetMobilePayMessSql.
            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = this.GetMobilePayMessSql(beginTitem, endTitem),
                Parm = null
            });
            dt = mse.SelectData();
            return dt;
        }


        /// <summary>
        /// 拼Sql语句
        /// <para>返利卡消费短信提醒</para>
        /// </summary>
        /// <returns></returns>
        private string getObjpoDataListSqlfanli(string beginTitem, string endTitem, int allsalehh)
        {
            StringBuilder StrB = new StringBuilder();

            // Rebate rows (a) are paired with their message row (b) by card, by voucher_no equal
            // to flow_no, and by equal oper_date. They are kept only when the message is unsent
            // with oper_type 'L', and the rebate row has send_flag '1' and oper_type 'A'.
            StrB.Append(@"
                select a.voucher_no AS flow_no,  mobile,a.card_id, vip_name,a.oper_date,b.flow_id,b.mess
                from t_rm_vip_rebate a 
                inner join mess_t_vip_message b on a.card_id= b.card_id and a.voucher_no=b.flow_no 
                inner join t_rm_vip_info c on a.card_id=c.card_id

                where a.oper_date >= @beginTitem and a.oper_date <= @endTitem
                and datediff( hh, a.oper_date, GETDATE())<=@allsalehh and b.oper_type='L'  and b.oper_date=a.oper_date
                AND b.send_flag='0' AND a.send_flag='1'  and a.oper_type='A' 
            ");
            // For the YYT6 database the builder is cleared and refilled with the same statement
            // plus b.mess_type='L'. The Clear is required because the default text has already
            // been appended.
            if (GlobalVar.AppCode == ProductInfo.cylalixYYT6_DB_Name)
            {
                StrB.Clear();

                StrB.Append(@"
                select a.voucher_no AS flow_no,  mobile,a.card_id, vip_name,a.oper_date,b.flow_id,b.mess
                from t_rm_vip_rebate a 
                inner join mess_t_vip_message b on a.card_id= b.card_id and a.voucher_no=b.flow_no 
                inner join t_rm_vip_info c on a.card_id=c.card_id

                where a.oper_date >= @beginTitem and a.oper_date <= @endTitem
                and datediff( hh, a.oper_date, GETDATE())<=@allsalehh and b.oper_type='L'  and b.oper_date=a.oper_date
                AND b.send_flag='0' AND a.send_flag='1' and b.mess_type='L' and a.oper_type='A'  
                ");
            }

            return StrB.ToString();
        }

        /// <summary>
        /// 拼Sql语句
        /// <para>积次短信提醒</para>
        /// </summary>
        /// <returns></returns>
        private string getObjpoDataListSqlijici(int count, string beginTitem, string endTitem, int allsalehh, string point)
        {
            StringBuilder StrB = new StringBuilder();

            // Stored-value sale flows (a) are left-joined to t_rm_vip_stored by sheet_no, so a
            // flow without a matching stored row is still returned, with NULLs in B's columns.
            StrB.Append(" SELECT distinct a.sheet_no AS flow_no, tel_no AS mobile,cust_no as card_id,cust_name as vip_name,a.oper_date,a.flow_id,a.branch_no FROM");
            StrB.Append("                t_rm_vip_stored_saleflow  a");
            StrB.Append("                LEFT JOIN t_rm_vip_stored B");
            StrB.Append("                ON a.sheet_no=b.sheet_no");
            // WHERE 1=1 lets every later condition, including the optional checkpoint, begin with
            // "and".
            StrB.Append("                WHERE 1=1 ");
            StrB.Append(" and a.oper_date >= @beginTitem and a.oper_date <= @endTitem ");
            StrB.Append("  and datediff( hh, a.oper_date, GETDATE())<=@allsalehh ");
            // point is the checkpoint from getBreakpo. When it is null or empty, no flow_id lower
            // bound is added and the whole time window is read.
            if (!string.IsNullOrEmpty(point))
            {
                StrB.Append(" and a.flow_id>@point ");
            }
            // count is spliced in inside quotes, so a count of 3 becomes "AND consume_count>'3'".
            StrB.Append("  AND consume_count>'" + count + "' ");

            // For the listed products the text is rebuilt, with the eShopXN6 name compared
            // case-insensitively. It also returns the branch (first four characters of a.branch_no
            // matched to t_bd_branch_info), B.valid_date as expire_date and the server name, and
            // it repeats the same time, checkpoint and count filters.
            if (GlobalVar.AppCode == ProductInfo.cylalixYYT6_DB_Name || GlobalVar.AppCode == ProductInfo.cylalixEWEIGHT5_DB_Name 
                || GlobalVar.AppCode == ProductInfo.cylalixEBEAUTY5_DB_Name || GlobalVar.AppCode == ProductInfo.cylalixESHOP5_DB_Name 
                || GlobalVar.AppCode.ToLower() == ProductInfo.eShopXN6_DB_Name.ToLower())
            {
                StrB.Clear();
                StrB.Append(" SELECT distinct a.sheet_no AS flow_no, tel_no AS mobile,cust_no as card_id,cust_name as vip_name,a.oper_date,a.flow_id" +
                                "\r\n" + "                                ,a.branch_no as consum_branch_no, branch.branch_name as consum_branch_name,B.valid_date AS expire_date,si.server_name");
                StrB.Append("\r\n" + "                            FROM t_rm_vip_stored_saleflow  a");
                StrB.Append("\r\n" + "                            LEFT JOIN t_rm_vip_stored B ON a.sheet_no=b.sheet_no");
				StrB.Append("\r\n" + "                            LEFT JOIN t_bd_branch_info branch with(nolock) on left(a.branch_no,4)= branch.branch_no");
                StrB.Append("\r\n" + "                            LEFT JOIN t_rm_vip_storedinfo si with(nolock) on si.server_no=a.server_no");
                StrB.Append("\r\n" + "                            WHERE 1=1 ");
                StrB.Append(" and a.oper_date >= @beginTitem and a.oper_date <= @endTitem ");
                StrB.Append("\r\n" + "  and datediff( hh, a.oper_date, GETDATE())<=@allsalehh ");
                if (!string.IsNullOrEmpty(point))
                {
                    StrB.Append("\r\n" + " and a.flow_id>@point ");
                }
                StrB.Append("\r\n" + "  AND consume_count>'" + count + "' ");
            }
            // The order clause is appended after either branch, so rows always ascend by flow_id,
            // the same column the checkpoint is compared against.
            StrB.Append(" order by a.flow_id");

            return StrB.ToString();
        }

        #endregion

        #region 返回表
        /// <summary>
        /// 返回表
        /// <para>余额短信提醒</para>
        /// </summary>
        /// <returns></returns>
        public DataTable GetObjpoAllListiShop4(decimal price, string beginTitem, string endTitem, int allsalehh)
        {
            // Null date strings are bound as empty strings. price is not bound because
            // getObjpoDataListSqliShop4 writes it into the text.
            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            SqlParameter[] parms = new SqlParameter[] {
               new SqlParameter("@allsalehh",allsalehh),
               new SqlParameter("@beginTitem",beginTitem ?? string.Empty),
               new SqlParameter("@endTitem",endTitem ?? string.Empty)
            };

            mse.Add(new SqlTranParm()
            {
                strSql = getObjpoDataListSqliShop4(price, beginTitem, endTitem, allsalehh),
                Parm = parms
            });
            dt = mse.SelectData();
            return dt;

        }

        /// <summary>
        /// 返回表
        /// <para>返利卡消费短信提醒</para>
        /// </summary>
        /// <returns></returns>
        public DataTable GetObjpoAllListfanli(string beginTitem, string endTitem, int allsalehh)
        {
            // Binds the same three values as the balance reminder; this statement has no
            // checkpoint, so no @point is sent.
            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@allsalehh",allsalehh),
                new SqlParameter("@beginTitem",beginTitem ?? string.Empty),
                new SqlParameter("@endTitem",endTitem ?? string.Empty)
            };

            mse.Add(new SqlTranParm()
            {
                strSql = getObjpoDataListSqlfanli(beginTitem, endTitem, allsalehh),
                Parm = parms
            });
            dt = mse.SelectData();
            return dt;

        }

        /// <summary>
        /// 返回表
        /// <para>积次短信提醒</para>
        /// </summary>
        /// <returns></returns>
        public DataTable GetObjpoAllListijici(int price, string beginTitem, string endTitem, int allsalehh)
        {

            // The checkpoint is read for table t_rm_vip_stored_saleflow with key "0". The returned
            // string is both bound as @point and passed to the builder, which adds the flow_id
            // filter only when it is non-empty.
            string bp = getBreakpo("t_rm_vip_stored_saleflow", "0");

            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@allsalehh",allsalehh),
                new SqlParameter("@point",bp),
                new SqlParameter("@beginTitem",beginTitem ?? string.Empty),
                new SqlParameter("@endTitem",endTitem ?? string.Empty)
            };

            mse.Add(new SqlTranParm()
            {
                strSql = getObjpoDataListSqlijici(price, beginTitem, endTitem, allsalehh,bp),
                Parm = parms
            });
            dt = mse.SelectData();
            return dt;

        }
        #endregion
        #endregion


        public DataTable GetCardPay(string beginTitem, string endTitem, int allsalehh)
        {
            // Top-up reminders keep their checkpoint under table t_rm_vip_savelist with key "1".
            string bp = getBreakpo("t_rm_vip_savelist", "1");

            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@allsalehh",allsalehh),
                new SqlParameter("@point",bp),
                new SqlParameter("@beginTitem",beginTitem ?? string.Empty),
                new SqlParameter("@endTitem",endTitem ?? string.Empty)
            };

            mse.Add(new SqlTranParm()
            {
                strSql = getCardPaySql(beginTitem, endTitem, allsalehh, bp),
                Parm = parms
            });
            dt = mse.SelectData();
            return dt;
        }

        private string getCardPaySql(string beginTitem, string endTitem, int allsalehh, string point)
        {
            StringBuilder StrB = new StringBuilder();

            // Member, top-up (savelist rows with oper_type '5' and com_flag '0') and message rows
            // (oper_type '5') are inner-joined on card_id and flow_no, so a top-up with no
            // matching message row is dropped.
            StrB.Append(" SELECT distinct select_flag = '0',A.card_id,A.card_no,vip_name,vip_tel,social_id,mobile,vip_add,live_place,b.card_id as card_id,b.flow_no as flow_no,MAX(b.flow_id) as flow_id ,ms.flow_id as msflowid ");
            StrB.Append(" FROM t_rm_vip_info as A  inner join t_rm_vip_savelist b on a.card_id=b.card_id  inner join mess_t_vip_message ms on b.card_id=ms.card_id and b.flow_no=ms.flow_no ");
            StrB.Append(" WHERE b.card_id is not null and b.oper_type = '5' and ms.oper_type='5'  and b.com_flag = '0' and  a.card_status = '0' ");
            StrB.Append(" and b.ope_date >= @beginTitem and b.ope_date <= @endTitem ");
            StrB.Append(" and datediff( hh, b.ope_date, GETDATE())<=@allsalehh");
            StrB.Append(" and exists(select 1 from t_rm_saleflow where flow_no=b.flow_no) ");//计次充值预约时，存储卡充值M卡积次，未开启积次短信。

            if (!string.IsNullOrEmpty(point))
            {
                // The checkpoint is tested on each savelist row before grouping, so only rows
                // above it contribute to MAX(b.flow_id).
                StrB.Append(" and (b.flow_id>@point)");
            }

            // Grouping by every non-aggregated column collapses several savelist rows of one flow
            // into a single row carrying MAX(b.flow_id), and ordering by that maximum keeps output
            // in checkpoint order. For example, two rows of one flow with ids 101 and 105 give one
            // row with flow_id 105.
            StrB.Append(@" group by A.card_id,A.card_no,vip_name,vip_tel,social_id,mobile,vip_add,live_place,b.card_id
                            ,b.flow_no,ms.flow_id ");
            StrB.Append("  order by max(b.flow_id) ");

            return StrB.ToString();

        }

        /// <summary>
        /// 计次寄存
        /// </summary>
        /// <param name="beginTitem"></param>
        /// <param name="endTitem"></param>
        /// <param name="allsalehh"></param>
        /// <returns></returns>
        public DataTable GetCardJcList(string beginTitem, string endTitem, int allsalehh)
        {
            // Deposit (is_jc true) and pickup (is_jc false) both read t_rm_tend_luggage_info but
            // keep separate checkpoints, under keys "0" and "1".
            string bp = getBreakpo("t_rm_tend_luggage_info", "0");

            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@allsalehh",allsalehh),
                new SqlParameter("@point",bp),
                new SqlParameter("@beginTitem",beginTitem ?? string.Empty),
                new SqlParameter("@endTitem",endTitem ?? string.Empty)
            };

            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = getCardJcqhSql(beginTitem, endTitem, true, allsalehh, bp),
                Parm = parms
            });
            dt = mse.SelectData();
            return dt;
        }
        /// <summary>
        /// 计次提货
        /// </summary>
        /// <param name="beginTitem"></param>
        /// <param name="endTitem"></param>
        /// <param name="allsalehh"></param>
        /// <returns></returns>
        public DataTable GetCardQhList(string beginTitem, string endTitem, int allsalehh)
        {
            string bp = getBreakpo("t_rm_tend_luggage_info", "1");

            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@allsalehh",allsalehh),
                new SqlParameter("@point",bp),
                new SqlParameter("@beginTitem",beginTitem ?? string.Empty),
                new SqlParameter("@endTitem",endTitem ?? string.Empty)
            };

            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = getCardJcqhSql(beginTitem, endTitem, false, allsalehh, bp),
                Parm = parms
            });
            dt = mse.SelectData();
            return dt;
        }

        private string getCardJcqhSql(string beginTitem, string endTitem, bool is_jc, int allsalehh, string point)
        {
            StringBuilder StrB = new StringBuilder();

            // b.com_no is returned under the name flow_id. It is also the column the checkpoint
            // and the final ordering use, so these lists advance by com_no.
            StrB.Append(" SELECT distinct select_flag = '0',A.card_id,A.card_no,vip_name,vip_tel,social_id,mobile,vip_add,live_place,b.flow_no as flow_no,b.com_no as flow_id,b.item_no as item_no,b.other2,b.oper_date,b.branch_no      ");
            StrB.Append(" FROM t_rm_vip_info as A ,   ");

            #region +yyt
            // For YYT6 the derived table also carries card_id and members are matched on card_id;
            // every other product matches on card_no.
            if (GlobalVar.AppCode == ProductInfo.cylalixYYT6_DB_Name)
            {
                // is_jc chooses sell_way 'A' when true and 'B' when false. Both branches drop rows
                // with an empty card_no, a com_flag other than '0' (NULL counts as '0'), or the
                // excluded memo text. A NULL memo also fails the != test, so those rows are
                // dropped as well.
                if (is_jc)
                {
                    StrB.Append(@" (select com_no, card_id, card_no,flow_no,flow_id,oper_date,item_no,other2,branch_no  
                                    from  t_rm_tend_luggage_info  
                                    where  
                                        ISNULL(card_no,'')<>''  
                                        AND (sell_way = 'A' )  
                                        AND ISNULL(com_flag,'0') = '0' 
                                        AND memo!='计次充值寄存'
                                        AND oper_date >= @beginTitem and oper_date <= @endTitem 
                                        AND datediff( hh, oper_date, GETDATE())<=@allsalehh
                                      ");
                    if (!string.IsNullOrEmpty(point))
                    {
                        StrB.Append("AND com_no>@point ");
                    }
                    StrB.Append(" )  as  b  ");
                }
                else
                {
                    StrB.Append(@" (select com_no,card_id, card_no,flow_no,flow_id,oper_date,item_no,other2,branch_no  
                                from  t_rm_tend_luggage_info  
                                where  
                                    ISNULL(card_no,'')<>''  
                                    AND ( sell_way = 'B')  
                                    AND  ISNULL(com_flag,'0') = '0' 
                                    AND memo!='计次充值寄存'
                                    AND oper_date >= @beginTitem and oper_date <= @endTitem 
                                    AND datediff( hh, oper_date, GETDATE())<=@allsalehh ");
                    if (!string.IsNullOrEmpty(point))
                    {
                        StrB.Append("AND com_no>@point ");
                    }
                    StrB.Append("  )  as  b  ");
                }

                StrB.Append(" WHERE  A.card_status = '0' AND A.card_id = b.card_id  ");
            }
            #endregion

            #region else
            else
            {
                if (is_jc)
                {
                    StrB.Append(@" (select com_no, card_no,flow_no,flow_id,oper_date,item_no,other2,branch_no  
                                    from  t_rm_tend_luggage_info  
                                    where  
                                        ISNULL(card_no,'')<>''  
                                        AND (sell_way = 'A' )  
                                        AND ISNULL(com_flag,'0') = '0' 
                                        AND memo!='计次充值寄存'
                                        AND oper_date >= @beginTitem and oper_date <= @endTitem 
                                        AND datediff( hh, oper_date, GETDATE())<=@allsalehh
                                      ");
                    if (!string.IsNullOrEmpty(point))
                    {
                        StrB.Append("AND com_no>@point ");
                    }
                    StrB.Append(" )  as  b  ");
                }
                else
                {
                    StrB.Append(@" (select com_no,card_no,flow_no,flow_id,oper_date,item_no,other2,branch_no  
                                from  t_rm_tend_luggage_info  
                                where  
                                    ISNULL(card_no,'')<>''  
                                    AND ( sell_way = 'B')  
                                    AND  ISNULL(com_flag,'0') = '0' 
                                    AND memo!='计次充值寄存'
                                    AND oper_date >= @beginTitem and oper_date <= @endTitem 
                                    AND datediff( hh, oper_date, GETDATE())<=@allsalehh ");
                    if (!string.IsNullOrEmpty(point))
                    {
                        StrB.Append("AND com_no>@point ");
                    }
                    StrB.Append("  )  as  b  ");
                }
                StrB.Append(" WHERE  A.card_status = '0' AND A.card_no = b.card_no  ");
            }
            #endregion

            // Flows that already have a message of type 'H' (is_jc true) or 'Q' (is_jc false)
            // dated inside the same window are excluded. A flow is therefore listed only until a
            // message row for it is written.
            if (is_jc)
            {
                StrB.Append("  and b.flow_no not in (select flow_no from mess_t_vip_message where oper_type='H' and oper_date >=@beginTitem"
                    + " and oper_date <= @endTitem AND datediff( hh, oper_date, GETDATE())<=@allsalehh )  ");
            }
            else
            {
                StrB.Append("  and b.flow_no not in (select flow_no from mess_t_vip_message where oper_type='Q' and oper_date >= @beginTitem" +
                    " and oper_date <= @endTitem AND datediff( hh, oper_date, GETDATE())<=@allsalehh )  ");
            }
            // Output ascends by com_no, matching the value exposed as flow_id.
            StrB.Append(" order by b.com_no ");

            return StrB.ToString();
        }
        /// <summary>
        /// 退货扣积分
        /// </summary>
        /// <param name="beginTitem"></param>
        /// <param name="endTitem"></param>
        /// <param name="allsalehh"></param>
        /// <returns></returns>
        public DataTable GetCardThList(string beginTitem, string endTitem, int allsalehh)
        {
            // Return-point deductions keep their checkpoint under table t_rm_payflow with key "0".
            string bp = getBreakpo("t_rm_payflow", "0");

            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@allsalehh",allsalehh),
                new SqlParameter("@point",bp),
                new SqlParameter("@beginTitem",beginTitem ?? string.Empty),
                new SqlParameter("@endTitem",endTitem ?? string.Empty)
            };

            mse.Add(new SqlTranParm()
            {
                strSql = getCardThSql(beginTitem, endTitem, allsalehh, bp),
                Parm = parms
            });
            dt = mse.SelectData();
            return dt;
        }

        private string getCardThSql(string beginTitem, string endTitem, int allsalehh, string point)
        {
            StringBuilder StrB = new StringBuilder();

            // flow_id is a correlated subquery: the largest com_no among card-linked payflow rows
            // with sell_way 'B' for the message's flow_no. When no payflow row qualifies, it is
            // NULL.
            StrB.Append(" SELECT distinct select_flag = '0',A.card_id,A.card_no,vip_name,vip_tel,social_id,mobile,vip_add,live_place,ms.flow_no as flow_no,(select MAX(com_no) from t_rm_payflow p where p.flow_no=ms.flow_no  and  ISNULL(p.card_id,'')<>''  and  p.sell_way = 'B'  ");
            if (!string.IsNullOrEmpty(point))
            {
                // The checkpoint sits inside that subquery, so it does not drop message rows. A
                // message whose payflow rows all lie at or below the checkpoint is still returned,
                // with flow_id NULL.
                StrB.Append(" and p.com_no>@point ");
            }
            StrB.Append(" ) as flow_id ,ms.flow_id as msflowid   FROM mess_t_vip_message ms inner join t_rm_vip_info A ");
            StrB.Append(" on ms.card_id=a.card_id  ");
            // Messages qualify when they are unsent, of type '0' or 'F', belong to an active
            // member (card_status '0'), fall inside the begin/end range and have a negative
            // flow_amt. The negative amount separates them from the non-negative amounts read by
            // getObjpoDataListSqliShop4.
            StrB.Append(" WHERE A.card_status='0' AND (ms.oper_type='0' or ms.oper_type='F') ");
            StrB.Append(" and ms.send_flag='0' ");
            StrB.Append(" and ms.oper_date >= @beginTitem and ms.oper_date <= @endTitem and ms.flow_amt<0 ");

            StrB.Append("  order by ms.flow_id ");

            return StrB.ToString();
        }


        /// <summary>
        /// 获取等级升级短信信息
        /// 
        /// </summary>
        /// <param name="beginTitem">起止时间</param>
        /// <param name="endTitem">停止时间</param>
        /// <param name="allsalehh">最近发送时间限制</param>
        /// <returns>获取等级升级短信信息</returns>
        public DataTable GetVipUpgradeList(string beginTitem, string endTitem, int allsalehh)
        {

            // Only @allsalehh and @point are bound, matching the only placeholders
            // GetVipUpgradeSql writes; a date filter added to the builder would also need binding
            // here.
            string bp = getBreakpo("t_rm_vipupgrade_record", "0");

            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@allsalehh",allsalehh),
                new SqlParameter("@point",bp)
            };

            mse.Add(new SqlTranParm()
            {
                strSql = GetVipUpgradeSql(beginTitem, endTitem, allsalehh, bp),
                Parm = parms
            });
            dt = mse.SelectData();
            return dt;
        }

        private string GetVipUpgradeSql(string beginTitem, string endTitem, int allsalehh, string point)
        {
            StringBuilder StrB = new StringBuilder();

            // For each card only the upgrade record with the highest flow_id for the member's own
            // branch survives, so repeated upgrades yield one row per member. For example, records
            // 7 and 12 for the same card and branch return only 12.
            StrB.Append(@"select * from (
	                            SELECT  a.card_id ,b.vip_name ,b.mobile,b.branch_no ,a.oper_date,a.flow_id  
	                            FROM t_rm_vipupgrade_record a  
	                            INNER JOIN t_rm_vip_info b ON a.card_id = b.card_id 

	                            WHERE datediff( hh, a.oper_date, GETDATE())<=@allsalehh
                                    and  flow_id =(select max(flow_id) from t_rm_vipupgrade_record where card_id=a.card_id and branch_no=b.branch_no)  

                                ");
            if (!string.IsNullOrEmpty(point))
            {
                StrB.Append("and a.flow_id>@point ");
            }
            // The inner query is wrapped as w so the ordering applies to the filtered set; rows
            // come out by ascending flow_id.
            StrB.Append(" )as w  ");
            StrB.Append("   order by w.flow_id   ");
            return StrB.ToString();

        }

        public DataTable GetObjpoAllList2(int day)
        {
            // Runs the statement from getObjpoDataListSql2 with no parameters.
            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = getObjpoDataListSql2(day)
            });
            dt = mse.SelectData();
            return dt;
        }

        /// <summary>
        /// 获取今日发卡数量
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public DataTable GetPlusVipInfo(int day)
        {
            // The text comes from GetPlusVipInfoSql with day as its only input, and it runs
            // without bound parameters.
            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = GetPlusVipInfoSql(day)
            });
            dt = mse.SelectData();
            return dt;
        }


        public DataTable GetObjpoAllList13(int day)
        {
            // day is forwarded to getObjpoDataListSql13, where it sets how many days ahead a gift
            // certificate's end date may lie.
            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = getObjpoDataListSql13(day)
            });
            dt = mse.SelectData();
            return dt;
        }

        /// <summary>
        /// 获取会员失效的预约提醒
        /// </summary>
        /// <returns></returns>
        public DataTable GetVipEndDate()
        {
            // Lists the unsent oper_type ']' messages built by getObjpoDataListSql14.
            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = getObjpoDataListSql14()
            });
            dt = mse.SelectData();
            return dt;
        }

        /// <summary>
        /// 获取储值卡失效的预约提醒
        /// </summary>
        /// <returns></returns>
        public DataTable GetVipSavEndDate()
        {
            // Lists the unsent oper_type '[' messages built by getObjpoDataListSql15.
            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = getObjpoDataListSql15()
            });
            dt = mse.SelectData();
            return dt;
        }


        #region 获取发送失败的短信
        /// <summary>
        /// 获取发送失败的信件
        /// </summary>
        /// <returns></returns>
        public DataTable GetVipMsgAllList(int day)
        {
            // Selects at most 1000 message ids meeting the same age rule as DeleteVipMsgAllList. A
            // row qualifies when it was sent on either channel ('1') and is at least day days old,
            // or is still unsent on either channel ('0') and is at least 15 days old.
            DataTable dt = new DataTable();
            StringBuilder selSql = new StringBuilder();
            selSql.Append(" select top 1000 flow_id from mess_t_vip_message as a ");
            // DateDiff with dd counts midnights crossed. With day 7, a 10-day-old row with
            // send_flag '1' qualifies, while a 10-day-old row with send_flag '0' waits until it
            // reaches 15.
            selSql.Append(" where (DateDiff(dd,a.oper_date,GETDATE())>=" + day + @" and (a.send_flag='1' or send_flag_wx='1')) ");
            selSql.Append(" or (DateDiff(dd,a.oper_date,GETDATE())>=15 and (a.send_flag='0' or a.send_flag_wx='0')) ");

            string strSql = selSql.ToString();

            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = strSql
            });
            dt = mse.SelectData();
            return dt;
        }


        /// <summary>
        /// 删除发送失败的信件
        /// </summary>
        /// <returns></returns>
        public bool DeleteVipMsgAllList(int day)
        {
            StringBuilder strSql = new StringBuilder();
            // day1 is the batch size. Each call deletes at most 1000 rows chosen by the inner TOP,
            // and any further matches stay for later calls.
            int day1 = 1000;
            strSql.Append(" delete mess_t_vip_message where flow_id in( ");
            strSql.Append(" select top " + day1 + @"  flow_id  from mess_t_vip_message as a ");
            strSql.Append(" where (DateDiff(dd,a.oper_date,GETDATE())>=" + day + @" and (a.send_flag='1' or send_flag_wx='1')) ");
            strSql.Append(" or (DateDiff(dd,a.oper_date,GETDATE())>=15 and (a.send_flag='0' or a.send_flag_wx='0')) ");
            strSql.Append(" ) ");

            string strSql1 = strSql.ToString();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = strSql1
            });
            bool bl = false;
            // The result is the flag from ModSqlExecute.SubmitChanges; this method reports only
            // that flag, not how many rows were removed.
            bl = mse.SubmitChanges();
            return bl;
        }
        /// <summary>
        /// 获取发送失败的短信
        /// </summary>
        /// <returns></returns>
        public DataTable GetFlowMsgAllList()
        {
            DataTable dt = new DataTable();
            StringBuilder selSql = new StringBuilder();
            // Lists up to 1000 t_ms_mess_flow ids whose send_date is at least 7 days old.
            selSql.Append(" select top 1000 flow_id from t_ms_mess_flow as a where DateDiff(dd,a.send_date,GETDATE())>=7    ");

            string strSql = selSql.ToString();

            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = strSql
            });
            dt = mse.SelectData();
            return dt;
        }


        /// <summary>
        /// 删除发送失败的短信
        /// </summary>
        /// <returns></returns>
        public bool DeleteFlowMsgAllList()
        {
            StringBuilder strSql = new StringBuilder();
            int day1 = 1000;
            strSql.Append(" delete t_ms_mess_flow where flow_id in( ");
            // The delete requires an age strictly greater than 15 days, so a row 10 days old is
            // returned by GetFlowMsgAllList but not removed here.
            strSql.Append(" select top " + day1 + @" flow_id from t_ms_mess_flow as a where DateDiff(dd,a.send_date,GETDATE())>15 ");
            strSql.Append(" ) ");

            string strSql1 = strSql.ToString();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = strSql1
            });
            bool bl = false;
            bl = mse.SubmitChanges();
            return bl;
        }
        #endregion

        public DataTable GetObjpoAllListBabyBirthday(int day)
        {
            // Runs the text from getObjpoDataListBabyBirthdaySql2 with no bound parameters.
            DataTable dt = new DataTable();
            ModSqlExecute mse = new ModSqlExecute();
            mse.Add(new SqlTranParm()
            {
                strSql = getObjpoDataListBabyBirthdaySql2(day)
            });
            dt = mse.SelectData();
            return dt;
        }

        #region 拼Sql
        /// <summary>
        /// 拼Sql语句
        /// </summary>
        /// <returns></returns>
        private string getObjpoDataListSql13(int day = 0)
        {
            // day is spliced into DATEADD, and both dates are compared as style 23 (yyyy-mm-dd)
            // strings, so time of day is ignored. With day 3 and today D, a certificate qualifies
            // when its end_date falls on D through D+3 inclusive.
            StringBuilder StrB = new StringBuilder();

            // Active card-linked gift certificates are joined to member data, base certificate
            // info and any 'T' message for the same card and certificate number; left joins keep
            // certificates without a message. The last condition admits a row whenever
            // ISNULL(c.send_flag,'0') is not '1', because send_flag_wx cannot equal '1' and '2' at
            // once. Certificates with no message therefore always appear.
            StrB.Append(@"SELECT a.*,b.mobile,b.vip_name,giftBase.memo as gift_memo,giftBase.cert_type as cert_type   
  ,giftBase.cert_type as gift_kind   ,send_flag,send_flag_wx 
         FROM dbo.t_rm_gift_certificate a     
          LEFT JOIN  t_rm_vip_info b ON a.card_id=b.card_id      left join t_rm_giftcert_baseinfo giftBase on a.cert_code=giftBase.cert_code  
    left join (select mess,flow_no,card_id,send_flag,send_flag_wx from mess_t_vip_message where   oper_type = 'T' ) c
           on a.card_id=c.card_id and a.giftcert_no=c.flow_no 
WHERE 1=1     AND a.status='1' 
         AND CONVERT(varchar(10), dateadd( day, " + day + @" ,GETDATE() ), 23)>=CONVERT(varchar(10), a.end_date, 23)
            AND CONVERT(varchar(10), GETDATE(), 23)<=CONVERT(varchar(10), a.end_date, 23)   
            AND ISNULL(a.card_id,'')<>''   
          --  AND (ISNULL(c.send_flag,'0')='0' OR ISNULL(c.send_flag_wx,'0')='0')
 AND ((ISNULL(c.send_flag,'0')!='1' and ISNULL(c.send_flag_wx,'0')!='2') OR 
            (ISNULL(c.send_flag,'0')!='1' and ISNULL(c.send_flag_wx,'0')!='1'))

");

            return StrB.ToString();
        }


        private string getObjpoDataListSql14()
        {
            StringBuilder StrB = new StringBuilder();

            // Unsent messages of oper_type ']' are inner-joined to members for mobile and name, in
            // flow_id order, so messages whose card has no member row drop out.
            StrB.Append(@"select a.flow_id, a.card_id, v.mobile, v.vip_name
                    from  mess_t_vip_message as a
                    inner join t_rm_vip_info as v on v.card_id = a.card_id
                    where a.send_flag='0' and a.oper_type=']' order by a.flow_id
            ");

            return StrB.ToString();
        }

        private string getObjpoDataListSql15()
        {
            StringBuilder StrB = new StringBuilder();

            // Same shape as getObjpoDataListSql14, but for oper_type '['.
            StrB.Append(@"select a.flow_id, a.card_id, v.mobile, v.vip_name
                    from  mess_t_vip_message as a
                    inner join t_rm_vip_info as v on v.card_id = a.card_id
                    where a.send_flag='0' and a.oper_type='[' order by a.flow_id
            ");

            return StrB.ToString();
        }

        /// <summary>
        /// 拼Sql语句
        /// </summary>
        /// <returns></returns>
        private string getObjpoDataListSql2(int day)
        {
            #region 计算时间

            ChineseCalendar cNow = new ChineseCalendar(System.DateTime.Now);
            ChineseCalendar day80 = new ChineseCalendar(System.DateTime.Now.AddDays(day));

            string nlnow = day80.ChineseYear.ToString() + "-" + day80.ChineseMonth.ToString().PadLeft(2, '0') +
                "-" + day80.ChineseDay.ToString().PadLeft(2, '0');
            string nlnow1 = cNow.ChineseYear.ToString() + "-" + cNow.ChineseMonth.ToString().PadLeft(2, '0') +
                "-" + cNow.ChineseDay.ToString().PadLeft(2, '0');
            DateTime today = System.DateTime.Now;
            DateTime day90 = System.DateTime.Now.AddDays(day);

            #endregion

            #region 拼表
            StringBuilder StrB = new StringBuilder();
            // Lists unsent messages of oper_type '7' with member details. Because ms.flow_id is in
            // the distinct column list, each message yields its own row even when a member has
            // several.
            StrB.Append("SELECT distinct select_flag = '0',ms.flow_id,v.card_id,v.card_no,v.vip_name,v.vip_tel,v.social_id,v.mobile,v.vip_add,v.live_place FROM t_rm_vip_info v inner join mess_t_vip_message ms ");
            StrB.Append("on v.card_id=ms.card_id where ms.oper_type='7' and ms.send_flag='0' order by ms.flow_id ");

            #endregion

            return StrB.ToString();
        }


        #endregion

    }
}
