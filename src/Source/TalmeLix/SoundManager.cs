/*
 * Plays sound effects through an audio engine, wave bank and sound bank loaded from fixed paths,
 * and plays music as songs split into segments. Update, the play methods and
 * IsRepeatingSoundPlaying do nothing, or return false, while the SoundEnabled flag in
 * DataCollector is false. LoadMusic must fill the song table before PlayMusic. Update must be
 * called every frame: it applies the volume settings, updates the engine, and starts the next
 * segment whenever the media player has stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml;

namespace TalmeLix
{
    class SongData
    {
        public string Name;
        public List<Song> Segments;
        /// <summary>
        /// Segment where playback resumes after the last one; it is 0 unless a LoopStart element
        /// was read. With three segments and LoopStart before the second, LoopIndex is 1 and the
        /// segments play 0, 1, 2, 1, 2 and so on.
        /// </summary>
        public int LoopIndex;
        public int Progress;
    }

    class SoundManager
    {
        private static SoundManager Self;

        AudioEngine Engine;
        WaveBank Waves;
        SoundBank Sounds;

        AudioCategory DefaultCategory;

        Dictionary<string, SongData> SongMap;
        Dictionary<string, Cue> SoundMap;

        SongData CurrentSong;

		private SoundManager()
		{
			Engine = new AudioEngine("Content\\Audio\\ConventionSoundProject.xgs");
			Waves = new WaveBank(Engine, "Content\\Audio\\Wave Bank.xwb");
			Sounds = new SoundBank(Engine, "Content\\Audio\\Sound Bank.xsb");

			DefaultCategory = Engine.GetCategory("Default");

			SongMap = new Dictionary<string,SongData>();
			SoundMap = new Dictionary<string, Cue>();

			// Repeat is off so each segment stops by itself, and that stop is what lets Update
			// move to the next segment.
			MediaPlayer.IsRepeating = false;
		}

		public static SoundManager Get()
		{
			if (Self == null)
			{
				Self = new SoundManager();
            }
			return Self;
		}

		public void Update(GameTime time)
		{
			if (DataCollector.Get().GetBool("SoundEnabled"))
			{
				UpdateVolume();

				Engine.Update();

				if (CurrentSong != null && MediaPlayer.State == MediaState.Stopped)
				{
					++CurrentSong.Progress;
					if (CurrentSong.Progress >= CurrentSong.Segments.Count)
					{
						CurrentSong.Progress = CurrentSong.LoopIndex;
					}
					MediaPlayer.Play(CurrentSong.Segments[CurrentSong.Progress]);
				}
			}
		}

		public void PlaySound(string sound)
		{
			if (DataCollector.Get().GetBool("SoundEnabled"))
			{
				Sounds.PlayCue(sound);
			}
		}

		/// <summary>
		/// Keeps one cue per name and starts a new one only after the stored cue has finished, so
		/// repeated calls while it plays do not stack.
		/// </summary>
		public void RepeatSound(string sound)
		{
			if (DataCollector.Get().GetBool("SoundEnabled"))
			{
				Cue cue = null;
				try
				{
					cue = SoundMap[sound];
					if (cue != null)
					{
						if (!cue.IsPlaying)
						{
							cue = Sounds.GetCue(sound);
							SoundMap[sound] = cue;
							cue.Play();
						}
					}
				}
				catch (KeyNotFoundException)
				{
					cue = Sounds.GetCue(sound);
					SoundMap[sound] = cue;
					cue.Play();
				}
			}
		}

		public bool IsRepeatingSoundPlaying(string sound)
		{
			if (DataCollector.Get().GetBool("SoundEnabled"))
			{
				try
				{
					return SoundMap[sound].IsPlaying;
				}
				catch (KeyNotFoundException)
				{
					return false;
				}
			}
            return false;
        }

		public void StopSound(string sound)
		{
			// Not gated by SoundEnabled. A name never passed to RepeatSound gets a new cue from
			// the bank, and that new cue is the one stopped.
			Cue cue = SoundMap.ContainsKey(sound) ? SoundMap[sound] : Sounds.GetCue(sound);
			cue.Stop(AudioStopOptions.AsAuthored);
		}

		public void PlayMusic(string songName)
		{
			if (!DataCollector.Get().GetBool("SoundEnabled"))
			{
				return;
			}

			if (CurrentSong != null)
			{
				StopMusic();
			}
			try
			{
				// An unknown name leaves no song playing, because the current song was already
				// stopped.
				CurrentSong = SongMap[songName];
			}
			catch (KeyNotFoundException)
			{
				return;
			}

			CurrentSong.Progress = 0;

			MediaPlayer.Play(CurrentSong.Segments[CurrentSong.Progress]);
		}

		public void StopMusic()
		{
			MediaPlayer.Stop();
			CurrentSong = null;
		}

		public void LoadMusic(string filename, ContentManager content)
		{
			XmlTextReader reader = new XmlTextReader(filename);
			reader.XmlResolver = null;

			SongData curSong = null;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "Song")
					{
						curSong = new SongData();
						curSong.Segments = new List<Song>();

						while (reader.MoveToNextAttribute())
						{
							if (reader.Name == "Name")
							{
								curSong.Name = reader.Value;
							}
						}
						// Dictionary.Add throws on a song name that is already in the table.
						SongMap.Add(curSong.Name, curSong);
					}
					else if (reader.Name == "LoopStart" && curSong != null)
					{
						// The loop point is the number of segments read so far, so the next
						// Section becomes the first looped segment.
						curSong.LoopIndex = curSong.Segments.Count;
					}
					else if (reader.Name == "Section" && curSong != null)
					{
						while (reader.MoveToNextAttribute())
						{
							if (reader.Name == "ContentName")
							{
								curSong.Segments.Add(content.Load<Song>(reader.Value));
							}
						}
					}
				}
			}
		}

		public void UpdateVolume()
		{
			DefaultCategory.SetVolume(DataCollector.Get().GetFloat("SoundVolume"));
			MediaPlayer.Volume = DataCollector.Get().GetFloat("MusicVolume");
		}
    }
}
