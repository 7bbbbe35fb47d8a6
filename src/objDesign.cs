/*
 * Describes the layout of two tables in one class: the table name given to the constructor selects
 * either the label-template layout or the sticky-note layout. InitializeDesign fills the
 * pipe-separated design lists for that layout and then calls the base InitializeDesign, which uses
 * _tableName and the lists to set the navigator field, the default sort and the empty row table.
 * The constructor must run first, because the layout choice and the base step both read
 * _tableName.
 */
namespace BaseCode6
{
	/// <summary>
	/// Layout for the design tables that share one object: System_Labels (label templates) and
	/// System_Notes (sticky notes, one for a record's Parent_KeyID).
	/// </summary>
	internal class objDesign : objTbl
	{
		internal objDesign(string tableName)
		{
			_tableName = tableName;
		}

		internal override void InitializeDesign()
		{
			// Any name other than the labels table gets the notes layout.
			if (_tableName == gBase._tblSysLabels)
			{
				_fldNames = "KeyID|IsActive|IsDeleted|IsEdited|Editor|EditDate|System_Labels_ID|Label_Title|Label_Template|Source_KeyID";
				_fldLabels = "System Key|Record Is Active|Marked for Deletion|Is Edited|Last Editor|Last Edited On|Label ID|Label Title|Label Template|";
				_fldTypes = "VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|NUMERIC|VARCHAR|VARCHAR|TEXT|VARCHAR";
				_fldLengths = "100|4|4|4|50|0|255|255|0|100";
				_fldFormats = "sys|sys|sys|sys|sys|sys||||";
				_fldRequired = "|||||||||";
				_fldVisible = "|x|x||||x|x|x|";
				// objTbl reads every list by the position of the name in _fldNames, so each list
				// needs ten entries here; a shorter list throws when a later field is indexed.
				_fldCalcs = "|@DEFAULT(Yes)|@DEFAULT(No)|@DEFAULT(Yes)|@EDITOR|@EDITDATENUM||||";
				_fldControls = "txt|chktxt|chktxt|txt|txt|txt|txt|txt|txt-mmm|txt";
				_fldGroups = "|||||||||";
			}
			else
			{
				_fldNames = "KeyID|IsActive|IsDeleted|IsEdited|Editor|EditDate|System_Notes_ID|Parent_KeyID|ParentIDField|Note_Text";
				_fldLabels = "System Key|Record Is Active|Marked for Deletion|Is Edited|Last Editor|Last Edited On|Note ID|||Note";
				_fldTypes = "VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|NUMERIC|VARCHAR|VARCHAR|VARCHAR|TEXT";
				_fldLengths = "100|4|4|4|50|0|255|100|100|0";
				_fldFormats = "sys|sys|sys|sys|sys|sys||||";
				_fldRequired = "|||||||||";
				// Parent_KeyID and ParentIDField have empty labels and are not marked visible, so
				// they hold the link to the parent record without being shown.
				_fldVisible = "|x|x||||x|||x";
				_fldCalcs = "|@DEFAULT(Yes)|@DEFAULT(No)|@DEFAULT(Yes)|@EDITOR|@EDITDATENUM||||";
				_fldControls = "txt|chktxt|chktxt|txt|txt|txt|txt|txt|txt|txt-mmm";
				_fldGroups = "|||||||||";
			}
			// This call must come after the lists are set, because the base reads _fldNames and
			// _fldTypes to build _newTbl. It builds _newTbl only once, so a second call keeps the
			// first table.
			base.InitializeDesign();
		}
	}
}
