// Stand-in for UnityEngine.Networking.UnityWebRequest and DownloadHandlerAudioClip, for local files only: the clip's length comes from the real WAV header, or from the Ogg Vorbis stream read by NVorbis; other formats give a clip of length 0.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking {
	public class UnityWebRequest : IDisposable {
		public string url { get; private set; }
		public DownloadHandler downloadHandler { get; private set; }
		public string error { get; private set; }
		public bool isError { get { return error != null; } }

		public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) {
			return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAudioClip() };
		}

		/// <summary>Reads the file named by the file:// URL (or plain path) at once, so the operation is already done; the type comes from the file's header.</summary>
		public AsyncOperation Send() {
			string path = Uri.UnescapeDataString(url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? url.Substring(5) : url);
			while (path.StartsWith("//")) path = path.Substring(1);
			try {
				byte[] data = File.ReadAllBytes(path);
				((DownloadHandlerAudioClip)downloadHandler).audioClip = DownloadHandlerAudioClip.Decode(Path.GetFileNameWithoutExtension(path), data);
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
				error = "Cannot connect to destination host";
			}
			AsyncOperation op = new AsyncOperation();
			op.SetDone();
			return op;
		}

		public void Dispose() { }
	}

	public abstract class DownloadHandler { }

	public sealed class DownloadHandlerAudioClip : DownloadHandler {
		public AudioClip audioClip { get; internal set; }

		public static AudioClip GetContent(UnityWebRequest www) { return ((DownloadHandlerAudioClip)www.downloadHandler).audioClip; }

		internal static AudioClip Decode(string name, byte[] d) {
			int channels = 1, freq = 0;
			long samples = 0;
			if (Tag(d, 0, "RIFF") && Tag(d, 8, "WAVE")) {
				int bits = 16;
				for (int p = 12; p + 8 <= d.Length; ) {
					int size = BitConverter.ToInt32(d, p + 4);
					if (Tag(d, p, "fmt ")) { channels = BitConverter.ToInt16(d, p + 10); freq = BitConverter.ToInt32(d, p + 12); bits = BitConverter.ToInt16(d, p + 22); }
					else if (Tag(d, p, "data") && channels > 0 && bits >= 8) samples = Math.Min(size, d.Length - p - 8) / (channels * (bits / 8));
					p += 8 + size + (size & 1);
				}
			} else if (Tag(d, 0, "OggS")) {
				// NVorbis reads the Vorbis headers; the last page's granule position gives the samples per channel.
				try {
					using (NVorbis.VorbisReader reader = new NVorbis.VorbisReader(new MemoryStream(d), true)) { channels = reader.Channels; freq = reader.SampleRate; samples = reader.TotalSamples; }
				} catch (Exception e) when (e is ArgumentException || e is InvalidDataException || e is EndOfStreamException) { }
			}
			return AudioClip.Create(name, (int)Math.Max(0, samples), channels, freq, false);
		}

		static bool Tag(byte[] d, int at, string tag) {
			return at >= 0 && at + tag.Length <= d.Length && Encoding.ASCII.GetString(d, at, tag.Length) == tag;
		}
	}
}
