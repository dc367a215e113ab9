/*
 * Stores a NoteTemplate as one keyed row whose key is its NoteTemplateId as text, set the same way
 * on construction and in UpdateModel.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Sqlite;

namespace IxreVio.Tims.DataAccess
{
	public class NoteTemplateEntity : BaseEntity<NoteTemplate>
	{
		public NoteTemplateEntity() : base() { }

		public NoteTemplateEntity(NoteTemplate noteTemplate)
			: base(noteTemplate, noteTemplate.NoteTemplateId.ToString()) { }

		public void UpdateModel(NoteTemplate noteTemplate)
		{
			base.ResetModel(noteTemplate, noteTemplate.NoteTemplateId.ToString());
		}
	}
}
