/*
 * Grid coordinate of a payline cell. Equality and the hash use only x and y, so symbolID never
 * affects set or dictionary lookups. For example, (2,1) hashes to 63.
 */
using System;

public class PayLineIndex : IEquatable<PayLineIndex>
{
	public int x;
	public int y;

	public PayLineIndex(int a, int b) {
		x = a;
		y = b;
	}

	public int symbolID { get; set; }

	public override int GetHashCode()
	{
		return x * 31 + y;
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as PayLineIndex);
	}

	public bool Equals(PayLineIndex obj)
	{
		return obj != null && obj.x == x && obj.y == y;
	}
}
