namespace Host
{
    public static class EditorScene
    {
        public static void Register()
        {
        }
    }
}
