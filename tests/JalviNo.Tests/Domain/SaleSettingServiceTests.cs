/*
 * Checks that SaleSettingService reads each setting from t_sys_system on every call, with no
 * caching, and that each setting falls back to its own default when its row is missing or
 * unparsable.
 */
using JalviNo.CalteNo.Domain.Rtm.Implement;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.Domain
{
    public class SaleSettingServiceTests
    {
        private static void Set(string id, string value)
        {
            Exec("DELETE FROM t_sys_system WHERE sys_var_id = @id", P("@id", id));
            if (value != null)
            {
                Exec("INSERT INTO t_sys_system (sys_var_id, sys_var_value) VALUES (@id, @value)", P("@id", id), P("@value", value));
            }
        }

        [Fact]
        public void SettingsAreReadFreshWithTheirOwnDefaults()
        {
            var service = new SaleSettingService();
            // A missing jk_down_amt reads as 1, a non-numeric jk_up_alert reads as 0, and the text
            // "true" leaves pos_one_fgmg disabled.
            Set("jk_down_amt", null);
            Set("jk_up_alert", "x");
            Set("use_Pub_ZKProm", "1");
            Set("pos_one_fgmg", "true");
            Assert.Equal(1, service.JKDownAmt());
            Assert.Equal(0, service.JKUpAlert());
            Assert.True(service.EnabledAndroidProm());
            Assert.False(service.EnabledAndroidOnlyOneInSameRange());

            // These rows change after the first reads, so the same service instance must return
            // the new values.
            Set("jk_down_amt", "5");
            Set("use_Pub_ZKProm", "0");
            Assert.Equal(5, service.JKDownAmt());
            Assert.False(service.EnabledAndroidProm());
        }
    }
}
