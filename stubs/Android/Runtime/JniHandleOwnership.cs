// Stand-in for Mono.Android (the phone's OS): Android.Runtime.JniHandleOwnership, taken by the
// Application constructor that Xamarin apps use.
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }
}
