/*
 * Tests MediaReveal with FakeReveal, which implements every component interface and hands itself
 * out as each sub-object, so its public fields set all figures. The test class builds MediaReveal
 * without running its constructor and plants the fake in the private field oMediaReveal. A test
 * sets the fake's fields, calls AnalyzeFile, AnalyzeCD, IsDRM or IsCSS and checks MediaReveal's
 * text and number fields; xUnit makes a new instance per test, so no fake state carries between
 * tests.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using HDX4MediaRevealLib;
using iCon;
using Xunit;

namespace iCon.Tests
{
	/// <summary>
	/// Test double of the HDX4 component: it plays the component, its title streams, the video and
	/// audio stream of title 0 and its comment object.
	/// </summary>
	class FakeReveal : IMediaReveal, IMediaRevealStreamsInfo, IMediaRevealVideoStreamDescription,
		IMediaRevealAudioStreamDescription, IMediaRevealComment
	{
		/// <summary>
		/// Counts Open calls so a test can tell whether the component was asked at all.
		/// </summary>
		public int Opened;
		/// <summary>
		/// OpenFails makes Open throw a COMException, StreamsFail makes GetTitleStreamsInfo throw
		/// one.
		/// </summary>
		public bool OpenFails, StreamsFail;
		public EMR_DRM_STATUS Drm;
		/// <summary>
		/// Also answers GetLength, so file and video length agree.
		/// </summary>
		public long Duration;
		public uint Bitrate, Channels, SampleRate, Bits;
		public int Width, Height;
		public double Framerate;
		/// <summary>
		/// One chapter per element; GetChaptersInfo fills only its duration, indexed by the chapter
		/// number it gets.
		/// </summary>
		public long[] ChapterDurations = new long[0];
		/// <summary>
		/// Comment entries as name and tag type; null means no comment object.
		/// </summary>
		public List<KeyValuePair<string, EMR_TAG_NAME>> Entries;
		/// <summary>
		/// Text per tag type; a type not set throws KeyNotFoundException when asked.
		/// </summary>
		public Dictionary<EMR_TAG_NAME, string> Values = new Dictionary<EMR_TAG_NAME, string>();

		public void Open(string source, EMR_OPEN_MODE mode, EMR_OPEN_SPEED speed)
		{
			Opened++;
			if (OpenFails)
			{
				throw new COMException("open failed");
			}
		}

		public void GetDRMStatus(out EMR_DRM_STATUS status) { status = Drm; }
		public void GetDuration(out long duration) { duration = Duration; }
		public void GetAverageBitrate(out uint bitrate) { bitrate = Bitrate; }
		public void GetNumberOfTitles(out uint titles) { titles = 1; }

		public void GetTitleStreamsInfo(uint title, out IMediaRevealStreamsInfo streamsInfo)
		{
			if (StreamsFail)
			{
				throw new COMException("no streams");
			}
			// Returning itself makes the streams object and both stream descriptions read the same
			// fields.
			streamsInfo = this;
		}

		// No entries: no comment object, as for a file without tags.
		public void GetCommnet(out IMediaRevealComment comment) { comment = Entries == null ? null : this; }

		public void GetVideoStreamInfo(uint index, out IMediaRevealVideoStreamDescription d) { d = this; }
		public void GetAudioStreamsInfo(uint index, out IMediaRevealAudioStreamDescription d) { d = this; }
		public void GetNumberOfAudioStreams(ref uint count) { count = 1; }
		public void GetNumberOfSubpictureStreams(ref uint count) { count = 0; }
		public void GetSubpictureStreamInfo(uint index, ref IMediaRevealSubpictureStreamDescription d) { }
		public void GetNumberOfChapters(ref uint count) { count = (uint)ChapterDurations.Length; }
		public void GetChaptersInfo(uint index, ref MR_CHAPTER_DESCRIPTION d) { d.llDuration = ChapterDurations[index]; }

		public void GetFarmeSize(out int width, out int height) { width = Width; height = Height; }
		public void GetFramerate(out double framerate) { framerate = Framerate; }
		public void GetLength(ref long length) { length = Duration; }

		public void GetNumberOfChannels(out uint channels) { channels = Channels; }
		public void GetSamplesPerSec(out uint samplesPerSec) { samplesPerSec = SampleRate; }
		public void GetBitsPerSample(out uint bitsPerSample) { bitsPerSample = Bits; }
		/// <summary>
		/// These leave the ref values untouched.
		/// </summary>
		public void GetMSLocateID(ref uint lcid) { }
		public void GetAudioFormat(ref EMR_DVD_AUDIO_FORMAT format) { }
		public void GetStreamID(ref uint streamID) { }

		public void GetCommentsCount(out uint count) { count = (uint)Entries.Count; }

		public void GetComment(uint index, out string name, out EMR_TAG_NAME tagType)
		{
			name = Entries[(int)index].Key;
			tagType = Entries[(int)index].Value;
		}

		public string GetCommentByTagTypeName(EMR_TAG_NAME tagType) { return Values[tagType]; }
	}

	public class MediaRevealTests
	{
		private readonly FakeReveal fake = new FakeReveal();
		private readonly MediaReveal reveal;

		public MediaRevealTests()
		{
			// The constructor asks COM for the licensed component, so it is skipped.
			reveal = (MediaReveal)FormatterServices.GetUninitializedObject(typeof(MediaReveal));
			// The field name must match MediaReveal's private field: GetField returns null
			// otherwise and every test fails here.
			typeof(MediaReveal).GetField("oMediaReveal", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(reveal, fake);
		}

		private static KeyValuePair<string, EMR_TAG_NAME> Entry(string name, EMR_TAG_NAME type)
		{
			return new KeyValuePair<string, EMR_TAG_NAME>(name, type);
		}

		[Fact]
		public void AnalyzeFile_TurnsTheComponentsFiguresIntoTexts()
		{
			// Duration is in 100 ns units: 37230000000 / 10000000 = 3723 s, that is 1 h 2 min 3 s.
			fake.Duration = 37230000000;
			// 128999 bit/s becomes 128 kbps: the division by 1000 drops the remainder rather than
			// rounding to 129.
			fake.Bitrate = 128999;
			fake.Width = 720;
			fake.Height = 576;
			fake.Framerate = 25;
			fake.SampleRate = 44100;
			fake.Bits = 16;

			// The test expects video figures even for an .mp3 path.
			reveal.AnalyzeFile("song.mp3");

			Assert.Equal("01 : 02 : 03", reveal.sFileDuration);
			Assert.Equal(3723, reveal.lFileDuration);
			Assert.Equal("128 kbps", reveal.sFileBitrate);
			Assert.Equal(128, reveal.iFileBitrate);
			Assert.Equal("720 x 576", reveal.sScreenSize);
			Assert.Equal("25 fps", reveal.sFramerate);
			Assert.Equal("44100 Hz", reveal.sSampleRate);
			Assert.Equal("16", reveal.sBitsPerSample);
			Assert.Equal(16, reveal.iBitsPerSample);
		}

		[Fact]
		public void AnalyzeFile_LeavesTextsEmptyWhenTheComponentFails()
		{
			// Both component calls throw; AnalyzeFile must catch them, as the test expects no
			// exception.
			fake.OpenFails = true;
			fake.StreamsFail = true;
			fake.Bitrate = 999;

			reveal.AnalyzeFile("broken.mp3");

			Assert.Equal("", reveal.sFileDuration);
			Assert.Equal(0, reveal.lFileDuration);
			// Below 1 kbps counts as none.
			Assert.Equal("", reveal.sFileBitrate);
			Assert.Equal("", reveal.sScreenSize);
			// The frame rate text stays null, unlike the other texts, which become empty.
			Assert.Null(reveal.sFramerate);
			Assert.Equal("", reveal.sChannels);
			Assert.Equal("", reveal.sSampleRate);
			Assert.Equal("", reveal.sBitsPerSample);
			// The default status, UNKNOWN, reads as a dash.
			Assert.Equal("-", reveal.sDRM);
		}

		/// <summary>
		/// 3 channels read as 2.1 and 6 as 5.1; 8 gets no label, yet iChannels still holds the
		/// count.
		/// </summary>
		[Theory]
		[InlineData(1u, "1 (Mono)")]
		[InlineData(2u, "2 (Stereo)")]
		[InlineData(3u, "2.1 (Stereo)")]
		[InlineData(4u, "4 (Quadro)")]
		[InlineData(5u, "5 (Surround)")]
		[InlineData(6u, "5.1 (Surround)")]
		[InlineData(8u, "")]
		public void AnalyzeFile_LabelsTheChannels(uint channels, string label)
		{
			fake.Channels = channels;

			reveal.AnalyzeFile("song.wav");

			Assert.Equal(label, reveal.sChannels);
			Assert.Equal((int)channels, reveal.iChannels);
		}

		/// <summary>
		/// Each known status other than UNKNOWN has its own label.
		/// </summary>
		[Theory]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_ITUNES_PROTECTED, "iTunes protected")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_ITUNES_FREE, "iTunes free")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM9_PROTECTED, "WMF 9 protected")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM9_FREE, "WMF 9 free")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM10_PROTECTED, "WMF 10 protected")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM10_FREE, "WMF 10 free")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_DIVX6_PROTECTED, "DivX6 protected")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_DIVX6_FREE, "DivX6 free")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_PROTECTED, "css protected")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_FREE, "css free")]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_REGION, "css region")]
		public void AnalyzeFile_LabelsTheDrmStatus(EMR_DRM_STATUS status, string label)
		{
			fake.Drm = status;

			reveal.AnalyzeFile("song.wma");

			Assert.Equal(label, reveal.sDRM);
		}

		[Fact]
		public void AnalyzeFile_ReadsTagsByTheirRules()
		{
			fake.Values[EMR_TAG_NAME.EMR_TAG_NAME_AUTHOR] = "Ann\0";
			fake.Values[EMR_TAG_NAME.EMR_TAG_NAME_TITLE_DESCRIPTION] = "Song";
			fake.Values[EMR_TAG_NAME.EMR_TAG_NAME_ALBUMNAME] = "Disc";
			fake.Values[EMR_TAG_NAME.EMR_TAG_NAME_COMMENT] = "Note";
			fake.Values[EMR_TAG_NAME.EMR_TAG_NAME_TRACKNUMBER] = "7\0\0";
			// Names vary in case (TITLE, Album); the test expects each field filled all the same.
			fake.Entries = new List<KeyValuePair<string, EMR_TAG_NAME>>
			{
				Entry("author", EMR_TAG_NAME.EMR_TAG_NAME_AUTHOR),
				Entry("TITLE", EMR_TAG_NAME.EMR_TAG_NAME_TITLE_DESCRIPTION),
				Entry("Album", EMR_TAG_NAME.EMR_TAG_NAME_ALBUMNAME),
				Entry("comment", EMR_TAG_NAME.EMR_TAG_NAME_COMMENT),
				Entry("track", EMR_TAG_NAME.EMR_TAG_NAME_TRACKNUMBER),
				Entry("genre", EMR_TAG_NAME.EMR_TAG_NAME_COMMENT)
			};

			reveal.AnalyzeFile("first.mp3");

			// An AUTHOR-type entry fills an empty field; NULs are removed.
			Assert.Equal("Ann", reveal.sMetaArtist);
			Assert.Equal("Song", reveal.sMetaTitle);
			Assert.Equal("Disc", reveal.sMetaAlbum);
			Assert.Equal("Note", reveal.sMetaComment);
			Assert.Equal("7", reveal.sMetaTrackNo);

			fake.Entries = new List<KeyValuePair<string, EMR_TAG_NAME>>
			{
				Entry("author", EMR_TAG_NAME.EMR_TAG_NAME_AUTHOR),
				Entry("Artist", EMR_TAG_NAME.EMR_TAG_NAME_ALBUMNAME),
				Entry("artist", EMR_TAG_NAME.EMR_TAG_NAME_AUTHOR)
			};

			// Artist, with the ALBUMNAME type, turns the artist text into Values' album text
			// "Disc".
			reveal.AnalyzeFile("second.mp3");

			// Another tag type overwrites; a later AUTHOR-type entry no longer does.
			Assert.Equal("Disc", reveal.sMetaArtist);
			// The first file's tags do not carry over.
			Assert.Null(reveal.sMetaTitle);
			Assert.Null(reveal.sMetaTrackNo);

			// No comment object at all: the tag fields are reset to null.
			fake.Entries = null;

			reveal.AnalyzeFile("third.mp3");

			Assert.Null(reveal.sMetaArtist);
		}

		[Fact]
		public void AnalyzeFile_ReturnsEarlyForFlvAndKeepsThePreviousValues()
		{
			// 600000000 units are 60 s, shown as "00 : 01 : 00".
			fake.Duration = 600000000;
			fake.Drm = EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM9_FREE;
			reveal.AnalyzeFile("talk.wmv");
			fake.Duration = 0;
			fake.Drm = EMR_DRM_STATUS.EMR_DRM_STATUS_UNKNOWN;
			int opened = fake.Opened;

			// An .flv path returns before Open: the count stays the same and the wmv's texts
			// remain.
			reveal.AnalyzeFile("clip.flv");

			Assert.Equal(opened, fake.Opened);
			Assert.Equal("00 : 01 : 00", reveal.sFileDuration);
			Assert.Equal("WMF 9 free", reveal.sDRM);
		}

		[Fact]
		public void AnalyzeCD_ReadsTheTracksChapter()
		{
			// Chapters of 120 s and 245 s; track 1 picks the second, 245 s = 4 min 5 s, so the
			// track number is a zero-based chapter index.
			fake.ChapterDurations = new long[] { 1200000000, 2450000000 };
			fake.Channels = 6;

			reveal.AnalyzeCD("D:\\", 1);

			Assert.Equal("00 : 04 : 05", reveal.sFileDuration);
			// Only mono and stereo are labelled here.
			Assert.Equal("", reveal.sChannels);
			Assert.Equal(6, reveal.iChannels);
		}

		[Fact]
		public void AnalyzeCD_LetsTheStreamsFailureReachTheCaller()
		{
			fake.StreamsFail = true;

			// Unlike AnalyzeFile, AnalyzeCD lets the COMException through.
			Assert.Throws<COMException>(() => reveal.AnalyzeCD("D:\\", 0));
		}

		/// <summary>
		/// Only the five PROTECTED statuses count; CSS_REGION and UNKNOWN don't.
		/// </summary>
		[Theory]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_ITUNES_PROTECTED, true)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM9_PROTECTED, true)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM10_PROTECTED, true)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_DIVX6_PROTECTED, true)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_PROTECTED, true)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_ITUNES_FREE, false)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM10_FREE, false)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_REGION, false)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_UNKNOWN, false)]
		public void IsDRM_IsTrueForProtectedStatusesOnly(EMR_DRM_STATUS status, bool expected)
		{
			fake.Drm = status;

			Assert.Equal(expected, reveal.IsDRM("song.m4p"));
		}

		/// <summary>
		/// A DVD that fails to open counts as CSS even when the status says free; an opened one
		/// needs CSS_PROTECTED or CSS_REGION.
		/// </summary>
		[Theory]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_FREE, true, true)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_PROTECTED, false, true)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_REGION, false, true)]
		[InlineData(EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_FREE, false, false)]
		public void IsCSS_IsTrueForAFailedOpenAndForCssProtection(EMR_DRM_STATUS status, bool openFails, bool expected)
		{
			fake.Drm = status;
			fake.OpenFails = openFails;

			Assert.Equal(expected, reveal.IsCSS("D:\\VIDEO_TS\\VIDEO_TS.IFO"));
		}
	}
}
