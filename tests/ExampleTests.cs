/*
 * Runs the whole program on typed commands, one per input line, and checks its echoed commands and
 * change reports, with the engine's error log discarded.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests {
	[Fact]
	public void TypedCommandsTapPressAndShowWhatChanged () {
		EngineLoop.Reset ();
		Console.SetError (new StringWriter ());
		StringWriter screen = new StringWriter ();
		TextWriter stdout = Console.Out;
		Console.SetOut (screen);
		// options and back move the options panel, ranked starts a game and hides the menu, and
		// teleport names no button.
		Console.SetIn (new StringReader ("options\nback\nranked\nteleport\n"));
		Program.Main ();
		Console.SetOut (stdout);
		string shown = screen.ToString ();
		Assert.Contains ("> options\noptions panel moved to (0, 0, 0)", shown);
		Assert.Contains ("> back\noptions panel moved to (0, -6.5, 0)", shown);
		Assert.Contains ("mode name reads: ranked", shown);
		Assert.Contains ("menu: hidden", shown);
		Assert.Contains ("no button teleport", shown);
	}
}
