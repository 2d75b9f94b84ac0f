namespace Host
{
    /// <summary>
    /// Registers every scene and prefab builder with the engine, as the missing Unity project
    /// would list its scenes and Resources.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            MainMenuScene.Register();
            PlayerPrefab.Register();
            SystemPopupPrefab.Register();
            RemoteControllerScene.Register();
            ActivityScenes.Register();
            EditorScene.Register();
            ViewerScene.Register();
            DebugScenes.Register();
            TestLogicScene.Register();
        }
    }
}
