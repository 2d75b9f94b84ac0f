// Stands in for Android's activity class (Java android.app.Activity), the game's activity that
// UnityPlayer.currentActivity holds.
using android.content;

namespace android.app
{
    public class Activity
    {
        private Context applicationContext = new Context();

        public Context getApplicationContext()
        {
            return applicationContext;
        }
    }
}
