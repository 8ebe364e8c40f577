// Stand-in for Mono.Android (the phone's OS): Android.OS.Bundle (saved state, which this app never
// reads) and IParcelable (what an intent extra may carry).
namespace Android.OS
{
    public class Bundle
    {
    }

    public interface IParcelable
    {
    }
}
