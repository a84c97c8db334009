using System.Security.Cryptography;
using System.Text;

public static class SecurityUtil
{
	/// <summary>
	/// MD5 of the UTF-8 bytes as 32 lowercase hex digits.
	/// </summary>
	public static string Md5Sum(string str)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(str));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}
}
