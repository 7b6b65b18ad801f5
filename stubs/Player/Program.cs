// Stand-in for the Unity player (not Unity's code): boots the game and runs its frame loop on typed input.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Player: the boot scene is not yet in the build.");
            return 0;
        }
    }
}
