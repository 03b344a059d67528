/*
 * The example host: the start of the game. It sets up SceneLogin, runs the frames in real time
 * (30 a second) and reads one command a line from stdin, as a player acts on the screen, until
 * stdin ends or `quit`. What `screen` prints goes to stdout; the engine's log goes to stderr.
 */
using System;

namespace RunnerHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new GameHost(realTime: true);
            host.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                string output = host.Do(line);
                if (output.Length > 0) Console.Write(output);
                Console.Out.Flush();
            }
            host.Shutdown();
            return 0;
        }
    }
}
