// Stand-in for the licensed HDX4 MediaReveal COM component (its interop library HDX4MediaRevealLib).
// Declarations only, in the shapes that iCon's MediaReveal calls. No COM server is registered under
// CMediaRevealImplClass's GUID, so creating a MediaReveal fails wherever the vendor's component is
// not installed.
using System.Runtime.InteropServices;

namespace HDX4MediaRevealLib
{
	public enum EMR_OPEN_MODE { EMR_OPEN_READ, EMR_OPEN_TITLE_1 }

	public enum EMR_OPEN_SPEED { EMR_OPEN_FAST }

	public enum EMR_DRM_STATUS
	{
		EMR_DRM_STATUS_UNKNOWN = 0,
		EMR_DRM_STATUS_ITUNES_PROTECTED,
		EMR_DRM_STATUS_ITUNES_FREE,
		EMR_DRM_STATUS_WMDRM9_PROTECTED,
		EMR_DRM_STATUS_WMDRM9_FREE,
		EMR_DRM_STATUS_WMDRM10_PROTECTED,
		EMR_DRM_STATUS_WMDRM10_FREE,
		EMR_DRM_STATUS_DIVX6_PROTECTED,
		EMR_DRM_STATUS_DIVX6_FREE,
		EMR_DRM_STATUS_CSS_PROTECTED,
		EMR_DRM_STATUS_CSS_FREE,
		EMR_DRM_STATUS_CSS_REGION
	}

	public enum EMR_TAG_NAME
	{
		EMR_TAG_NAME_AUTHOR,
		EMR_TAG_NAME_TITLE_DESCRIPTION,
		EMR_TAG_NAME_ALBUMNAME,
		EMR_TAG_NAME_COMMENT,
		EMR_TAG_NAME_TRACKNUMBER
	}

	public enum EMR_DVD_AUDIO_FORMAT
	{
		EMR_DVD_AUDIO_FORMAT_AC3,
		EMR_DVD_AUDIO_FORMAT_DTS,
		EMR_DVD_AUDIO_FORMAT_LPCM,
		EMR_DVD_AUDIO_FORMAT_MPEG1,
		EMR_DVD_AUDIO_FORMAT_MPEG1_DRC,
		EMR_DVD_AUDIO_FORMAT_MPEG2,
		EMR_DVD_AUDIO_FORMAT_MPEG2_DRC,
		EMR_DVD_AUDIO_FORMAT_SDDS,
		EMR_DVD_AUDIO_FORMAT_OTHER
	}

	public struct MR_CHAPTER_DESCRIPTION
	{
		public long llStartTime;
		public long llDuration;
	}

	public interface IMediaReveal
	{
		void Open(string source, EMR_OPEN_MODE mode, EMR_OPEN_SPEED speed);
		void GetDRMStatus(out EMR_DRM_STATUS status);
		void GetDuration(out long duration);
		void GetAverageBitrate(out uint bitrate);
		void GetNumberOfTitles(out uint titles);
		void GetTitleStreamsInfo(uint title, out IMediaRevealStreamsInfo streamsInfo);
		void GetCommnet(out IMediaRevealComment comment);
	}

	public interface IMediaRevealStreamsInfo
	{
		void GetVideoStreamInfo(uint index, out IMediaRevealVideoStreamDescription description);
		void GetAudioStreamsInfo(uint index, out IMediaRevealAudioStreamDescription description);
		void GetNumberOfAudioStreams(ref uint count);
		void GetNumberOfSubpictureStreams(ref uint count);
		void GetSubpictureStreamInfo(uint index, ref IMediaRevealSubpictureStreamDescription description);
		void GetNumberOfChapters(ref uint count);
		void GetChaptersInfo(uint index, ref MR_CHAPTER_DESCRIPTION description);
	}

	public interface IMediaRevealVideoStreamDescription
	{
		void GetFarmeSize(out int width, out int height);
		void GetFramerate(out double framerate);
		void GetLength(ref long length);
	}

	public interface IMediaRevealAudioStreamDescription
	{
		void GetNumberOfChannels(out uint channels);
		void GetSamplesPerSec(out uint samplesPerSec);
		void GetBitsPerSample(out uint bitsPerSample);
		void GetMSLocateID(ref uint lcid);
		void GetAudioFormat(ref EMR_DVD_AUDIO_FORMAT format);
		void GetStreamID(ref uint streamID);
	}

	public interface IMediaRevealSubpictureStreamDescription
	{
		void GetMSLocateID(ref uint lcid);
		void GetStreamID(ref uint streamID);
	}

	public interface IMediaRevealComment
	{
		void GetCommentsCount(out uint count);
		void GetComment(uint index, out string name, out EMR_TAG_NAME tagType);
		string GetCommentByTagTypeName(EMR_TAG_NAME tagType);
	}

	/// <summary>
	/// The component's class, known to the program only by its GUID.
	/// </summary>
	[Guid("6F1C2D84-93B7-4E0A-A5D2-3C8E71B4F905")]
	public class CMediaRevealImplClass
	{
	}
}
