/*
 * A fresh start shows the splash screen, and three seconds later the main menu with the first
 * plane replaces it, with no engine errors logged.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
	[Fact]
	public void SplashGivesWayToTheMainMenu ()
	{
		Play play = new Play ();
		Assert.Contains ("[Splash]", play.Screen);
		play.Do ("wait 3");
		Assert.DoesNotContain ("[Splash]", play.Screen);
		Assert.Contains ("[Main menu]", play.Screen);
		Assert.Contains ("plane 1: Biplane", play.Screen);
		Assert.Empty (Engine.Errors);
	}
}
