using System.Net;

public static class NetExtensions
{
	/// <summary>
	/// The IPv4-mapped IPv6 form of an IPv4 address (::ffff:a.b.c.d); IPv6 addresses come back as
	/// they are.
	/// </summary>
	public static IPAddress MapToIPv6(IPAddress address)
	{
		return address.MapToIPv6();
	}
}
