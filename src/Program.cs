/*
 * Entry point: creates the game, runs it, and disposes it when it ends.
 */
namespace BradaDex
{
    public static class Program
    {
        static void Main()
        {
            using (MainGame game = new MainGame())
            {
                game.Run();
            }
        }
    }
}
