/*
 * Defines three report records, for successful payment, item use and in-app item purchase, each a
 * set of string properties over private fields. Statistics<T> takes one as its data and appends
 * every public instance property value to the text it hashes, so adding, removing or renaming a
 * property changes the signature.
 */
using UnityEngine;


//网游数据上报数据结构 1       充值成功打点
public class PayDataLog {
	
	private string userName;         //分配的玩家ID

	private string nickName;           //玩家游戏角色

	private string purchaseTime;      //购买时间

	private string sourceChannel;     //用户主动选择的支付渠道

	private string payMethod;          //支付渠道

	private string orderId;            //订单ID

	private string payStatus;          //支付状态

	private string payCash;            //充值所购买的金币数量
	
	/// <summary>
	/// Every value is a string, so times and amounts reach the report in whatever text form the
	/// caller sets.
	/// </summary>
	public string username {
		get{ return userName;}
		set{ userName = value;}
	}
	public string nickname {
		get{ return nickName;}
		set{ nickName = value;}
	}
	public string purchase_time {
		get{ return purchaseTime;}
		set{ purchaseTime = value;}
	}
	public string source_channel {
		get{ return sourceChannel;}
		set{ sourceChannel = value;}
	}
	public string pay_method {
		get{ return payMethod;}
		set{ payMethod = value;}
	}
	public string order_id {
		get{ return orderId;}
		set{ orderId = value;}
	}
	public string pay_status {
		get{ return payStatus;}
		set{ payStatus = value;}
	}
	/// <summary>
	/// An unset property reads as null and adds nothing when Statistics&lt;T&gt; appends it to its
	/// signature text.
	/// </summary>
	public string pay_cash {
		get{ return payCash;}
		set{ payCash = value;}
	}
}

//网游数据上报数据结构 4      道具使用
public class UsePropsLog {
	
	private string openID;         //分配的玩家ID
	
	private string nickName;           //玩家游戏角色
	
	private string propsUseTime;      //购买时间
	
	private string propsType;     //购买道具类型

	private string propsAmount;        //购买所用金币数量
	
	/// <summary>
	/// The public name username reads and writes the openID field.
	/// </summary>
	public string username {
		get{ return openID;}
		set{ openID = value;}
	}
	public string nickname {
		get{ return nickName;}
		set{ nickName = value;}
	}
	public string props_use_time {
		get{ return propsUseTime;}
		set{ propsUseTime = value;}
	}
	public string props_type {
		get{ return propsType;}
		set{ propsType = value;}
	}
	public string props_amount {
		get{ return propsAmount;}
		set{ propsAmount = value;}
	}
}

//网游数据上报数据结构 6      应用内购买道具
public class BuyItemLog{
	
	private string openID;         //分配的玩家ID
	
	private string nickName;           //玩家游戏角色
	
	private string innerPayTime;      //应用内购买时间
	
	private string leftCoins;     //购买道具后剩余游戏币数量
	
	private string propsType;        //购买道具类型
	
	private string propsAmount;           //购买道具类型
	
	private string costCoins;      //购买道具所被消耗的游戏币数量
	
	/// <summary>
	/// username exposes the openID field, as in UsePropsLog.
	/// </summary>
	public string username {
		get{ return openID;}
		set{ openID = value;}
	}
	public string nickname {
		get{ return nickName;}
		set{ nickName = value;}
	}
	public string inner_pay_time {
		get{ return innerPayTime;}
		set{ innerPayTime = value;}
	}
	/// <summary>
	/// Counts such as left_coins are kept as text, and nothing here parses them or checks their
	/// range.
	/// </summary>
	public string left_coins {
		get{ return leftCoins;}
		set{ leftCoins = value;}
	}
	public string props_type {
		get{ return propsType;}
		set{ propsType = value;}
	}
	public string props_amount {
		get{ return propsAmount;}
		set{ propsAmount = value;}
	}
	public string cost_coins {
		get{ return costCoins;}
		set{ costCoins = value;}
	}
}
