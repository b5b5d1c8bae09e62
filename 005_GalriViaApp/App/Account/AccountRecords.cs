/*
 * Row types for the account-centre lists, one class per list. Every column is kept as a string, so
 * each row holds display-ready text. TurnType separates loading a list for the first time from
 * moving to another page.
 */
namespace GalriVia.App.Views
{
    /// <summary>翻页的方式：首次加载、翻到某页</summary>
    public enum TurnType
    {
        /// <summary>
        /// InitPage is 0 and TurnPage is 1 by declaration order.
        /// </summary>
        InitPage,
        TurnPage,
    }

    /// <summary>审查记录列表的一行</summary>
    public class ReviewRecords
    {
        public string Name { get; set; }
        public string Date { get; set; }
        public string Duration { get; set; }
        public string StrongStripNumber { get; set; }
        /// <summary>
        /// pictureUrl starts with a lower-case letter, unlike its neighbours, so anything binding
        /// by name must use this exact spelling.
        /// </summary>
        public string pictureUrl { get; set; }
    }

    /// <summary>图币记录列表的一行</summary>
    public class GraphicCoin
    {
        public string Event { get; set; }
        public string Date { get; set; }
        public string Money { get; set; }
        public string Balance { get; set; }
    }

    /// <summary>我的产品列表的一行</summary>
    public class AllProductsRecord
    {
        public string ProductName { get; set; }
        public string BuyPoints { get; set; }
        public string UsedPoints { get; set; }
        public string EndDate { get; set; }
        /// <summary>
        /// ManageOperater and BuyOperater are spelled this way in code, and any name-based binding
        /// must match that spelling.
        /// </summary>
        public string ManageOperater { get; set; }
        public string BuyOperater { get; set; }
    }

    /// <summary>消息中心列表的一行</summary>
    public class MessageRecord
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string Date { get; set; }
    }

    /// <summary>优惠券列表的一行</summary>
    public class CouponRecord
    {
        public string Name { get; set; }
        public string Money { get; set; }
        public string EndDate { get; set; }
        public string State { get; set; }
    }

    /// <summary>订单列表的一行</summary>
    public class OrderRecord
    {
        public string OrderNo { get; set; }
        public string ProductName { get; set; }
        public string Money { get; set; }
        public string Date { get; set; }
        public string State { get; set; }
    }
}
