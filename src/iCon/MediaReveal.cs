/*
 * Wraps one licensed HDX4 MediaReveal COM instance to read the properties of media files, audio CD
 * tracks and DVD folders. The constructor gets the component's class factory through ole32, builds
 * a key from a salt and the factory's license string, and creates the instance with that key. The
 * other public methods call Open on that same instance before they query it. AnalyzeFile and
 * AnalyzeCD copy what they read into public fields as pairs of display strings and numbers.
 * AnalyzeVideoDVD and AnalyzeAudioDVD add one row per title, plus one hidden row per chapter, to a
 * list view's observable collection, and IsDRM and IsCSS only classify the reported protection
 * status.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Collections;
using System.IO;
using System.Windows;
using System.Runtime.InteropServices;
using HDX4MediaRevealLib;
using HDX4VideoSites;

namespace iCon
{
    /// <summary>
    /// Results of the latest AnalyzeFile or AnalyzeCD call live in the public fields. No method
    /// clears them all, so any field a call does not write keeps its older value. AnalyzeCD writes
    /// no frame size, frame rate, DRM or tag fields. AnalyzeFile writes nothing at all when it
    /// returns early for an flv extension.
    /// </summary>
    public class MediaReveal
    {
        /// <summary>
        /// The single instance created by InitializeMediaReveal. Every Open and every query in this
        /// class go through it, so each query reads whatever the most recent Open call loaded.
        /// </summary>
        private IMediaReveal oMediaReveal;
        /// <summary>
        /// The duration, bitrate, audio and size values come in pairs. The string is a display
        /// label, with an empty string when the value read is zero. The number holds the raw value,
        /// with 0 in that case.
        /// </summary>
        public string sFileDuration;
        /// <summary>
        /// Whole seconds, not ticks: the analyze methods divide by TimeSpan.TicksPerSecond before
        /// storing it here.
        /// </summary>
        public long lFileDuration;
        public string sFileBitrate;
        /// <summary>
        /// Kilobits per second, after integer division of the reported bits per second by 1000.
        /// </summary>
        public int iFileBitrate;
        public string sChannels;
        public int iChannels;
        public string sSampleRate;
        public int iSampleRate;
        public string sBitsPerSample;
        public int iBitsPerSample;
        public string sScreenSize;
        public int iWidth;
        public int iHeight;
        /// <summary>
        /// Unlike the other labels, this one is set to null rather than an empty string when no
        /// positive frame rate was read.
        /// </summary>
        public string sFramerate;
        public double dFramerate;
        /// <summary>
        /// AnalyzeFile resets the tag fields to null and fills them from the comment entries. A tag
        /// that is not found stays null.
        /// </summary>
        public string sMetaArtist;
        public string sMetaTitle;
        public string sMetaAlbum;
        public string sMetaComment;
        public string sMetaTrackNo;
        /// <summary>
        /// Holds one of the fixed labels AnalyzeFile builds from the DRM status, with "-" for an
        /// unknown or unlisted status.
        /// </summary>
        public string sDRM;

        /// <summary>
        /// Mirrors the Windows CLSCTX flag values passed to CoGetClassObject. Only
        /// CLSCTX_INPROC_SERVER is used here, so the server must load in this process.
        /// </summary>
        [Flags]
        private enum CLSCTX : uint
        {
            CLSCTX_INPROC_SERVER = 1,
            CLSCTX_INPROC_HANDLER = 2,
            CLSCTX_LOCAL_SERVER = 4,
            CLSCTX_INPROC_SERVER16 = 8,
            CLSCTX_REMOTE_SERVER = 16,
            CLSCTX_INPROC_HANDLER16 = 32,
            CLSCTX_RESERVED1 = 64,
            CLSCTX_RESERVED2 = 128,
            CLSCTX_RESERVED3 = 256,
            CLSCTX_RESERVED4 = 512,
            CLSCTX_NO_CODE_DOWNLOAD = 1024,
            CLSCTX_RESERVED5 = 2048,
            CLSCTX_NO_CUSTOM_MARSHAL = 4096,
            CLSCTX_ENABLE_CODE_DOWNLOAD = 8192,
            CLSCTX_NO_FAILURE_LOG = 16384,
            CLSCTX_DISABLE_AAA = 32768,
            CLSCTX_ENABLE_AAA = 65536,
            CLSCTX_FROM_DEFAULT_CONTEXT = 131072,
            CLSCTX_INPROC = CLSCTX_INPROC_SERVER | CLSCTX_INPROC_HANDLER,
            CLSCTX_SERVER = CLSCTX_INPROC_SERVER | CLSCTX_LOCAL_SERVER | CLSCTX_REMOTE_SERVER,
            /// <summary>
            /// The combined members are bitwise ORs of the single flags above; for example,
            /// CLSCTX_INPROC is 1 | 2 = 3.
            /// </summary>
            CLSCTX_ALL = CLSCTX_SERVER | CLSCTX_INPROC_HANDLER
        }

        /// <summary>
        /// Declares the COM IClassFactory2 interface under its standard IID. Because it is
        /// IUnknown-based, the order of these members sets their vtable slots, so they must not be
        /// reordered or removed.
        /// </summary>
        [ComImport(), Guid("B196B28F-BAB4-101A-B69C-00AA00341D07"),
            InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IClassFactory2
        {
            /// <summary>
            /// The plain IClassFactory creation slot, which comes first in the vtable; the licensed
            /// path below uses CreateInstanceLic instead.
            /// </summary>
            [return: MarshalAs(UnmanagedType.Interface)]
            object CreateInstance([In,
                MarshalAs(UnmanagedType.Interface)] object unused, [In,
                MarshalAs(UnmanagedType.LPStruct)] Guid iid);

            void LockServer(int fLock);

            IntPtr GetLicInfo();

            /// <summary>
            /// Returns the license string as a BSTR. InitializeMediaReveal mixes it into the
            /// creation key.
            /// </summary>
            [return: MarshalAs(UnmanagedType.BStr)]
            string RequestLicKey([In,
                MarshalAs(UnmanagedType.U4)] int reserved);

            /// <summary>
            /// Creates an object only when bstrKey is accepted. Both outer-unknown arguments are
            /// passed as null here, so no aggregation is used.
            /// </summary>
            [return: MarshalAs(UnmanagedType.Interface)]
            object CreateInstanceLic([In,
                MarshalAs(UnmanagedType.Interface)] object pUnkOuter,
                [In, MarshalAs(UnmanagedType.Interface)] object pUnkReserved,
                [In, MarshalAs(UnmanagedType.LPStruct)] Guid iid,
                [In, MarshalAs(UnmanagedType.BStr)] string bstrKey);
        }

        /// <summary>
        /// With PreserveSig set to false, a failing HRESULT is thrown as an exception, and the
        /// final out pointer becomes the return value.
        /// </summary>
        [DllImport("ole32.dll", PreserveSig = false, CharSet = CharSet.Unicode, ExactSpelling = true)][return: MarshalAs(UnmanagedType.Interface)]
        private static extern Object CoGetClassObject([In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, CLSCTX dwClsContext, [In] IntPtr pServerInfo, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);

        /// <summary>
        /// All setup happens here, so a failure to get the factory, the license or the instance
        /// surfaces as an exception from new MediaReveal().
        /// </summary>
        public MediaReveal()
        {
            InitializeMediaReveal();
        }

        /// <summary>
        /// Asks the in-process class factory for its license string, interleaves it with a fixed
        /// salt to form the key, and passes that key to CreateInstanceLic. The result is cast with
        /// as, so a returned object that lacks IMediaReveal leaves oMediaReveal null.
        /// </summary>
        private void InitializeMediaReveal()
        {
            string sLic = null;
            string sRnd = null;
            string sKey = null;
            int iRndLen = 0;
            int iLicLen = 0;

            // Obtain the license key for HDX MediaReveal.
            // Use an IClassFactory2 interface.

            IClassFactory2 oCF = CoGetClassObject(typeof(HDX4MediaRevealLib.CMediaRevealImplClass).GUID,
                CLSCTX.CLSCTX_INPROC_SERVER, IntPtr.Zero, typeof(IClassFactory2).GUID) as IClassFactory2;

            // oCF comes from an as cast, so it is null if the factory lacks IClassFactory2, and
            // this call then throws NullReferenceException.
            sLic = oCF.RequestLicKey(0);

            // We have to create the secret key that is needed for object creation.

            sRnd = "LICENSE_KEY_SALT_PLACEHOLDER";
            // The key length is twice the salt length: one salt character and one license
            // character per step.
            iRndLen = sRnd.Length;
            iLicLen = sLic.Length;
            sKey = "";

            // j walks the license string and wraps around to 0 once it reaches the end, so a
            // license shorter than the salt is reused from its start.
            int j = 0;
            // Example: salt "abc" and license "XY" build "a","X","b","Y", then j wraps and adds
            // "c","X", giving "aXbYcX".
            for (int i = 0; i < iRndLen; i++)
            {
                sKey = sKey + sRnd.Substring(i, 1);

                // The wrap check runs before each read. A license of length zero still reaches
                // Substring(0, 1), which throws ArgumentOutOfRangeException, so the license must
                // have at least one character.
                if (j >= iLicLen)
                {
                    j = 0;
                }
                sKey = sKey + sLic.Substring(j, 1);
                j++;
            }

            // We have the secret key so now we can create an instance of
            // HDX MediaReveal object.

            oMediaReveal = oCF.CreateInstanceLic(null, null,
                typeof(HDX4MediaRevealLib.IMediaReveal).GUID, sKey) as IMediaReveal;
        }

        /// <summary>
        /// Returns true for the *_PROTECTED statuses only; UNKNOWN, the *_FREE values and
        /// CSS_REGION give false. An Open or GetDRMStatus failure is swallowed, and drm then stays
        /// UNKNOWN, giving false.
        /// </summary>
        public bool IsDRM(string inputfile)
        {
            try
            {
                // Any Open failure is ignored here; the result then rests on what GetDRMStatus
                // reports.
                oMediaReveal.Open(inputfile, EMR_OPEN_MODE.EMR_OPEN_READ, EMR_OPEN_SPEED.EMR_OPEN_FAST);
            }
            catch
            {
            }
            EMR_DRM_STATUS drm = EMR_DRM_STATUS.EMR_DRM_STATUS_UNKNOWN;
            try
            {
                oMediaReveal.GetDRMStatus(out drm);
            }
            catch
            {
            }

            if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_ITUNES_PROTECTED
                || drm == EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM9_PROTECTED
                || drm == EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM10_PROTECTED
                || drm == EMR_DRM_STATUS.EMR_DRM_STATUS_DIVX6_PROTECTED
                || drm == EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_PROTECTED)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Meant for disc folders, which is why it opens title 1. Unlike IsDRM, a failed Open
        /// returns true. Otherwise only CSS_PROTECTED and CSS_REGION return true; CSS_FREE and
        /// every other status return false.
        /// </summary>
        public bool IsCSS(string folder)
        {
            try
            {
                // The title-1 open mode targets a disc structure. An Open exception ends the
                // method with true before any status is read.
                oMediaReveal.Open(folder, EMR_OPEN_MODE.EMR_OPEN_TITLE_1, EMR_OPEN_SPEED.EMR_OPEN_FAST);
            }
            catch
            {
                return true;
            }
            EMR_DRM_STATUS drm = EMR_DRM_STATUS.EMR_DRM_STATUS_UNKNOWN;
            try
            {
                oMediaReveal.GetDRMStatus(out drm);
            }
            catch
            {
            }

            if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_PROTECTED
                || drm == EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_REGION)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the file, then fills the DRM, duration, bitrate, frame size, frame rate, audio and
        /// tag fields in that order. Every COM call is wrapped in an empty catch, so a failed step
        /// leaves its default of 0, null or UNKNOWN in place. A null stream object from a failed
        /// earlier step makes its later method calls throw into those catches, which writes the
        /// empty values.
        /// </summary>
        public void AnalyzeFile(string inputfile)
        {
            FileInfo fi = new FileInfo(inputfile);
            // Extension includes the leading dot and Contains is case-sensitive, so ".flv" returns
            // here but ".FLV" goes on to be analyzed. On return, every field keeps its previous
            // value.
            if (fi.Extension.Contains("flv"))
            {
                return;
            }

            try
            {
                // A failed Open is swallowed, and the queries below then run against whatever the
                // instance holds.
                oMediaReveal.Open(inputfile, EMR_OPEN_MODE.EMR_OPEN_READ, EMR_OPEN_SPEED.EMR_OPEN_FAST);
            }
            catch
            {
            }
            // Starts as UNKNOWN, so a swallowed GetDRMStatus failure maps to "-" below.
            EMR_DRM_STATUS drm = EMR_DRM_STATUS.EMR_DRM_STATUS_UNKNOWN;
            try
            {
                oMediaReveal.GetDRMStatus(out drm);
            }
            catch
            {
            }

            string sDRM;
            // The local sDRM shadows the field; the field is written only once, after the chain,
            // through this.sDRM.
            if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_UNKNOWN)
            {
                sDRM = "-";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_ITUNES_PROTECTED)
            {
                sDRM = "iTunes protected";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_ITUNES_FREE)
            {
                sDRM = "iTunes free";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM9_PROTECTED)
            {
                sDRM = "WMF 9 protected";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM9_FREE)
            {
                sDRM = "WMF 9 free";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM10_PROTECTED)
            {
                sDRM = "WMF 10 protected";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_WMDRM10_FREE)
            {
                sDRM = "WMF 10 free";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_DIVX6_PROTECTED)
            {
                sDRM = "DivX6 protected";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_DIVX6_FREE)
            {
                sDRM = "DivX6 free";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_PROTECTED)
            {
                sDRM = "css protected";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_FREE)
            {
                sDRM = "css free";
            }
            else if (drm == EMR_DRM_STATUS.EMR_DRM_STATUS_CSS_REGION)
            {
                sDRM = "css region";
            }
            else
            {
                sDRM = "-";
            }
            this.sDRM = sDRM;

            // Here we will get the file duration
            Int64 llDuration = 0;
            try
            {
                oMediaReveal.GetDuration(out llDuration);
            }
            catch
            {
            }

            // Zero or negative durations give an empty label and 0 seconds.
            if (llDuration > 0)
            {
                // Example: 37,230,000,000 ticks is 3723 s, which is 62 min 3 s, which is 1 h 2
                // min, so the label reads "01 : 02 : 03". The int cast limits this to durations
                // that fit in int seconds.
                llDuration /= TimeSpan.TicksPerSecond;
                int duration_sec = (int)llDuration;
                int duration_min = duration_sec / 60;
                duration_sec %= 60;
                int duration_hour = duration_min / 60;
                duration_min %= 60;
                string hour_str = String.Format("{0:D2}", duration_hour);
                string min_str = String.Format("{0:D2}", duration_min);
                string sec_str = String.Format("{0:D2}", duration_sec);
                string duration_str = hour_str + " : " + min_str + " : " + sec_str;
                this.sFileDuration = duration_str;
                // This stores the value already divided into seconds, not the raw tick count.
                this.lFileDuration = llDuration;
            }
            else
            {
                this.sFileDuration = "";
                this.lFileDuration = 0;
            }

            // Here we will get the average stream bitrate
            uint dwBitrate = 0;
            try
            {
                oMediaReveal.GetAverageBitrate(out dwBitrate);
            }
            catch
            {
            }

            // Integer division truncates, so 128,000 bps becomes 128, while any rate under 1000
            // bps becomes 0 and is reported as empty.
            dwBitrate /= 1000;     // from bps to kbps

            if (dwBitrate > 0)
            {
                this.sFileBitrate = dwBitrate.ToString() + " kbps";
                this.iFileBitrate = (int)dwBitrate;
            }
            else
            {
                this.sFileBitrate = "";
                this.iFileBitrate = 0;
            }


            uint iNumberOfTitles = 0;
            try
            {
                oMediaReveal.GetNumberOfTitles(out iNumberOfTitles);
            }
            catch
            {
            }

            // Only title 0 and its first video and audio stream are read. If any fetch fails, the
            // variable stays null and every use below throws into its own empty catch.
            IMediaRevealStreamsInfo streamsInfo = null;

            try
            {
                oMediaReveal.GetTitleStreamsInfo(0, out streamsInfo);
            }
            catch
            {
            }

            IMediaRevealVideoStreamDescription videoStream = null;

            try
            {
                streamsInfo.GetVideoStreamInfo(0, out videoStream);
            }
            catch
            {
            }

            int width = 0;
            int height = 0;
            try
            {
                // GetFarmeSize is the interop's own spelling of the method and must be called
                // under that name.
                videoStream.GetFarmeSize(out width, out height);
            }
            catch
            { }

            // Both dimensions must be positive; a 0 for either one clears all three size fields.
            if (width > 0 && height > 0)
            {
                this.sScreenSize = width.ToString() + " x " + height.ToString();
                this.iWidth = width;
                this.iHeight = height;
            }
            else
            {
                this.sScreenSize = "";
                this.iWidth = 0;
                this.iHeight = 0;
            }

            double framerate = 0;
            try
            {
                videoStream.GetFramerate(out framerate);
            }
            catch
            { }
            // Cleared first so a previous file's label does not survive when this file reports no
            // positive rate.
            this.sFramerate = null;
            if (framerate > 0)
            {
                this.sFramerate = framerate.ToString() + " fps";
            }
            // Stored even when it is 0 or negative, unlike the label.
            this.dFramerate = framerate;

            IMediaRevealAudioStreamDescription audioStream = null;

            try
            {
                streamsInfo.GetAudioStreamsInfo(0, out audioStream);
            }
            catch
            {
            }

            uint channels = 0;
            try
            {
                audioStream.GetNumberOfChannels(out channels);
            }
            catch
            { }

            // The label covers counts 1 to 6 only. Three channels are labelled "2.1 (Stereo)" and
            // six "5.1 (Surround)"; 8 channels give an empty label while iChannels still holds 8.
            if (channels > 0)
            {
                if (channels == 1)
                {
                    this.sChannels = "1 (Mono)";
                }
                else if (channels == 2)
                {
                    this.sChannels = "2 (Stereo)";
                }
                else if (channels == 3)
                {
                    this.sChannels = "2.1 (Stereo)";
                }
                else if (channels == 4)
                {
                    this.sChannels = "4 (Quadro)";
                }
                else if (channels == 5)
                {
                    this.sChannels = "5 (Surround)";
                }
                else if (channels == 6)
                {
                    this.sChannels = "5.1 (Surround)";
                }
                else
                {
                    this.sChannels = "";
                }
                this.iChannels = (int)channels;
            }
            else
            {
                this.sChannels = "";
                this.iChannels = 0;
            }

            uint samplerate = 0;
            try
            {
                audioStream.GetSamplesPerSec(out samplerate);
            }
            catch
            { }

            // Reported in Hz as given; for example, 44100 becomes "44100 Hz".
            if (samplerate > 0)
            {
                this.sSampleRate = samplerate.ToString() + " Hz";
                this.iSampleRate = (int)samplerate;
            }
            else
            {
                this.sSampleRate = "";
                this.iSampleRate = 0;
            }

            uint bitspersample = 0;
            try
            {
                audioStream.GetBitsPerSample(out bitspersample);
            }
            catch
            { }

            // The label is the bare number with no unit.
            if (bitspersample > 0)
            {
                this.sBitsPerSample = bitspersample.ToString();
                this.iBitsPerSample = (int)bitspersample;
            }
            else
            {
                this.sBitsPerSample = "";
                this.iBitsPerSample = 0;
            }

            // get id3-tags
            this.sMetaArtist = null;
            // Together with the line above, these resets make sure tags from a previously analyzed
            // file cannot remain when this file lacks them.
            this.sMetaTitle = null;
            this.sMetaAlbum = null;
            this.sMetaComment = null;
            this.sMetaTrackNo = null;
            // The whole tag loop shares one catch. The first failure, such as a null comment
            // object or a null name, stops the loop and keeps the tags already set.
            try
            {
                IMediaRevealComment comment;
                oMediaReveal.GetCommnet(out comment);
                uint commentCount;
                string commentstring;
                EMR_TAG_NAME tagtype;
                // Each entry has a name string and a tag type. The name decides which field is
                // filled, and the type selects the value that is read.
                comment.GetCommentsCount(out commentCount);
                for (uint i = 0; i < commentCount; i++)
                {
                    comment.GetComment(i, out commentstring, out tagtype);
                    // Names are compared after ToLower, so "Artist" and "ARTIST" both match, and
                    // "author" fills the same field as "artist".
                    if (commentstring.ToLower().Equals("artist") || commentstring.ToLower().Equals("author"))
                    {
                        // An entry of the named default type, such as AUTHOR here, only fills an
                        // empty field, while an entry of any other type always overwrites. With
                        // entries AUTHOR "A" then another type "B", the result is "B"; in reverse
                        // order it is also "B".
                        if (tagtype != EMR_TAG_NAME.EMR_TAG_NAME_AUTHOR || this.sMetaArtist == null)
                        {
                            // The value is looked up by tag type, not by loop index, and embedded
                            // NUL characters are stripped from it.
                            this.sMetaArtist = comment.GetCommentByTagTypeName(tagtype).Replace("\0", "");
                        }
                    }
                    else if (commentstring.ToLower().Equals("title"))
                    {
                        if (tagtype != EMR_TAG_NAME.EMR_TAG_NAME_TITLE_DESCRIPTION || this.sMetaTitle == null)
                        {
                            this.sMetaTitle = comment.GetCommentByTagTypeName(tagtype).Replace("\0", "");
                        }
                    }
                    else if (commentstring.ToLower().Equals("album"))
                    {
                        if (tagtype != EMR_TAG_NAME.EMR_TAG_NAME_ALBUMNAME || this.sMetaAlbum == null)
                        {
                            this.sMetaAlbum = comment.GetCommentByTagTypeName(tagtype).Replace("\0", "");
                        }
                    }
                    else if (commentstring.ToLower().Equals("comment"))
                    {
                        if (tagtype != EMR_TAG_NAME.EMR_TAG_NAME_COMMENT || this.sMetaComment == null)
                        {
                            this.sMetaComment = comment.GetCommentByTagTypeName(tagtype).Replace("\0", "");
                        }
                    }
                    else if (commentstring.ToLower().Equals("track"))
                    {
                        if (tagtype != EMR_TAG_NAME.EMR_TAG_NAME_TRACKNUMBER || this.sMetaTrackNo == null)
                        {
                            this.sMetaTrackNo = comment.GetCommentByTagTypeName(tagtype).Replace("\0", "");
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Reads one CD track's duration from the chapter list of title 0, plus audio properties
        /// and the media's average bitrate. Unlike in AnalyzeFile, the streams-info and chapter
        /// calls are not wrapped, so a failure there propagates to the caller.
        /// </summary>
        public void AnalyzeCD(string inputpath, int track)
        {
            try
            {
                // An Open failure is ignored, and the unguarded query on the next line is what
                // reports a missing or unreadable disc.
                oMediaReveal.Open(inputpath, EMR_OPEN_MODE.EMR_OPEN_TITLE_1, EMR_OPEN_SPEED.EMR_OPEN_FAST);
            }
            catch
            {
            }
            IMediaRevealStreamsInfo streamsInfo;
            uint uiIndex = 0;
            oMediaReveal.GetTitleStreamsInfo(uiIndex, out streamsInfo);
            MR_CHAPTER_DESCRIPTION chapterDesc = new MR_CHAPTER_DESCRIPTION();
            // track is passed unchanged as the chapter index; the method applies no offset or
            // range check.
            streamsInfo.GetChaptersInfo((uint)track, ref chapterDesc);
            Int64 llDuration = chapterDesc.llDuration;

            if (llDuration > 0)
            {
                // Same conversion as in AnalyzeFile: ticks are turned into whole seconds, and the
                // field stores those seconds.
                llDuration /= TimeSpan.TicksPerSecond;
                int duration_sec = (int)llDuration;
                int duration_min = duration_sec / 60;
                duration_sec %= 60;
                int duration_hour = duration_min / 60;
                duration_min %= 60;
                string hour_str = String.Format("{0:D2}", duration_hour);
                string min_str = String.Format("{0:D2}", duration_min);
                string sec_str = String.Format("{0:D2}", duration_sec);
                string duration_str = hour_str + " : " + min_str + " : " + sec_str;
                this.sFileDuration = duration_str;
                this.lFileDuration = llDuration;
            }
            else
            {
                this.sFileDuration = "";
                this.lFileDuration = 0;
            }

            // get audio stream
            IMediaRevealAudioStreamDescription audioStream = null;

            try
            {
                streamsInfo.GetAudioStreamsInfo(0, out audioStream);
            }
            catch
            {
            }

            uint channels = 0;
            try
            {
                audioStream.GetNumberOfChannels(out channels);
            }
            catch
            { }

            // Only mono and stereo get labels here; any other positive count gives an empty label
            // but is still stored in iChannels.
            if (channels > 0)
            {
                if (channels == 1)
                {
                    this.sChannels = "1 (Mono)";
                }
                else if (channels == 2)
                {
                    this.sChannels = "2 (Stereo)";
                }
                else
                {
                    this.sChannels = "";
                }
                this.iChannels = (int)channels;
            }
            else
            {
                this.sChannels = "";
                this.iChannels = 0;
            }

            uint dwBitrate = 0;
            try
            {
                // This is the average bitrate the instance reports for the opened media, not a
                // value read from the chosen chapter.
                oMediaReveal.GetAverageBitrate(out dwBitrate);
            }
            catch
            {
            }

            dwBitrate /= 1000;     // from bps to kbps

            if (dwBitrate > 0)
            {
                this.sFileBitrate = dwBitrate.ToString() + " kbps";
                this.iFileBitrate = (int)dwBitrate;
            }
            else
            {
                this.sFileBitrate = "";
                this.iFileBitrate = 0;
            }

            uint samplerate = 0;
            try
            {
                audioStream.GetSamplesPerSec(out samplerate);
            }
            catch
            { }

            if (samplerate > 0)
            {
                this.sSampleRate = samplerate.ToString() + " Hz";
                this.iSampleRate = (int)samplerate;
            }
            else
            {
                this.sSampleRate = "";
                this.iSampleRate = 0;
            }

            uint bitspersample = 0;
            try
            {
                audioStream.GetBitsPerSample(out bitspersample);
            }
            catch
            { }

            if (bitspersample > 0)
            {
                this.sBitsPerSample = bitspersample.ToString();
                this.iBitsPerSample = (int)bitspersample;
            }
            else
            {
                this.sBitsPerSample = "";
                this.iBitsPerSample = 0;
            }
        }

        /// <summary>
        /// Opens a DVD folder and, for each title, adds a parent row followed by one row per
        /// chapter to the control's list. Apart from the Open call and the culture lookups, no call
        /// is wrapped, so a COM failure stops the scan and keeps the rows already added.
        /// </summary>
        public void AnalyzeVideoDVD(ctrlConvertVideo ctrl, string folder)
        {
            try
            {
                oMediaReveal.Open(folder, EMR_OPEN_MODE.EMR_OPEN_TITLE_1, EMR_OPEN_SPEED.EMR_OPEN_FAST);
            }
            catch
            {
                // If the folder cannot be opened, the method returns quietly and adds no rows.
                return;
            }

            // Get number of titles
            uint uiNumberOfTitles;
            oMediaReveal.GetNumberOfTitles(out uiNumberOfTitles);

            // The loop compares int i with a uint count, so i is widened and the loop runs once
            // per title, starting from title 0.
            for (int i = 0; i < uiNumberOfTitles; i++)
            {
                IMediaRevealStreamsInfo streamsInfo;
                oMediaReveal.GetTitleStreamsInfo((uint)i, out streamsInfo);

                IMediaRevealVideoStreamDescription videoStream = null;
                streamsInfo.GetVideoStreamInfo(0, out videoStream);

                Int64 llDuration = 0;
                // The title's duration is taken from the length of its first video stream, in
                // ticks.
                videoStream.GetLength(ref llDuration);

                double framerate = 0;
                videoStream.GetFramerate(out framerate);
                // Unlike the analyze fields, this label is built even for a zero rate, for example
                // "0 fps".
                string sFramerate = framerate.ToString() + " fps";

                int width;
                int height;
                videoStream.GetFarmeSize(out width, out height);
                string sScreensize = width.ToString() + " x " + height.ToString();

                // get title languages
                int iLanguageSelected = 0;
                // Index 0 of both lists holds the placeholder "-" with stream ID -1, so audio
                // stream j sits at index j + 1 and the two lists stay aligned.
                ArrayList colLanguages = new ArrayList();
                colLanguages.Add("-");
                ArrayList colLanguageIDs = new ArrayList();
                colLanguageIDs.Add(-1);
                uint uiNumberOfAudioStreams = 0;

                // iLanguageSelected starts at 0, which is the placeholder, and stays there only
                // when the title has no audio streams.
                streamsInfo.GetNumberOfAudioStreams(ref uiNumberOfAudioStreams);
                for (uint j = 0; j < uiNumberOfAudioStreams; j++)
                {
                    IMediaRevealAudioStreamDescription audioStreamInfo = null;
                    streamsInfo.GetAudioStreamsInfo(j, out audioStreamInfo);
                    uint dwLCID = 0;
                    audioStreamInfo.GetMSLocateID(ref dwLCID);
                    string sLanguage = "";
                    System.Globalization.CultureInfo theCultureInfo = null;
                    try
                    {
                        // An LCID the runtime does not know throws, and the catch leaves the
                        // language name empty.
                        theCultureInfo = new System.Globalization.CultureInfo((int)dwLCID);
                        sLanguage = theCultureInfo.DisplayName;
                        // A stream whose culture's keyboard layout ID equals the current culture's
                        // LCID takes the selection, and a later match replaces an earlier one.
                        if (theCultureInfo.KeyboardLayoutId == System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                        {
                            iLanguageSelected = (int)j + 1;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // The first stream becomes the fallback: after iteration 0 the selection is 1
                    // unless stream 0 matched the check above. For example, with three streams
                    // where only stream 1 matches, the selection ends at 2.
                    if (iLanguageSelected == 0)
                    {
                        iLanguageSelected = (int)j + 1;
                    }

                    // Starts at 0, and any value without a case below keeps the format text empty.
                    EMR_DVD_AUDIO_FORMAT format = 0;
                    audioStreamInfo.GetAudioFormat(ref format);
                    string sFormat = "";
                    switch (format)
                    {
                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_AC3:
                            sFormat = "AC3";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_DTS:
                            sFormat = "DTS";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_LPCM:
                            sFormat = "LPCM";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_MPEG1:
                            sFormat = "MPEG1";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_MPEG1_DRC:
                            sFormat = "MPEG1 DRC";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_MPEG2:
                            sFormat = "MPEG2";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_MPEG2_DRC:
                            sFormat = "MPEG2 DRC";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_SDDS:
                            sFormat = "SDDS";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_OTHER:
                            sFormat = "";
                            break;
                    }
                    uint dwNumberOfChannels = 0;
                    audioStreamInfo.GetNumberOfChannels(out dwNumberOfChannels);
                    // With the display name "English", format AC3 and 6 channels, the entry reads
                    // "English AC3 (6)"; an unknown culture gives " AC3 (6)".
                    sLanguage = sLanguage + " " + sFormat + " (" + dwNumberOfChannels + ")";
                    colLanguages.Add(sLanguage);

                    uint dwStreamID = 0;
                    audioStreamInfo.GetStreamID(ref dwStreamID);
                    // The stream ID is stored at the same index as its label so a chosen entry can
                    // be mapped back to its stream.
                    colLanguageIDs.Add((int)dwStreamID);
                }

                // get sub picture languages
                ArrayList colSubpictures = new ArrayList();
                // The subpicture lists use the same "-" / -1 placeholder at index 0, so subpicture
                // j also sits at index j + 1.
                colSubpictures.Add("-");
                ArrayList colSubpictureIDs = new ArrayList();
                colSubpictureIDs.Add(-1);
                uint uiNumberOfSubpictures = 0;
                streamsInfo.GetNumberOfSubpictureStreams(ref uiNumberOfSubpictures);
                for (uint j = 0; j < uiNumberOfSubpictures; j++)
                {
                    IMediaRevealSubpictureStreamDescription subpictureStreamInfo = null;
                    streamsInfo.GetSubpictureStreamInfo(j, ref subpictureStreamInfo);
                    uint dwLCID = 0;
                    subpictureStreamInfo.GetMSLocateID(ref dwLCID);
                    string sLanguage = "";
                    System.Globalization.CultureInfo theCultureInfo = null;
                    try
                    {
                        // A failed culture lookup leaves an empty name, but the stream is still
                        // listed so the indexes stay aligned with the IDs.
                        theCultureInfo = new System.Globalization.CultureInfo((int)dwLCID);
                        sLanguage = theCultureInfo.DisplayName;
                    }
                    catch
                    {
                    }
                    colSubpictures.Add(sLanguage);

                    uint dwStreamID = 0;
                    subpictureStreamInfo.GetStreamID(ref dwStreamID);
                    colSubpictureIDs.Add((int)dwStreamID);
                }

                // The label for the rows is the disc's volume label when the folder is on a CD-ROM
                // drive, and a directory name otherwise.
                DriveInfo driveInfo = new DriveInfo(folder);
                string volume = null;
                if (driveInfo.DriveType == DriveType.CDRom)
                {
                    volume = driveInfo.VolumeLabel;
                }
                else
                {
                    // Goes two levels up from folder; for example, X:\A\B\C gives "A".
                    DirectoryInfo dirInfo = new DirectoryInfo(folder);
                    dirInfo = dirInfo.Parent;
                    dirInfo = dirInfo.Parent;
                    volume = dirInfo.Name;
                }

                // The parent row for title i is shown with a 1-based number, as in "Disc Title 1",
                // while iTitle stores the 0-based index.
                VideoDVDListData.VideoDVDListItem item = new VideoDVDListData.VideoDVDListItem();
                item.FileName = volume + " Title " + (i + 1);
                item.MetaTitle = volume;
                string sTime = "";
                // Same tick-to-seconds label as in AnalyzeFile. A zero length leaves FileDuration
                // empty, while lDuration below keeps the raw value.
                if (llDuration > 0)
                {
                    Int64 lTime = llDuration / TimeSpan.TicksPerSecond;
                    int duration_sec = (int)lTime;
                    int duration_min = duration_sec / 60;
                    duration_sec = duration_sec % 60;
                    int duration_hour = duration_min / 60;
                    duration_min = duration_min % 60;
                    string hour_str = String.Format("{0:D2}", duration_hour);
                    string min_str = String.Format("{0:D2}", duration_min);
                    string sec_str = String.Format("{0:D2}", duration_sec);
                    string duration_str = hour_str + " : " + min_str + " : " + sec_str;
                    sTime = duration_str;
                }
                item.FileDuration = sTime;
                item.FileLink = folder;
                item.iTitle = i;
                uint uiNumberOfChapters = 0;
                streamsInfo.GetNumberOfChapters(ref uiNumberOfChapters);
                item.iNumberOfChapters = (int)uiNumberOfChapters;
                // iChapter -1 marks a whole-title row; the chapter rows below carry their 0-based
                // chapter index instead.
                item.iChapter = -1;
                item.IsSelected = true;
                // Parent and chapter rows share these same ArrayList objects, so a change to one
                // title's list shows in every row of that title.
                item.ColLanguages = colLanguages;
                item.ColSubpictures = colSubpictures;
                item.iSelectedLanguage = iLanguageSelected;
                item.ColLanguageIDs = colLanguageIDs;
                item.ColSubpictureIDs = colSubpictureIDs;
                item.FileScreensize = sScreensize;
                item.FileFramerate = sFramerate;
                item.lStartTime = 0;
                // lDuration holds raw ticks here, not the seconds kept in lFileDuration.
                item.lDuration = llDuration;
                item.TitleNode = "+";
                // IsSelected is written twice; the later false is the value the row keeps.
                item.IsSelected = false;
                (ctrl.listViewVideoDVD.ItemsSource as ObservableCollection<VideoDVDListData.VideoDVDListItem>).Add(item);

                uint uiNumberOfCh = 0;
                streamsInfo.GetNumberOfChapters(ref uiNumberOfCh);
                // Each chapter row follows its title row in the list, so the rows of a title stay
                // together in order.
                for (uint j = 0; j < uiNumberOfCh; j++)
                {
                    MR_CHAPTER_DESCRIPTION descr = new MR_CHAPTER_DESCRIPTION();
                    streamsInfo.GetChaptersInfo(j, ref descr);
                    VideoDVDListData.VideoDVDListItem item2 = new VideoDVDListData.VideoDVDListItem();
                    // Both title and chapter numbers are shown 1-based, as in "Disc Title 1 -
                    // Chapter 3".
                    item2.FileName = volume + " Title " + (i + 1) + " - Chapter " + (j + 1);
                    item2.FileLink = folder;
                    item2.MetaTitle = volume;
                    string sTime2 = "";
                    if (descr.llDuration > 0)
                    {
                        Int64 lTime2 = descr.llDuration / TimeSpan.TicksPerSecond;
                        int duration_sec = (int)lTime2;
                        int duration_min = duration_sec / 60;
                        duration_sec = duration_sec % 60;
                        int duration_hour = duration_min / 60;
                        duration_min = duration_min % 60;
                        string hour_str = String.Format("{0:D2}", duration_hour);
                        string min_str = String.Format("{0:D2}", duration_min);
                        string sec_str = String.Format("{0:D2}", duration_sec);
                        string duration_str = hour_str + " : " + min_str + " : " + sec_str;
                        sTime2 = duration_str;
                    }
                    item2.FileDuration = sTime2;
                    item2.iTitle = i;
                    // A chapter count of 0 together with a non-negative iChapter marks this row as
                    // a leaf under its title.
                    item2.iNumberOfChapters = 0;
                    item2.iChapter = (int)j;
                    item2.IsSelected = true;
                    item2.ColLanguages = colLanguages;
                    item2.ColSubpictures = colSubpictures;
                    item2.iSelectedLanguage = iLanguageSelected;
                    item2.ColLanguageIDs = colLanguageIDs;
                    item2.ColSubpictureIDs = colSubpictureIDs;
                    item2.FileScreensize = sScreensize;
                    item2.FileFramerate = sFramerate;
                    // Start time and duration are copied from the chapter description as raw
                    // ticks.
                    item2.lStartTime = descr.llStartTime;
                    item2.lDuration = descr.llDuration;
                    item2.IsSelected = false;
                    // Chapter rows start collapsed under the title row, whose TitleNode is "+".
                    item2.Visibility = Visibility.Collapsed;
                    (ctrl.listViewVideoDVD.ItemsSource as ObservableCollection<VideoDVDListData.VideoDVDListItem>).Add(item2);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as AnalyzeVideoDVD, building the same row type, but writes into
        /// the audio control's list.
        /// </summary>
        public void AnalyzeAudioDVD(ctrlConvertAudio ctrl, string folder)
        {
            try
            {
                // A folder that cannot be opened adds no rows and raises no error.
                oMediaReveal.Open(folder, EMR_OPEN_MODE.EMR_OPEN_TITLE_1, EMR_OPEN_SPEED.EMR_OPEN_FAST);
            }
            catch
            {
                return;
            }

            // Get number of titles
            uint uiNumberofTitles;
            oMediaReveal.GetNumberOfTitles(out uiNumberofTitles);

            for (int i = 0; i < uiNumberofTitles; i++)
            {
                IMediaRevealStreamsInfo streamsInfo;
                oMediaReveal.GetTitleStreamsInfo((uint)i, out streamsInfo);


                // Audio titles are also measured through their first video stream, so a title
                // without one throws from the calls below, and the exception propagates.
                IMediaRevealVideoStreamDescription videoStream = null;
                streamsInfo.GetVideoStreamInfo(0, out videoStream);

                Int64 llDuration = 0;
                videoStream.GetLength(ref llDuration);

                double framerate = 0;
                videoStream.GetFramerate(out framerate);
                string sFramerate = framerate.ToString() + " fps";

                int width;
                int height;
                videoStream.GetFarmeSize(out width, out height);
                string sScreensize = width.ToString() + " x " + height.ToString();

                // get title languages
                int iLanguageSelected = 0;
                ArrayList colLanguages = new ArrayList();
                colLanguages.Add("-");
                ArrayList colLanguageIDs = new ArrayList();
                colLanguageIDs.Add(-1);
                uint uiNumberOfAudioStreams = 0;

                streamsInfo.GetNumberOfAudioStreams(ref uiNumberOfAudioStreams);
                for (uint j = 0; j < uiNumberOfAudioStreams; j++)
                {
                    IMediaRevealAudioStreamDescription audioStreamInfo = null;
                    streamsInfo.GetAudioStreamsInfo(j, out audioStreamInfo);
                    uint dwLCID = 0;
                    audioStreamInfo.GetMSLocateID(ref dwLCID);
                    string sLanguage = "";
                    System.Globalization.CultureInfo theCultureInfo = null;
                    try
                    {
                        theCultureInfo = new System.Globalization.CultureInfo((int)dwLCID);
                        sLanguage = theCultureInfo.DisplayName;
                        if (theCultureInfo.KeyboardLayoutId == System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                        {
                            iLanguageSelected = (int)j + 1;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    if (iLanguageSelected == 0)
                    {
                        iLanguageSelected = (int)j + 1;
                    }

                    EMR_DVD_AUDIO_FORMAT format = 0;
                    audioStreamInfo.GetAudioFormat(ref format);
                    string sFormat = "";
                    switch (format)
                    {
                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_AC3:
                            sFormat = "AC3";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_DTS:
                            sFormat = "DTS";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_LPCM:
                            sFormat = "LPCM";
                            break;
                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_MPEG1:
                            sFormat = "MPEG1";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_MPEG1_DRC:
                            sFormat = "MPEG1 DRC";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_MPEG2:
                            sFormat = "MPEG2";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_MPEG2_DRC:
                            sFormat = "MPEG2 DRC";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_SDDS:
                            sFormat = "SDDS";
                            break;

                        case EMR_DVD_AUDIO_FORMAT.EMR_DVD_AUDIO_FORMAT_OTHER:
                            sFormat = "";
                            break;
                    }
                    uint dwNumberOfChannels = 0;
                    audioStreamInfo.GetNumberOfChannels(out dwNumberOfChannels);
                    sLanguage = sLanguage + " " + sFormat + " (" + dwNumberOfChannels + ")";
                    colLanguages.Add(sLanguage);

                    uint dwStreamID = 0;
                    audioStreamInfo.GetStreamID(ref dwStreamID);
                    colLanguageIDs.Add((int)dwStreamID);
                }

                // get sub picture languages
                ArrayList colSubpictures = new ArrayList();
                colSubpictures.Add("-");
                ArrayList colSubpictureIDs = new ArrayList();
                colSubpictureIDs.Add(-1);
                uint uiNumberOfSubpictures = 0;
                streamsInfo.GetNumberOfSubpictureStreams(ref uiNumberOfSubpictures);
                for (uint j = 0; j < uiNumberOfSubpictures; j++)
                {
                    IMediaRevealSubpictureStreamDescription subpictureStreamInfo = null;
                    streamsInfo.GetSubpictureStreamInfo(j, ref subpictureStreamInfo);
                    uint dwLCID = 0;
                    subpictureStreamInfo.GetMSLocateID(ref dwLCID);
                    string sLanguage = "";
                    System.Globalization.CultureInfo theCultureInfo = null;
                    try
                    {
                        theCultureInfo = new System.Globalization.CultureInfo((int)dwLCID);
                        sLanguage = theCultureInfo.DisplayName;
                    }
                    catch
                    {
                    }
                    colSubpictures.Add(sLanguage);

                    uint dwStreamID = 0;
                    subpictureStreamInfo.GetStreamID(ref dwStreamID);
                    colSubpictureIDs.Add((int)dwStreamID);
                }

                // The volume name is derived as in AnalyzeVideoDVD: the CD-ROM volume label, or
                // else the name two directories up.
                DriveInfo driveInfo = new DriveInfo(folder);
                string volume = null;
                if (driveInfo.DriveType == DriveType.CDRom)
                {
                    volume = driveInfo.VolumeLabel;
                }
                else
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(folder);
                    dirInfo = dirInfo.Parent;
                    dirInfo = dirInfo.Parent;
                    volume = dirInfo.Name;
                }

                // Rows use VideoDVDListData.VideoDVDListItem, so the audio list's ItemsSource must
                // be an ObservableCollection of that type. Any other source makes the as cast null
                // and the Add call throw.
                VideoDVDListData.VideoDVDListItem item = new VideoDVDListData.VideoDVDListItem();
                item.FileName = volume + " Title " + (i + 1);
                item.MetaTitle = volume;
                string sTime = "";
                if (llDuration > 0)
                {
                    Int64 lTime = llDuration / TimeSpan.TicksPerSecond;
                    int duration_sec = (int)lTime;
                    int duration_min = duration_sec / 60;
                    duration_sec = duration_sec % 60;
                    int duration_hour = duration_min / 60;
                    duration_min = duration_min % 60;
                    string hour_str = String.Format("{0:D2}", duration_hour);
                    string min_str = String.Format("{0:D2}", duration_min);
                    string sec_str = String.Format("{0:D2}", duration_sec);
                    string duration_str = hour_str + " : " + min_str + " : " + sec_str;
                    sTime = duration_str;
                }
                item.FileDuration = sTime;
                item.FileLink = folder;
                item.iTitle = i;
                uint uiNumberOfCh = 0;
                streamsInfo.GetNumberOfChapters(ref uiNumberOfCh);
                item.iNumberOfChapters = (int)uiNumberOfCh;
                item.iChapter = -1;
                item.IsSelected = true;
                item.ColLanguages = colLanguages;
                item.ColSubpictures = colSubpictures;
                item.iSelectedLanguage = iLanguageSelected;
                item.ColLanguageIDs = colLanguageIDs;
                item.ColSubpictureIDs = colSubpictureIDs;
                item.FileScreensize = sScreensize;
                item.FileFramerate = sFramerate;
                item.lStartTime = 0;
                item.lDuration = llDuration;
                item.TitleNode = "+";
                item.IsSelected = false;
                (ctrl.listViewAudioDVD.ItemsSource as ObservableCollection<VideoDVDListData.VideoDVDListItem>).Add(item);

                uint uiNumberOfChaps = 0;
                streamsInfo.GetNumberOfChapters(ref uiNumberOfChaps);
                // The chapter rows here match the video case: collapsed, 1-based in their names,
                // and holding raw tick times.
                for (uint j = 0; j < uiNumberOfChaps; j++)
                {
                    MR_CHAPTER_DESCRIPTION descr = new MR_CHAPTER_DESCRIPTION();
                    streamsInfo.GetChaptersInfo(j, ref descr);
                    VideoDVDListData.VideoDVDListItem item2 = new VideoDVDListData.VideoDVDListItem();
                    item2.FileName = volume + " Title " + (i + 1) + " - Chapter " + (j + 1);
                    item2.FileLink = folder;
                    item2.MetaTitle = volume;
                    string sTime2 = "";
                    if (descr.llDuration > 0)
                    {
                        Int64 lTime2 = descr.llDuration / TimeSpan.TicksPerSecond;
                        int duration_sec = (int)lTime2;
                        int duration_min = duration_sec / 60;
                        duration_sec = duration_sec % 60;
                        int duration_hour = duration_min / 60;
                        duration_min = duration_min % 60;
                        string hour_str = String.Format("{0:D2}", duration_hour);
                        string min_str = String.Format("{0:D2}", duration_min);
                        string sec_str = String.Format("{0:D2}", duration_sec);
                        string duration_str = hour_str + " : " + min_str + " : " + sec_str;
                        sTime2 = duration_str;
                    }
                    item2.FileDuration = sTime2;
                    item2.iTitle = i;
                    item2.iNumberOfChapters = 0;
                    item2.iChapter = (int)j;
                    item2.IsSelected = true;
                    item2.ColLanguages = colLanguages;
                    item2.ColSubpictures = colSubpictures;
                    item2.iSelectedLanguage = iLanguageSelected;
                    item2.ColLanguageIDs = colLanguageIDs;
                    item2.ColSubpictureIDs = colSubpictureIDs;
                    item2.FileScreensize = sScreensize;
                    item2.FileFramerate = sFramerate;
                    item2.lStartTime = descr.llStartTime;
                    item2.lDuration = descr.llDuration;
                    item2.IsSelected = false;
                    item2.Visibility = Visibility.Collapsed;
                    (ctrl.listViewAudioDVD.ItemsSource as ObservableCollection<VideoDVDListData.VideoDVDListItem>).Add(item2);
                }
            }
        }
    }
}
