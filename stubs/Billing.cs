// Stand-in for the store's billing service: it answers unpaid, so nothing is bought, unless a
// test's own call sets paid.
using System;
using System.Collections.Generic;

public class Billing
{
	public static bool paid = false;
	static List<string> purchases = new List<string>();

	public static void Init() { }

	public static void Buy(string productId)
	{
		Console.WriteLine("billing: buy " + productId + (paid ? ": paid" : ": not paid"));
		if (paid) purchases.Add(productId);
	}

	public static bool IsPurchased(string productId) { return purchases.Contains(productId); }
}
