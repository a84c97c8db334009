/*
 * Describes one image from the list call: its timestamp, hash, URL, title and version.
 */
using System;

namespace Solrania
{
	public class ImagemanagerListEntry
	{
		/// <summary>
		/// Has no initializer, so it holds default(Timestamp) unless a value is passed.
		/// </summary>
		public Timestamp Timestamp;
		public string ImageHash = "";
		public string ImageURL = "";
		public string Title = "";
		public string Version = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public ImagemanagerListEntry(Timestamp _timestamp = default(Timestamp), string _imagehash = "", string _imageurl = "", string _title = "", string _version = "")
		{
			this.Timestamp = _timestamp;
			this.ImageHash = _imagehash;
			this.ImageURL = _imageurl;
			this.Title = _title;
			this.Version = _version;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public ImagemanagerListEntry(ImagemanagerListEntry _copy)
		{
			// A null source leaves the strings empty and Timestamp at its default value.
			if (_copy == null) return;

			this.Timestamp = _copy.Timestamp;
			this.ImageHash = _copy.ImageHash;
			this.ImageURL = _copy.ImageURL;
			this.Title = _copy.Title;
			this.Version = _copy.Version;
		}

	} // end class
} // end namespace
