// The start: runs the app as the engine would and reads typed commands from standard input, one a line.
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = Settings.FromArgs(args);
            using (var runner = new Runner(settings))
            {
                Console.WriteLine(runner.Start());
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim() == "quit") break;
                    if (line.Trim().Length == 0) continue;
                    Console.WriteLine(runner.Execute(line));
                }
            }
            return 0;
        }
    }
}
