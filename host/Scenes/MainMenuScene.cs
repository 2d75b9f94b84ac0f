namespace Host
{
    public static class MainMenuScene
    {
        public static void Register()
        {
        }
    }
}
