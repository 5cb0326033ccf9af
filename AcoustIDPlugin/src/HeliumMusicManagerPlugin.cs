/*
 * Turns an encoded input string, parsed by MusicBrainzInputHelper.ParseMBInput, into metadata for
 * a host plug-in interface, usually returned as serialized plug-in result XML. Artist and album
 * lookups first resolve a MusicBrainz ID, through AcoustID fingerprint matching or an album-name
 * search, then fetch details and merge them into a result object. Album lookups chain several
 * sources: AcoustID, a MusicBrainz name search, MusicBrainz details enriched from Discogs and
 * Last.fm, and finally a Discogs search. Every method builds fresh clients and keeps no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lornevik.APIs.APIBase;
using Lornevik.APIs.APIBase.Audio;
using Lornevik.APIs.APIBase.Forms;
using Lornevik.APIs.APIBase.Helpers;
using Lornevik.APIs.AcoustID;
using Lornevik.APIs.MusicBrainz;
using Lornevik.APIs.Discogs;
using Lornevik.APIs.LastFM;

namespace AcoustIDPlugin
{
	public class HeliumMusicManagerPlugin : RenbeZo.IBradevexPluginInterface,
	RenbeZo.IBradevexArtistInformationByMBID,
	RenbeZo.IBradevexAlbumInformationByMBID,
	RenbeZo.IBradevexTrackInformationEx
	{
		#region "Plugin"

		public string PluginName()
		{
			return "AcoustID Plug-in";
		}

		public string PluginVersion()
		{
			return "1.2.0.0";
		}

		public RenbeZo.BradevexPluginType InternalPluginType()
		{
			return RenbeZo.BradevexPluginType.Audio;
		}

		public string GetPicture(string url)
		{
			return string.Empty;
		}

		#endregion

		#region "IBradevexArtistInformationByMBID"

		/// <summary>
		/// The id argument is parsed as encoded input, not used as an ID itself. The artist MBID
		/// comes from the AcoustID fingerprint match, and an empty string means no match, which
		/// yields the empty-result XML.
		/// </summary>
		public string GetArtistResultByMBID(string id, bool isPUID)
		{
			MusicBrainzInputClass theInput = MusicBrainzInputHelper.ParseMBInput(id);
			AcoustIDClient aIDClient = new AcoustIDClient();

			string theArtistMBID = aIDClient.GetArtistMBIDFromFingerprint(theInput);

			if (theArtistMBID == string.Empty)
			{
				RenbeZo.BradevexEmptyPluginResult emptyResult = new RenbeZo.BradevexEmptyPluginResult();
				return emptyResult.toXML();
			}
			else
			{
				MusicBrainzClient mbClient = new MusicBrainzClient();
				ArtistInformation artistInfo = mbClient.GetArtistInformationByMBID(theArtistMBID);

				RenbeZo.BradevexPluginResult theResult = new RenbeZo.BradevexPluginResult();
				// Marks the artist section as filled before merging the MusicBrainz data into it.
				theResult.Artist.IsEmpty = false;
				theResult.Artist.MergeWithArtistInformation(artistInfo);

				return theResult.toXML();
			}
		}

		#endregion

		#region "IBradevexAlbumInformationByMBID"

		public string GetAlbumResultByMBID(string id, string albumName, bool isPUID, bool noDialogs)
		{
			MusicBrainzInputClass theInput = MusicBrainzInputHelper.ParseMBInput(id);

			AcoustIDClient aIDClient = new AcoustIDClient();

			string theArtistMBID = string.Empty;
			string theReleaseMBID = theInput.MBReleaseID;

			// Fingerprint lookup runs only when the input names no release and has at least one
			// fingerprint. An explicit release ID skips AcoustID, so theArtistMBID then stays
			// empty unless the name search below sets it.
			if (theReleaseMBID == string.Empty && theInput.FingerPrints.Count > 0)
			{
				List<AcoustIDRelease> theReleaseList = aIDClient.GetMBReleasesFromFingerprint(theInput, true, out theArtistMBID);
				if (theReleaseList.Count == 0)
				{
					theReleaseMBID = string.Empty;
				}
				else if (theReleaseList.Count == 1)
				{
					theReleaseMBID = theReleaseList[0].MBID;
				}
				else if (!noDialogs)
				{
					// Several matching releases: copy them into UI items so the user can pick one;
					// the list index chosen maps back to releaseItems. With noDialogs nobody is
					// asked and the release stays unresolved.
					List<MusicBrainzReleaseUI> releaseItems = new List<MusicBrainzReleaseUI>();
					foreach (AcoustIDRelease item in theReleaseList)
					{
						MusicBrainzReleaseUI newItem = new MusicBrainzReleaseUI();
						newItem.CDs = item.CDs;
						newItem.MBID = item.MBID;
						newItem.Title = item.Title;
						newItem.Tracks = item.Tracks;
						newItem.Year = item.Year;

						releaseItems.Add(newItem);
					}
					{
						int select = -1;

						using (SelectReleaseForm ui = new SelectReleaseForm())
						{
							ui.populate(releaseItems);

							if (ui.ShowDialog() == DialogResult.OK)
							{
								select = ui.selectedIndex();
							}
							// Cancelling or closing the dialog leaves select at -1, so the release
							// stays unresolved and the album-name search below still gets its
							// chance.
							if (select == -1)
							{
								theReleaseMBID = string.Empty;
							}
							else
							{
								theReleaseMBID = releaseItems[select].MBID;
							}
						}
					}
				}
			}
			// Name search is the second route, used only when the release is still unresolved and
			// an album name was given. It overwrites any artist MBID found by fingerprint.
			if (theReleaseMBID == string.Empty && theInput.AlbumName != string.Empty)
			{
				MusicBrainzClient mbClient = new MusicBrainzClient();
				theReleaseMBID = mbClient.GetReleaseIDByAlbumName(theInput, out theArtistMBID, noDialogs);
			}
			if (theReleaseMBID != string.Empty)
			{
				MusicBrainzClient mbClient = new MusicBrainzClient();
				AlbumInformation theAlbum = mbClient.GetAlbumInformationByMBID(theReleaseMBID);


				RenbeZo.BradevexPluginResult theResult = new RenbeZo.BradevexPluginResult();
				theResult.Album.IsEmpty = false;
				theResult.Album.MergeWithAlbumInformation(theAlbum);
				// The artist ID comes from whichever lookup resolved the release, so it is empty
				// when the input supplied the release ID directly.
				theResult.Album.MusicBrainzArtistID = theArtistMBID;

				string theNumber = string.Empty;
				if (!String.IsNullOrEmpty(theAlbum.DiscogsURL))
				{
					// The Discogs release number is the text after the last slash:
					// ".../release/12345" gives "12345", which is put into the API URL. A URL
					// ending in a slash gives an empty number, and Discogs is skipped.
					int last = theAlbum.DiscogsURL.LastIndexOf("/");
					if (last != -1)
					{
						theNumber = theAlbum.DiscogsURL.Substring(last + 1);
						theNumber = theNumber.Trim();
					}
				}

				if (theNumber != string.Empty)
				{
					DiscogsClient dClient = new DiscogsClient();
					string theDiscogURL = string.Format("http://api.discogs.com/releases/{0}", theNumber);

					AlbumInformation alb = dClient.GetTrackInformationResult(theDiscogURL, string.Empty);

					theResult.Album.MergeWithAlbumInformation(alb);
				}
				// Last.fm is queried only when neither MusicBrainz nor Discogs supplied a picture
				// file.
				if (String.IsNullOrEmpty(theResult.Album.PictureFile))
				{
					LastFMClient lfmClient = new LastFMClient();
					AlbumInformation theAlbum2 = lfmClient.GetAlbumInformationByMBID(theReleaseMBID, 0);
					theResult.Album.MergeWithAlbumInformation(theAlbum2);
				}

				// Runs after every merge, so it works on the combined album data.
				theResult.Album.UpdateTotalCDs();
				return theResult.toXML();
			}
			else
			{
				// With no release ID, a Discogs search by artist and album name is tried. Only a
				// single hit is accepted; zero or several hits fall through to the empty result.
				if (!String.IsNullOrEmpty(theInput.AlbumName) &&
					!String.IsNullOrEmpty(theInput.Artist))
				{
					DiscogsClient dClient = new DiscogsClient();

					List<SearchInformation> theList = dClient.GetTrackSearchInformation(theInput.Artist, theInput.AlbumName, 0);
					if (theList.Count == 1)
					{
						SearchInformation theItem = theList[0];
						AlbumInformation theAlbum = dClient.GetTrackInformationResult(theItem.ID, string.Empty);

						RenbeZo.BradevexPluginResult theResult = new RenbeZo.BradevexPluginResult();
						theResult.Album.IsEmpty = false;
						theResult.Album.MergeWithAlbumInformation(theAlbum);
						theResult.Album.MusicBrainzArtistID = theArtistMBID;
						return theResult.toXML();
					}
				}
				RenbeZo.BradevexEmptyPluginResult emptyResult = new RenbeZo.BradevexEmptyPluginResult();
				return emptyResult.toXML();
			}
		}

		#endregion

		#region "IBradevexTrackInformationEx"

		/// <summary>
		/// The title argument carries the encoded input. The method returns the release ID string
		/// from the MusicBrainz name search rather than a list of search results.
		/// </summary>
		public string GetTrackInformationSearch(string title, string artist, string extraData, int page)
		{
			MusicBrainzInputClass theInput = MusicBrainzInputHelper.ParseMBInput(title);

			MusicBrainzClient mbClient = new MusicBrainzClient();

			string theArtist = string.Empty;
			return mbClient.GetReleaseIDByAlbumName(theInput, out theArtist);
		}

		/// <summary>
		/// The data argument is parsed and passed to AcoustID, and its result string is returned
		/// unchanged.
		/// </summary>
		public string GetTrackInformationResult(string itemID, string data)
		{
			MusicBrainzInputClass theInput = MusicBrainzInputHelper.ParseMBInput(data);
			AcoustIDClient aIDClient = new AcoustIDClient();

			return aIDClient.GetAcoustIDFromFingerprint(theInput);
		}

		#endregion
	}
}
