namespace Solrania
{
	/// <summary>
	/// Selects the image to pull by its hash.
	/// </summary>
	public class ImageManagerPullInput
	{
		public string ImageHash = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public ImageManagerPullInput(string _imagehash = "")
		{
			this.ImageHash = _imagehash;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public ImageManagerPullInput(ImageManagerPullInput _copy)
		{
			// A null source leaves ImageHash empty.
			if (_copy == null) return;

			this.ImageHash = _copy.ImageHash;
		}

	} // end class
} // end namespace
