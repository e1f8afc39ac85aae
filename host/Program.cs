// The host example: starts the scene with a data folder and runs the commands read from standard input.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Scene scene = new Scene(args.Length > 0 ? args[0] : "./save");
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			scene.Run(line, Console.Out);
		}
		scene.Finish();
	}
}
