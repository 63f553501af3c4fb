// Stands in for AjaxControlToolkit.ModalPopupExtender: shows the panel PopupControlID as a modal popup when the
// page calls Show() (or the TargetControlID is clicked) and hides it on Hide(), by a startup script.
using System;
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : Control
    {
        /// <summary>The control whose click shows the popup.</summary>
        public string TargetControlID { get; set; }

        /// <summary>The panel shown as the popup.</summary>
        public string PopupControlID { get; set; }

        /// <summary>The control whose click hides the popup.</summary>
        public string CancelControlID { get; set; }

        public string BackgroundCssClass { get; set; }

        /// <summary>True after Show() until Hide() (kept across postbacks).</summary>
        public bool Shown
        {
            get { return (bool?)ViewState["Shown"] ?? false; }
            private set { ViewState["Shown"] = value; }
        }

        public void Show()
        {
            Shown = true;
        }

        public void Hide()
        {
            Shown = false;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control popup = string.IsNullOrEmpty(PopupControlID) ? null : NamingContainer.FindControl(PopupControlID);
            if (popup == null)
            {
                return;
            }
            string show = "document.getElementById('" + popup.ClientID + "').style.display='block';";
            string hide = "document.getElementById('" + popup.ClientID + "').style.display='none';";
            string script = Shown ? show : hide;
            Control target = string.IsNullOrEmpty(TargetControlID) ? null : NamingContainer.FindControl(TargetControlID);
            if (target != null)
            {
                script += "document.getElementById('" + target.ClientID + "').onclick=function(){" + show + "return false;};";
            }
            Control cancel = string.IsNullOrEmpty(CancelControlID) ? null : NamingContainer.FindControl(CancelControlID);
            if (cancel != null)
            {
                script += "document.getElementById('" + cancel.ClientID + "').onclick=function(){" + hide + "return false;};";
            }
            ScriptManager.RegisterStartupScript(this, GetType(), ClientID, script, true);
        }
    }
}
