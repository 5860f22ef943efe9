// Stands in for the phone's share sheet: prints the text and the image path it would share.
using System;

public static class ShareSheet
{
	public static void Share(string text, string imagePath = null)
	{
		Console.WriteLine("Share: " + text);
		if (imagePath != null)
			Console.WriteLine("Share image: " + imagePath);
	}
}
