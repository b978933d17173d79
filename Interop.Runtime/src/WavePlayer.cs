using System.Runtime.InteropServices;

namespace Interop.Runtime
{
    using System.IO;

    // 此类实现用于wav播放

    public class WavePlayer
    {

        // 语音播报
        [DllImport("winmm.dll")]
        static extern bool PlaySound(string file, int module, int flags);
        public WavePlayer()
        {
        }
        /// <summary>
        /// A missing file is ignored. Any exception from the call is swallowed, so playback failure
        /// is silent.
        /// </summary>
        public static void PlaySound(string file)
        {
            if (File.Exists(file))
            {
                try
                {
                    // Flag 1 (SND_ASYNC) starts the sound and returns at once, so the caller is not
                    // blocked while it plays.
                    PlaySound(file, 0, 1);
                }
                catch
                {
                }
            }


        }
    }
}
