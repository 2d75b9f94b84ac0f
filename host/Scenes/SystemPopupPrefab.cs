namespace Host
{
    public static class SystemPopupPrefab
    {
        public static void Register()
        {
        }
    }
}
