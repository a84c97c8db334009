/*
 * Names a manifest hash and a file name, the input that both file URL calls send.
 */
namespace Solrania
{
	public class ImagemanagerPresignedFileUrlIn
	{
		public string ManifestHash = "";
		public string Filename = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public ImagemanagerPresignedFileUrlIn(string _manifesthash = "", string _filename = "")
		{
			this.ManifestHash = _manifesthash;
			this.Filename = _filename;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public ImagemanagerPresignedFileUrlIn(ImagemanagerPresignedFileUrlIn _copy)
		{
			// A null source is accepted and leaves both strings empty.
			if (_copy == null) return;

			this.ManifestHash = _copy.ManifestHash;
			this.Filename = _copy.Filename;
		}

	} // end class
} // end namespace
