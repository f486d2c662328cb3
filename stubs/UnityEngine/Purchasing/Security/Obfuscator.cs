// Stand-in for Unity IAP's receipt-data obfuscator: the certificate data stays hidden, so it decodes nothing.
using System;

namespace UnityEngine.Purchasing.Security
{
	public static class Obfuscator
	{
		public static byte[] DeObfuscate(byte[] data, int[] order, int key)
		{
			throw new NotSupportedException("The certificate data is not decoded here.");
		}
	}
}
