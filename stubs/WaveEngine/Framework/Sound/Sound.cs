// Stand-in for Wave Engine 2.x (not served by any registry): sounds and the banks they are
// registered in. No sound files are read.
using System.Collections.Generic;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Sound
{
    public class SoundInfo
    {
        public SoundInfo(string path)
        {
            this.Path = path;
        }

        public string Path { get; }
    }

    public class SoundBank
    {
        private readonly List<SoundInfo> sounds = new List<SoundInfo>();

        public SoundBank(AssetsContainer assets)
        {
        }

        public void Add(SoundInfo sound)
        {
            this.sounds.Add(sound);
        }

        internal bool Contains(SoundInfo sound)
        {
            return this.sounds.Contains(sound);
        }
    }
}
