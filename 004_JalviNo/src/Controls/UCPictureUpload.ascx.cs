/*
 * Image upload control whose only persisted state is imgUrl in view state. The upload handler
 * saves an accepted image under ~/UploadFiles with a new name and records its relative path,
 * delete clears that path, and OnPreRender shows imgPic only when a path is set.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// 图片上传：选择文件fud_UpPic，上传btnUpPic（存入站点的UploadFiles目录），删除btnDelPic，图片imgPic；imgUrl为图片的站点路径
/// </summary>
public class Controls_UCPictureUpload : UserControl
{
    public readonly FileUpload fud_UpPic = new FileUpload { ID = "fud_UpPic" };
    public readonly Button btnUpPic = new Button { ID = "btnUpPic", Text = "上传" };
    public readonly Button btnDelPic = new Button { ID = "btnDelPic", Text = "删除" };
    public readonly Image imgPic = new Image { ID = "imgPic" };

    /// <summary>图片的站点路径（没有图片时为空）</summary>
    public string imgUrl
    {
        get { return (string)ViewState["imgUrl"] ?? string.Empty; }
        set { ViewState["imgUrl"] = value; }
    }

    /// <summary>
    /// 显示一张图片（空为无图片）
    /// </summary>
    public void SetImage(string url)
    {
        imgUrl = url ?? string.Empty;
    }

    protected override void OnInit(EventArgs e)
    {
        Controls.Add(imgPic);
        Controls.Add(fud_UpPic);
        Controls.Add(btnUpPic);
        Controls.Add(btnDelPic);
        btnUpPic.Click += btnUpPic_Click;
        btnDelPic.Click += btnDelPic_Click;
        base.OnInit(e);
    }

    protected override void OnPreRender(EventArgs e)
    {
        imgPic.ImageUrl = imgUrl;
        imgPic.Visible = imgUrl.Length > 0;
        base.OnPreRender(e);
    }

    private void btnUpPic_Click(object sender, EventArgs e)
    {
        if (!fud_UpPic.HasFile)
        {
            return;
        }
        string ext = Path.GetExtension(fud_UpPic.FileName).ToLower();
        // ToLower makes the check case-insensitive; any other extension is ignored without a
        // message, leaving imgUrl unchanged.
        if (ext != ".jpg" && ext != ".jpeg" && ext != ".png" && ext != ".gif" && ext != ".bmp")
        {
            return;
        }
        string dir = Server.MapPath("~/UploadFiles/");
        // CreateDirectory does nothing when the folder exists, so the first upload creates it.
        Directory.CreateDirectory(dir);
        // A GUID in N format plus the extension avoids name clashes; for example, photo.PNG is
        // saved as 32 hex digits followed by .png.
        string name = Guid.NewGuid().ToString("N") + ext;
        fud_UpPic.SaveAs(Path.Combine(dir, name));
        imgUrl = "UploadFiles/" + name;
    }

    private void btnDelPic_Click(object sender, EventArgs e)
    {
        imgUrl = string.Empty;
    }
}
