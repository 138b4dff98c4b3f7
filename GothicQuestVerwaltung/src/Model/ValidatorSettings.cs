/*
 * Persists which validator class a row names and whether it is active, and builds that validator
 * lazily from the stored class name.
 */
using System;
using System.Reflection;

using DataAccess;

using GothicQuestVerwaltung.Interface;

namespace GothicQuestVerwaltung.Model
{
	[DataClass("ValidatorSetting")]
	public class ValidatorSettings : DataObject
	{
		[DataField(PrimaryKey = true, FieldLength = 255)]
		public Guid Id { get; set; } = Guid.NewGuid();

		[DataField]
		public bool IsActive { get; set; } = false;

		[DataField]
		public string ClassName { get; set; }

		private IValidateData _instance = null;

		/// <summary>
		/// Reading Text creates the validator instance if it does not exist yet.
		/// </summary>
		public String Text
		{
			get => this.Instance.Text;
		}

		/// <summary>
		/// Created on first access by reflection from ClassName in this assembly, then cached; if
		/// no type matches or the type is not an IValidateData, the result is null and creation is
		/// tried again on the next access.
		/// </summary>
		public IValidateData Instance
		{
			get
			{
				if (this._instance == null)
				{
					this._instance = Assembly.GetExecutingAssembly().CreateInstance(this.ClassName) as IValidateData;
				}

				return this._instance;
			}
		}
	}
}
