/*
 * Resolves one track from an item ID by parsing it into MusicBrainz input, asking AcoustID for
 * matching recordings, and, when the match has a recording MBID, asking Last.fm for album details.
 * The AcoustID match supplies title, artist and their IDs, and Last.fm adds track position, album
 * name and release ID. Everything is returned as plugin XML, and the search entry point is not
 * supported.
 */
using System;
using System.Collections.Generic;

using RenbeZo;

using Lornevik.APIs.AcoustID;
using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.LastFM;



namespace AcoustIDTrackPlugin
{
    public class HeliumMusicManagerPlugin : IBradevexPluginInterface, IBradevexTrackInformationEx
    {
        #region IBradevexPluginInterface Members

        public string PluginName()
        {
            return "AcoustID Track Plug-in";
        }

        public string PluginVersion()
        {
            return "1.2.0.0";
        }

        public BradevexPluginType InternalPluginType()
        {
            return BradevexPluginType.TrackInformationEx;
        }

        /// <summary>
        /// Every URL gives an empty string, so this plugin supplies no pictures.
        /// </summary>
        public string GetPicture(string url)
        {
            return string.Empty;
        }

        #endregion

        #region IBradevexTrackInformationEx Members

        /// <summary>
        /// Searching always throws, so callers must go straight to GetTrackInformationResult with
        /// an item ID.
        /// </summary>
        public string GetTrackInformationSearch(string title, string artist, string extraData, int page)
        {
            throw new NotSupportedException();
        }

        public string GetTrackInformationResult(string itemID, string data)
        {
            MusicBrainzInputClass mbInput = MusicBrainzInputHelper.ParseMBInput(itemID);

            AcoustIDClient acClient = new AcoustIDClient();
            List<AcoustIDRecording> recordings = acClient.GetRecordingFromFingerprint(mbInput);

            TrackInformation trackInfo = null;
            // Only the first recording is used, so the best AcoustID match decides title, artist
            // and their IDs. No fingerprint, or one that AcoustID did not match, gives the empty
            // result.
            if (recordings.Count == 0 || string.IsNullOrEmpty(recordings[0].Title) && string.IsNullOrEmpty(recordings[0].RecordingMBID))
            {
                return new BradevexEmptyPluginResult().toXML();
            }
            AcoustIDRecording recording = recordings[0];

            // Last.fm is only queried when AcoustID gave a recording MBID; otherwise trackInfo
            // stays null and only the AcoustID fields are filled.
            if (!string.IsNullOrEmpty(recording.RecordingMBID))
            {
                var seeker = new LastFMClient();
                trackInfo = seeker.GetTrackInformationByMBID(recording.RecordingMBID);
            }

            BradevexPluginResult result = new BradevexPluginResult();
            // The album is marked non-empty even without Last.fm data, so the result still carries
            // the single track.
            result.Album.IsEmpty = false;

            TrackResult track = new TrackResult();
            track.Title = recording.Title;
            track.MBRecordingID = recording.RecordingMBID;
            track.Artist = recording.Artist;
            track.MBArtistID = recording.ArtistMBID;

            // Track position, album name and release ID come only from Last.fm, so they stay unset
            // when trackInfo is null.
            if (trackInfo != null)
            {
                track.CurrentTrack = trackInfo.CurrentTrack;
                track.Album = trackInfo.Album;
                result.Album.MusicBrainzReleaseID = trackInfo.AlbumMBID;
            }

            result.Album.TrackList.Add(track);

            return result.toXML();
        }

        #endregion
    }
}
