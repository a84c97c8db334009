/*
 * Holds the manifest, its hash and the list of transfer hashes that the push and pull calls
 * return.
 */
namespace Solrania
{
	public class ImageManagerPushPullOutput
	{
		public ImagemanagerManifest Manifest = new ImagemanagerManifest();
		public string ManifestHash = "";
		public System.Collections.Generic.List<string> TransferHashes = new System.Collections.Generic.List<string>();

		/// <summary>
		/// Constructor.
		/// </summary>
		public ImageManagerPushPullOutput(ImagemanagerManifest _manifest = null, string _manifesthash = "", System.Collections.Generic.List<string> _transferhashes = null)
		{
			// Null arguments keep the fresh empty manifest and list. For example, new
			// ImageManagerPushPullOutput(null, "h", null) gives an empty manifest, hash "h" and an
			// empty list.
			if (_manifest != null)
				this.Manifest = _manifest;
			this.ManifestHash = _manifesthash;
			if (_transferhashes != null)
				this.TransferHashes = _transferhashes;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public ImageManagerPushPullOutput(ImageManagerPushPullOutput _copy)
		{
			// The copy shares Manifest and TransferHashes with the source instead of cloning them,
			// so adding to one list shows in both.
			if (_copy == null) return;

			if (_copy.Manifest != null)
				this.Manifest = _copy.Manifest;
			this.ManifestHash = _copy.ManifestHash;
			if (_copy.TransferHashes != null)
				this.TransferHashes = _copy.TransferHashes;
		}

	} // end class
} // end namespace
