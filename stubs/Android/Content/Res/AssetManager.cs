// Stand-in for Mono.Android (the phone's OS): Android.Content.Res.AssetManager reads the Assets/
// folder beside the program.
using System;
using System.IO;

namespace Android.Content.Res
{
    public enum Access
    {
        Streaming = 2
    }

    public class AssetManager
    {
        public Stream Open(string fileName, Access accessMode)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
        }
    }
}
