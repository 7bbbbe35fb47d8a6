namespace BaseCode6
{
	/// <summary>
	/// Layout for System_Settings: one value a setting, such as the colour kept for a field's value.
	/// </summary>
	internal class objSysSettings : objTbl
	{
		internal override void InitializeDesign()
		{
			_tableName = gBase._tblSysSettings;
			_fldNames = "KeyID|IsActive|IsDeleted|IsEdited|Editor|EditDate|System_Settings_ID|Setting_Value|SystemDate";
			_fldLabels = "System Key|Record Is Active|Marked for Deletion|Is Edited|Last Editor|Last Edited On|Setting|Value|";
			_fldTypes = "VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|NUMERIC|VARCHAR|TEXT|DATETIME";
			_fldLengths = "100|4|4|4|50|0|255|0|0";
			_fldFormats = "sys|sys|sys|sys|sys|sys|||d";
			_fldRequired = "||||||x||";
			_fldVisible = "|x|x||||x|x|";
			_fldCalcs = "|@DEFAULT(Yes)|@DEFAULT(No)|@DEFAULT(Yes)|@EDITOR|@EDITDATENUM|||";
			_fldControls = "txt|chktxt|chktxt|txt|txt|txt|txt|txt-m|txt";
			_fldGroups = "||||||||";
			base.InitializeDesign();
		}
	}
}
