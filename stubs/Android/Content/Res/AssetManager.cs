// Stand-in for Mono.Android (the phone's OS): Android.Content.Res.AssetManager reads the Assets/
// folder beside the program.
using System;
using System.IO;

namespace Android.Content.Res
{
    public enum Access
    {
        Unknown = 0,
        Random = 1,
        Streaming = 2,
        Buffer = 3
    }

    public class AssetManager
    {
        public Stream Open(string fileName, Access accessMode)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        }
    }
}
