namespace Host
{
    public static class DebugScenes
    {
        public static void Register()
        {
        }
    }
}
