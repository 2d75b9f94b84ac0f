namespace Host
{
    public static class ActivityScenes
    {
        public static void Register()
        {
        }
    }
}
