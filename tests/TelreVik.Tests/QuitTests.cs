/*
 * Starts the built game as a separate dotnet process and presses Escape as a real key through
 * xdotool, so it needs that tool and an X display. The test passes only if the game exits by
 * itself within 20 seconds with exit code 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace TelreVik.Tests
{
    public class QuitTests
    {
        private static void XDoTool(string arguments)
        {
            // Each xdotool command finishes before the next one starts.
            Process.Start("xdotool", arguments).WaitForExit();
        }

        [Fact]
        public void EscapeEndsTheGame()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "TelreVik.dll"));
            start.RedirectStandardOutput = true;
            using (Process game = Process.Start(start))
            {
                // Standard output is redirected and read asynchronously, so the game cannot block
                // on a full pipe.
                game.BeginOutputReadLine();
                // --sync blocks until a visible window owned by the game's process exists.
                XDoTool("search --sync --onlyvisible --pid " + game.Id);
                Thread.Sleep(1000);
                XDoTool("keydown Escape");
                Thread.Sleep(300);
                XDoTool("keyup Escape");
                bool ended = game.WaitForExit(20000);
                if (!ended)
                    game.Kill();
                Assert.True(ended);
                Assert.Equal(0, game.ExitCode);
            }
        }
    }
}
