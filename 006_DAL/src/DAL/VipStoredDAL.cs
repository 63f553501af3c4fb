using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility;
using Model;
using DBHelper;

namespace DAL
{
    public class VipStoredDAL
    {
        /// <summary>
        /// Readers must use the aliases from the query as spelled, including VipMobbile.
        /// </summary>
        public DataTable FindStoredExpireByWarnDay(int day)
        {
            DataTable dt = new DataTable();
            ModSqlExecute msSql = new ModSqlExecute();
            dt = SqlHelper.GetData(CreateStoredExpireByWarnDaySql(day));
            return dt;
        }

        /// <summary>
        /// 生成SQl语句
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        private string CreateStoredExpireByWarnDaySql(int day)
        {
            StringBuilder sbSql = new StringBuilder();
            // Only message rows with oper_type 'O' and send_flag '0' qualify, for plans that expire
            // from today up to day days ahead. The left joins leave
            // plan and member columns null when nothing matches, and nolock reads may see
            // uncommitted rows.
            sbSql.AppendFormat("select  CONVERT(nvarchar(20),ms.flow_id) as  flow_id,\r\ns.sheet_no as StoredSheetNo,v.card_id AS VipCardId,v.branch_no AS VipBranchNo, r.server_name AS StoredPlanName,s.valid_date AS ExpireDate,v.mobile AS VipMobbile,v.vip_name AS VipFullName,v.openid AS VipOpenId\r\nfrom t_rm_vip_stored s\r\nleft join t_rm_vip_storedinfo r with(nolock) on s.server_no=r.server_no\r\nleft join t_rm_vip_info v with(nolock) on s.card_id=v.card_id\r\ninner join mess_t_vip_message ms on s.card_id=ms.card_id  and s.sheet_no=ms.flow_no  \r\nwhere ms.oper_type='O' and ms.send_flag='0' and DATEDIFF(day, GETDATE(), s.valid_date) BETWEEN 0 AND {0}", day);
            return sbSql.ToString();
        }       
    }

}
