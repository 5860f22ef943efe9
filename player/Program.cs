using System;
using UnityEngine;

/// <summary>
/// Starts the game as the Unity player would load its scene, then reads commands, one a line.
/// The first argument, when given, is the folder for settings and the saved game.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0)
			Application.persistentDataPath = args[0];

		var driver = new Driver();
		Console.WriteLine(Driver.Help);
		driver.Print();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line);
			if (!driver.Run(line))
				break;
		}
	}
}
