// The start: plays the game's scene on the engine stand-in, reading typed lines and printing the screen.
using System;

public static class Program
{
	public static void Main ()
	{
		Session session = new Session ();
		Console.WriteLine (Session.Help);
		Console.Write (session.Do ("wait 0"));
		string line;
		while ((line = Console.ReadLine ()) != null) {
			string screen = session.Do (line);
			if (screen == null) {
				return;
			}
			Console.WriteLine ("--- " + line.Trim ());
			Console.Write (screen);
		}
		session.Do ("quit");
	}
}
