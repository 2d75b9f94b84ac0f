// Stands in for Unity's Android player class (Java com.unity3d.player.UnityPlayer): the current
// activity, and UnitySendMessage, through which the plug-ins answer the game.
using android.app;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();

        // Delivered on the next frame, as Unity does.
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            EngineHost.SendMessage(gameObjectName, methodName, message);
        }
    }
}
