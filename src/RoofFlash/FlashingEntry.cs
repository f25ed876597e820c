/*
 * Starts DrawFlashing as soon as it is created, and stays below it on the back stack.
 */
using Android.App;
using Android.OS;

namespace RoofFlash
{
    [Activity(Label = "FlashingEntry")]
    public class FlashingEntry : Activity
    {
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            StartActivity(typeof(RoofFlash.DrawFlashing));
        }
    }
}
