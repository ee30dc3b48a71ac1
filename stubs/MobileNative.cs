// Stand-in for the phone's native dialog plug-in: prints the dialog and reads the player's answer from
// standard input; "yes" presses the first button, anything else (or the end of input) the second.
using System;

public static class MobileNative
{
	public static void Alert(string title, string message, string yes, Action onYes, string no, Action onNo)
	{
		Console.WriteLine("Dialog: " + title + " " + message + " [" + yes + " = yes / " + no + " = no]");
		if (Console.ReadLine()?.Trim() == "yes")
			onYes();
		else
			onNo();
	}
}
