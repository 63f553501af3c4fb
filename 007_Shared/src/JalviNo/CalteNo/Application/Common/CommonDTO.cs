using System;
using System.Collections.Generic;

namespace JalviNo.CalteNo.Application.Common
{
    /// <summary>
    /// 操作员（选择框）
    /// </summary>
    public class OperDTO
    {
        /// <summary>操作员编号</summary>
        public string id { get; set; }
        /// <summary>操作员名称</summary>
        public string name { get; set; }
        /// <summary>人员类型</summary>
        public string oper_type { get; set; }
        /// <summary>所属分店</summary>
        public string branch_no { get; set; }
        /// <summary>状态</summary>
        public string oper_status { get; set; }
    }

    /// <summary>
    /// 付款方式（选择框）
    /// </summary>
    public class PayWayDTO
    {
        /// <summary>付款方式编号</summary>
        public string id { get; set; }
        /// <summary>付款方式名称</summary>
        public string name { get; set; }
        /// <summary>付款方式编号</summary>
        public string pay_way { get; set; }
        /// <summary>付款方式名称</summary>
        public string pay_name { get; set; }
        /// <summary>说明</summary>
        public string pay_memo { get; set; }
        /// <summary>汇率</summary>
        public decimal? rate { get; set; }
        /// <summary>是否积分</summary>
        public string jf_flag { get; set; }
        /// <summary>付款类型</summary>
        public string pay_flag { get; set; }
    }

    /// <summary>
    /// 订单状态
    /// </summary>
    public class OrderStatusDTO
    {
        /// <summary>状态</summary>
        public string id { get; set; }
        /// <summary>名称</summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 基础代码（选择框）
    /// </summary>
    public class BaseCodeDTO
    {
        /// <summary>编码</summary>
        public string id { get; set; }
        /// <summary>名称</summary>
        public string name { get; set; }
        /// <summary>类型</summary>
        public string type_no { get; set; }
        /// <summary>说明</summary>
        public string memo { get; set; }
    }

    /// <summary>
    /// 供应商（选择框）
    /// </summary>
    public class SupplyDTO
    {
        /// <summary>供应商编号</summary>
        public string id { get; set; }
        /// <summary>供应商名称</summary>
        public string name { get; set; }
        /// <summary>区域</summary>
        public string cls_no { get; set; }
        /// <summary>联系人</summary>
        public string linkman { get; set; }
        /// <summary>电话</summary>
        public string tel { get; set; }
        /// <summary>经营方式</summary>
        public string sale_way { get; set; }
        /// <summary>状态</summary>
        public string display_flag { get; set; }
    }

    /// <summary>
    /// 供应商与客户（选择框）
    /// </summary>
    public class SupplyCustomerDTO
    {
        /// <summary>编号</summary>
        public string id { get; set; }
        /// <summary>名称</summary>
        public string name { get; set; }
        /// <summary>S-供应商 C-客户</summary>
        public string supcust_flag { get; set; }
        /// <summary>区域</summary>
        public string cls_no { get; set; }
    }

    /// <summary>
    /// 供应商、客户区域
    /// </summary>
    public class SupplyAreaDTO
    {
        /// <summary>区域编号</summary>
        public string id { get; set; }
        /// <summary>区域名称</summary>
        public string name { get; set; }
        /// <summary>上级区域</summary>
        public string pid { get; set; }
    }

    /// <summary>
    /// 客户（选择框）
    /// </summary>
    public class CustomerDTO
    {
        /// <summary>客户编号</summary>
        public string id { get; set; }
        /// <summary>客户名称</summary>
        public string name { get; set; }
        /// <summary>区域</summary>
        public string cls_no { get; set; }
        /// <summary>所属分店</summary>
        public string branch_no { get; set; }
        /// <summary>联系人</summary>
        public string linkman { get; set; }
        /// <summary>电话</summary>
        public string tel { get; set; }
        /// <summary>结账标志</summary>
        public string balance_flag { get; set; }
    }

    /// <summary>
    /// 客户区域
    /// </summary>
    public class CustomerAreaDTO
    {
        /// <summary>区域编号</summary>
        public string id { get; set; }
        /// <summary>区域名称</summary>
        public string name { get; set; }
        /// <summary>上级区域</summary>
        public string pid { get; set; }
    }

    /// <summary>
    /// 盘点批号
    /// </summary>
    public class CheckNoDTO
    {
        /// <summary>批号</summary>
        public string id { get; set; }
        /// <summary>说明</summary>
        public string name { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
        /// <summary>建立日期</summary>
        public DateTime? oper_date { get; set; }
        /// <summary>状态</summary>
        public string check_status { get; set; }
    }

    /// <summary>
    /// 分店与收银机树
    /// </summary>
    public class BranchTreeDTO
    {
        /// <summary>编号</summary>
        public string id { get; set; }
        /// <summary>名称</summary>
        public string name { get; set; }
        /// <summary>上级编号</summary>
        public string pid { get; set; }
        /// <summary>B-分店 P-收银机</summary>
        public string type { get; set; }
    }

    /// <summary>
    /// 分店区域
    /// </summary>
    public class BranchAreaDTO
    {
        /// <summary>区域编号</summary>
        public string id { get; set; }
        /// <summary>区域名称</summary>
        public string name { get; set; }
        /// <summary>上级区域</summary>
        public string pid { get; set; }
    }

    /// <summary>
    /// 分店费用代码
    /// </summary>
    public class BranchCostDTO
    {
        /// <summary>费用代码</summary>
        public string id { get; set; }
        /// <summary>费用名称</summary>
        public string name { get; set; }
        /// <summary>说明</summary>
        public string memo { get; set; }
    }

    /// <summary>
    /// 客户费用代码
    /// </summary>
    public class CustomerCostDTO
    {
        /// <summary>费用代码</summary>
        public string id { get; set; }
        /// <summary>费用名称</summary>
        public string name { get; set; }
        /// <summary>说明</summary>
        public string memo { get; set; }
    }

    /// <summary>
    /// 礼品
    /// </summary>
    public class GiftGoodsDTO
    {
        /// <summary>礼品编号</summary>
        public string id { get; set; }
        /// <summary>礼品名称</summary>
        public string name { get; set; }
        /// <summary>价格</summary>
        public decimal? price { get; set; }
    }

    /// <summary>
    /// 特殊储值方案明细
    /// </summary>
    public class SpecSavPlanDetailDTO
    {
        /// <summary>方案编号</summary>
        public string plan_no { get; set; }
        /// <summary>货号</summary>
        public string item_no { get; set; }
        /// <summary>品名</summary>
        public string item_name { get; set; }
        /// <summary>特价</summary>
        public decimal? spec_price { get; set; }
    }

    /// <summary>
    /// 回访主题
    /// </summary>
    public class VisitSubjectDTO
    {
        /// <summary>主题编码</summary>
        public string id { get; set; }
        /// <summary>主题名称</summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 抽奖活动
    /// </summary>
    public class LotteryDTO
    {
        /// <summary>活动编号</summary>
        public string id { get; set; }
        /// <summary>活动名称</summary>
        public string name { get; set; }
        /// <summary>开始日期</summary>
        public DateTime? begin_date { get; set; }
        /// <summary>结束日期</summary>
        public DateTime? end_date { get; set; }
    }

    /// <summary>
    /// 商品序列号
    /// </summary>
    public class ItemSnDTO
    {
        /// <summary>序列号</summary>
        public string id { get; set; }
        /// <summary>商品名称</summary>
        public string name { get; set; }
        /// <summary>货号</summary>
        public string item_no { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
    }

    /// <summary>
    /// 促销方式、促销范围
    /// </summary>
    public class PromotionTypeDTO
    {
        /// <summary>编码</summary>
        public string id { get; set; }
        /// <summary>名称</summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 营业员
    /// </summary>
    public class SaleManDTO
    {
        /// <summary>营业员编号</summary>
        public string id { get; set; }
        /// <summary>营业员名称</summary>
        public string name { get; set; }
        /// <summary>所属分店（ALL-所有分店）</summary>
        public string branch_no { get; set; }
    }

    /// <summary>
    /// 业务类型
    /// </summary>
    public class TransTypeDTO
    {
        /// <summary>业务类型</summary>
        public string id { get; set; }
        /// <summary>名称</summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 商品（选择框）
    /// </summary>
    public class ItemDTO
    {
        /// <summary>货号</summary>
        public string id { get; set; }
        /// <summary>品名</summary>
        public string name { get; set; }
        /// <summary>货号</summary>
        public string item_no { get; set; }
        /// <summary>品名</summary>
        public string item_name { get; set; }
        /// <summary>自编码</summary>
        public string item_subno { get; set; }
        /// <summary>类别</summary>
        public string item_clsno { get; set; }
        /// <summary>品牌</summary>
        public string item_brand { get; set; }
        /// <summary>单位</summary>
        public string unit_no { get; set; }
        /// <summary>规格</summary>
        public string item_size { get; set; }
        /// <summary>进价</summary>
        public decimal? price { get; set; }
        /// <summary>售价</summary>
        public decimal? sale_price { get; set; }
        /// <summary>主供应商</summary>
        public string main_supcust { get; set; }
    }

    /// <summary>
    /// 技师
    /// </summary>
    public class TechnicianInfoCtrlDTO
    {
        /// <summary>技师编号</summary>
        public string id { get; set; }
        /// <summary>技师名称</summary>
        public string name { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
    }

    /// <summary>
    /// 券类型
    /// </summary>
    public class CouponTypeDTO
    {
        /// <summary>券类型编码</summary>
        public string id { get; set; }
        /// <summary>券类型名称</summary>
        public string name { get; set; }
        /// <summary>券种类</summary>
        public string cert_type { get; set; }
        /// <summary>面值</summary>
        public decimal? face_value { get; set; }
    }

    /// <summary>
    /// 收银付款方式
    /// </summary>
    public class SalePayWayDTO
    {
        /// <summary>付款方式</summary>
        public string pay_way { get; set; }
        /// <summary>名称</summary>
        public string pay_name { get; set; }
        /// <summary>汇率</summary>
        public decimal? rate { get; set; }
    }

    /// <summary>
    /// 加价购
    /// </summary>
    public class PlusDTO
    {
        /// <summary>方案编号</summary>
        public string id { get; set; }
        /// <summary>方案名称</summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 送奶员
    /// </summary>
    public class DeliveryStaffDTO
    {
        /// <summary>人员编号</summary>
        public string id { get; set; }
        /// <summary>人员名称</summary>
        public string name { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
    }

    /// <summary>
    /// 提成类型
    /// </summary>
    public class DeductTypeDTO
    {
        /// <summary>提成类型编码</summary>
        public string id { get; set; }
        /// <summary>名称</summary>
        public string name { get; set; }
        /// <summary>版本</summary>
        public string trade_versions { get; set; }
    }

    /// <summary>
    /// 储值方案
    /// </summary>
    public class StoredOrderDTO
    {
        /// <summary>方案编号</summary>
        public string id { get; set; }
        /// <summary>方案名称</summary>
        public string name { get; set; }
        /// <summary>方案类型</summary>
        public string type_no { get; set; }
        /// <summary>储值金额</summary>
        public decimal? save_amt { get; set; }
        /// <summary>赠送金额</summary>
        public decimal? give_amt { get; set; }
    }

    /// <summary>
    /// 常用短信模板
    /// </summary>
    public class MessCommUsedDTO
    {
        /// <summary>模板编号</summary>
        public string id { get; set; }
        /// <summary>标题</summary>
        public string title { get; set; }
        /// <summary>内容</summary>
        public string content { get; set; }
    }

    /// <summary>
    /// 手机端商品
    /// </summary>
    public class MItemDTO
    {
        /// <summary>货号</summary>
        public string item_no { get; set; }
        /// <summary>品名</summary>
        public string item_name { get; set; }
        /// <summary>自编码</summary>
        public string item_subno { get; set; }
        /// <summary>单位</summary>
        public string unit_no { get; set; }
        /// <summary>规格</summary>
        public string item_size { get; set; }
        /// <summary>进价</summary>
        public decimal? price { get; set; }
        /// <summary>售价</summary>
        public decimal? sale_price { get; set; }
        /// <summary>库存</summary>
        public decimal? stock_qty { get; set; }
        /// <summary>主供应商</summary>
        public string main_supcust { get; set; }
    }

    /// <summary>
    /// 手机端商品销售信息
    /// </summary>
    public class MSaleInfoDTO
    {
        /// <summary>货号</summary>
        public string item_no { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
        /// <summary>销售数量</summary>
        public decimal? sale_qty { get; set; }
        /// <summary>销售金额</summary>
        public decimal? sale_amt { get; set; }
        /// <summary>库存</summary>
        public decimal? stock_qty { get; set; }
    }

    /// <summary>
    /// 手机端图片
    /// </summary>
    public class PhonePicture
    {
        /// <summary>编号</summary>
        public string id { get; set; }
        /// <summary>类型</summary>
        public string type_no { get; set; }
        /// <summary>图片地址</summary>
        public string pic_url { get; set; }
        /// <summary>说明</summary>
        public string memo { get; set; }
    }

    /// <summary>
    /// 库位
    /// </summary>
    public class PlaceInfoDTO
    {
        /// <summary>库位编码</summary>
        public string id { get; set; }
        /// <summary>库位名称</summary>
        public string name { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
    }

    /// <summary>
    /// 奶粉阶段
    /// </summary>
    public class BaseMilkStageDTO
    {
        /// <summary>编码</summary>
        public string id { get; set; }
        /// <summary>名称</summary>
        public string name { get; set; }
        /// <summary>起始月龄</summary>
        public int? month_begin { get; set; }
        /// <summary>结束月龄</summary>
        public int? month_end { get; set; }
    }

    /// <summary>
    /// 会员群组
    /// </summary>
    public class BaseVipGroupDTO
    {
        /// <summary>群组编码</summary>
        public string id { get; set; }
        /// <summary>群组名称</summary>
        public string name { get; set; }
        /// <summary>群组类型</summary>
        public string type { get; set; }
    }

    /// <summary>
    /// 纸尿裤码数
    /// </summary>
    public class BaseDiaperSizeDTO
    {
        /// <summary>编码</summary>
        public string id { get; set; }
        /// <summary>名称</summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 单据权限
    /// </summary>
    public class UserRolesDTO
    {
        /// <summary>是否成功</summary>
        public bool success { get; set; }
        /// <summary>提示</summary>
        public string messing { get; set; }
        /// <summary>权限数据（JSON）</summary>
        public string resultData { get; set; }
        /// <summary>隐藏功能设置</summary>
        public object hidefunction { get; set; }
        /// <summary>手机开单</summary>
        public string MobleIsBill { get; set; }
        /// <summary>手机规格</summary>
        public string IsMobleIsSpec { get; set; }
        /// <summary>是否手机登录</summary>
        public bool IsAppLogin { get; set; }
    }

    /// <summary>
    /// 营业员销售目标
    /// </summary>
    public class VipSaleManSalePlanDTO
    {
        /// <summary>计划编号</summary>
        public string id { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
        /// <summary>营业员</summary>
        public string sale_id { get; set; }
        /// <summary>营业员名称</summary>
        public string sale_name { get; set; }
        /// <summary>目标金额</summary>
        public decimal? target_amt { get; set; }
    }

    /// <summary>
    /// 商品类别（手机端）
    /// </summary>
    public class ItemClsDTO
    {
        /// <summary>类别编号</summary>
        public string id { get; set; }
        /// <summary>类别名称</summary>
        public string name { get; set; }
        /// <summary>上级类别</summary>
        public string pid { get; set; }
    }

    /// <summary>
    /// 券包
    /// </summary>
    public class CertBagDTO
    {
        /// <summary>券包编号</summary>
        public string id { get; set; }
        /// <summary>券包名称</summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 自动短信设置
    /// </summary>
    public class AutoMessSettingDTO
    {
        /// <summary>是否自动发送（1-是）</summary>
        public string auto_flag { get; set; }
        /// <summary>到期前提醒的天数</summary>
        public int days { get; set; }
        /// <summary>短信内容模板</summary>
        public string mess_content { get; set; }
    }

    /// <summary>
    /// 合同模板
    /// </summary>
    public class ContractDTO
    {
        /// <summary>模板编码</summary>
        public string id { get; set; }
        /// <summary>模板名称</summary>
        public string name { get; set; }
        /// <summary>流程类型</summary>
        public string flow_type { get; set; }
    }

    /// <summary>
    /// 销售小票预览
    /// </summary>
    public class PosPreviewDTO
    {
        /// <summary>流水号</summary>
        public string flow_no { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
        /// <summary>收银机</summary>
        public string pos_id { get; set; }
        /// <summary>收银员</summary>
        public string oper_id { get; set; }
        /// <summary>销售时间</summary>
        public DateTime? oper_date { get; set; }
        /// <summary>会员卡号</summary>
        public string card_no { get; set; }
        /// <summary>销售金额</summary>
        public decimal? sale_amt { get; set; }
        /// <summary>付款金额</summary>
        public decimal? pay_amt { get; set; }
        /// <summary>商品</summary>
        public List<PosPreviewItemDTO> items { get; set; } = new List<PosPreviewItemDTO>();
        /// <summary>付款</summary>
        public List<PosPreviewPayDTO> pays { get; set; } = new List<PosPreviewPayDTO>();
    }

    /// <summary>
    /// 销售小票商品行
    /// </summary>
    public class PosPreviewItemDTO
    {
        /// <summary>货号</summary>
        public string item_no { get; set; }
        /// <summary>品名</summary>
        public string item_name { get; set; }
        /// <summary>数量</summary>
        public decimal? sale_qnty { get; set; }
        /// <summary>售价</summary>
        public decimal? sale_price { get; set; }
        /// <summary>金额</summary>
        public decimal? sale_money { get; set; }
    }

    /// <summary>
    /// 销售小票付款行
    /// </summary>
    public class PosPreviewPayDTO
    {
        /// <summary>付款方式</summary>
        public string pay_way { get; set; }
        /// <summary>名称</summary>
        public string pay_name { get; set; }
        /// <summary>金额</summary>
        public decimal? pay_amount { get; set; }
    }

    /// <summary>
    /// 计次消费小票预览
    /// </summary>
    public class JiCiPOSPreviewDTO
    {
        /// <summary>单号</summary>
        public string flow_no { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
        /// <summary>会员卡号</summary>
        public string card_no { get; set; }
        /// <summary>会员名称</summary>
        public string cust_name { get; set; }
        /// <summary>消费时间</summary>
        public DateTime? oper_date { get; set; }
        /// <summary>消费的项目（货号为项目编号，数量为次数）</summary>
        public List<PosPreviewItemDTO> items { get; set; } = new List<PosPreviewItemDTO>();
    }

    /// <summary>
    /// 计次充值小票预览
    /// </summary>
    public class JiCiPOSRechargePreviewDTO
    {
        /// <summary>单号</summary>
        public string sheet_no { get; set; }
        /// <summary>项目编号</summary>
        public string server_no { get; set; }
        /// <summary>项目名称</summary>
        public string server_name { get; set; }
        /// <summary>分店</summary>
        public string branch_no { get; set; }
        /// <summary>会员卡号</summary>
        public string card_no { get; set; }
        /// <summary>充值时间</summary>
        public DateTime? oper_date { get; set; }
        /// <summary>有效期</summary>
        public DateTime? valid_date { get; set; }
        /// <summary>剩余次数</summary>
        public decimal? remain_count { get; set; }
        /// <summary>剩余金额</summary>
        public decimal? remain_amt { get; set; }
    }
}
