using System.Xml.Serialization;

namespace RenbeZo
{
	/// <summary>
	/// Numeric values are fixed. Keep them stable if they are stored or exchanged.
	/// </summary>
	public enum BradevexPictureType { Unknown = 0, Front = 1, Back = 2, Inlay = 3, CD = 4 }

	public enum BradevexPluginType { ExternalPlugin = 0, InternalPlugin = 1, Audio, TrackInformationEx }

	/// The IBradevexPluginInterface aggregates the common methods each provider needs to implement.
	///
    public interface IBradevexPluginInterface
    {
        string PluginName();
        string PluginVersion();

		/// <summary>
		/// Tells plugins bundled with the host apart from third-party ones.
		/// </summary>
		BradevexPluginType InternalPluginType();

        string GetPicture(string url);
    }
}
