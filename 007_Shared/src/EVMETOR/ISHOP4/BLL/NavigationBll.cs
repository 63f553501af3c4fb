using System;
using System.Collections.Generic;
using System.Data;
using EVMETOR.ISHOP4.DAL;
using EVMETOR.ISHOP4.MODEL;

namespace EVMETOR.ISHOP4.BLL
{
    public partial class NavigationBll
    {
    }
}
