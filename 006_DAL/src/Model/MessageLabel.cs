/*
 * Defines placeholder labels for message templates: each MessageLabelInfo pairs a '#'-prefixed
 * field token with a display name and a note on where it applies.
 */
namespace Model
{
    public class MessageLabel
    {
        public static MessageLabelInfo StoredName = new MessageLabelInfo("#stored_name", "计次方案名称", "使用范围（计次消费、计次充值、计次充值到期提醒）");
        public static MessageLabelInfo StoredExpireTime = new MessageLabelInfo("#stored_expire_time", "计次充值有效期时间", "使用范围（计次消费、计次充值、计次充值到期提醒）");
        public static MessageLabelInfo StoredSheetNo = new MessageLabelInfo("#stored_sheet_no", "计次充值单号", "使用范围（计次消费、计次充值、计次充值到期提醒）");
    }

    public class MessageLabelInfo
    {
        /// <summary>
        /// 标签在消息中的字段
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// 标签名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 标签说明
        /// </summary>
        public string Description { get; set; }

        public MessageLabelInfo(string field, string name)
        {
            this.Field = field;
            this.Name = name;
        }

        /// <summary>
        /// Chains to the two-argument constructor for Field and Name, then sets Description; the
        /// shorter constructor leaves Description null.
        /// </summary>
        public MessageLabelInfo(string field, string name, string description):this(field,name)
        {
            this.Description = description;
        }
    }
}
