/*
 * Plain property bag for one message row: content, mobile, flow_id, cardId, vipname, and minflowid
 * and maxflowid as strings.
 */
namespace WxMessageSend.Model
{
    public class MessingModel
    {
        public string content { get; set; }

        public string mobile { get; set; }

        public string flow_id { get; set; }

        public string cardId { get; set; }

        public string vipname { get; set; }

        public string minflowid { get; set; }
        public string maxflowid { get; set; }

    }
}
