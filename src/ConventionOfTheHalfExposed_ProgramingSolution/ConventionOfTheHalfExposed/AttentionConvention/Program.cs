namespace AttentionConvention
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game when Run returns, even if Run throws.
            using (ConventionGame game = new ConventionGame())
            {
                game.Run();
            }
        }
    }
}
