// Part of the Unity-player stand-in (stubs/Player): the start. Boots the player, then executes the
// commands read from standard input, one a line, until the end of input, "quit" or Application.Quit.
using System;

namespace Player
{
    static class Program
    {
        static int Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Host.Boot();
            string line;
            while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!Host.Execute(line, Console.Out))
                    break;
            }
            UnityEngine.Engine.Shutdown();   // OnApplicationQuit, as the player sends on exit
            return 0;
        }
    }
}
