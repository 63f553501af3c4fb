using System.Collections.Generic;
using System.Web.Http;
using JalviNo.CalteNo.Application.Core;
using JalviNo.CalteNo.Domain.Admin.Contract;
using JalviNo.CalteNo.Domain.Admin.Implement;
using Gvar = JalviNo.CalteNo.PublicComponent.GlobalContext.Gvar;
using Newtonsoft.Json.Linq;

namespace JalviNo.CalteNo.WebApi
{
    /// <summary>
    /// 控制器基类：登录上下文（操作员、分店、经营类型、区域、加盟、供应商可见）一律取自登录时保存的上下文（GlobalContext.Gvar），
    /// 从不取自客户端提交的数据。
    /// </summary>
    public abstract class BaseController : ApiController
    {
        /// <summary>
        /// 系统参数
        /// </summary>
        protected readonly ISysSettingService _sysSetting = new SysSettingService();

        /// <summary>
        /// 传入的应用服务
        /// </summary>
        /// <param name="baseAS">控制器的应用服务</param>
        protected BaseController(BaseAppService baseAS)
        {
            BaseAS = baseAS;
        }

        /// <summary>
        /// 控制器的应用服务
        /// </summary>
        protected BaseAppService BaseAS { get; private set; }

        /// <summary>
        /// 当前操作员编号
        /// </summary>
        protected string CurrentOperId { get { return Gvar.OperId; } }

        /// <summary>
        /// 当前登录分店编号
        /// </summary>
        protected string CurrentBranchNo { get { return Gvar.LoginBranchNo; } }

        /// <summary>
        /// 当前登录分店的经营类型（0-总部）
        /// </summary>
        protected string CurrentBranchTradeType { get { return Gvar.TradeType; } }

        /// <summary>
        /// 是否区域操作员登录
        /// </summary>
        protected bool IsAreaLogin { get { return Gvar.IsAreaOper; } }

        /// <summary>
        /// 是否区域操作员
        /// </summary>
        protected bool IsAreaOper { get { return Gvar.IsAreaOper; } }

        /// <summary>
        /// 区域操作员所属区域编号
        /// </summary>
        protected string CurrentAreaNo { get { return Gvar.CBranchAearNo; } }

        /// <summary>
        /// 当前登录分店是否加盟（联营）分店
        /// </summary>
        protected bool CurrentIsBranchLeague { get { return Gvar.IsBranchLeague; } }

        /// <summary>
        /// 当前登录分店的店头编号
        /// </summary>
        protected string CurrentBranchHeader { get { return Gvar.BranchHeader; } }

        /// <summary>
        /// 当前登录分店能否看到供应商：总部（0）和99类分店总能看到；其他分店看分店资料的“供应商可见”标志，为0时看不到
        /// </summary>
        protected bool CurrentBranchSupVisible
        {
            get
            {
                string tradeType = CurrentBranchTradeType;
                // Head office (0) and type 99 skip the lookup. Any other branch queries the flag
                // each time this property is read and sees suppliers unless the flag is exactly
                // "0", so a null flag counts as visible.
                if (tradeType == "0" || tradeType == "99")
                {
                    return true;
                }
                return BaseAS.GetBranchSupVisible(CurrentBranchNo) != "0";
            }
        }

        /// <summary>
        /// 提交的JSON转成查询参数（值为文字；数组、对象保留为JToken）；空文字不放入，由调用者补它的默认值
        /// </summary>
        protected Dictionary<string, object> CreateQueryParamDic(JObject data)
        {
            var dic = new Dictionary<string, object>();
            if (data == null)
            {
                return dic;
            }
            foreach (var property in data.Properties())
            {
                JToken value = property.Value;
                // A JSON null keeps its key with a null value, unlike empty text, which drops the
                // key. So a null reaches the caller as null instead of getting the caller's
                // default.
                if (value == null || value.Type == JTokenType.Null)
                {
                    dic[property.Name] = null;
                }
                else if (value is JValue)
                {
                    // Numbers become their text, e.g. 5 becomes "5".
                    string text = value.ToObject<string>();
                    if (text != string.Empty)
                    {
                        dic[property.Name] = text;
                    }
                }
                else
                {
                    // Arrays and objects are kept as JToken so the caller can read their
                    // structure.
                    dic[property.Name] = value;
                }
            }
            return dic;
        }

        /// <summary>
        /// 提交的JSON转成报表条件字典
        /// </summary>
        protected Dictionary<string, JToken> CreateDic(JObject data)
        {
            var dic = new Dictionary<string, JToken>();
            if (data == null)
            {
                return dic;
            }
            foreach (var property in data.Properties())
            {
                // Unlike CreateQueryParamDic, every property is kept as its raw token, including
                // nulls and empty text.
                dic[property.Name] = property.Value;
            }
            return dic;
        }
    }
}
