namespace Host
{
    public static class PlayerPrefab
    {
        public static void Register()
        {
        }
    }
}
