// Stand-in for the UDE session, the product's online session service.
using System;

public static class UDESession
{
	public static void Start()
	{
		Console.WriteLine("[ude] session started");
	}
}
