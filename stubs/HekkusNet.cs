// Stand-in for HekkusNet, the handheld's sound library and its speaker, which this machine
// lacks. Sound files are read, so a missing one fails as with the real library; nothing plays.
using System;
using System.IO;

namespace HekkusNet
{
	public class HekkusSound : IDisposable
	{
		public void Open(int sampleRate, int channels, int voices, bool option) { }

		public void PlaySfx(HekkusSoundFX sound) { }

		public void Dispose() { }
	}

	public class HekkusSoundFX : IDisposable
	{
		private byte[] data;

		public void LoadFile(string path)
		{
			data = File.ReadAllBytes(path);
		}

		public void Dispose() { data = null; }
	}
}
