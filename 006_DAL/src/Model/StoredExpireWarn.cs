/*
 * Plain property bag with no logic, holding a stored sheet number and plan name, an optional
 * expiry date, member identity and contact fields, and a list of message transfer contents.
 */
using System;
using System.Collections.Generic;

namespace Model
{
    public class StoredExpireWarn
    {
        public string StoredSheetNo { get; set; }
        public string StoredPlanName { get; set; }
        /// <summary>
        /// Nullable, so a record can have no expiry date; callers must check HasValue before
        /// reading Value.
        /// </summary>
        public DateTime? ExpireDate { get; set; }
        public string VipBranchNo { get; set; }
        public string VipCardId { get; set; }
        public string VipFullName { get; set; }
        public string VipMobbile { get; set; }
        public string VipOpenId { get; set; }
        /// <summary>
        /// Never initialized here, so it stays null until a caller assigns a list.
        /// </summary>
        public List<MessTransferContent> MessTransfers { get; set; }
        public string flow_id { get; set; }
    }
}
