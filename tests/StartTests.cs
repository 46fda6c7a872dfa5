/*
 * Runs Program.Main through KernelTest.Printed, expects exit code 0, and checks that the returned
 * text holds each listed step in sequence.
 */
using System;
using Xunit;

public class StartTests
{
	[Fact]
	public void MainStartsAndShutsDownInOrder()
	{
		int exitCode = -1;
		string printed = KernelTest.Printed(() => exitCode = Program.Main());

		Assert.Equal(0, exitCode);
		string[] steps = { "[crash handler] installed", "[dialog] licence dialog on app start", "[tray] notifier started",
			"[tray] notifier stopped", "[dialog] licence dialog on app exit", "[crash handler] state Shutdown", "[trace] completed" };
		int at = 0;
		foreach (string step in steps)
		{
			// Searching from the previous match's position means a step that appears only before
			// it yields -1.
			at = printed.IndexOf(step, at, StringComparison.Ordinal);
			Assert.True(at >= 0, step + " missing or out of order in:\n" + printed);
		}
		// Only presence is checked here, not position.
		Assert.Contains("[ude] session started", printed);
	}
}
