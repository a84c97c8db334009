/*
 * Holds the hash, URL, version and description of a published image; it is nested inside
 * ImagemanagerPublishState.
 */
using System;

namespace Solrania
{
	public class ImagemanagerPublishOutput
	{
		public string ImageHash = "";
		public string ImageURL = "";
		public string Version = "";
		public string Description = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public ImagemanagerPublishOutput(string _imagehash = "", string _imageurl = "", string _version = "", string _description = "")
		{
			// Parameters run hash, URL, version, description, which is unlike the
			// description-then-version order of ImagemanagerPublishInput, so check positional
			// calls.
			this.ImageHash = _imagehash;
			this.ImageURL = _imageurl;
			this.Version = _version;
			this.Description = _description;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public ImagemanagerPublishOutput(ImagemanagerPublishOutput _copy)
		{
			if (_copy == null) return;

			this.ImageHash = _copy.ImageHash;
			this.ImageURL = _copy.ImageURL;
			this.Version = _copy.Version;
			this.Description = _copy.Description;
		}

	} // end class
} // end namespace
