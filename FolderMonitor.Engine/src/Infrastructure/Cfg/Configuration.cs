namespace FolderMonitor.Engine.Infrastructure.Cfg
{
	using System.Collections.Generic;
	using Models;
	using System.Runtime.Serialization;

	/// <summary>
	///     Represents user configuration.
	/// </summary>
	[DataContract]
	[KnownType(typeof(FilenameFilter))]
	public class Configuration
	{
		/// <summary>
		///     Fully qualified URL for Full API
		///     web service.
		/// </summary>
		public string WebserviceUrl { get; set; }

		/// <summary>
		///     Authentication method used for the
		///     web service.
		/// </summary>
		public AuthenticationMethods AuthenticationMethod { get; set; }

		/// <summary>
		///     Unique user identifier received from
		///     successful login to the Full API web service.
		/// </summary>
		public string UserId { get; set; }

		/// <summary>
		///     Users Display name.
		/// </summary>
		public string FullName { get; set; }

		/// <summary>
		///     Gets or sets the directory mappings, which define
		///     the association between a directory on the local
		///     system and a notebook (using notebook ID).
		/// </summary>
		/// <value>
		///     Collection of directory / notebook mappings.
		/// </value>
		[DataMember]
		public List<UploadRule> UploadRules { get; set; }

		/// <summary>
		///     Gets or sets a collection of file name filters.
		/// </summary>
		[DataMember]
		public List<Filter> CustomFilters { get; set; }

		/// <summary>
		///     Gets or sets a value indicating whether we should show hidden notebooks.
		/// </summary>
		[DataMember]
		public bool ShowHiddenNotebooks { get; set; }

		/// <summary>
		///     When active, the app is showing also the list of student notebooks (visible only to instructors)
		/// </summary>
		[DataMember]
		public bool ShowStudentNotebooks { get; set; }
		
		/// <summary>
		/// Only the [DataMember] properties are written to the settings file. URL, auth method,
		/// user id and name are filled from login.
		/// </summary>
		public Configuration()
		{
			WebserviceUrl = "https://mynotebook.notebook-service-gov.example";
			AuthenticationMethod = AuthenticationMethods.AuthenticationMethodDirect;
			UserId = "";
			FullName = "";
			// These defaults apply only to new instances. DataContractSerializer skips
			// constructors, so a loaded object can have null lists when the file lacks them.
			UploadRules = new List<UploadRule>();
			CustomFilters = new List<Filter>();
		}

	}
}
