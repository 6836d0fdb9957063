/// <summary>
/// A statistics packet waiting in EventStatistic's queue.
/// </summary>
public class Packet
{
	public string json;
	public WWWCallBack callBack;
}
