namespace Host
{
    public static class ViewerScene
    {
        public static void Register()
        {
        }
    }
}
