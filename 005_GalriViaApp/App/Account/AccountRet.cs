/*
 * Shapes of the JSON replies from the account-centre endpoints. Public fields carry snake-case
 * names so a name-matching deserializer fills them from the reply's keys. The paged replies add
 * all_page next to their list. Every list field starts as an empty list, so an object built
 * through its constructor from a reply that lacks that key still holds a non-null, empty list.
 */
using System.Collections.Generic;

namespace GalriVia.Common
{
    // 个人中心各接口的返回（errorcode：-1 成功，1 系统维护，10 token 不正确）

    /// <summary>审查记录的一条</summary>
    public class CheckHostory
    {
        public string check_name;
        /// <summary>审查日期 yyyyMMdd</summary>
        public string check_date;
        /// <summary>用时（毫秒）</summary>
        public long use_time;
        public int error_num;
        public string file_url;
    }

    /// <summary>审查记录（分页）</summary>
    public class ReviewRecordsRet
    {
        public int errorcode;
        public int all_page;
        public List<CheckHostory> checkhistory = new List<CheckHostory>();
    }

    /// <summary>图币收支的一条</summary>
    public class GetMoney
    {
        public string money_detail;
        /// <summary>时间 yyyyMMddHHmmss</summary>
        public string money_time;
        public string money_change;
        public string money_result;
    }

    /// <summary>图币记录（分页）</summary>
    public class GetMoneyRet
    {
        public int errorcode;
        public int all_page;
        public List<GetMoney> money = new List<GetMoney>();
    }

    /// <summary>已购产品的一条</summary>
    public class GetProduct
    {
        public string product_name;
        public string node_buy;
        /// <summary>
        /// node_use is an int but node_buy is a string, so comparing bought and used counts means
        /// parsing node_buy first.
        /// </summary>
        public int node_use;
        /// <summary>到期日期 yyyyMMdd</summary>
        public string exp_date;
        public string manage_url;
        public string buy_url;
    }

    /// <summary>我的产品</summary>
    public class GetProductRet
    {
        public int errorcode;
        public List<GetProduct> product = new List<GetProduct>();
    }

    /// <summary>消息中心的一条消息</summary>
    public class GetMessage
    {
        public string message_title;
        public string message_content;
        public string message_time;
    }

    /// <summary>消息中心</summary>
    public class GetMessageRet
    {
        public int errorcode;
        public List<GetMessage> message = new List<GetMessage>();
    }

    /// <summary>优惠券的一张</summary>
    public class GetCoupon
    {
        public string coupon_name;
        public string coupon_money;
        /// <summary>到期日期 yyyyMMdd</summary>
        public string exp_date;
        public string coupon_state;
    }

    /// <summary>我的优惠券</summary>
    public class GetCouponRet
    {
        public int errorcode;
        public List<GetCoupon> coupon = new List<GetCoupon>();
    }

    /// <summary>订单的一条</summary>
    public class GetOrder
    {
        public string order_no;
        public string product_name;
        public string order_money;
        public string order_time;
        public string order_state;
    }

    /// <summary>我的订单</summary>
    public class GetOrderRet
    {
        public int errorcode;
        public List<GetOrder> order = new List<GetOrder>();
    }

    /// <summary>账号中心的登录链接（account/link）</summary>
    public class ACCRet
    {
        public int errorcode;
        public string url;
    }

    /// <summary>邀请活动：邀请链接</summary>
    public class InvitObject
    {
        public int errorcode;
        public string invite_url;
    }

    /// <summary>代审提交（agent/submit）的返回：200 成功</summary>
    public class AgentCheckRet
    {
        /// <summary>
        /// This reply uses code and info instead of errorcode, so the -1 success rule of the other
        /// replies does not apply here.
        /// </summary>
        public int code;
        public string info;
    }

    /// <summary>充值页的类别：购买会员、购买服务、终端充值</summary>
    public enum XZ_ERechargeType
    {
        /// <summary>
        /// The values are 0, 1 and 2 in declaration order.
        /// </summary>
        USER,
        PAY,
        TERMINAL,
    }
}
