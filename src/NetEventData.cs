/// <summary>
/// Plain holder of an event index, a type number and a byte payload.
/// </summary>
public class NetEventData
{
	public int eventIndex;
	public int type;
	public byte[] data;
}
