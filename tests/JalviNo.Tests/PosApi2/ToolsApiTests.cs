/*
 * Drives the item-maintenance endpoints of api/Tools against the shared test database. An item is
 * inserted, then looked up by number, name and barcode. The item number series is checked to
 * advance, and an update is read back from the table. Every row the test touches carries the Q15
 * prefix, and Cleanup removes barcodes and items with that prefix before and after each test, so
 * each run starts from an empty class.
 */
using System;
using EVMETOR.ISHOP4.MODEL;
using JalviNo.Tests.Site;
using Newtonsoft.Json;
using Xunit;
using static JalviNo.Tests.Db;

namespace JalviNo.Tests.PosApi2
{
    /// <summary>
    /// ToolsController through api/Tools: the item maintenance of the tools client.
    /// </summary>
    [Collection("Site")]
    public class ToolsApiTests : IDisposable
    {
        public ToolsApiTests()
        {
            SiteHarness.NoRequest();
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
            SiteHarness.KeepConfig();
        }

        private static void Cleanup()
        {
            // Barcodes are deleted before the item rows that carry the same numbers.
            Exec("DELETE FROM t_bd_item_barcode WHERE item_no LIKE 'Q15%'");
            Exec("DELETE FROM t_bd_item_info WHERE item_no LIKE 'Q15%'");
        }

        /// <summary>
        /// Posts to the Tools controller and deserializes the raw response body as T, so a bool or
        /// a JSON string answer comes back typed.
        /// </summary>
        private static T Tools<T>(string actionAndQuery, object body = null)
        {
            return JsonConvert.DeserializeObject<T>(PosApi.PosApi.PostTo("Tools", actionAndQuery, body));
        }

        [Fact]
        public void AnItemInsertedIsFoundByNumberNameAndBarcodeAndNumbersFollowOn()
        {
            // With class Q15 emptied by Cleanup, the first automatic number is the class number
            // followed by 0001.
            Assert.Equal("Q150001", Tools<string>("AutoItemNo?supSet=0&clsNo=Q15&autoFlg=1"));
            var item = new t_bd_item_info { item_no = "Q150001", item_subno = "Q15690001", item_name = "Q15商品", item_clsno = "Q15", sale_price = 9.5m };

            Assert.True(Tools<bool>("InsertItemInfo", item));

            Assert.True(Tools<bool>("ExistItemNo?itemNo=Q150001"));
            Assert.True(Tools<bool>("ExistItemName?itemName=Q15商品"));
            Assert.True(Tools<bool>("ExistBarCode?barCode=Q15690001"));
            Assert.False(Tools<bool>("ExistBarCode?barCode=Q15690002"));
            // Once Q150001 exists, the next number follows on to Q150002. With autoFlg=0 no number
            // is made and the answer is an empty string.
            Assert.Equal("Q150002", Tools<string>("AutoItemNo?supSet=0&clsNo=Q15&autoFlg=1"));
            Assert.Equal("", Tools<string>("AutoItemNo?supSet=0&clsNo=Q15&autoFlg=0"));

            item.item_name = "Q15商品改";
            Assert.True(Tools<bool>("UpdateItemInfo", item));
            Assert.Equal("Q15商品改", Query("SELECT item_name FROM t_bd_item_info WHERE item_no = 'Q150001'").Rows[0][0]);
            // After the update the old name no longer matches any item.
            Assert.False(Tools<bool>("ExistItemName?itemName=Q15商品"));
        }
    }
}
