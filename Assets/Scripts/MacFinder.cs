// The project's network hardware address lookup (its source is not among these files).
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

public static class MacFinder
{
	// Addresses as "AA-BB-CC-DD-EE-FF", the form ipconfig prints.
	public static string[] GetMacAddresses()
	{
		var list = new List<string>();
		foreach (var n in NetworkInterface.GetAllNetworkInterfaces())
		{
			var bytes = n.GetPhysicalAddress().GetAddressBytes();
			if (bytes.Length > 0 && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				list.Add(BitConverter.ToString(bytes));
		}
		return list.ToArray();
	}
}
