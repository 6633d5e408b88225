// Stand-in for the maker's WpfGameLib sound classes, which can't be had: each SoundPair's file,
// beside the program, is opened in its own WPF MediaPlayer and played by its access name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;

namespace WpfGameLib
{
    public class SoundPair
    {
        public string AccessName { get; }
        public string FileName { get; }

        public SoundPair(string aAccessName, string aFileName)
        {
            AccessName = aAccessName;
            FileName = aFileName;
        }
    }

    public class SoundManagerList
    {
        private readonly Dictionary<string, MediaPlayer> mPlayers = new Dictionary<string, MediaPlayer>();

        /// <summary>
        /// Opens every file that exists; each one that does not goes into aErrors. True when all
        /// were opened.
        /// </summary>
        public bool AddSoundPlayerList(List<SoundPair> aPairs, out List<string> aErrors)
        {
            aErrors = new List<string>();
            foreach (SoundPair pair in aPairs)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pair.FileName);
                if (!File.Exists(path))
                {
                    aErrors.Add(pair.AccessName + ": " + pair.FileName + " not found");
                    continue;
                }

                MediaPlayer player = new MediaPlayer();
                player.Open(new Uri(path, UriKind.Absolute));
                mPlayers[pair.AccessName] = player;
            }
            return aErrors.Count == 0;
        }

        /// <summary>
        /// Plays the sound from its start; a name that was never loaded plays nothing.
        /// </summary>
        public void StartSound(string aAccessName)
        {
            if (mPlayers.TryGetValue(aAccessName, out MediaPlayer player))
            {
                player.Stop();
                player.Play();
            }
        }

        public void StopAllSounds()
        {
            foreach (MediaPlayer player in mPlayers.Values)
                player.Stop();
        }
    }
}
