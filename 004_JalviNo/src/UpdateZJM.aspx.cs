/*
 * Rebuilds the mnemonic code stored with each item or supcust record from its name. Each button
 * reads its radio list's choice, turns the value 1 into a true filter for the BDItemInfoBll query,
 * and writes a code built by PubClass.getZJMCode for every row with a non-blank name. The chosen
 * values sit in plain fields that do not survive between requests, so Page_Load reads them again
 * on every request. The static Convert overloads and In form a separate text-to-initials
 * converter: the string overload keeps or uppercases ASCII letters and digits and sends every
 * other character to the char overload, which matches its GB2312 code against letter ranges.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVMETOR.ISHOP4.BLL;
using EVMETOR.ISHOP4.MODEL;
using System.Data;

public partial class ProCode_Bas_UpdateZJM : BasePage
{
    BDItemInfoBll bll = new BDItemInfoBll(); 
    int select1Index;
    int select2Index ;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Page_Load runs before the button click events on a postback, so both handlers see the
        // current selection. If a list had no selected item, SelectedItem would be null and this
        // line would throw.
        select1Index = System.Convert.ToInt32(rbl.SelectedItem.Value);
        select2Index = System.Convert.ToInt32(rb2.SelectedItem.Value);
    }

    protected void btn1_Click(Object sender, EventArgs e)
    {
        // Only the value 1 gives true; any other value gives false.
        bool result=select1Index==1? true: false;
        DataTable dt= bll.getItemNameAndRem(result);
        if (dt.Rows.Count>0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                // Rows whose trimmed name is empty are skipped, so their stored code is left as it
                // is.
                if (!string.IsNullOrEmpty(dr["item_name"].ToString().Trim()) && dr["item_name"].ToString().Trim() != "")
                {
                    //中文转换为助记码
                     bll.UpdateItemRem(dr["item_no"].ToString().Trim(), PubClass.getZJMCode(dr["item_name"].ToString().Trim()));
                }
                   
            }
            // The key gets a random suffix so that each alert registered on a partial postback is
            // unique and is not dropped as a duplicate. The 200 ms delay lets the page finish
            // updating before the alert appears.
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "ScriptMessKey" + new Random().NextDouble().ToString(), "<script>setTimeout(function(){alert('助记码更新完成！')},200);</script>", false);
        }
        else
        {
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "ScriptMessKey" + new Random().NextDouble().ToString(), "<script>setTimeout(function(){alert('没有助记码需要更新！')},200);</script>", false);
        }

    }

    protected void btn2_Click(Object sender, EventArgs e)
    {
        bool result=select2Index==1? true: false;
        DataTable dt = bll.getSupcustNameAndRem(result);
        if (dt.Rows.Count > 0)
        {
            foreach (DataRow dr in dt.Rows)
            {
                if (!string.IsNullOrEmpty(dr["sup_name"].ToString().Trim()) && dr["sup_name"].ToString().Trim() != "")
                {
                    bll.UpdateSupcustRem(dr["supcust_no"].ToString().Trim(), PubClass.getZJMCode(dr["sup_name"].ToString().Trim()));
                }
            }
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "ScriptMessKey" + new Random().NextDouble().ToString(), "<script>setTimeout(function(){alert('助记码更新完成！')},200);</script>", false);
        }
        else
        {
            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "ScriptMessKey" + new Random().NextDouble().ToString(), "<script>setTimeout(function(){alert('没有助记码需要更新！')},200);</script>", false);
        }
    }
    /// <summary>
    /// 将所有能转换到字母的用拼音转换为大写字母
    /// 大写字母和数字原样输出，其他ASCII符号输出为空字符
    /// </summary>
    /// <returns></returns>
    public static string Convert(string chinese)
    {
        // The result always has the same length as the input, because removed characters become
        // '\0' instead of being cut out. A null argument throws here.
        char[] buffer = new char[chinese.Length];
        for (int i = 0; i < chinese.Length; i++)
        {
            buffer[i] = chinese[i];
            // System.Convert must be written in full, because inside this class the bare name
            // Convert means the class's own static Convert methods.
            int chr = System.Convert.ToInt32(chinese[i]);
            if ((chinese[i] >= 'A' && chinese[i] <= 'Z') || (chinese[i] >= '0' && chinese[i] <= '9'))
            {
                buffer[i] = chinese[i];
                continue;
            }
            if (chinese[i] >= 'a' && chinese[i] <= 'z')
            {
                // Lowercase becomes uppercase by subtracting 32, for example 'b' (98) gives 66,
                // which is 'B'.
                buffer[i] = System.Convert.ToChar(chr - 32);
                continue;
            }
            // These ranges cover every ASCII code from 0 to 127 that is not a letter or digit, so
            // spaces, punctuation and control characters all become '\0'.
            if ((chr >= 0 && chr <= 47) || (chr >= 58 && chr <= 64) ||
                (chr >= 91 && chr <= 96) || (chr >= 123 && chr <= 127))
            {
                buffer[i] = '\0';
                continue;
            }
            // Any character above 127 goes to the char overload, which returns '\0' if it finds no
            // letter.
            buffer[i] = Convert(chinese[i]);
            continue;
        }
        return new string(buffer);
    }
    /// <summary>
    /// 将中文单个字符转换为字母
    /// 如果不是汉字则输出空字符
    /// </summary>
    /// <param name="chinese"></param>
    /// <returns></returns>
    public static char Convert(char chinese)
    {
        Encoding encodingGB = Encoding.GetEncoding("GB2312");
        Encoding encodingUnicode = Encoding.Unicode;
        byte[] cUnicode = encodingUnicode.GetBytes(new char[] { chinese });
        // Converts the UTF-16 bytes of the one character into GB2312 bytes.
        byte[] cGB = Encoding.Convert(encodingUnicode, encodingGB, cUnicode);
        // A single GB2312 byte means a character outside the two-byte range, including any
        // character the encoding replaces with a one-byte fallback.
        if (cGB.Length < 2) return '\0';
        // Joins the two bytes high byte first; for example, bytes 200 and 1 give 200*256+1 =
        // 51201, which falls in 50906..51386 and returns 'Q'.
        int i = cGB[0] << 8; i += cGB[1];
        // The ranges rise without gaps from 45217 to 55289 and are checked in order. I, U and V
        // have no range, so they are never returned.
        if (In(45217, 45252, i)) return 'A';
        if (In(45253, 45760, i)) return 'B';
        if (In(45761, 46317, i)) return 'C';
        if (In(46318, 46825, i)) return 'D';
        if (In(46826, 47009, i)) return 'E';
        if (In(47010, 47296, i)) return 'F';
        if (In(47297, 47613, i)) return 'G';
        if (In(47614, 48118, i)) return 'H';
        if (In(48119, 49061, i)) return 'J'; 
        if (In(49062, 49323, i)) return 'K';
        if (In(49324, 49895, i)) return 'L';
        if (In(49896, 50370, i)) return 'M';
        if (In(50371, 50613, i)) return 'N';
        if (In(50614, 50621, i)) return 'O';
        if (In(50622, 50905, i)) return 'P';
        if (In(50906, 51386, i)) return 'Q';
        if (In(51387, 51445, i)) return 'R';
        if (In(51446, 52217, i)) return 'S';
        if (In(52218, 52697, i)) return 'T';
        if (In(52698, 52979, i)) return 'W';
        if (In(52980, 53688, i)) return 'X';
        if (In(53689, 54480, i)) return 'Y';
        if (In(54481, 55289, i)) return 'Z';
        return '\0';
    }
    /// <summary>
    /// 判断拼音码是否介于最大值於最小值之间
    /// </summary>
    /// <param name="Low"></param>
    /// <param name="High"></param>
    /// <param name="Value"></param>
    /// <returns></returns>
    private static bool In(int Low, int High, int Value)
    {
        // Both ends are inclusive.
        if (Value <= High && Value >= Low)
            return true;
        return false;
    }
    protected void rbl_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Keeps the field in step with the list when its change event fires. Page_Load has already
        // set the same value during this request.
        select1Index = System.Convert.ToInt32(rbl.SelectedItem.Value);
    }

    protected void rb2_SelectedIndexChanged(object sender, EventArgs e)
    {
        select2Index = System.Convert.ToInt32(rb2.SelectedItem.Value);
    }

}
