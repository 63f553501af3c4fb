//------------------------------------------------------------------------------
// The controls of BranchZno.aspx that its code uses (the page had no designer file).
//------------------------------------------------------------------------------

public partial class ProCode_Adm_BranchZfb
{
    protected global::EVMETOR.WebControl.GridViewEx gvTendItemList;
}
