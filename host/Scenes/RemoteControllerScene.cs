namespace Host
{
    public static class RemoteControllerScene
    {
        public static void Register()
        {
        }
    }
}
