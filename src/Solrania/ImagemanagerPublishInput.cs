/*
 * Carries the description and version sent with a publish call.
 */
using System;

namespace Solrania
{
	public class ImagemanagerPublishInput
	{
		public string Description = "";
		public string Version = "";

		/// <summary>
		/// Constructor.
		/// </summary>
		public ImagemanagerPublishInput(string _description = "", string _version = "")
		{
			this.Description = _description;
			this.Version = _version;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public ImagemanagerPublishInput(ImagemanagerPublishInput _copy)
		{
			// Copying from null is allowed and yields two empty strings.
			if (_copy == null) return;

			this.Description = _copy.Description;
			this.Version = _copy.Version;
		}

	} // end class
} // end namespace
