using System;

namespace BLL
{
    /// <summary>
    /// 会员通知发送服务：每个方法处理一种通知，isOpenFlag 为 1 时才执行，
    /// 出现错误时把 isStart 置为 true（不会清回 false）
    /// </summary>
    public interface IBaseSendMessageService
    {
        /// <summary>
        /// 储值卡余额低于规定金额
        /// </summary>
        void VipStoredCardAmtLowerSendMessage(int isOpenFlag, int lowerAmt, string sendContent, string userEnd, ref bool isStart);

        /// <summary>
        /// 会员消费满X元
        /// </summary>
        void VipConsumeAmtAboveSendMessage(int isOpenFlag, int price, string sendContent,
                                           DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                           bool vipSaleSingle, string userEnd, int allsalehh, ref bool isStart);

        /// <summary>
        /// 会员计次消费X次以上
        /// </summary>
        void VipTimeConsumeNumAboveSendMessage(int isOpenFlag, int consumeNum, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem, string userEnd, int allsalehh, ref bool isStart);

        /// <summary>
        /// 会员寄存
        /// </summary>
        void VipDepositSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem, string userEnd, int allsalehh, ref bool isStart);

        /// <summary>
        /// 会员取货
        /// </summary>
        void VipPickupSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem, string userEnd, int allsalehh, ref bool isStart);

        /// <summary>
        /// 会员退货
        /// </summary>
        void VipReturnGoodsSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem, string userEnd, int allsalehh, ref bool isStart);

        /// <summary>
        /// 会员生日前X天
        /// </summary>
        void VipBirthdayFrontDaySendMessage(int isOpenFlag, int day, string time_Start, string time_end,
            string vipbirthday_save, string sendContent, string userEnd, ref bool isStart);

        /// <summary>
        /// 宝宝生日前X天
        /// </summary>
        void BabyBirthdayFrontDaySendMessage(int isOpenFlag, int day, string time_Start, string time_end,
            string vipbirthday_save, string sendContent, string userEnd, ref bool isStart);

        /// <summary>
        /// 会员积分满X分
        /// </summary>
        void VipAccFullSendMessage(int isOpenFlag, int accNum, string sendContent, string userEnd, ref bool isStart);

        /// <summary>
        /// 会员剩余积分满X分
        /// </summary>
        void VipResidualAccEqualsSendMessage(int isOpenFlag, int accNum, string sendContent, string userEnd, string time_start,
                                             string time_end, ref bool isStart);

        /// <summary>
        /// 储值卡消费
        /// </summary>
        void StoredCardConsumeSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                          string userEnd, int allsalehh, string isxiaofei, double score, ref bool isStart);

        /// <summary>
        /// 储值卡充值
        /// </summary>
        void StoredCardRechargeSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                           string userEnd, int allsalehh, ref bool isStart);

        /// <summary>
        /// 计次充值
        /// </summary>
        void VipConsumeRechargeSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                           string userEnd, int allsalehh, ref bool isStart);

        /// <summary>
        /// 会员新发卡
        /// </summary>
        void VipNewCardSendMessage(int isOpenFlag, string sendContent, DateTime saveStartSendTiem, DateTime saveEndSendTiem,
                                      string userEnd, ref bool isStart);
    }
}
