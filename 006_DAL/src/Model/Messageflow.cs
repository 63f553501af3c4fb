/*
 * A serializable data holder for one record. Every member is a private field behind a get/set
 * property with no checks, so any value, null included, is stored and returned exactly as
 * assigned.
 */
using System;

namespace Model
{
    /// <summary>
    /// Binary serialization copies the private backing fields rather than the properties, so
    /// renaming a field changes the serialized shape.
    /// </summary>
    [Serializable]
    public class Messageflow
    {
        /// <summary>
        /// card_id is the only string member here that starts as an empty string, so it reads as
        /// empty rather than null on a new instance.
        /// </summary>
        private string _card_id = "";
        public string card_id
        {
            get { return _card_id; }
            set{ _card_id=value;}
        }
        /// <summary>
        /// flow_id is a non-nullable decimal and reads 0 until set, so an unassigned record cannot
        /// be told apart from one whose flow_id really is 0.
        /// </summary>
        private decimal _flow_id;
        public decimal flow_id
        {
            get { return _flow_id; }
            set { _flow_id = value; }
        }
        private string _cust_no;
        public string cust_no
        {
            get { return _cust_no; }
            set { _cust_no=value;}
        }
        private string _group_no;
        public string group_no
        {
            get { return _group_no; }
            set { _group_no = value; }
        }
        private string _mobile;
        public string mobile
        {
            get { return _mobile; }
            set { _mobile = value; }
        }
        private string _oper_id;
        public string oper_id
        {
            get { return _oper_id; }
            set { _oper_id = value; }
        }
        /// <summary>
        /// oper_date and send_date are nullable, so a date that was never set reads as null instead
        /// of DateTime.MinValue.
        /// </summary>
        private DateTime? _oper_date;
        public DateTime? oper_date
        {
            get { return _oper_date; }
            set { _oper_date = value; }
        }
        private DateTime? _send_date;
        public DateTime? send_date
        {
            get { return _send_date; }
            set { _send_date = value; }
        }
        private string _mess;
        public string mess
        {
            get { return _mess; }
            set { _mess = value; }
        }
        private string _region;
        public string region
        {
            get { return _region; }
            set { _region = value; }
        }
        /// <summary>
        /// Unlike flow_id, mess_id is nullable, so null marks it as unset instead of 0.
        /// </summary>
        private decimal? _mess_id;
        public decimal? mess_id
        {
            get { return _mess_id; }
            set { _mess_id = value; }
        }
        private string _memo;
        public string memo
        {
            get { return _memo; }
            set { _memo = value; }
        }

        private string _cust_name;
        public string cust_name
        {
            get { return _cust_name; }
            set { _cust_name = value; }
        }

    }
}
