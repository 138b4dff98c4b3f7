/*
 * Persisted log line holding a message, a fresh Guid key and a timestamp.
 */
using System;

using DataAccess;

namespace GothicQuestVerwaltung.Model
{
	[DataClass("Log")]
	public class LogEntry : DataObject
	{
		#region Public Properties

		/// <summary>
		/// Gets or sets the id.
		/// </summary>
		/// <value>The id.</value>
		[DataField(PrimaryKey = true)]
		public Guid Id { get; set; } = Guid.NewGuid();

		/// <summary>
		/// DateTime.Now gives the local time when the object is created, not when it is saved.
		/// </summary>
		[DataField]
		public DateTime TimeStamp { get; set; } = DateTime.Now;

		public LogEntry(string inMessage)
		{
			this.Message = inMessage;
		}

		[DataField]
		public string Message { get; set; }

		#endregion Public Properties
	}
}
