/*
 * Reports a publish job's image ID and hash, a state string, a message and the nested output;
 * Publish and Getpublishstate both return this type.
 */
namespace Solrania
{
	public class ImagemanagerPublishState
	{
		public string ImageID = "";
		public string ImageHash = "";
		public string State = "";
		public string Message = "";
		public ImagemanagerPublishOutput Result = new ImagemanagerPublishOutput();

		/// <summary>
		/// Constructor.
		/// </summary>
		public ImagemanagerPublishState(string _imageid = "", string _imagehash = "", string _state = "", string _message = "", ImagemanagerPublishOutput _result = null)
		{
			this.ImageID = _imageid;
			this.ImageHash = _imagehash;
			this.State = _state;
			this.Message = _message;
			// A null result keeps the empty ImagemanagerPublishOutput, so Result is non-null after
			// this constructor.
			if (_result != null)
				this.Result = _result;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		public ImagemanagerPublishState(ImagemanagerPublishState _copy)
		{
			if (_copy == null) return;

			this.ImageID = _copy.ImageID;
			this.ImageHash = _copy.ImageHash;
			this.State = _copy.State;
			this.Message = _copy.Message;
			// Result is shared with the source, not cloned, so edits to the nested output show in
			// both objects.
			if (_copy.Result != null)
				this.Result = _copy.Result;
		}

	} // end class
} // end namespace
