// Stands in for Android's context class (Java android.content.Context): the application context
// the game hands on to the media scanner.
namespace android.content
{
    public class Context
    {
    }
}
