/*
 * POS configuration and member data models: function keys, PLU keys, member records with a
 * mother-and-baby extension, deposit collection sheets and branch stock rows. PosSetType gives
 * each setting kind two names. POS equals PosSettings (0) and Balance equals BalanceSettings (1),
 * so either spelling parses to the same value. Because names share values, turning the enum into a
 * string may give either alias.
 */
namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS功能键
    /// </summary>
    public class t_rm_function
    {
        /// <summary>
        /// Function identifier; func_name is its name and func_udname a second, user-defined name
        /// for the same key.
        /// </summary>
        public string func_id { get; set; }
        public string func_name { get; set; }
        public string func_udname { get; set; }
        /// <summary>
        /// The key on the POS keyboard bound to this function.
        /// </summary>
        public string pos_key { get; set; }
        public string flag { get; set; }
        public string type { get; set; }
        public string memo { get; set; }
        public string branch_no { get; set; }
        /// <summary>
        /// Kept as a string flag rather than bool.
        /// </summary>
        public string is_show { get; set; }
    }

    /// <summary>
    /// POS的PLU键
    /// </summary>
    public class t_sys_plukey
    {
        public string item_no { get; set; }
        public string item_name { get; set; }
        /// <summary>
        /// Key bound to item_no; each branch_no holds its own bindings.
        /// </summary>
        public string plu_key { get; set; }
        public string memo { get; set; }
        public string branch_no { get; set; }
    }

    /// <summary>
    /// POS设置的种类（UploadPosSetting/GetPosSetting的setType）
    /// </summary>
    public enum PosSetType
    {
        /// <summary>POS设置 eShop4POS.ini</summary>
        PosSettings = 0,
        /// <summary>电子秤设置 eShop4Balance.ini</summary>
        BalanceSettings = 1,
        /// <summary>同PosSettings（Web API的写法）</summary>
        POS = PosSettings,
        /// <summary>同BalanceSettings（Web API的写法）</summary>
        Balance = BalanceSettings
    }
}

namespace EVMETOR.ISHOP4.WEBSERVICE
{
    /// <summary>
    /// POS上传的会员资料
    /// </summary>
    [System.Serializable]
    public class t_rm_vip_info
    {
        /// <summary>
        /// Primary key used in member lookups; card_no is the printed card number searched
        /// separately.
        /// </summary>
        public string card_id { get; set; }
        public string card_no { get; set; }
        public string card_type { get; set; }
        public string branch_no { get; set; }
        public string vip_name { get; set; }
        public string mobile { get; set; }
        public string social_id { get; set; }
        public System.DateTime? birthday { get; set; }
        /// <summary>
        /// Another card number referenced as this card's parent.
        /// </summary>
        public string father_card { get; set; }
        public string oper_id { get; set; }
        /// <summary>
        /// Nullable, so a membership may have no start or end date.
        /// </summary>
        public System.DateTime? vip_start_date { get; set; }
        public System.DateTime? vip_end_date { get; set; }
    }

    /// <summary>
    /// 母婴会员的特殊资料
    /// </summary>
    [System.Serializable]
    public class t_rm_vip_info_spec_mombaby
    {
        /// <summary>
        /// Joins this record to t_rm_vip_info.card_id; the naming style differs but holds the same
        /// value.
        /// </summary>
        public string CardId { get; set; }
        public string BabyName { get; set; }
        public string BabySex { get; set; }
        public System.DateTime? BabyBirthday { get; set; }
        public System.DateTime? DueDate { get; set; }
        public string Memo { get; set; }
        /// <summary>后台会员资料页的孕婴特性：宝宝列表中的行号、宝宝编号及其余资料</summary>
        public int RowIndex { get; set; }
        /// <summary>
        /// Distinguishes babies under one card, and RowIndex gives their order in the list.
        /// </summary>
        public int BabyId { get; set; }
        public string BabyZJM { get; set; }
        public System.DateTime? BabyBirthdayLunar { get; set; }
        public string DiaperBrand { get; set; }
        public string FirstMilkBrand { get; set; }
        public string SecondMilkBrand { get; set; }
        public string ThirdMilkBrand { get; set; }
        public string MotherName { get; set; }
        public string BirthFlag { get; set; }
        public string MilkStage { get; set; }
        /// <summary>
        /// Decimal, so fractional weights fit.
        /// </summary>
        public decimal BabyWeight { get; set; }
        public string DiaperSize { get; set; }
        public System.DateTime? PreBirthDate { get; set; }
    }

    /// <summary>
    /// 押金代收单
    /// </summary>
    public class t_rm_salespe_info
    {
        public string sheet_no { get; set; }
        public string branch_no { get; set; }
        public string flow_no { get; set; }
        public string card_id { get; set; }
        public string cust_name { get; set; }
        public string mobile { get; set; }
        /// <summary>
        /// Amount collected as deposit on this sheet.
        /// </summary>
        public decimal deposit_amt { get; set; }
        public string oper_id { get; set; }
        public string memo { get; set; }
    }
}

namespace EVMETOR.ISHOP4.WEBSERVICE.Model.Stock
{
    /// <summary>
    /// 门店商品库存
    /// </summary>
    public class ItemStockDTO
    {
        public string branch_no { get; set; }
        public string item_no { get; set; }
        public string item_name { get; set; }
        /// <summary>
        /// Summed per branch and item; can be fractional.
        /// </summary>
        public decimal stock_qty { get; set; }
    }
}
