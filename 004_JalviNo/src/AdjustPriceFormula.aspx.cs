/*
 * Page class whose load handler is empty, so it adds no behavior of its own beyond what BasePage
 * provides.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Reporting.WebForms;
using EVMETOR.WebControl;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;
using System.Data.Sql;
using System.Data.SqlClient;
using EVMETOR.Common;
using EVMETOR.ISHOP4.BLL;
public partial class ProCode_Bas_AdjustPriceFormula : BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
