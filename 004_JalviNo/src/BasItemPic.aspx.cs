/*
 * Shows the stored picture of one item in the upload control: on the first request the item number
 * is read from the item_no query-string value, trimmed, and InitUI looks that item up.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using EVMETOR.Common;
using EVMETOR.ISHOP4.MODEL;
using EVMETOR.ISHOP4.BLL;

public partial class ProCode_Bas_BasItemPic : BasePage
{
    BDItemInfoBll _objItemInfoBll = new BDItemInfoBll();
    string ItemNo = string.Empty;
    protected Controls_UCPictureUpload upLoadImg;
    protected void Page_Load(object sender, EventArgs e)
    {
        PostBackTrigger postTrigger;
        postTrigger = new PostBackTrigger();
        postTrigger.ControlID = this.upLoadImg.UniqueID;

        #region 第一次加载
        if (!Page.IsPostBack)
        {
            //货品编号
            ItemNo = SIString.TryStr(Request.QueryString["item_no"]).Trim();
            InitUI(ItemNo);
        }
        #endregion

    }

    #region 方法
        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="itemNo"></param>
        public void InitUI(string itemNo)
        {
            System.Data.DataTable dtItemInfo =
                _objItemInfoBll.GetItemInfoByItem(itemNo);
            // When no row comes back, or its item_picture is empty, the upload control is left
            // without an image; otherwise the stored value is handed to SetImage.
            if (dtItemInfo.Rows.Count > 0)
            {
                string picUrl = dtItemInfo.Rows[0]["item_picture"].ToString();
                if (picUrl == "")
                {
                    return;
                }
                this.upLoadImg.SetImage(dtItemInfo.Rows[0]["item_picture"].ToString());
            }

        }

    #endregion
}
