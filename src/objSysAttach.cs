/*
 * Describes the layout of the attachments table: ten pipe-separated positions per list, with
 * Parent_KeyID tying each file to a record. The table name is set inside InitializeDesign, before
 * the base call that needs it.
 */
namespace BaseCode6
{
	/// <summary>
	/// Layout for System_Attachments: files attached to a record (Parent_KeyID).
	/// </summary>
	internal class objSysAttach : objTbl
	{
		internal override void InitializeDesign()
		{
			_tableName = gBase._tblSysAttach;
			_fldNames = "KeyID|IsActive|IsDeleted|IsEdited|Editor|EditDate|System_Attachments_ID|Parent_KeyID|File_Name|File_Details";
			_fldLabels = "System Key|Record Is Active|Marked for Deletion|Is Edited|Last Editor|Last Edited On|Attachment ID||File Name|File Details";
			_fldTypes = "VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|NUMERIC|VARCHAR|VARCHAR|VARCHAR|TEXT";
			_fldLengths = "100|4|4|4|50|0|255|100|255|0";
			_fldFormats = "sys|sys|sys|sys|sys|sys||||";
			_fldRequired = "|||||||||";
			// Parent_KeyID has no label and is not visible, while File_Name and File_Details are
			// shown.
			_fldVisible = "|x|x||||x||x|x";
			_fldCalcs = "|@DEFAULT(Yes)|@DEFAULT(No)|@DEFAULT(Yes)|@EDITOR|@EDITDATENUM||||";
			_fldControls = "txt|chktxt|chktxt|txt|txt|txt|txt|txt|txt|txt-mm";
			_fldGroups = "|||||||||";
			base.InitializeDesign();
		}
	}
}
