// Stand-in for Plugin.CurrentActivity, an Android-only package: it keeps the activity that the
// app's start sets.
using Android.App;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }
    }
}
